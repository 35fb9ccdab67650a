/*
 * Copies iikoFront's operations into the plug-in's own static context; Operations stays null until
 * Initialize runs.
 */
using Resto.Front.Api;

namespace Plugin.Ixtano
{
    // The plug-in's own context beside iikoFront's.
    public static class PluginContext
    {
        public static FrontOperations Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
