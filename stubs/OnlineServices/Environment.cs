// Stand-in for the online-content environment class; the program only names it in a using alias.
namespace ESD
{
    public class Environment
    {
    }
}
