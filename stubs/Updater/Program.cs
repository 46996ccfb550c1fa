// Stand-in for Updater.exe, the separate program the add-in starts from its folder to fetch and install a newer
// version: there is no update service here, so it installs nothing and exits.
namespace Updater
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
