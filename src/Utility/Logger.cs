using System;
using System.IO;
using System.Web;

namespace WELVEBEX.Web.Utility
{
    public static class Logger
    {
        public static void SendErrorToText(Exception ex)
        {
            string mStrFolder = HttpContext.Current != null ? HttpContext.Current.Server.MapPath("~/App_Data/Logs") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Logs");
            Directory.CreateDirectory(mStrFolder);
            File.AppendAllText(Path.Combine(mStrFolder, "error.log"), DateTime.Now.ToString("s") + " " + ex + Environment.NewLine);
        }
    }
}
