using System;
using System.IO;
using System.Web;

namespace WELVEBEX.Web.Utility
{
    public static class Logger
    {
        public static void SendErrorToText(Exception ex)
        {
            string strFolder = HttpContext.Current != null ? HttpContext.Current.Server.MapPath("~/App_Data/Logs") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Logs");
            Directory.CreateDirectory(strFolder);
            File.AppendAllText(Path.Combine(strFolder, "error.log"), DateTime.Now.ToString("s") + " " + ex + Environment.NewLine);
        }
    }
}
