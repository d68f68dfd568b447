/*
 * Drives the running site over HTTP the way a signed-in browser would, and reads the site's
 * database directly for checks. Site keeps one HttpClient with a cookie container, so the session
 * cookie from SignIn carries over to every later request. PostForm and SubmitForm always fetch the
 * form page before posting. Db finds the checkout by climbing from the test assembly's folder,
 * then reads the connection string from src/Web.config for each query.
 */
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
        /// <summary>
        /// The WELVEBEX_URL environment variable overrides the address; without it the tests use
        /// local port 8080.
        /// </summary>
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("WELVEBEX_URL") ?? "http://127.0.0.1:8080";
        private readonly HttpClient mObjClient;

        public Site()
        {
            // Redirects are not followed, so callers see the 302 itself, and the cookie container
            // holds the session between requests.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            mObjClient = new HttpClient(handler) { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
        }

        public static Site SignIn(string field, string value)
        {
            var site = new Site();
            var response = site.PostForm("/Account/Login", "/Account/Login", new Dictionary<string, string> { { field, value } });
            // A successful login answers with a redirect; any other status, including a 200 that
            // re-renders the form, counts as a failed sign-in.
            if (response.StatusCode != HttpStatusCode.Redirect)
                throw new InvalidOperationException("sign-in failed for " + value);
            return site;
        }

        public static Site Staff() { return SignIn("UserName", "admin"); }

        public HttpResponseMessage Get(string url)
        {
            // Blocks on the async call, so a network failure surfaces as an AggregateException.
            return mObjClient.GetAsync(url).Result;
        }

        public string GetPage(string url)
        {
            var response = Get(url);
            var text = response.Content.ReadAsStringAsync().Result;
            // Every status other than 200 throws, including redirects, and the message carries the
            // status and body.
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
            // The pattern expects the attributes in the exact order name, type, value.
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            // The token goes first, then the caller's fields in their given order.
            var all = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("__RequestVerificationToken", token) };
            all.AddRange(fields);
            return Post(postUrl, all);
        }

        /// <summary>Posts the page's form as a browser does: each input the page renders (no checkboxes) with its value, the given fields, which the page must render, in their place.</summary>
        public HttpResponseMessage SubmitForm(string formUrl, string postUrl, IEnumerable<KeyValuePair<string, string>> fields)
        {
            var page = GetPage(formUrl);
            var all = fields.ToList();
            // A field only needs its name="..." text somewhere on the page; the first field not
            // found throws.
            foreach (var field in all.Where(f => !page.Contains("name=\"" + f.Key + "\"")))
                throw new InvalidOperationException(formUrl + " renders no field " + field.Key);
            // A caller's field replaces the page's own value, and checkboxes are left out. For
            // example, a page input name="Phone" value="1 &amp; 2" with no Phone field given posts
            // Phone as "1 & 2"; an input with no value attribute posts an empty string.
            foreach (Match input in Regex.Matches(page, "<input [^>]*name=\"([^\"]*)\"[^>]*>"))
            {
                if (!input.Value.Contains("type=\"checkbox\"") && !all.Any(f => f.Key == input.Groups[1].Value))
                    all.Add(new KeyValuePair<string, string>(input.Groups[1].Value, WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value)));
            }
            // The caller's fields come first, followed by the page's remaining inputs in page
            // order.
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
        /// <summary>The checkout: the folder above the test assembly that holds src/Web.config.</summary>
        public static readonly string Root = FindRoot(new DirectoryInfo(Path.GetDirectoryName(typeof(Db).Assembly.Location)));

        private static string FindRoot(DirectoryInfo dir)
        {
            // Climbs one parent folder per call until it finds a folder containing src/Web.config.
            return File.Exists(Path.Combine(dir.FullName, "src", "Web.config")) ? dir.FullName : FindRoot(dir.Parent);
        }

        public static string AppData(string file)
        {
            return Path.Combine(Root, "src", "App_Data", file);
        }

        public static string SmsLog()
        {
            // Reads the whole log file at once and throws if the file does not exist.
            return File.ReadAllText(AppData("Sms/sms.log"));
        }

        private static string ConnectionString()
        {
            // Web.config is loaded again on every query.
            var config = XDocument.Load(Path.Combine(Root, "src", "Web.config"));
            // Takes the first add element named WELVEBEXEntities anywhere in the file, and throws
            // if there is none.
            return config.Descendants("add").First(e => (string)e.Attribute("name") == "WELVEBEXEntities").Attribute("connectionString").Value;
        }

        public static object Scalar(string sql, params NpgsqlParameter[] parameters)
        {
            // Each call opens its own connection and disposes it afterwards.
            using (var connection = new NpgsqlConnection(ConnectionString()))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddRange(parameters);
                    // Returns the first column of the first row, or null when the query returns no
                    // rows.
                    return command.ExecuteScalar();
                }
            }
        }

        public static long Count(string sql, params NpgsqlParameter[] parameters)
        {
            // Convert.ToInt64 turns a null result into 0, and widens the bigint that count(*)
            // returns.
            return Convert.ToInt64(Scalar(sql, parameters));
        }
    }
}
