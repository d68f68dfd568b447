/*
 * Exercises the taxpayer panels end to end over HTTP. Each test signs in as a seeded company or
 * individual through Site.SignIn, requests or posts panel pages, and checks the returned HTML, the
 * status code and the redirect target. Where an action writes, it also reads back through Db the
 * database row, the mail files and the SMS log. The theories run one body for both panels, with
 * each panel's own seed identifiers passed as data. All tests share the seeded database, and the
 * edit tests rename company 1 and individual 1, so other checks read the current name back or
 * compare only first words and RINs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

namespace WELVEBEX.Tests
{
    /// <summary>The taxpayer panels (CorporatePanel for CMP0000001, IndividualPanel for IND0000001) against the seed rows.</summary>
    public class PanelTests
    {
        /// <summary>
        /// Shorthand for one form field; Post and PostForm take sequences of these pairs as the
        /// posted fields.
        /// </summary>
        private static KeyValuePair<string, string> F(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// Any panel name other than "CorporatePanel" signs in as individual IND0000001, so a
        /// misspelt panel silently tests the individual.
        /// </summary>
        private static Site SignIn(string panel)
        {
            return Site.SignIn("RIN", panel == "CorporatePanel" ? "CMP0000001" : "IND0000001");
        }

        /// <summary>
        /// Reads the name straight from the database rather than from a page, so the edit tests can
        /// compare it before and after a post.
        /// </summary>
        private static string CompanyName()
        {
            return (string)Db.Scalar("SELECT \"CompanyName\" FROM \"Companies\" WHERE \"CompanyRIN\" = 'CMP0000001'");
        }

        /// <summary>
        /// Every action must appear as an exact href on the dashboard. "NotficationList" is spelled
        /// as the route is, so correcting it here alone would fail the test.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel")]
        [InlineData("IndividualPanel")]
        public void DashboardLinksToEveryPage(string panel)
        {
            using (var site = SignIn(panel))
            {
                var page = site.GetPage("/" + panel + "/Dashboard");
                foreach (var action in new[] { "List", "Details", "Edit", "Business", "Building", "Land", "Vehicle", "SearchBusiness", "SearchBuilding", "SearchLand", "SearchVehicle",
                    "AddBusiness", "AddBuilding", "AddLand", "AddVehicle", "BillList", "AssessmentBill", "ServiceBill", "SettlementList", "PaymentAccountList", "NotficationList", "AssessmentRule", "MDAService", "Report" })
                    Assert.Contains("href=\"/" + panel + "/" + action + "\"", page);
            }
        }

        /// <summary>
        /// Each row gives a panel its own seed land, assessment bill, settlement and MDA service
        /// text, which its Details page must all show.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "CMP0000001", "LND0000001", "AB00000001", "ST00000001", "MDA001 - Certificate of Occupancy Processing")]
        [InlineData("IndividualPanel", "IND0000001", "LND0000002", "AB00000002", "ST00000002", "MDA002 - Signage Permit")]
        public void ProfileListAndDetailsShowTheTaxpayerWithAssetsRulesBillsPaymentsAndServices(string panel, string rin, string land, string assessment, string settlement, string service)
        {
            using (var site = SignIn(panel))
            {
                Assert.Contains(rin, site.GetPage("/" + panel + "/List"));
                var page = site.GetPage("/" + panel + "/Details");
                foreach (var text in new[] { rin, land, "Land Use Charge 2024", assessment, settlement, service })
                    Assert.Contains(text, page);
            }
        }

        /// <summary>
        /// Checks the form first shows the current tax office and economic activity, then posts a
        /// full profile and follows it through the database, the flash message, the mail file and
        /// the SMS log.
        /// </summary>
        [Fact]
        public void CorporateEditSavesTheProfileAndSendsEmailAndSms()
        {
            using (var site = SignIn("CorporatePanel"))
            {
                var form = site.GetPage("/CorporatePanel/Edit");
                Assert.Contains("Northgate Tax Office", form);
                Assert.Contains("Trading", form);
                // The six-character random suffix gives every run a new name, so the check on the
                // saved name cannot pass on a value left by an earlier run.
                var name = "Harbour Trading " + Guid.NewGuid().ToString("N").Substring(0, 6);
                // Mail files last written more than two seconds before the post are ignored, so
                // messages from earlier runs cannot satisfy the mail check.
                var since = DateTime.Now.AddSeconds(-2);
                var response = site.PostForm("/CorporatePanel/Edit", "/CorporatePanel/Edit", new[] { F("CompanyRIN", "CMP0000001"), F("CompanyName", name), F("TIN", "TIN-10001"),
                    F("MobileNumber1", "08030000001"), F("EmailAddress1", "accounts@harbourtrading.test"), F("TaxOfficeID", "2"), F("EconomicActivitiesID", "1"), F("NotificationMethodID", "1"),
                    F("ContactAddress", "12 Seaview Road"), F("CACRegistrationNumber", "RC100001") });
                // A successful save answers with a redirect to Details rather than re-rendering
                // the form; a 200 here means validation failed.
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                Assert.EndsWith("/CorporatePanel/Details", response.Headers.Location.OriginalString);
                Assert.Equal(name, CompanyName());
                // Db.Scalar returns a boxed value compared with the int 2, so this holds only if
                // the column comes back as an Int32.
                Assert.Equal(2, Db.Scalar("SELECT \"TaxOfficeID\" FROM \"Companies\" WHERE \"CompanyRIN\" = 'CMP0000001'"));
                // The success message appears on the next page load after the redirect, not in the
                // POST response.
                Assert.Contains("Company Updated Successfully", site.GetPage("/CorporatePanel/Details"));
                Assert.Contains(Directory.GetFiles(Db.AppData("Mail"), "*.eml").Where(t => File.GetLastWriteTime(t) >= since), t => File.ReadAllText(t).Contains("Tax Payer Profile : CMP0000001"));
                // The SMS log line is tab-separated as time, number and text, so this checks that
                // the number is followed directly by text starting "Dear " and the new name.
                Assert.Contains("08030000001\tDear " + name, Db.SmsLog());
            }
        }

        /// <summary>
        /// The form shows the date of birth as 14/03/1985, and the same day-first string is posted
        /// back; the read-back must give 14 March, so it has to be parsed day first.
        /// </summary>
        [Fact]
        public void IndividualEditSavesTheProfileAndSendsEmailAndSms()
        {
            using (var site = SignIn("IndividualPanel"))
            {
                var form = site.GetPage("/IndividualPanel/Edit");
                foreach (var text in new[] { "14/03/1985", "Female", "Mrs", "Married", "Nigerian", "Salary Earner" })
                    Assert.Contains(text, form);
                var last = "Okafor " + Guid.NewGuid().ToString("N").Substring(0, 6);
                var since = DateTime.Now.AddSeconds(-2);
                var response = site.PostForm("/IndividualPanel/Edit", "/IndividualPanel/Edit", new[] { F("GenderID", "2"), F("TitleID", "2"), F("FirstName", "Amaka"), F("LastName", last),
                    F("DOB", "14/03/1985"), F("TIN", "TIN-20001"), F("MobileNumber1", "08030000002"), F("EmailAddress1", "amaka.okafor@mail.test"), F("TaxOfficeID", "1"), F("MaritalStatusID", "2"),
                    F("NationalityID", "1"), F("EconomicActivitiesID", "3"), F("NotificationMethodID", "2"), F("ContactAddress", "4 Palm Close") });
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                Assert.EndsWith("/IndividualPanel/Details", response.Headers.Location.OriginalString);
                Assert.Equal(last, Db.Scalar("SELECT \"LastName\" FROM \"Individuals\" WHERE \"IndividualRIN\" = 'IND0000001'"));
                // The stored value must come back as a DateTime equal to midnight of that day; any
                // time part would fail the comparison.
                Assert.Equal(new DateTime(1985, 3, 14), Db.Scalar("SELECT \"DOB\" FROM \"Individuals\" WHERE \"IndividualRIN\" = 'IND0000001'"));
                Assert.Contains("Individual Updated Successfully", site.GetPage("/IndividualPanel/Details"));
                Assert.Contains(Directory.GetFiles(Db.AppData("Mail"), "*.eml").Where(t => File.GetLastWriteTime(t) >= since), t => File.ReadAllText(t).Contains("To: amaka.okafor@mail.test"));
                Assert.Contains("08030000002\tDear Amaka " + last, Db.SmsLog());
            }
        }

        /// <summary>
        /// An empty required name must re-render the form with status 200 and its validation
        /// message, and leave the stored value unchanged. Each panel is checked in its own
        /// signed-in session.
        /// </summary>
        [Fact]
        public void InvalidProfileFormComesBackWithItsMessagesAndSavesNothing()
        {
            using (var site = SignIn("CorporatePanel"))
            {
                var before = CompanyName();
                var response = site.PostForm("/CorporatePanel/Edit", "/CorporatePanel/Edit", new[] { F("CompanyRIN", "CMP0000001"), F("CompanyName", ""),
                    F("EconomicActivitiesID", "1"), F("NotificationMethodID", "1") });
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Contains("Enter Company Name", Site.Text(response));
                Assert.Equal(before, CompanyName());
            }
            using (var site = SignIn("IndividualPanel"))
            {
                var before = Db.Scalar("SELECT \"FirstName\" FROM \"Individuals\" WHERE \"IndividualRIN\" = 'IND0000001'");
                var response = site.PostForm("/IndividualPanel/Edit", "/IndividualPanel/Edit", new[] { F("FirstName", ""), F("LastName", "X"), F("NationalityID", "1") });
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Contains("Enter First Name", Site.Text(response));
                Assert.Equal(before, Db.Scalar("SELECT \"FirstName\" FROM \"Individuals\" WHERE \"IndividualRIN\" = 'IND0000001'"));
            }
        }

        /// <summary>
        /// Each row holds an asset kind followed by three field/value pairs. The mixed-case values,
        /// such as "cedarwood tower" and "Cedarwood Avenue", require the search to ignore case.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel")]
        [InlineData("IndividualPanel")]
        public void SearchPagesReturnTheFirstFiveActiveMatchesOfEachField(string panel)
        {
            var searches = new[] {
                new[] { "Building", "txtBuildingName", "cedarwood tower", "txtStreetName", "Cedarwood Avenue", "txtRIN", "BLDA" },
                new[] { "Business", "txtBusinessName", "Cedarwood Traders", "txtBusinessAddress", "cedarwood avenue", "txtRIN", "BUSA" },
                new[] { "Land", "txtPlotNumber", "CDW-", "txtLandOccupier", "Cedarwood Occupier", "txtRIN", "LNDA" },
                new[] { "Vehicle", "txtRegNumber", "-VV", "txtVehicleDescription", "Cedarwood Fleet", "txtRIN", "VHCA" } };
            using (var site = SignIn(panel))
            {
                foreach (var search in searches)
                {
                    var url = "/" + panel + "/Search" + search[0];
                    Assert.Contains("name=\"" + search[1] + "\"", site.GetPage(url));
                    // With i at 1, 3 and 5, the pairs are (1,2), (3,4) and (5,6). For Building
                    // that gives txtBuildingName=cedarwood tower, then txtStreetName=Cedarwood
                    // Avenue, then txtRIN=BLDA.
                    for (int i = 1; i < search.Length; i += 2)
                    {
                        var result = Site.Text(site.Post(url, new[] { F(search[i], search[i + 1]) }));
                        // Result rows are counted by their radio inputs, for example
                        // name="rdoBuildingID", and each single-field search must give exactly
                        // five. The eighth match, ending 00008, must never appear.
                        Assert.Equal(5, Regex.Matches(result, "name=\"rdo" + search[0] + "ID\"").Count);
                        Assert.DoesNotContain("00008", result);
                    }
                    // the fields narrow each other; the inactive eighth never shows
                    Assert.Single(Regex.Matches(Site.Text(site.Post(url, new[] { F(search[1], search[2]), F("txtRIN", search[6] + "00003") })), "name=\"rdo"));
                    // Searching the eighth RIN exactly, for example BLDA00008, still finds
                    // nothing, so it is left out by more than the five-row limit.
                    Assert.Empty(Regex.Matches(Site.Text(site.Post(url, new[] { F("txtRIN", search[6] + "00008") })), "name=\"rdo"));
                }
            }
        }

        /// <summary>
        /// Each add form must show the signed-in taxpayer's RIN and every listed text as an exact
        /// option label, "&gt;text&lt;/option&gt;", so a label with extra spaces fails.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "CMP0000001")]
        [InlineData("IndividualPanel", "IND0000001")]
        public void AddAssetFormsShowTheTaxpayerAndTheirDropdowns(string panel, string rin)
        {
            var forms = new Dictionary<string, string[]> {
                { "AddBusiness", new[] { "Business Owner", "Retail", "General Trade", "Consumer Goods", "Groceries", "Limited Liability", "Wholesale", "Medium" } },
                { "AddLand", new[] { "Land Owner", "Cedarwood", "Ward A", "Residential", "Dwelling", "Developed", "Freehold", "Tarred" } },
                { "AddVehicle", new[] { "Vehicle Owner", "Northgate", "Car", "Saloon", "Private", "Personal Use", "Leased" } },
                { "AddBuilding", new[] { "Property Owner", "Office Block", "Under Construction", "Owner Occupied", "Flat", "Vacant", "Large" } } };
            using (var site = SignIn(panel))
            {
                foreach (var form in forms)
                {
                    var page = site.GetPage("/" + panel + "/" + form.Key);
                    Assert.Contains(rin, page);
                    foreach (var option in form.Value)
                        Assert.Contains(">" + option + "</option>", page);
                }
            }
        }

        /// <summary>
        /// The first part uses a seed individual with a date of birth. The second inserts a new
        /// individual whose DOB column is left out of the insert, and both pages must still open.
        /// </summary>
        [Fact]
        public void AnIndividualOfTheSeedOpensEditAndTheSearchPages()
        {
            using (var site = Site.SignIn("RIN", "IND0000301"))
            {
                Assert.Contains("09/05/1982", site.GetPage("/IndividualPanel/Edit"));
                Assert.Contains("IND0000301", site.GetPage("/IndividualPanel/SearchBuilding"));
            }
            // an individual without a date of birth opens them too
            string rin = "INDN" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Db.Scalar runs the insert and its result is ignored. The random RIN, such as
            // INDNxxxxxx, keeps runs from colliding because the row is never removed.
            Db.Scalar("INSERT INTO \"Individuals\" (\"IndividualRIN\", \"FirstName\", \"LastName\", \"TaxPayerTypeID\", \"Active\", \"CreatedDate\") VALUES (@rin, 'Tunde', 'Ade', 1, true, now())", new NpgsqlParameter("rin", rin));
            using (var site = Site.SignIn("RIN", rin))
            {
                Assert.Contains("Tunde", site.GetPage("/IndividualPanel/Edit"));
                Assert.Contains(rin, site.GetPage("/IndividualPanel/SearchBuilding"));
            }
        }

        /// <summary>
        /// The id is 1 for the company and 2 for the individual. Each list must link to its detail
        /// page, and the detail page must show the padded RIN, for example BLD0000002 for the
        /// individual's building.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", 1, "Harbour House", "Unit 1A")]
        [InlineData("IndividualPanel", 2, "Okafor Residence", "Flat 2")]
        public void OwnAssetListsAndDetailsShowTheAssetWithItsTaxpayers(string panel, int id, string building, string unit)
        {
            using (var site = SignIn(panel))
            {
                foreach (var kind in new[] { "Business:BUS", "Building:BLD", "Land:LND", "Vehicle:VHC" }.Select(t => t.Split(':')))
                {
                    Assert.Contains("/" + panel + "/" + kind[0] + "Detail/" + id, site.GetPage("/" + panel + "/" + kind[0]));
                    var detail = site.GetPage("/" + panel + "/" + kind[0] + "Detail/" + id);
                    Assert.Contains(kind[1] + "000000" + id, detail);
                    Assert.Contains("Tax Payers of this Asset", detail);
                    Assert.Contains(panel == "CorporatePanel" ? "CMP0000001" : "IND0000001", detail);
                }
                var buildingPage = site.GetPage("/" + panel + "/BuildingDetail/" + id);
                Assert.Contains(building, buildingPage);
                Assert.Contains(unit, buildingPage);
            }
        }

        /// <summary>
        /// Bill numbers are built by appending the id to the padded prefix, for example AB0000000
        /// with 1 giving AB00000001.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", 1, "ST00000001", "Assessment bill AB00000001", "POA-CMP1-001")]
        [InlineData("IndividualPanel", 2, "ST00000002", "Service bill SB00000002", "POA-IND1-001")]
        public void BillSettlementNotificationAndWalletListsShowTheTaxpayersRows(string panel, int id, string settlement, string notification, string wallet)
        {
            using (var site = SignIn(panel))
            {
                Assert.Contains("AB0000000" + id, site.GetPage("/" + panel + "/AssessmentBill"));
                Assert.Contains("SB0000000" + id, site.GetPage("/" + panel + "/ServiceBill"));
                var bills = site.GetPage("/" + panel + "/BillList");
                // The "&" between query parameters appears HTML-encoded as "&amp;" in the page
                // source.
                Assert.Contains("/" + panel + "/BillDetail?billid=" + id + "&amp;billrefno=AB0000000" + id, bills);
                Assert.Contains("/" + panel + "/BillDetail?billid=" + id + "&amp;billrefno=SB0000000" + id, bills);
                Assert.Contains(settlement, site.GetPage("/" + panel + "/SettlementList"));
                Assert.Contains(notification, site.GetPage("/" + panel + "/NotficationList"));
                Assert.Contains(wallet, site.GetPage("/" + panel + "/PaymentAccountList"));
                Assert.Contains("Assessment Rules", site.GetPage("/" + panel + "/AssessmentRule"));
                Assert.Contains("MDA Services", site.GetPage("/" + panel + "/MDAService"));
            }
        }

        /// <summary>
        /// The other value is the final digit of the other panel's seed rows. For CorporatePanel,
        /// no page may show BUS0000002 or any row ending in 3, nor the second company's wallet
        /// POA-CMP2.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "2")]
        [InlineData("IndividualPanel", "1")]
        public void ATaxpayerSeesOnlyTheirOwnBillsAndAssets(string panel, string other)
        {
            // seed rows ending in 1 are company 1's, in 2 individual 1's, in 3 the second company's
            using (var site = SignIn(panel))
            {
                foreach (var action in new[] { "Details", "Business", "Building", "Land", "Vehicle", "AssessmentBill", "ServiceBill", "BillList", "SettlementList", "NotficationList", "PaymentAccountList" })
                {
                    var page = site.GetPage("/" + panel + "/" + action);
                    foreach (var prefix in new[] { "BUS000000", "BLD000000", "LND000000", "VHC000000", "AB0000000", "SB0000000", "ST0000000" })
                    {
                        Assert.DoesNotContain(prefix + "3", page);
                        Assert.DoesNotContain(prefix + other, page);
                    }
                    Assert.DoesNotContain("POA-CMP2", page);
                }
                // nor opens another taxpayer's asset
                foreach (var kind in new[] { "Business", "Building", "Land", "Vehicle" })
                {
                    // An asset detail of the second company must redirect back to the panel
                    // dashboard. The Location is compared exactly, so it has to be the relative
                    // path.
                    var response = site.Get("/" + panel + "/" + kind + "Detail/3");
                    Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                    Assert.Equal("/" + panel + "/Dashboard", response.Headers.Location.OriginalString);
                }
            }
        }

        /// <summary>
        /// In 2024 the March report must hold only the assessment bill and May only the service
        /// bill. AB00000003 is excluded from March as another taxpayer's bill.
        /// </summary>
        [Theory]
        [InlineData("CorporatePanel", "AB00000001", "SB00000001")]
        [InlineData("IndividualPanel", "AB00000002", "SB00000002")]
        public void ReportListsTheBillsOfTheChosenYearAndMonth(string panel, string assessment, string serviceBill)
        {
            using (var site = SignIn(panel))
            {
                var page = site.GetPage("/" + panel + "/Report");
                Assert.Contains("name=\"TaxYear\"", page);
                Assert.Contains(">March</option>", page);
                var march = Site.Text(site.Post("/" + panel + "/Report", new[] { F("TaxYear", "2024"), F("TaxMonth", "3") }));
                Assert.Contains(assessment, march);
                Assert.DoesNotContain(serviceBill, march);
                Assert.DoesNotContain("AB00000003", march);
                var may = Site.Text(site.Post("/" + panel + "/Report", new[] { F("TaxYear", "2024"), F("TaxMonth", "5") }));
                Assert.Contains(serviceBill, may);
                Assert.DoesNotContain(assessment, may);
                // "B0000" occurs in every AB and SB number, so March 2023 must show no bill of
                // either kind.
                Assert.DoesNotContain("B0000", Site.Text(site.Post("/" + panel + "/Report", new[] { F("TaxYear", "2023"), F("TaxMonth", "3") })));
            }
        }
    }
}
