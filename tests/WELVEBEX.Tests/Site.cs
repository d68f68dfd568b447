using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Npgsql;

namespace WELVEBEX.Tests
{
    /// <summary>A browser session against the started site: cookies, the anti-forgery token, forms.</summary>
    public class Site : IDisposable
    {
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("WELVEBEX_URL") ?? "http://127.0.0.1:8080";
        private readonly HttpClient mObjClient;

        public Site()
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            mObjClient = new HttpClient(handler) { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
        }

        public static Site SignIn(string field, string value)
        {
            var site = new Site();
            var response = site.PostForm("/Account/Login", "/Account/Login", new Dictionary<string, string> { { field, value } });
            if (response.StatusCode != HttpStatusCode.Redirect)
                throw new InvalidOperationException("sign-in failed for " + value);
            return site;
        }

        public static Site Staff() { return SignIn("UserName", "admin"); }

        public HttpResponseMessage Get(string url)
        {
            return mObjClient.GetAsync(url).Result;
        }

        public string GetPage(string url)
        {
            var response = Get(url);
            var text = response.Content.ReadAsStringAsync().Result;
            if (response.StatusCode != HttpStatusCode.OK)
                throw new InvalidOperationException(url + " answered " + (int)response.StatusCode + ": " + text);
            return text;
        }

        public HttpResponseMessage Post(string url, IEnumerable<KeyValuePair<string, string>> fields)
        {
            return mObjClient.PostAsync(url, new FormUrlEncodedContent(fields)).Result;
        }

        /// <summary>Gets the form page, then posts the fields with the page's anti-forgery token.</summary>
        public HttpResponseMessage PostForm(string formUrl, string postUrl, IEnumerable<KeyValuePair<string, string>> fields)
        {
            var page = GetPage(formUrl);
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var all = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("__RequestVerificationToken", token) };
            all.AddRange(fields);
            return Post(postUrl, all);
        }

        /// <summary>
        /// Posts the form of the page as a browser does: every input the page renders with its value (checkboxes only when
        /// given), the given fields in place of the page's. A given field the page does not render fails the call.
        /// </summary>
        public HttpResponseMessage SubmitForm(string formUrl, string postUrl, IEnumerable<KeyValuePair<string, string>> fields)
        {
            var page = GetPage(formUrl);
            var given = fields.ToList();
            var missing = given.Select(f => f.Key).Where(k => !page.Contains("name=\"" + k + "\"")).ToList();
            if (missing.Count > 0)
                throw new InvalidOperationException(formUrl + " renders no field " + string.Join(", ", missing));
            var all = new List<KeyValuePair<string, string>>();
            foreach (Match input in Regex.Matches(page, "<input [^>]*>"))
            {
                string name = Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                if (name == "" || input.Value.Contains("type=\"checkbox\"") || given.Any(f => f.Key == name))
                    continue;
                all.Add(new KeyValuePair<string, string>(name, WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value)));
            }
            all.AddRange(given);
            return Post(postUrl, all);
        }

        public static string Text(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            mObjClient.Dispose();
        }
    }

    /// <summary>Reads the site's database through the connection string of src/Web.config.</summary>
    public static class Db
    {
        private static string ConnectionString()
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(Db).Assembly.Location));
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "src", "Web.config")))
                dir = dir.Parent;
            var config = XDocument.Load(Path.Combine(dir.FullName, "src", "Web.config"));
            return config.Descendants("add").First(e => (string)e.Attribute("name") == "WELVEBEXEntities").Attribute("connectionString").Value;
        }

        public static object Scalar(string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString()))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddRange(parameters);
                    return command.ExecuteScalar();
                }
            }
        }

        public static long Count(string sql, params NpgsqlParameter[] parameters)
        {
            return Convert.ToInt64(Scalar(sql, parameters));
        }
    }
}
