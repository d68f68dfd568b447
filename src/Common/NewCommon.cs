/*
 * Gives the GIS service's address and login from appSettings, reading them on each access; a
 * missing key yields null.
 */
using System.Configuration;

namespace WELVEBEX.Common
{
    /// <summary>Settings of the GIS service (Web.config appSettings).</summary>
    public static class NewCommon
    {
        public static string GISApi
        {
            get { return ConfigurationManager.AppSettings["GISApi"]; }
        }

        public static string GISLogin
        {
            get { return ConfigurationManager.AppSettings["GISLogin"]; }
        }
    }
}
