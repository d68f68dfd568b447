using System.Web.Mvc;
using WELVEBEX.Common;
using WELVEBEX.Stubs;

namespace WELVEBEX.Web.Controllers
{
    /// <summary>The staff's access check and the settlement text message.</summary>
    public partial class UtilityController
    {
        /// <summary>Access to a staff page (by its /Controller/Action) is granted while a staff user is signed in.</summary>
        public bool CheckAccess(string url)
        {
            return SessionManager.UserID > 0;
        }

        public ActionResult AccessDenied()
        {
            return View();
        }

        public static bool BL_SettlementReceived(EmailDetails pObjEmailDetails)
        {
            string mStrMessage = "Dear " + pObjEmailDetails.TaxPayerName + ", your payment of " + pObjEmailDetails.BillAmount + " has been received from your payment account (settlement " + pObjEmailDetails.BillRefNo + ").";
            return SmsGateway.Send(pObjEmailDetails.TaxPayerMobileNumber, mStrMessage);
        }
    }
}
