// Stand-in for iikoFront's API (Resto.Front.Api), which no registry serves: only the members this plug-in calls.
// iikoFront sets PluginContext.Log and PluginContext.Operations; here the host's part (a test, the example) does.
using System;
using System.IO;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static FrontLog Log { get; set; }
        public static FrontOperations Operations { get; set; }
    }

    // iikoFront's log: a line a call, into the host's writer.
    public sealed class FrontLog
    {
        private readonly TextWriter _writer;

        public FrontLog(TextWriter writer)
        {
            _writer = writer;
        }

        public void Info(string message)
        {
            _writer.WriteLine("INFO " + message);
        }

        public void Warn(string message)
        {
            _writer.WriteLine("WARN " + message);
        }

        public void Error(string message)
        {
            _writer.WriteLine("ERROR " + message);
        }

        public void Error(string message, Exception exception)
        {
            _writer.WriteLine("ERROR " + message + " " + exception);
        }
    }

    // What iikoFront knows of the host it runs on.
    public sealed class FrontOperations
    {
        private readonly Guid _hostAgentId;
        private readonly Terminal _hostTerminal;
        private readonly Restaurant _hostRestaurant;

        public FrontOperations(Guid hostAgentId, Terminal hostTerminal, Restaurant hostRestaurant)
        {
            _hostAgentId = hostAgentId;
            _hostTerminal = hostTerminal;
            _hostRestaurant = hostRestaurant;
        }

        public Guid GetHostAgentId()
        {
            return _hostAgentId;
        }

        public Terminal GetHostTerminal()
        {
            return _hostTerminal;
        }

        public Restaurant GetHostRestaurant()
        {
            return _hostRestaurant;
        }
    }

    public sealed class Terminal
    {
        public Terminal(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }
        public string Name { get; }
    }

    public sealed class Restaurant
    {
        public Restaurant(string name, string departmentCode)
        {
            Name = name;
            DepartmentCode = departmentCode;
        }

        public string Name { get; }
        public string DepartmentCode { get; }
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
