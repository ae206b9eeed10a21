// Stand-in for the PriveBex data-access library: a query parameter; the plug-in only passes empty arrays of it.
namespace SolreraIS.PriveBex.Data.Access
{
    public class DbParameter
    {
    }
}
