/*
 * Checks the licence of the module named on EntryPoint's attribute, and only if it is licensed
 * sets the host's log and operations, runs the plug-in and disposes it on Enter.
 */
using System;
using System.Reflection;
using Licensing;
using Plugin;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace Example
{
    // Does iikoFront's part of loading the plug-in: no licence for its module, no load.
    internal static class Program
    {
        private static void Main()
        {
            var moduleId = typeof(EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            // LicenseServer.IsLicensed as shown returns false for every module, so here the method
            // always returns at this point.
            if (!LicenseServer.IsLicensed(moduleId))
            {
                Console.WriteLine($"Module {moduleId} is not licensed: the plug-in is not loaded.");
                return;
            }

            // The log and operations are set before EntryPoint is created, the order the tests
            // keep as well.
            PluginContext.Log = new FrontLog(Console.Out);
            PluginContext.Operations = new FrontOperations(
                Guid.NewGuid(), new Terminal(Guid.NewGuid(), "Terminal 1"), new Restaurant("Restaurant", "001"));
            // Leaving the using block disposes the EntryPoint, which stops the plug-in.
            using (new EntryPoint())
            {
                Console.WriteLine("Plug-in loaded; press Enter to stop it.");
                Console.ReadLine();
            }
        }
    }
}
