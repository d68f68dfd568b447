// Stand-in for the GIS service that OperationManager/CallGISApi asks for GIS files.
// Serves on http://127.0.0.1:8091/ (POST, JSON body {ClientID, ModifiedFromDate, ModifiedToDate, PageNo})
// the files of gis-files.json whose ModifiedDate lies in the date range, PageSize files a page,
// as {"File": [...]}; an unknown ClientID is refused with 401.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GisApi
{
    public static class Program
    {
        private const int PageSize = 2;
        private const string ClientID = "WELVEBEX-GIS-CLIENT";

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8091/";
            var data = JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gis-files.json")));
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("GIS stand-in listening on " + prefix);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, data);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    Write(context.Response, 400, new JObject { ["Message"] = ex.Message });
                }
            }
        }

        private static void Answer(HttpListenerContext context, JArray data)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var request = JObject.Parse(body);
            if ((string)request["ClientID"] != ClientID)
            {
                Write(context.Response, 401, new JObject { ["Message"] = "Unknown ClientID" });
                return;
            }
            DateTime from = DateTime.Parse((string)request["ModifiedFromDate"]);
            DateTime to = DateTime.Parse((string)request["ModifiedToDate"]);
            int pageNo = int.Parse((string)request["PageNo"]);
            var files = data.Where(f =>
            {
                DateTime modified = (DateTime)f["ModifiedDate"];
                return modified.Date >= from.Date && modified.Date <= to.Date;
            }).Skip((pageNo - 1) * PageSize).Take(PageSize);
            Write(context.Response, 200, new JObject { ["File"] = new JArray(files) });
        }

        private static void Write(HttpListenerResponse response, int status, JObject json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToString());
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }
    }
}
