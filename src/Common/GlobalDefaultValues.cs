using System.Configuration;
using System.Web.Hosting;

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
            get
            {
                string strLocation = ConfigurationManager.AppSettings["DocumentLocation"];
                return strLocation != null && strLocation.StartsWith("~") ? HostingEnvironment.MapPath(strLocation) : strLocation;
            }
        }

        public static string BILL_NOTIFICATION_EMAIL
        {
            get { return ConfigurationManager.AppSettings["BILL_NOTIFICATION_EMAIL"]; }
        }
    }
}
