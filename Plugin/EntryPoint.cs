/*
 * Plugin entry point that sets up logging, starts the plugin's work and tears it all down again.
 * The constructor builds a global Serilog logger that writes to Sentry and to the host sink,
 * initializes the plugin context and view session, and then hands a shared subscription stack to
 * Main.Run. Dispose undoes this in reverse: it stops Main, releases the subscriptions, shuts down
 * the view session and flushes the logger. An exception in the constructor is only written to the
 * host log, so the plugin can exist without having started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Ixtano;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using Serilog.Formatting.Display;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {

        /// <summary>
        /// Main.Run fills this stack, and Dispose empties it, releasing the newest subscriptions
        /// first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;
        
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // Order matters here, because ShowStartInfo writes through the static logger that
            // InitializeComponents sets up. Any exception skips all the steps after it.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(subscriptions);
                ShowStartInfo();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void ShowStartInfo()
        {
            try
            {
                // Warning is the Sentry sink's MinimumEventLevel, so this line is sent as an event
                // and not only kept as a breadcrumb.
                Serilog.Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            Ixtano.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Replaces the global static logger. Each event carries the four enriched properties
            // and goes to both Sentry and the host sink.
            Serilog.Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://public-key@sentry.example/1";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    // Information and Warning thresholds: Information and above become breadcrumbs
                    // (at most 300 kept), and Warning and above are sent as Sentry events.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;

                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);

                    // Calls the host API while the logger is being configured, so an exception
                    // here leaves the logger unset and aborts the constructor.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();   
        }

        /// <summary>
        /// Tags every Sentry event with the host agent id, terminal id and name, and restaurant
        /// name and department code.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var hostAgentId = PluginContext.Operations
                .GetHostAgentId();

            item.DefaultTags.Add(
                "HostAgentId",
                hostAgentId.ToString());

            var hostTerminal = PluginContext.Operations
                .GetHostTerminal();

            item.DefaultTags.Add(
                "TerminalId",
                hostTerminal.Id.ToString());

            item.DefaultTags.Add(
                "TerminalName",
                hostTerminal.Name);

            var restaurant = PluginContext.Operations
                .GetHostRestaurant();

            item.DefaultTags.Add(
                "RestaurantName",
                restaurant.Name);

            item.DefaultTags.Add(
                "DepartmentCode",
                restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            // Main is stopped before its subscriptions are released. InvalidComObjectException is
            // ignored without logging, and any other exception is logged so teardown can continue.
            try
            {
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Pops until the stack is empty, so each subscription is disposed once, newest first.
            // A failure in one does not stop the rest.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception exception)
                {
                    PluginContext.Log.Error(exception.Message, exception);
                }
            }
            
            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Flushing comes last, so errors logged during the earlier teardown still reach the
            // sinks. The final message bypasses Serilog and goes straight to the host log.
            Serilog.Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
