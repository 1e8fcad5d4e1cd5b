// Stand-in for the document engine's data library: its database class, which the program names only in a using alias (Shell.4.xaml.cs).
namespace MonetData
{
	public class Database
	{
	}
}
