/*
 * Holds compile-time constants the plugin reads: a license module id, a user PIN, endpoints for
 * error reporting and log shipping, and release and naming metadata.
 */
namespace Plugin.Extension
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string IikoUserPin = "<iiko-user-pin>";

        public const string SentryDsn = "https://<sentry-key>@sentry.example/49";
        public const string ElkUrl = "https://logs.example";
        
        /// <summary>
        /// Const values are inlined into other assemblies at build time, so those assemblies must
        /// be rebuilt to see changes.
        /// </summary>
        public const string ReleaseVersion = "0.5.47";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-ixtano";
        public const string SourceName = "plugin";
        public const string PluginName = "IxtanoPlugin";
    }
}
