/*
 * getUrl gives the route's controller and action as a path, e.g. "/Account/Login".
 */
namespace WELVEBEX.Web.Controllers
{
    public partial class BaseController
    {
        /// <summary>The request's /Controller/Action.</summary>
        public string getUrl()
        {
            return "/" + RouteData.Values["controller"] + "/" + RouteData.Values["action"];
        }
    }
}
