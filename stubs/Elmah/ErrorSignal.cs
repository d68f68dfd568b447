// Stand-in for the Elmah error-logging library (not served by a package registry):
// Raise writes the error with its stack trace to App_Data/Logs/elmah.log of the running site.
using System;
using System.IO;
using System.Web;

namespace Elmah
{
    public class ErrorSignal
    {
        private readonly HttpContext mObjContext;

        private ErrorSignal(HttpContext pObjContext)
        {
            mObjContext = pObjContext;
        }

        public static ErrorSignal FromCurrentContext()
        {
            return new ErrorSignal(HttpContext.Current);
        }

        public void Raise(Exception e)
        {
            string strFolder = mObjContext != null ? mObjContext.Server.MapPath("~/App_Data/Logs") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Logs");
            Directory.CreateDirectory(strFolder);
            string strUrl = mObjContext != null ? mObjContext.Request.RawUrl : string.Empty;
            File.AppendAllText(Path.Combine(strFolder, "elmah.log"), DateTime.Now.ToString("s") + " " + strUrl + Environment.NewLine + e + Environment.NewLine + Environment.NewLine);
        }
    }
}
