/*
 * Holds what a taxpayer notice is about and sends mail through an SmtpClient configured in
 * Web.config. SendEmail builds one message and adds the given attachments. When the configured
 * delivery method is a pickup directory, it resolves that folder, creates it and sets it on the
 * client before sending. A failed send propagates as an exception.
 */
using System.Collections;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web.Hosting;

namespace WELVEBEX.Common
{
    /// <summary>What a taxpayer notice (email or SMS) is about.</summary>
    public class EmailDetails
    {
        public int TaxPayerTypeID { get; set; }
        public string TaxPayerTypeName { get; set; }
        public int TaxPayerID { get; set; }
        public string TaxPayerName { get; set; }
        public string TaxPayerRIN { get; set; }
        public string TaxPayerMobileNumber { get; set; }
        public string TaxPayerEmail { get; set; }
        public string ContactAddress { get; set; }
        public string TaxPayerTIN { get; set; }
        public int LoggedInUserID { get; set; }
        public string BillRefNo { get; set; }
        /// <summary>
        /// BillAmount is held as text, so it stores a figure that has already been formatted, such
        /// as the output of GetFormatedCurrency.
        /// </summary>
        public string BillAmount { get; set; }
        public string BillTypeName { get; set; }
        public string RuleNames { get; set; }
    }

    public static class EmailHandler
    {
        /// <summary>Sends a message through the SMTP settings of Web.config (system.net/mailSettings).</summary>
        public static bool SendEmail(string pStrFrom, string pStrTo, string pStrSubject, bool pBlnIsHtml, string pStrBody, ArrayList pArrAttachment)
        {
            // Disposing the message also disposes the attachments added to it, so callers cannot
            // reuse those attachments after this call.
            using (MailMessage mObjMessage = new MailMessage(pStrFrom, pStrTo, pStrSubject, pStrBody ?? string.Empty))
            {
                mObjMessage.IsBodyHtml = pBlnIsHtml;
                if (pArrAttachment != null)
                {
                    // Each item of the list must be an Attachment; an item of any other type
                    // throws InvalidCastException here.
                    foreach (Attachment mObjAttachment in pArrAttachment)
                    {
                        mObjMessage.Attachments.Add(mObjAttachment);
                    }
                }
                using (SmtpClient mObjClient = new SmtpClient())
                {
                    // the pickup folder of Web.config (a folder under the site), which Mono's SmtpClient does not read itself
                    var mObjSmtp = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
                    if (mObjSmtp != null && mObjSmtp.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    {
                        string mStrFolder = mObjSmtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
                        // A relative folder such as "App_Data/Mail" is mapped under the site root;
                        // a rooted path is used as given.
                        if (!Path.IsPathRooted(mStrFolder))
                        {
                            mStrFolder = HostingEnvironment.MapPath("~/" + mStrFolder);
                        }
                        // Creates the folder when it is missing and does nothing when it already
                        // exists.
                        Directory.CreateDirectory(mStrFolder);
                        mObjClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                        mObjClient.PickupDirectoryLocation = mStrFolder;
                    }
                    mObjClient.Send(mObjMessage);
                }
            }
            // The method only ever returns true; every failure surfaces as an exception instead.
            return true;
        }
    }
}
