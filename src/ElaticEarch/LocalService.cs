/*
 * Declares LocalService, a class with no members, in the search namespace.
 */
namespace Toolkit.ElaticEarch
{
    public class LocalService
    {
    }
}
