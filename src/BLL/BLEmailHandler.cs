/*
 * Builds HTML notification emails for a taxpayer from an EmailDetails object and passes them to
 * EmailHandler.SendEmail, with the sender address taken from the configured SMTP mail settings.
 * Each public method builds a subject and a body by string concatenation and returns SendEmail's
 * result unchanged. A null field in EmailDetails shows up as empty text, because C# concatenation
 * treats null as an empty string.
 */
using System.Configuration;
using System.Net.Configuration;
using WELVEBEX.Common;

namespace WELVEBEX.BLL
{
    /// <summary>The emails sent to a taxpayer (through EmailHandler and the SMTP settings of Web.config).</summary>
    public static class BLEmailHandler
    {
        private static string FromAddress()
        {
            // The system.net mailSettings smtp section is read again on every call. When the
            // section is absent, the as-cast yields null and a null sender is passed on.
            var mObjSmtp = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
            return mObjSmtp != null ? mObjSmtp.From : null;
        }

        public static bool BL_TaxPayerCreated(EmailDetails pObjEmailDetails)
        {
            string mStrSubject = "Tax Payer Profile : " + pObjEmailDetails.TaxPayerRIN;
            string mStrBody = "<p>Dear " + pObjEmailDetails.TaxPayerName + ",</p>"
                + "<p>Your " + pObjEmailDetails.TaxPayerTypeName + " tax payer profile has been saved.</p>"
                + "<p>RIN: " + pObjEmailDetails.TaxPayerRIN + "<br/>TIN: " + pObjEmailDetails.TaxPayerTIN
                + "<br/>Mobile Number: " + pObjEmailDetails.TaxPayerMobileNumber + "<br/>Contact Address: " + pObjEmailDetails.ContactAddress + "</p>";
            // The subject carries the RIN so the taxpayer can tell which profile was saved. The
            // body repeats the RIN and also gives the TIN, mobile number and contact address.
            return EmailHandler.SendEmail(FromAddress(), pObjEmailDetails.TaxPayerEmail, mStrSubject, true, mStrBody, null);
        }

        public static bool BL_BillGenerated(EmailDetails pObjEmailDetails)
        {
            string mStrSubject = pObjEmailDetails.BillTypeName + " Generated : " + pObjEmailDetails.BillRefNo;
            string mStrBody = "<p>Dear " + pObjEmailDetails.TaxPayerName + " (" + pObjEmailDetails.TaxPayerRIN + "),</p>"
                + "<p>A " + pObjEmailDetails.BillTypeName + " " + pObjEmailDetails.BillRefNo + " of " + pObjEmailDetails.BillAmount
                + " has been generated for " + pObjEmailDetails.RuleNames + ".</p>";
            return EmailHandler.SendEmail(FromAddress(), pObjEmailDetails.TaxPayerEmail, mStrSubject, true, mStrBody, null);
        }
    }
}
