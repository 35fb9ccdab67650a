// Stand-in for Awesome.Iiko.ViewSession, the maker's library for the plug-in's views on iikoFront's screen,
// which can't be had: there is no screen here, so the session shows nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
