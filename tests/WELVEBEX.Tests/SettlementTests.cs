/*
 * Creates its own company, wallet deposits and bills directly in PostgreSQL through the helpers,
 * then drives the staff OperationManager pages to settle them from the wallet and checks the rows
 * written. Settle opens a bill's page first and posts back its hidden fields, so each post carries
 * the token and bill data that page rendered. The change pages UpdateAssessmentNewItem and
 * UpdateServiceBillNewItem work on the bill last opened in the same session, which is why tests
 * open the detail page before calling them. Further tests cover a wallet too small for the bill,
 * concurrent posts against one wallet, a part-paid assessment and access without a staff sign-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

namespace WELVEBEX.Tests
{
    /// <summary>The staff's settlement of bills from the taxpayer's payment-on-account wallet (OperationManager), each test on a taxpayer and bills of its own.</summary>
    public class SettlementTests
    {
        /// <summary>
        /// Shortens the many parameter constructions in the SQL below.
        /// </summary>
        private static NpgsqlParameter P(string name, object value)
        {
            return new NpgsqlParameter(name, value);
        }

        /// <summary>A new company with the given wallet deposits; returns its CompanyID.</summary>
        private static int Company(params decimal[] deposits)
        {
            // Each call makes a unique RIN. The seven hex digits after the "CMPT" prefix complete
            // the mobile number, so each company gets its own number for the SMS checks.
            string rin = "CMPT" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // TaxPayerTypeID 2 is the value every helper and query in this class uses for these
            // companies.
            int id = Convert.ToInt32(Db.Scalar("INSERT INTO \"Companies\" (\"CompanyRIN\", \"CompanyName\", \"MobileNumber1\", \"TaxPayerTypeID\", \"Active\", \"CreatedDate\") VALUES (@rin, @name, @mobile, 2, true, now()) RETURNING \"CompanyID\"",
                P("rin", rin), P("name", "Wallet Test " + rin), P("mobile", "0809" + rin.Substring(4, 7))));
            // Each deposit becomes one active Payment_Account row. With no deposits, as in the
            // access test, the wallet stays empty.
            foreach (var amount in deposits)
                Db.Scalar("INSERT INTO \"Payment_Account\" (\"TaxPayerID\", \"TaxPayerTypeID\", \"TransactionRefNo\", \"PaymentDate\", \"Amount\", \"SettlementMethodID\", \"Active\", \"CreatedDate\") VALUES (@id, 2, 'POA-T', now(), @amount, 2, true, now())",
                    P("id", id), P("amount", amount));
            return id;
        }

        /// <summary>An assessment of the company with one rule and an item per amount; returns its AssessmentID.</summary>
        private static long Assessment(int companyId, params decimal[] items)
        {
            // The assessment amount is the sum of the items, so items of 30000 and 12000 give
            // 42000. The single rule carries the same sum.
            long id = Convert.ToInt64(Db.Scalar("INSERT INTO \"Assessments\" (\"AssessmentRefNo\", \"TaxPayerID\", \"TaxPayerTypeID\", \"AssessmentDate\", \"AssessmentAmount\", \"SettlementStatusID\", \"Active\", \"CreatedDate\") VALUES ('ABT', @id, 2, now(), @amount, 1, true, now()) RETURNING \"AssessmentID\"",
                P("id", companyId), P("amount", items.Sum())));
            long aarid = Convert.ToInt64(Db.Scalar("INSERT INTO \"MAP_Assessment_AssessmentRule\" (\"AssessmentID\", \"AssetTypeID\", \"AssetID\", \"AssessmentRuleID\", \"AssessmentRuleAmount\", \"TaxYear\") VALUES (@id, 4, 1, 1, @amount, 2024) RETURNING \"AARID\"",
                P("id", id), P("amount", items.Sum())));
            // Every item is stored with a tax amount equal to its base and PaymentStatusID 1, the
            // state a settlement moves away from.
            foreach (var amount in items)
                Db.Scalar("INSERT INTO \"MAP_Assessment_AssessmentItem\" (\"AARID\", \"AssessmentItemID\", \"TaxBaseAmount\", \"TaxAmount\", \"PaymentStatusID\") VALUES (@aarid, 1, @amount, @amount, 1)", P("aarid", aarid), P("amount", amount));
            return id;
        }

        /// <summary>A service bill of the company with one MDA service (the first item's) and the items given as (item ref no, base amount, amount); returns its ServiceBillID.</summary>
        private static long ServiceBill(int companyId, params Tuple<string, decimal, decimal>[] items)
        {
            // The bill amount sums the items' amounts, not their bases. ITM004 at 20000 plus
            // ITM005 at 10000 on a base of 200000 gives 30000.
            long id = Convert.ToInt64(Db.Scalar("INSERT INTO \"ServiceBills\" (\"ServiceBillRefNo\", \"TaxPayerID\", \"TaxPayerTypeID\", \"ServiceBillAmount\", \"ServiceBillDate\", \"SettlementStatusID\", \"Active\", \"CreatedDate\") VALUES ('SBT', @id, 2, @amount, now(), 1, true, now()) RETURNING \"ServiceBillID\"",
                P("id", companyId), P("amount", items.Sum(t => t.Item3))));
            // The MDA service comes from the first item's reference number through INSERT ...
            // SELECT. Every item is filed under this one service, so all items given should belong
            // to it.
            long sbsid = Convert.ToInt64(Db.Scalar("INSERT INTO \"MAP_ServiceBill_MDAService\" (\"ServiceBillID\", \"MDAServiceID\", \"ServiceAmount\", \"ServiceBillYear\") SELECT @id, \"MDAServiceID\", @amount, 2024 FROM \"MDA_Service_Items\" WHERE \"MDAServiceItemReferenceNo\" = @ref RETURNING \"SBSID\"",
                P("id", id), P("amount", items.Sum(t => t.Item3)), P("ref", items[0].Item1)));
            foreach (var item in items)
                Db.Scalar("INSERT INTO \"MAP_ServiceBill_MDAServiceItem\" (\"SBSID\", \"MDAServiceItemID\", \"ServiceBaseAmount\", \"ServiceAmount\", \"Percentage\", \"PaymentStatusID\") SELECT @sbsid, \"MDAServiceItemID\", @base, @amount, \"Percentage\", 1 FROM \"MDA_Service_Items\" WHERE \"MDAServiceItemReferenceNo\" = @ref",
                    P("sbsid", sbsid), P("base", item.Item2), P("amount", item.Item3), P("ref", item.Item1));
            return id;
        }

        /// <summary>
        /// Builds the (reference number, base amount, amount) tuple that ServiceBill reads as
        /// Item1, Item2 and Item3.
        /// </summary>
        private static Tuple<string, decimal, decimal> Item(string refNo, decimal baseAmount, decimal amount)
        {
            return Tuple.Create(refNo, baseAmount, amount);
        }

        /// <summary>The hidden fields of a bill's settlement page, its anti-forgery token among them.</summary>
        private static List<KeyValuePair<string, string>> HiddenFields(string page)
        {
            // Matches only inputs whose attributes come in the order name, type, value. Each value
            // is HTML-decoded, so the token and any escaped text post back as the page rendered
            // them.
            return Regex.Matches(page, "name=\"(\\w+)\" type=\"hidden\" value=\"([^\"]*)\"").Cast<Match>()
                .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value))).ToList();
        }

        /// <summary>Posts the bill's settlement form with the hidden fields of its page.</summary>
        private static Result Settle(Site site, string bill, long id)
        {
            // The page must be read first, because it supplies the fields and the token the post
            // needs.
            var fields = HiddenFields(site.GetPage("/OperationManager/" + bill + "/" + id));
            fields.Add(new KeyValuePair<string, string>("Notes", "Settled by a test"));
            var response = site.Post("/OperationManager/" + bill, fields);
            // Location is null when the response is not a redirect, as with the 200 page of a
            // refused settlement, and Text holds that page's message.
            return new Result { Status = response.StatusCode, Location = response.Headers.Location == null ? null : response.Headers.Location.OriginalString, Text = Site.Text(response) };
        }

        /// <summary>
        /// Holds what the tests read from a settlement post, so they can check both a redirect and
        /// the text of a refused page.
        /// </summary>
        private class Result
        {
            public HttpStatusCode Status;
            public string Location;
            public string Text;
        }

        /// <summary>The HTML that an amount change answers with in its JSON.</summary>
        private static string Rendered(string json, string key)
        {
            // Fails the test unless the JSON success flag is true, then returns the named
            // property, which holds the re-rendered HTML table.
            var result = (Dictionary<string, object>)new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(json);
            Assert.Equal(true, result["success"]);
            return (string)result[key];
        }

        private static string Balance(string page)
        {
            // Reads the wallet balance text from the element with id PoABalance. The result is
            // empty when the page has no such element.
            return Regex.Match(page, "id=\"PoABalance\">([^<]*)<").Groups[1].Value;
        }

        [Fact]
        public void PoASettlementListsTheBillsNotFullySettledWithLinksAndGISSearchParameterHasItsForm()
        {
            using (var site = Site.Staff())
            {
                // The list is checked against the seed bills with references ending 202 and their
                // company. Seed bill SB00000002 must be absent.
                var page = site.GetPage("/OperationManager/PoASettlement");
                var ab = Db.Scalar("SELECT \"AssessmentID\" FROM \"Assessments\" WHERE \"AssessmentRefNo\" = 'AB00000202'");
                var sb = Db.Scalar("SELECT \"ServiceBillID\" FROM \"ServiceBills\" WHERE \"ServiceBillRefNo\" = 'SB00000202'");
                Assert.Contains("<a href=\"/OperationManager/AssessmentBillDetail/" + ab + "\">AB00000202</a>", page);
                Assert.Contains("<a href=\"/OperationManager/ServiceBillDetail/" + sb + "\">SB00000202</a>", page);
                Assert.Contains("Thin Wallet Ltd", page);
                Assert.DoesNotContain("SB00000002", page);
                var form = site.GetPage("/OperationManager/GISSearchParameter");
                Assert.Contains("action=\"/OperationManager/CallGISApi\"", form);
                Assert.Contains("name=\"PageNo\"", form);
            }
        }

        [Fact]
        public void SettlingAnAssessmentPaysItsPendingItemsFromTheWallet()
        {
            // A wallet of 100000 against items of 30000 and 12000, so the settlement should take
            // 42000 and cover both items.
            int company = Company(100000);
            long id = Assessment(company, 30000, 12000);
            using (var site = Site.Staff())
            {
                var page = site.GetPage("/OperationManager/AssessmentBillDetail/" + id);
                foreach (var text in new[] { "Wallet Test", "42,000.00", "30,000.00", "12,000.00", "Land Use Charge 2024" })
                    Assert.Contains(text, page);
                // The balance shown before settling is the deposit itself, formatted with
                // separators.
                Assert.Equal("100,000.00", Balance(page));
                var result = Settle(site, "AssessmentBillDetail", id);
                Assert.Equal(HttpStatusCode.Redirect, result.Status);
                Assert.EndsWith("/OperationManager/PoASettlement", result.Location);
                Assert.Contains("Settlement Added Successfully", site.GetPage("/OperationManager/PoASettlement"));
                // There must be one Settlements row for the full 42000, with method 7 and a
                // transaction reference starting with WELVEBEX-.
                Assert.Equal(42000m, Db.Scalar("SELECT \"SettlementAmount\" FROM \"Settlements\" WHERE \"AssessmentID\" = @id AND \"SettlementMethodID\" = 7 AND \"TransactionRefNo\" LIKE 'WELVEBEX-%'", P("id", id)));
                // There must be one settlement item per assessment item, and the next check finds
                // no item left with a status other than 3.
                Assert.Equal(2, Db.Count("SELECT count(*) FROM \"MAP_Settlement_SettlementItem\" si JOIN \"MAP_Assessment_AssessmentItem\" i ON i.\"AAIID\" = si.\"AAIID\" JOIN \"MAP_Assessment_AssessmentRule\" r ON r.\"AARID\" = i.\"AARID\" WHERE r.\"AssessmentID\" = @id", P("id", id)));
                Assert.Equal(0, Db.Count("SELECT count(*) FROM \"MAP_Assessment_AssessmentItem\" i JOIN \"MAP_Assessment_AssessmentRule\" r ON r.\"AARID\" = i.\"AARID\" WHERE r.\"AssessmentID\" = @id AND i.\"PaymentStatusID\" <> 3", P("id", id)));
                // The wallet movement is recorded with bill type 1 against this assessment and
                // this company, with the ids passed as int.
                Assert.Equal(42000m, Db.Scalar("SELECT \"Amount\" FROM \"MAP_PaymentAccount_Operation\" WHERE \"OperationTypeID\" = 3 AND \"To_BillTypeID\" = 1 AND \"To_BillID\" = @id AND \"From_TaxPayerID\" = @tp", P("id", (int)id), P("tp", company)));
                var refNo = (string)Db.Scalar("SELECT \"TransactionRefNo\" FROM \"Settlements\" WHERE \"AssessmentID\" = @id", P("id", id));
                // The audit comment must name the transaction reference and the amount. The
                // trailing % lets decimals or other text follow the amount.
                Assert.Equal(1, Db.Count("SELECT count(*) FROM \"Audit_Log\" WHERE \"ASLID\" = 9 AND \"StaffID\" = 1 AND \"Comment\" LIKE @c", P("c", "PoA Settlement with transaction ref no. " + refNo + " and Amount 42000%")));
                Assert.Contains("your payment of 42000", Db.SmsLog());
                // An unknown assessment id redirects back to the settlement list.
                Assert.EndsWith("/OperationManager/PoASettlement", site.Get("/OperationManager/AssessmentBillDetail/999999").Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void UpdateAssessmentNewItemShowsTheBillAndAnswersWithTheRerenderedRules()
        {
            // A wallet of 50000 with one assessment item of 20000.
            long id = Assessment(Company(50000), 20000);
            using (var site = Site.Staff())
            {
                // Opening the detail page keeps the bill for the change page that follows in the
                // same session.
                site.GetPage("/OperationManager/AssessmentBillDetail/" + id);
                // rowdata=edit asks for the change page itself. The other calls send changes
                // instead.
                var page = site.GetPage("/OperationManager/UpdateAssessmentNewItem?rowdata=edit");
                Assert.Contains("Change Assessment Amounts", page);
                Assert.Contains("50,000.00", page);
                // the bill's rule and its item, as AssessmentBillDetail kept them
                Assert.Contains("<td>Land Use Charge 2024</td><td>2024</td><td>20,000.00</td>", page);
                Assert.Contains("data-rowid=\"1\" value=\"20000\"", page);
                // rowdata is a row id, "@@" and the new amount, and several rows are joined with
                // "~~". Setting row 1 to 25000 must re-render the rule at 25,000.00.
                var json = site.GetPage("/OperationManager/UpdateAssessmentNewItem?rowdata=" + Uri.EscapeDataString("1@@25000"));
                Assert.StartsWith("{\"success\":true,\"AssessmentRuleDetails\":\"", json);
                Assert.Contains("\\u003ctd\\u003eLand Use Charge 2024\\u003c/td\\u003e\\u003ctd\\u003e2024\\u003c/td\\u003e\\u003ctd\\u003e25,000.00\\u003c/td\\u003e", json);
                // a second change finds the items the first one kept
                json = site.GetPage("/OperationManager/UpdateAssessmentNewItem?rowdata=" + Uri.EscapeDataString("1@@27000"));
                Assert.Contains("<td>Land Use Charge 2024</td><td>2024</td><td>27,000.00</td>", Rendered(json, "AssessmentRuleDetails"));
                // Called with no rowdata, the assessment change answers with an empty JSON object.
                Assert.Equal("{}", site.GetPage("/OperationManager/UpdateAssessmentNewItem"));
                // the signed-in staff user stays the one a settlement records
                Assert.Equal(HttpStatusCode.Redirect, Settle(site, "AssessmentBillDetail", id).Status);
                // CreatedBy must be staff id 1, the same id the audit check in the assessment
                // settlement test expects.
                Assert.Equal(1, Db.Scalar("SELECT \"CreatedBy\" FROM \"Settlements\" WHERE \"AssessmentID\" = @id", P("id", id)));
            }
            // with no bill opened, the change pages go back to the bills awaiting settlement
            using (var site = Site.Staff())
            {
                // A new session has no opened bill, so both change pages redirect to the list.
                foreach (var page in new[] { "UpdateAssessmentNewItem", "UpdateServiceBillNewItem" })
                    Assert.EndsWith("/OperationManager/PoASettlement", site.Get("/OperationManager/" + page + "?rowdata=edit").Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void SettlingAServiceBillPaysItsItemsFromTheWallet()
        {
            // A wallet of 40000 against a service bill of 30000: ITM004 for 20000 and ITM005 for
            // 10000 on a base of 200000.
            int company = Company(40000);
            long id = ServiceBill(company, Item("ITM004", 20000, 20000), Item("ITM005", 200000, 10000));
            using (var site = Site.Staff())
            {
                var page = site.GetPage("/OperationManager/ServiceBillDetail/" + id);
                foreach (var text in new[] { "Business Premises Registration", "ITM004 - Registration Fee", "ITM005 - Premises Levy", "30,000.00" })
                    Assert.Contains(text, page);
                Assert.Equal("40,000.00", Balance(page));
                var result = Settle(site, "ServiceBillDetail", id);
                Assert.Equal(HttpStatusCode.Redirect, result.Status);
                Assert.EndsWith("/OperationManager/PoASettlement", result.Location);
                Assert.Equal(30000m, Db.Scalar("SELECT \"SettlementAmount\" FROM \"Settlements\" WHERE \"ServiceBillID\" = @id AND \"SettlementMethodID\" = 7 AND \"TransactionRefNo\" LIKE 'WELVEBEX-%'", P("id", id)));
                // The settlement items must add up to the same 30000 as the settlement row.
                Assert.Equal(30000m, Db.Scalar("SELECT sum(si.\"SettlementAmount\") FROM \"MAP_Settlement_SettlementItem\" si JOIN \"Settlements\" s ON s.\"SettlementID\" = si.\"SettlementID\" WHERE s.\"ServiceBillID\" = @id", P("id", id)));
                Assert.Equal(0, Db.Count("SELECT count(*) FROM \"MAP_ServiceBill_MDAServiceItem\" i JOIN \"MAP_ServiceBill_MDAService\" s ON s.\"SBSID\" = i.\"SBSID\" WHERE s.\"ServiceBillID\" = @id AND i.\"PaymentStatusID\" <> 3", P("id", id)));
                // Once the bill is fully paid, its settlement status moves from 1 to 3.
                Assert.Equal(3, Db.Scalar("SELECT \"SettlementStatusID\" FROM \"ServiceBills\" WHERE \"ServiceBillID\" = @id", P("id", id)));
                // The wallet movement is recorded with bill type 2 for a service bill, for exactly
                // 30000.
                Assert.Equal(1, Db.Count("SELECT count(*) FROM \"MAP_PaymentAccount_Operation\" WHERE \"OperationTypeID\" = 3 AND \"To_BillTypeID\" = 2 AND \"To_BillID\" = @id AND \"Amount\" = 30000", P("id", (int)id)));
                // The audit row is found by the transaction reference appearing anywhere in its
                // comment.
                Assert.Equal(1, Db.Count("SELECT count(*) FROM \"Audit_Log\" a JOIN \"Settlements\" s ON a.\"Comment\" LIKE '%' || s.\"TransactionRefNo\" || '%' WHERE s.\"ServiceBillID\" = @id", P("id", id)));
                var mobile = Db.Scalar("SELECT \"MobileNumber1\" FROM \"Companies\" WHERE \"CompanyID\" = @id", P("id", company));
                // Each SMS log line holds the mobile number, a tab, then a message that starts by
                // addressing the company by name.
                Assert.Contains(mobile + "\tDear Wallet Test", Db.SmsLog());
            }
        }

        [Fact]
        public void UpdateServiceBillNewItemShowsTheBillAndRecomputesAFixedItem()
        {
            // Two fixed items of 25000 and 15000, 40000 in all, against a 90000 wallet.
            long id = ServiceBill(Company(90000), Item("ITM001", 25000, 25000), Item("ITM002", 15000, 15000));
            using (var site = Site.Staff())
            {
                site.GetPage("/OperationManager/ServiceBillDetail/" + id);
                var page = site.GetPage("/OperationManager/UpdateServiceBillNewItem?rowdata=edit");
                Assert.Contains("Change Service Bill Amounts", page);
                Assert.Contains("40,000.00", page);
                Assert.Contains("90,000.00", page);
                // Row 2 goes from 15000 to 18000, so the service total becomes 25000 + 18000 =
                // 43000.
                var json = site.GetPage("/OperationManager/UpdateServiceBillNewItem?rowdata=" + Uri.EscapeDataString("2@@18000"));
                Assert.Contains("<td>Certificate of Occupancy Processing</td><td>2024</td><td>43,000.00</td>", Rendered(json, "MDAServiceDetails"));
                // the change page keeps the changed amount, and a change without rows changes nothing
                Assert.Contains("data-rowid=\"2\" value=\"18000\"", site.GetPage("/OperationManager/UpdateServiceBillNewItem?rowdata=edit"));
                // With no rowdata, the service bill change answers with the current table, not
                // "{}", and the changed 43,000.00 total is still in it.
                Assert.Contains("43,000.00", Rendered(site.GetPage("/OperationManager/UpdateServiceBillNewItem"), "MDAServiceDetails"));
            }
        }

        [Fact]
        public void APercentageItemIsRecomputedFromItsBaseAmount()
        {
            // ITM005 is a percentage item whose base of 200000 gives 10000, and ITM004 is fixed at
            // 20000, so the service totals 30000.
            long id = ServiceBill(Company(90000), Item("ITM005", 200000, 10000), Item("ITM004", 20000, 20000));
            using (var site = Site.Staff())
            {
                site.GetPage("/OperationManager/ServiceBillDetail/" + id);
                // the change page shows each item's base amount; sent back unchanged, they keep the bill's amounts
                var edit = site.GetPage("/OperationManager/UpdateServiceBillNewItem?rowdata=edit");
                // Rebuilds rowdata from the change page's inputs by joining each "id@@value" pair
                // with "~~".
                var rowdata = string.Join("~~", Regex.Matches(edit, "data-rowid=\"(\\d+)\" value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value + "@@" + m.Groups[2].Value));
                // Row 1 shows its base of 200000, not its amount of 10000. Sending that base back
                // must leave the total at 30,000.00.
                Assert.Equal("1@@200000~~2@@20000", rowdata);
                var json = site.GetPage("/OperationManager/UpdateServiceBillNewItem?rowdata=" + Uri.EscapeDataString(rowdata));
                Assert.Contains("<td>Business Premises Registration</td><td>2024</td><td>30,000.00</td>", Rendered(json, "MDAServiceDetails"));
                // Raising row 1's base to 300000 raises its amount from 10000 to 15000, the same 5
                // per cent. With ITM004 still at 20000, the service reaches 35000.
                json = site.GetPage("/OperationManager/UpdateServiceBillNewItem?rowdata=" + Uri.EscapeDataString("1@@300000"));
                Assert.Contains("<td>Business Premises Registration</td><td>2024</td><td>35,000.00</td>", Rendered(json, "MDAServiceDetails"));
            }
        }

        [Fact]
        public void AWalletHoldingLessThanTheBillSavesNothing()
        {
            // A wallet of 1000 against an assessment of 50000 and a service bill of 25000.
            int company = Company(1000);
            long assessment = Assessment(company, 50000);
            long serviceBill = ServiceBill(company, Item("ITM001", 25000, 25000));
            using (var site = Site.Staff())
            {
                foreach (var bill in new[] { Tuple.Create("AssessmentBillDetail", assessment), Tuple.Create("ServiceBillDetail", serviceBill) })
                {
                    var result = Settle(site, bill.Item1, bill.Item2);
                    // A refused settlement shows the page again with status 200 and the balance
                    // message.
                    Assert.Equal(HttpStatusCode.OK, result.Status);
                    Assert.Contains("Insufficent PoA balance", result.Text);
                }
                // Nothing may be written: no settlement and no wallet movement. Both bills stay at
                // status 1, and the balance still reads 1,000.00.
                Assert.Equal(0, Db.Count("SELECT count(*) FROM \"Settlements\" WHERE \"AssessmentID\" = @a OR \"ServiceBillID\" = @s", P("a", assessment), P("s", serviceBill)));
                Assert.Equal(0, Db.Count("SELECT count(*) FROM \"MAP_PaymentAccount_Operation\" WHERE \"From_TaxPayerTypeID\" = 2 AND \"From_TaxPayerID\" = @c", P("c", company)));
                Assert.Equal(1, Db.Scalar("SELECT \"SettlementStatusID\" FROM \"Assessments\" WHERE \"AssessmentID\" = @a", P("a", assessment)));
                Assert.Equal(1, Db.Scalar("SELECT \"SettlementStatusID\" FROM \"ServiceBills\" WHERE \"ServiceBillID\" = @s", P("s", serviceBill)));
                Assert.Equal("1,000.00", Balance(site.GetPage("/OperationManager/AssessmentBillDetail/" + assessment)));
            }
        }

        [Fact]
        public void SettlementsSentTogetherSpendTheWalletOnlyOnce()
        {
            // A wallet of 50000 against three bills of 30000 each. Any one bill fits, but no two
            // fit together.
            int company = Company(50000);
            var bills = new[] { Tuple.Create("AssessmentBillDetail", Assessment(company, 30000)), Tuple.Create("ServiceBillDetail", ServiceBill(company, Item("ITM001", 30000, 30000))),
                Tuple.Create("AssessmentBillDetail", Assessment(company, 30000)) };
            // Each bill gets its own staff session, so the three posts share no session state.
            var sites = bills.Select(b => Site.Staff()).ToArray();
            // each bill's page, with its hidden fields and token, opened in a staff session of its own
            var forms = bills.Select((b, i) => HiddenFields(sites[i].GetPage("/OperationManager/" + b.Item1 + "/" + b.Item2))).ToArray();
            // All three posts start together on the thread pool. The forms were fetched
            // beforehand, so only the settlements themselves race.
            var posts = bills.Select((b, i) => System.Threading.Tasks.Task.Run(() => sites[i].Post("/OperationManager/" + b.Item1, forms[i]))).ToArray();
            System.Threading.Tasks.Task.WaitAll(posts);
            // one is saved; the others find the wallet spent
            Assert.Equal(1, posts.Count(t => t.Result.StatusCode == HttpStatusCode.Redirect));
            Assert.Equal(2, posts.Count(t => Site.Text(t.Result).Contains("Insufficent PoA balance")));
            // The wallet's total outflow must be one bill's 30000, never 60000 or more.
            Assert.Equal(30000m, Db.Scalar("SELECT sum(\"Amount\") FROM \"MAP_PaymentAccount_Operation\" WHERE \"From_TaxPayerTypeID\" = 2 AND \"From_TaxPayerID\" = @c", P("c", company)));
            foreach (var site in sites)
                site.Dispose();
        }

        [Fact]
        public void APartPaidAssessmentIsPaidInFullForItsRemainderAndLeavesTheList()
        {
            // An assessment of 40000 (30000 and 10000), already settled for 12000 against its
            // first item, with its status set to 2 by hand.
            int company = Company(100000);
            long id = Assessment(company, 30000, 10000);
            Db.Scalar("UPDATE \"Assessments\" SET \"SettlementStatusID\" = 2 WHERE \"AssessmentID\" = @id", P("id", id));
            long settlement = Convert.ToInt64(Db.Scalar("INSERT INTO \"Settlements\" (\"AssessmentID\", \"SettlementAmount\", \"SettlementMethodID\", \"SettlementDate\", \"Active\") VALUES (@id, 12000, 2, now(), true) RETURNING \"SettlementID\"", P("id", id)));
            // min(AAIID) picks the first item, so the 12000 is booked as part of its 30000.
            Db.Scalar("INSERT INTO \"MAP_Settlement_SettlementItem\" (\"SettlementID\", \"AAIID\", \"SettlementAmount\", \"TaxAmount\") SELECT @s, min(i.\"AAIID\"), 12000, 30000 FROM \"MAP_Assessment_AssessmentItem\" i JOIN \"MAP_Assessment_AssessmentRule\" r ON r.\"AARID\" = i.\"AARID\" WHERE r.\"AssessmentID\" = @id",
                P("s", settlement), P("id", id));
            using (var site = Site.Staff())
            {
                // A part-paid assessment must still be listed, and the closing quote in the match
                // avoids hitting a longer id.
                Assert.Contains("/OperationManager/AssessmentBillDetail/" + id + "\"", site.GetPage("/OperationManager/PoASettlement"));
                // The page must show the remainder: 40000 - 12000 = 28000.
                Assert.Contains("28,000.00", site.GetPage("/OperationManager/AssessmentBillDetail/" + id));
                Assert.Equal(HttpStatusCode.Redirect, Settle(site, "AssessmentBillDetail", id).Status);
                // The wallet settlement must take only that 28000. The pre-made row uses method 2,
                // so filtering on 7 finds only the new row.
                Assert.Equal(28000m, Db.Scalar("SELECT \"SettlementAmount\" FROM \"Settlements\" WHERE \"AssessmentID\" = @id AND \"SettlementMethodID\" = 7", P("id", id)));
                // After the remainder is paid, the status becomes 3 and the bill drops off the
                // list.
                Assert.Equal(3, Db.Scalar("SELECT \"SettlementStatusID\" FROM \"Assessments\" WHERE \"AssessmentID\" = @id", P("id", id)));
                Assert.DoesNotContain("/OperationManager/AssessmentBillDetail/" + id + "\"", site.GetPage("/OperationManager/PoASettlement"));
            }
        }

        [Fact]
        public void WithoutAStaffSignInTheSettlementPagesGoToAccessDenied()
        {
            // A company with no deposits, since only the bill's id matters here.
            long id = Assessment(Company(), 1000);
            // The session is signed in as a taxpayer, not as staff.
            using (var site = Site.SignIn("RIN", "CMP0000001"))
            {
                foreach (var url in new[] { "/OperationManager/PoASettlement", "/OperationManager/AssessmentBillDetail/" + id, "/OperationManager/ServiceBillDetail/1", "/OperationManager/GISSearchParameter" })
                {
                    var response = site.Get(url);
                    Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                    Assert.EndsWith("/Utility/AccessDenied", response.Headers.Location.OriginalString);
                }
                // The GIS post is refused too, and no GISFileHolder row may be written with its
                // PageNo value.
                var gis = site.Post("/OperationManager/CallGISApi", new Dictionary<string, string> { { "PageNo", "3" } });
                Assert.EndsWith("/Utility/AccessDenied", gis.Headers.Location.OriginalString);
                Assert.Equal(0, Db.Count("SELECT count(*) FROM \"GISFileHolder\" WHERE \"PageNo\" = '3'"));
                Assert.Contains("Access Denied", site.GetPage("/Utility/AccessDenied"));
            }
        }
    }
}
