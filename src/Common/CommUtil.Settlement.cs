/*
 * Settlement helpers: strings of random digits, the client address of the current request, and
 * rendering a partial view to text.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace WELVEBEX.Common
{
    public static partial class CommUtil
    {
        /// <summary>
        /// One generator is shared so that calls made close together do not start from the same
        /// time-based seed. Random is not thread-safe, which is why the loop below runs under a
        /// lock.
        /// </summary>
        private static readonly Random mObjRandom = new Random();

        /// <summary>A random number of LengthCount digits (as text).</summary>
        public static string GenerateUniqueNumber(int LengthCount)
        {
            var sbNumber = new StringBuilder();
            lock (mObjRandom)
            {
                // Each digit is drawn on its own, so leading zeros stay: a length of 4 may give
                // "0382". A length of zero or less gives an empty string.
                for (int i = 0; i < LengthCount; i++)
                {
                    sbNumber.Append(mObjRandom.Next(0, 10));
                }
            }
            return sbNumber.ToString();
        }

        /// <summary>The address of the client of the current request.</summary>
        public static string GetIPAddress()
        {
            var mObjRequest = HttpContext.Current?.Request;
            // Outside a request there is no HttpContext, and the result is an empty string instead
            // of an exception.
            if (mObjRequest == null)
            {
                return string.Empty;
            }
            return mObjRequest.UserHostAddress;
        }

        /// <summary>Renders a partial view with the given model and view data to a string.</summary>
        public static string RenderPartialToString(string viewName, object model, ControllerContext controllerContext, ViewDataDictionary viewData, TempDataDictionary tempData)
        {
            viewData = viewData ?? new ViewDataDictionary();
            // The model is set on the view data that was passed in, replacing any model it already
            // held.
            viewData.Model = model;
            using (var sw = new StringWriter())
            {
                // A registered view engine must find the partial view; otherwise View is null and
                // Render throws.
                var viewResult = ViewEngines.Engines.FindPartialView(controllerContext, viewName);
                var viewContext = new ViewContext(controllerContext, viewResult.View, viewData, tempData ?? new TempDataDictionary(), sw);
                viewResult.View.Render(viewContext, sw);
                viewResult.ViewEngine.ReleaseView(controllerContext, viewResult.View);
                return sw.GetStringBuilder().ToString();
            }
        }
    }
}
