/*
 * Signs a taxpayer or a staff user into the session and sends each to their home page. A RIN is
 * looked up first among active companies, then among active individuals. The user name is looked
 * up among active staff users only when no RIN is given. Logout clears the session.
 */
using System.Linq;
using System.Web.Mvc;
using WELVEBEX.Common;

namespace WELVEBEX.Web.Controllers
{
    /// <summary>
    /// Stand-in for the revenue service's sign-in service: no password. A taxpayer signs in with
    /// a company or individual RIN, a staff user with a user name from MST_Users.
    /// </summary>
    public class AccountController : BaseController
    {
        [HttpGet]
        public ActionResult Login()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Login(string RIN, string UserName)
        {
            // Clearing first drops the values of any earlier sign-in, so a staff user who signs in
            // after a taxpayer carries no TaxPayerID.
            SessionManager.Clear();
            if (!string.IsNullOrWhiteSpace(RIN))
            {
                string mStrRIN = RIN.Trim();
                // A RIN held by both an active company and an active individual signs in as the
                // company.
                var mObjCompany = _db.Companies.FirstOrDefault(t => t.CompanyRIN == mStrRIN && t.Active == true);
                if (mObjCompany != null)
                {
                    SessionManager.TaxPayerID = mObjCompany.CompanyID;
                    // TaxPayerTypeID tells later requests which table TaxPayerID points into.
                    SessionManager.TaxPayerTypeID = (int)EnumList.TaxPayerType.Company;
                    return RedirectToAction("Dashboard", "CorporatePanel");
                }
                var mObjIndividual = _db.Individuals.FirstOrDefault(t => t.IndividualRIN == mStrRIN && t.Active == true);
                if (mObjIndividual != null)
                {
                    SessionManager.TaxPayerID = mObjIndividual.IndividualID;
                    SessionManager.TaxPayerTypeID = (int)EnumList.TaxPayerType.Individual;
                    return RedirectToAction("Dashboard", "IndividualPanel");
                }
                // An unmatched RIN shows this message and does not fall back to the user name.
                ViewBag.Message = "No taxpayer found with RIN " + mStrRIN;
            }
            else if (!string.IsNullOrWhiteSpace(UserName))
            {
                string mStrUserName = UserName.Trim();
                var mObjUser = _db.MST_Users.FirstOrDefault(t => t.UserName == mStrUserName && t.Active == true);
                if (mObjUser != null)
                {
                    SessionManager.UserID = mObjUser.UserID;
                    SessionManager.UserName = mObjUser.UserName;
                    return RedirectToAction("List", "SFTPDataSubmitter");
                }
                ViewBag.Message = "No staff user found with user name " + mStrUserName;
            }
            else
            {
                ViewBag.Message = "Enter a RIN or a user name";
            }
            return View();
        }

        public ActionResult Logout()
        {
            SessionManager.Clear();
            return RedirectToAction("Login");
        }
    }
}
