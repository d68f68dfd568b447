/*
 * Signs in as the first seed company or the first seed individual and exercises service bills
 * through the CorporatePanel and IndividualPanel pages. It checks pages, redirects, database rows,
 * mail files and the SMS log. Most tests run once per panel, with InlineData carrying each panel's
 * references and expected amounts. Creating a bill takes two steps: the GenerateServiceBill post
 * takes the chosen service ids and redirects to an AddServiceBill URL, and that page and its post
 * complete the bill. Mail checks read only .eml files written since a time taken just before the
 * action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Npgsql;
using Xunit;

namespace WELVEBEX.Tests
{
    /// <summary>Service bills, bill details and the bill PDF in both taxpayer panels, against the seed rows.</summary>
    public class ServiceBillTests
    {
        private static KeyValuePair<string, string> F(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// The panel name picks which seed RIN signs in. Any name other than CorporatePanel means
        /// the individual.
        /// </summary>
        private static Site SignIn(string panel)
        {
            return Site.SignIn("RIN", panel == "CorporatePanel" ? "CMP0000001" : "IND0000001");
        }

        /// <summary>
        /// Returns the text of each .eml file in the Mail folder last written at or after since.
        /// The write-time filter is what limits a check to mail from the current action.
        /// </summary>
        private static IEnumerable<string> MailsSince(DateTime since)
        {
            return Directory.GetFiles(Db.AppData("Mail"), "*.eml").Where(t => File.GetLastWriteTime(t) >= since).Select(File.ReadAllText);
        }

        /// <summary>
        /// Looks up a service's database id from its code, because the form posts ids while the
        /// tests name services by code.
        /// </summary>
        private static string MDAServiceID(string code)
        {
            return Db.Scalar("SELECT \"MDAServiceID\" FROM \"MDA_Services\" WHERE \"MDAServiceCode\" = @code", new NpgsqlParameter("code", code)).ToString();
        }

        /// <summary>
        /// Asserts a redirect and returns its target exactly as the header gives it.
        /// </summary>
        private static string Location(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            return response.Headers.Location.OriginalString;
        }

        /// <summary>
        /// Each row gives the panel, the taxpayer's RIN, and the service code offered to that type.
        /// It also gives the other type's code, which must be absent here. Last come the percentage
        /// item and amount expected on the add page, and the bill's total and item count.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "CMP0000001", "MDA003", "MDA004", "Premises Levy", "10,000.00", 70000, 4)]
        [InlineData("IndividualPanel", "IND0000001", "MDA004", "MDA003", "Development Levy", "5,000.00", 20000, 3)]
        public void CreateServiceBillSavesTheChosenServicesWithTheirItemsAndNotifies(string panel, string rin, string own, string other, string percentageItem, string percentageAmount, decimal amount, long items)
        {
            using (var site = SignIn(panel))
            {
                // the services open to the taxpayer's type, to choose from
                var choose = site.GetPage("/" + panel + "/GenerateServiceBill");
                Assert.Contains(rin, choose);
                Assert.Contains(own, choose);
                Assert.Contains("MDA002", choose);
                Assert.DoesNotContain(other, choose);
                // Two services are chosen: the type's own service plus MDA001 for a company or
                // MDA002 for an individual. The totals and item counts in the InlineData rows
                // depend on this choice.
                var chosen = new[] { own, panel == "CorporatePanel" ? "MDA001" : "MDA002" };
                // Each chosen code becomes its own MDAServiceIds field, so the ids are posted as a
                // repeated key.
                var addUrl = Location(site.PostForm("/" + panel + "/GenerateServiceBill", "/" + panel + "/GenerateServiceBill",
                    new[] { F("TaxPayerID", "1"), F("TaxPayerRIN", rin) }.Concat(chosen.Select(t => F("MDAServiceIds", MDAServiceID(t))))));
                Assert.Contains("/" + panel + "/AddServiceBill?", addUrl);
                // The redirect carries the choice forward in its query string, which must include
                // an stsmid parameter.
                Assert.Contains("stsmid=", addUrl);

                // the chosen services with their items, a percentage item at its percentage of the base
                var add = site.GetPage(addUrl);
                Assert.Contains(own + " - ", add);
                Assert.Contains(percentageItem, add);
                Assert.Contains(percentageAmount, add);

                // The random notes text is the only handle on the new row, so every lookup below
                // keys on it.
                var notes = "New bill " + Guid.NewGuid().ToString("N").Substring(0, 8);
                // The start time is set two seconds before the post, giving the write-time filter
                // in MailsSince some slack.
                var since = DateTime.Now.AddSeconds(-2);
                // the bill is the signed-in taxpayer's, whatever taxpayer id the form carries
                var details = Location(site.PostForm(addUrl, "/" + panel + "/AddServiceBill", new[] { F("TaxPayerID", "2"), F("TaxPayerTypeID", panel == "CorporatePanel" ? "2" : "1"),
                    F("TaxPayerRIN", rin), F("Notes", notes), F("SettlementDuedate", "2026-12-31") }));
                Assert.StartsWith("/" + panel + "/Details", details);
                // The success message is read from a new GET of the Details page after the
                // redirect.
                Assert.Contains("Service Bill Added Successfully", site.GetPage("/" + panel + "/Details"));

                var refNo = (string)Db.Scalar("SELECT \"ServiceBillRefNo\" FROM \"ServiceBills\" WHERE \"Notes\" = @notes", new NpgsqlParameter("notes", notes));
                // The generated reference number must start with SB.
                Assert.StartsWith("SB", refNo);
                Assert.Equal(1, Db.Scalar("SELECT \"TaxPayerID\" FROM \"ServiceBills\" WHERE \"Notes\" = @notes", new NpgsqlParameter("notes", notes)));
                Assert.Equal(new DateTime(2026, 12, 31), Db.Scalar("SELECT \"SettlementDueDate\" FROM \"ServiceBills\" WHERE \"Notes\" = @notes", new NpgsqlParameter("notes", notes)));
                // the bill amount is the sum of its items
                Assert.Equal(amount, Db.Scalar("SELECT \"ServiceBillAmount\" FROM \"ServiceBills\" WHERE \"Notes\" = @notes", new NpgsqlParameter("notes", notes)));
                Assert.Equal(amount, Db.Scalar("SELECT SUM(i.\"ServiceAmount\") FROM \"ServiceBills\" b JOIN \"MAP_ServiceBill_MDAService\" s ON s.\"ServiceBillID\" = b.\"ServiceBillID\" " +
                    "JOIN \"MAP_ServiceBill_MDAServiceItem\" i ON i.\"SBSID\" = s.\"SBSID\" WHERE b.\"Notes\" = @notes", new NpgsqlParameter("notes", notes)));
                // Counts the item rows across both chosen services: 4 for the company row and 3
                // for the individual row.
                Assert.Equal(items, Db.Count("SELECT COUNT(*) FROM \"ServiceBills\" b JOIN \"MAP_ServiceBill_MDAService\" s ON s.\"ServiceBillID\" = b.\"ServiceBillID\" " +
                    "JOIN \"MAP_ServiceBill_MDAServiceItem\" i ON i.\"SBSID\" = s.\"SBSID\" WHERE b.\"Notes\" = @notes", new NpgsqlParameter("notes", notes)));

                // The bill mail must name the reference number and carry no PDF attachment.
                Assert.Contains(MailsSince(since), t => t.Contains("Service Bill Generated : " + refNo) && !t.Contains("application/pdf"));
                // The SMS text formats the amount with thousands separators and two decimals under
                // the invariant culture, so 70000 appears as 70,000.00.
                Assert.Contains("Service Bill " + refNo + " of " + amount.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture), Db.SmsLog());
            }
        }

        [Fact]
        public void ServiceBillWithoutAServiceIsRefusedAndNothingIsSaved()
        {
            foreach (var panel in new[] { "CorporatePanel", "IndividualPanel" })
            {
                using (var site = SignIn(panel))
                {
                    // Counts every bill before and after, so a row saved under any taxpayer would
                    // fail the test.
                    var before = Db.Count("SELECT COUNT(*) FROM \"ServiceBills\"");
                    // GenerateServiceBill is posted with no MDAServiceIds and still redirects to
                    // an add URL. The refusal comes only at the AddServiceBill post, which returns
                    // 200 with the message.
                    var addUrl = Location(site.PostForm("/" + panel + "/GenerateServiceBill", "/" + panel + "/GenerateServiceBill", new[] { F("TaxPayerID", "1") }));
                    var response = site.PostForm(addUrl, "/" + panel + "/AddServiceBill", new[] { F("TaxPayerID", "1"), F("Notes", "empty"), F("SettlementDuedate", "2026-12-31") });
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Contains("Please Add Atleast One MDA Service", Site.Text(response));
                    Assert.Equal(before, Db.Count("SELECT COUNT(*) FROM \"ServiceBills\""));
                }
            }
        }

        /// <summary>
        /// Each row names a seed service bill of the signed-in taxpayer, an item its edit page
        /// lists, and its amount. Editing the notes and due date must leave that amount unchanged.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "CMP0000001", "SB00000001", "2", "40,000.00")]
        [InlineData("IndividualPanel", "IND0000001", "SB00000002", "1", "10,000.00")]
        public void EditServiceBillShowsItsServicesAndSavesNotesAndDueDate(string panel, string rin, string refNo, string type, string amount)
        {
            using (var site = SignIn(panel))
            {
                // The edit URL takes the database id, so it is looked up from the reference
                // number.
                var id = Db.Scalar("SELECT \"ServiceBillID\" FROM \"ServiceBills\" WHERE \"ServiceBillRefNo\" = @ref", new NpgsqlParameter("ref", refNo)).ToString();
                var url = "/" + panel + "/EditServiceBill?sbid=" + id;
                var form = site.GetPage(url);
                Assert.Contains(panel == "CorporatePanel" ? "Survey Fee" : "Signage Fee", form);
                Assert.Contains(amount, form);

                var notes = "Edited " + Guid.NewGuid().ToString("N").Substring(0, 8);
                var details = Location(site.PostForm(url, "/" + panel + "/EditServiceBill", new[] { F("ServiceBillID", id), F("TaxPayerID", "1"), F("TaxPayerTypeID", type),
                    F("TaxPayerRIN", rin), F("Notes", notes), F("SettlementDuedate", "2026-11-30") }));
                Assert.StartsWith("/" + panel + "/Details", details);
                Assert.Contains("Service Bill Updated Successfully", site.GetPage("/" + panel + "/Details"));
                Assert.Equal(notes, Db.Scalar("SELECT \"Notes\" FROM \"ServiceBills\" WHERE \"ServiceBillRefNo\" = @ref", new NpgsqlParameter("ref", refNo)));
                Assert.Equal(new DateTime(2026, 11, 30), Db.Scalar("SELECT \"SettlementDueDate\" FROM \"ServiceBills\" WHERE \"ServiceBillRefNo\" = @ref", new NpgsqlParameter("ref", refNo)));
                // The amount shown on the form, parsed as an invariant-culture decimal, must still
                // equal the stored total. This shows the edit changed only the notes and due date.
                Assert.Equal(decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture), Db.Scalar("SELECT \"ServiceBillAmount\" FROM \"ServiceBills\" WHERE \"ServiceBillRefNo\" = @ref", new NpgsqlParameter("ref", refNo)));
            }
        }

        /// <summary>
        /// Each row lists text expected on the assessment detail page and on the service bill
        /// detail page of the taxpayer's bill with that id, all drawn from the seed rows.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "1", new[] { "Land Use Charge 2024", "Property Tax", "105,000.00", "55,000.00", "Ground Rent", "53,000.00", "Debit", "2,500.00", "POS", "ST00000001" },
            new[] { "Processing Fee", "-1,000.00", "24,000.00", "Survey Fee", "16,000.00", "Credit", "750.00", "Online Payment", "Bank Transfer" })]
        [InlineData("IndividualPanel", "2", new[] { "Land Use Charge 2024", "Property Tax", "58,000.00", "Ground Rent", "21,200.00", "Credit", "1,000.00", "POS" },
            new[] { "Signage Permit", "Signage Fee", "10,500.00", "400.00", "Online Payment", "ST00000002" })]
        public void BillDetailShowsTheAssessmentForABAndTheServiceBillForSB(string panel, string id, string[] assessment, string[] serviceBill)
        {
            using (var site = SignIn(panel))
            {
                // The billrefno prefix, AB or SB, picks the kind of bill, while billid gives its
                // id. For id 1 the references are AB00000001 and SB00000001.
                var page = site.GetPage("/" + panel + "/BillDetail?billid=" + id + "&billrefno=AB0000000" + id);
                Assert.Contains("Assessment Bill AB0000000" + id, page);
                foreach (var text in assessment)
                    Assert.Contains(text, page);
                page = site.GetPage("/" + panel + "/BillDetail?billid=" + id + "&billrefno=SB0000000" + id);
                Assert.Contains("Service Bill SB0000000" + id, page);
                // Only the service bill page links to its edit form.
                Assert.Contains("EditServiceBill?sbid=" + id, page);
                foreach (var text in serviceBill)
                    Assert.Contains(text, page);
                // a bill's settlement methods are those all its rules or services allow
                Assert.DoesNotContain("<li>Cash</li>", page);
            }
        }

        [Theory]
        [InlineData("CorporatePanel", "3")]
        [InlineData("IndividualPanel", "1")]
        public void AnotherTaxpayersOrAnUnknownBillGoesBackToTheDashboard(string panel, string other)
        {
            // bills ending in 3 are the second company's; company 1 and individual 1 share the TaxPayerID 1
            using (var site = SignIn(panel))
            {
                // Both the detail action and the PDF action are tried with the other taxpayer's
                // assessment, the other taxpayer's service bill, and a reference whose prefix is
                // neither AB nor SB. Every one must redirect to the dashboard.
                foreach (var action in new[] { "BillDetail", "GenerateBill" })
                    foreach (var query in new[] { "billid=" + other + "&billrefno=AB0000000" + other, "billid=" + other + "&billrefno=SB0000000" + other, "billid=2&billrefno=XX00000002" })
                        Assert.Equal("/" + panel + "/Dashboard", Location(site.Get("/" + panel + "/" + action + "?" + query)));
                // nor another taxpayer's service bill to edit
                Assert.Equal("/" + panel + "/Dashboard", Location(site.Get("/" + panel + "/EditServiceBill?sbid=" + other)));
                // This is the signed-in taxpayer's own service bill id: 1 for the company and 2
                // for the individual.
                var own = panel == "CorporatePanel" ? "1" : "2";
                // The post goes through the taxpayer's own edit URL but names the other bill in
                // ServiceBillID. It must still be turned away, and the count below shows no bill
                // took the notes.
                Assert.Equal("/" + panel + "/Dashboard", Location(site.PostForm("/" + panel + "/EditServiceBill?sbid=" + own, "/" + panel + "/EditServiceBill",
                    new[] { F("ServiceBillID", other), F("Notes", "Not my bill"), F("SettlementDuedate", "2026-11-30") })));
                Assert.Equal(0, Db.Count("SELECT COUNT(*) FROM \"ServiceBills\" WHERE \"Notes\" = 'Not my bill'"));
            }
        }

        /// <summary>
        /// Each row gives the taxpayer name and the lines expected in the PDF text: the adjustment
        /// line for the assessment and the late-charge line for the service bill.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "1", "Harbour Trading", "TypeName=Debit; Amount=5000", "LateChargeLine=Survey Fee")]
        [InlineData("IndividualPanel", "2", "Amaka Okafor", "TypeName=Credit; Amount=2000", "LateChargeLine=Signage Fee")]
        public void GenerateBillReturnsThePdfSavesItAndMailsIt(string panel, string id, string name, string adjustment, string lateCharge)
        {
            using (var site = SignIn(panel))
            {
                // The same checks run for the assessment and the service bill that share this id.
                foreach (var refNo in new[] { "AB0000000" + id, "SB0000000" + id })
                {
                    var since = DateTime.Now.AddSeconds(-2);
                    var response = site.Get("/" + panel + "/GenerateBill?billid=" + id + "&billrefno=" + refNo);
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
                    // The response bytes are read as ASCII, and the label lines asserted below
                    // must appear as readable text in them.
                    var pdf = Encoding.ASCII.GetString(response.Content.ReadAsByteArrayAsync().Result);
                    Assert.StartsWith("%PDF", pdf);
                    // rptBillType must be 1 for an AB reference and 2 for an SB reference.
                    foreach (var text in new[] { "rptReferenceNumber: " + refNo, "rptTaxPayerName: " + name, "rptBillType: " + (refNo.StartsWith("AB") ? "1" : "2"), "dsAdjustment:", "dsLateCharge:" })
                        Assert.Contains(text, pdf);
                    Assert.Contains(refNo.StartsWith("AB") ? adjustment : lateCharge, pdf);

                    // Saved copies are found by their "_refNo.pdf" suffix and write time. Exactly
                    // one must be new, and it must hold the same bytes as the response.
                    var saved = Directory.GetFiles(Path.Combine(Db.AppData("Documents"), "Bills"), "*_" + refNo + ".pdf").Where(t => File.GetLastWriteTime(t) >= since).ToList();
                    Assert.Single(saved);
                    Assert.Equal(pdf, Encoding.ASCII.GetString(File.ReadAllBytes(saved[0])));
                    // The mail must attach that saved file under its file name.
                    Assert.Contains(MailsSince(since), t => t.Contains("To: bills@welvebex.local") && t.Contains("Bill Generated : " + refNo)
                        && t.Contains("filename=" + Path.GetFileName(saved[0])) && t.Contains("application/pdf"));
                }
            }
        }
    }
}
