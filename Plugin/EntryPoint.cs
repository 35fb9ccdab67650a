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

        private readonly Stack<IDisposable> subscriptions;
        
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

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
                Serilog.Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    "iiko-ixtano",
                    "0.5.47",
                    "dev");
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
            Serilog.Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-ixtano")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.5.47")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://public-key@sentry.example/1";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.5.47";
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;

                    item.DefaultTags.Add("ProjectName", "iiko-ixtano");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.5.47");
                    item.DefaultTags.Add("ReleaseType", "dev");

                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();   
        }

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

            Serilog.Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
