// Stand-in for the revenue service's SMS gateway (an outside text-message service):
// Send appends the number and the text of each message to App_Data/Sms/sms.log of the running site.
using System;
using System.IO;
using System.Web;

namespace WELVEBEX.Stubs
{
    public static class SmsGateway
    {
        private static readonly object mObjLogLock = new object();

        public static bool Send(string mobileNumber, string text)
        {
            var context = HttpContext.Current;
            string folder = context != null ? context.Server.MapPath("~/App_Data/Sms") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Sms");
            Directory.CreateDirectory(folder);
            lock (mObjLogLock)
            {
                File.AppendAllText(Path.Combine(folder, "sms.log"), DateTime.Now.ToString("s") + "\t" + mobileNumber + "\t" + text + Environment.NewLine);
            }
            return true;
        }
    }
}
