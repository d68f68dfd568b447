using System.Web;

namespace WELVEBEX.Common
{
    /// <summary>
    /// The signed-in user's values, kept in the ASP.NET session. List properties of the
    /// other areas live in further partial files and return an empty list while the session holds none.
    /// </summary>
    public static partial class SessionManager
    {
        private static object Get(string key)
        {
            return HttpContext.Current?.Session?[key];
        }

        private static void Set(string key, object value)
        {
            if (HttpContext.Current?.Session != null)
            {
                HttpContext.Current.Session[key] = value;
            }
        }

        public static int TaxPayerID
        {
            get { return Get("TaxPayerID") as int? ?? 0; }
            set { Set("TaxPayerID", value); }
        }

        public static int TaxPayerTypeID
        {
            get { return Get("TaxPayerTypeID") as int? ?? 0; }
            set { Set("TaxPayerTypeID", value); }
        }

        public static int UserID
        {
            get { return Get("UserID") as int? ?? 0; }
            set { Set("UserID", value); }
        }

        public static string UserName
        {
            get { return Get("UserName") as string; }
            set { Set("UserName", value); }
        }

        public static void Clear()
        {
            HttpContext.Current?.Session?.Clear();
        }
    }
}
