/*
 * Static helpers that build a text message from an EmailDetails object and return the result of
 * SmsGateway.Send; they use no controller state.
 */
using WELVEBEX.Common;
using WELVEBEX.Stubs;

namespace WELVEBEX.Web.Controllers
{
    /// <summary>Text messages to taxpayers (through the SMS gateway).</summary>
    public partial class UtilityController : BaseController
    {
        public static bool BL_TaxPayerCreated(EmailDetails pObjEmailDetails)
        {
            string mStrMessage = "Dear " + pObjEmailDetails.TaxPayerName + ", your tax payer profile (RIN " + pObjEmailDetails.TaxPayerRIN + ") has been saved.";
            return SmsGateway.Send(pObjEmailDetails.TaxPayerMobileNumber, mStrMessage);
        }

        public static bool BL_BillGenerated(EmailDetails pObjEmailDetails)
        {
            // String concatenation turns any null field into empty text, so the message still goes
            // out with gaps; a missing RuleNames, for example, leaves it ending in "generated for
            // .".
            string mStrMessage = "Dear " + pObjEmailDetails.TaxPayerName + ", " + pObjEmailDetails.BillTypeName + " " + pObjEmailDetails.BillRefNo + " of " + pObjEmailDetails.BillAmount + " has been generated for " + pObjEmailDetails.RuleNames + ".";
            return SmsGateway.Send(pObjEmailDetails.TaxPayerMobileNumber, mStrMessage);
        }
    }
}
