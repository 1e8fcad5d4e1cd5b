// Stand-in for the document engine's predefined colours (MonetFramework); a plain stand-in, not the engine.
namespace MonetFramework.PredefinedColors
{
	public class BrushDesc
	{
		public System.Windows.Media.SolidColorBrush Brush { get; set; }
	}
}
