// Stand-in for iiko's licence server, which can't be had here: it licenses no module, ever.
namespace Licensing
{
    public static class LicenseServer
    {
        public static bool IsLicensed(int moduleId)
        {
            return false;
        }
    }
}
