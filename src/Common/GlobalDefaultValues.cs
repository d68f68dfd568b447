/*
 * Reads values from the Web.config appSettings on every access, without caching them.
 */
using System.Configuration;
using System.Web.Hosting;

namespace WELVEBEX.Common
{
    public static class GlobalDefaultValues
    {
        public static bool SendNotification
        {
            // Only the exact lowercase text "true" turns notifications on; "True" or a missing key
            // gives false.
            get { return ConfigurationManager.AppSettings["SendNotification"] == "true"; }
        }

        public static string DocumentLocation
        {
            get
            {
                string mStrLocation = ConfigurationManager.AppSettings["DocumentLocation"];
                // A value starting with "~" is mapped to a physical path; any other value, or null
                // when the key is missing, is returned as written.
                return mStrLocation != null && mStrLocation.StartsWith("~") ? HostingEnvironment.MapPath(mStrLocation) : mStrLocation;
            }
        }

        public static string BILL_NOTIFICATION_EMAIL
        {
            get { return ConfigurationManager.AppSettings["BILL_NOTIFICATION_EMAIL"]; }
        }
    }
}
