using System.Configuration;

namespace WELVEBEX.Common
{
    public static class GlobalDefaultValues
    {
        public static bool SendNotification
        {
            get { return ConfigurationManager.AppSettings["SendNotification"] == "true"; }
        }

        public static string DocumentLocation
        {
            get { return ConfigurationManager.AppSettings["DocumentLocation"]; }
        }

        public static string BILL_NOTIFICATION_EMAIL
        {
            get { return ConfigurationManager.AppSettings["BILL_NOTIFICATION_EMAIL"]; }
        }
    }
}
