/*
 * Before each action it decorates runs, this filter redirects to Account/Login while
 * SessionManager.UserID is zero, and otherwise lets the action proceed.
 */
using System.Web.Mvc;
using System.Web.Routing;
using WELVEBEX.Common;

namespace WELVEBEX.Web.Filters
{
    /// <summary>Sends every request to Account/Login while no staff user is signed in.</summary>
    public class SessionTimeoutAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (SessionManager.UserID == 0)
            {
                // Setting Result short-circuits the request, so the action itself never runs.
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary { { "controller", "Account" }, { "action", "Login" } });
                return;
            }
            base.OnActionExecuting(filterContext);
        }
    }
}
