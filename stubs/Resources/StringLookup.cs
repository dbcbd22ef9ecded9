// Stand-in for the string table that the shipped build hides from a reader. It holds no strings:
// each id comes back as its own decimal text.
namespace Toolkit.Resources
{
    public static class StringLookup
    {
        public static string Get(int id)
        {
            return id.ToString();
        }

        public static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
