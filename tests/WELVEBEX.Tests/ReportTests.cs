/*
 * Exercises the staff OperationManager revenue reports and the GIS pull through a signed-in staff
 * site session, then checks the answers against seeded or freshly inserted database rows. Grid
 * builds a DataTables-style form post, decodes the JSON reply, and Rows, Values and Stream pick
 * rows and fields out of it. Export fetches an Excel download and checks that it is a spreadsheet
 * before EPPlus opens it. Tests that need exact sums insert their own revenue stream, rule and
 * bills through Db first, so other data cannot change the totals. The GIS tests count stored rows
 * per PageNo after posting the search form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;
using Npgsql;
using OfficeOpenXml;
using Xunit;

namespace WELVEBEX.Tests
{
    /// <summary>
    /// The staff's revenue reports and the GIS pull (OperationManager). The report checks use the seed's Waste Management
    /// revenue stream (its own rule, MDA service, taxpayers, bills and payments, which no other test touches) or a stream of their own.
    /// </summary>
    public class ReportTests
    {
        /// <summary>
        /// Export compares the response's media type against this value, so an export sent as
        /// another type fails even if its bytes are valid.
        /// </summary>
        private const string Xlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        private static NpgsqlParameter P(string name, object value)
        {
            return new NpgsqlParameter(name, value);
        }

        /// <summary>Posts a DataTables request (the grid's column names, sorted by the first column, 100 rows) with the report's filters.</summary>
        private static Dictionary<string, object> Grid(Site site, string action, string filters, string[] columns, string search = "", int length = 100)
        {
            // start 0 with order column 0 ascending asks for the first page sorted by the first
            // entry of columns; draw is sent as "3" so the echoed value can be checked.
            var fields = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("draw", "3"), new KeyValuePair<string, string>("start", "0"), new KeyValuePair<string, string>("length", length.ToString()),
                new KeyValuePair<string, string>("order[0][column]", "0"), new KeyValuePair<string, string>("order[0][dir]", "asc"), new KeyValuePair<string, string>("search[value]", search)
            };
            // Column indexes follow the array order, so columns[0] is always the sort column.
            for (int i = 0; i < columns.Length; i++)
                fields.Add(new KeyValuePair<string, string>("columns[" + i + "][name]", columns[i]));
            // Filters are a query-like string split on '&', so "" adds no fields. Each pair needs
            // an '=', or Split('=')[1] throws; values are not URL-decoded. For example,
            // "TaxYear=0&PaymentTypeID=0" adds two fields.
            foreach (var pair in filters.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                fields.Add(new KeyValuePair<string, string>(pair.Split('=')[0], pair.Split('=')[1]));
            // The action may carry its own query string, as the aging details test does with empty
            // filters.
            var response = site.Post("/OperationManager/" + action, fields);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // JavaScriptSerializer turns JSON objects into Dictionary<string, object> and arrays
            // into object[], and numbers may come back as int or decimal, which is why callers go
            // through Dec and Convert.
            return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(Site.Text(response));
        }

        private static List<Dictionary<string, object>> Rows(Dictionary<string, object> json)
        {
            // This expects "data" to be an array of objects; a missing key throws
            // KeyNotFoundException.
            return ((object[])json["data"]).Cast<Dictionary<string, object>>().ToList();
        }

        private static List<string> Values(Dictionary<string, object> json, string field)
        {
            // Convert.ToString turns a null field into an empty string, so a missing value still
            // yields an entry in the list.
            return Rows(json).Select(r => Convert.ToString(r[field])).ToList();
        }

        /// <summary>The row of the revenue stream, or null.</summary>
        private static Dictionary<string, object> Stream(Dictionary<string, object> json, string name)
        {
            // The match is an exact, case-sensitive name comparison. The PaymentType test relies
            // on the null result; callers that index the result directly throw if the stream is
            // absent.
            return Rows(json).FirstOrDefault(r => (string)r["RevenueStreamName"] == name);
        }

        private static decimal Dec(object value)
        {
            // One conversion handles JSON ints and decimals and Excel cell values alike, so
            // amounts compare as decimals such as 51000m.
            return Convert.ToDecimal(value);
        }

        private static byte[] Export(Site site, string url)
        {
            // The first two bytes must be "PK", the zip signature, because an xlsx file is a zip
            // package; the bytes are returned so tests can open the workbook.
            var response = site.Get(url);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(Xlsx, response.Content.Headers.ContentType.MediaType);
            var bytes = response.Content.ReadAsByteArrayAsync().Result;
            Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(bytes, 0, 2));
            return bytes;
        }

        /// <summary>
        /// This array is used both as the requested grid columns and as the expected header row of
        /// the payment export.
        /// </summary>
        private static readonly string[] StreamColumns = { "RevenueStreamName", "Amount", "TransactionCount" };
        private const string WasteManagement = "Waste Management";

        private static object WasteManagementID()
        {
            // The result stays an object so it can be appended to query strings and compared as a
            // string against JSON values.
            return Db.Scalar("SELECT \"RevenueStreamID\" FROM \"Revenue_Stream\" WHERE \"RevenueStreamName\" = 'Waste Management'");
        }

        #region Jobs
        [Fact]
        public void PaymentByRevenueStreamShowsThePageTheGridWithTotalsAndTheExport()
        {
            using (var site = Site.Staff())
            {
                var page = site.GetPage("/OperationManager/PaymentByRevenueStream");
                foreach (var text in new[] { "name=\"TaxYear\"", "name=\"FromDate\"", "name=\"ToDate\"", "name=\"PaymentTypeID\"", "Payment On Account" })
                    Assert.Contains(text, page);
                Assert.Contains("/OperationManager/PaymentByRevenueStream\"", site.GetPage("/OperationManager/PoASettlement"));

                // The unfiltered Waste Management row sums both payment types. Following
                // PaymentTypeSelects below, 5000 from one settlement plus 46000 from three
                // payments on account gives 51000 over 4 transactions.
                var json = Grid(site, "PaymentByRevenueStreamLoadData", "TaxYear=0&PaymentTypeID=0", StreamColumns);
                var row = Stream(json, WasteManagement);
                Assert.Equal(51000m, Dec(row["Amount"]));
                Assert.Equal(4, Convert.ToInt32(row["TransactionCount"]));
                // The echoed draw comes back as a string even though it was posted as the number
                // 3.
                Assert.Equal("3", json["draw"]);
                Assert.True(json.ContainsKey("totals"));
                Export(site, "/OperationManager/PaymentByRevenueStreamExportToExcel?TaxYear=0&PaymentTypeID=0");
            }
        }

        [Fact]
        public void BillByRevenueStreamDetailListsTheStreamsBillsByBillTypeAndStatus()
        {
            // The stream id is read before the session opens and is reused in every filter string
            // below.
            var id = WasteManagementID();
            string[] columns = { "BillRef", "TaxPayerName", "Amount" };
            using (var site = Site.Staff())
            {
                // BillTypeID as EnumList.BillType (1 = assessment, 2 = service bill), BillStatusID = settlement status (3 = paid)
                var json = Grid(site, "BillByRevenueStreamDetailLoadData", "TaxYear=0&BillStatusID=0&BillTypeID=1&RevenueStreamID=" + id, columns);
                // With bill type 1 the five assessment references come back in ascending order,
                // because Grid sorts on BillRef, the first column.
                Assert.Equal(new[] { "AB00000301", "AB00000302", "AB00000303", "AB00000304", "AB00000305" }, Values(json, "BillRef"));
                Assert.Equal("Refuse Free Ltd", Values(json, "TaxPayerName")[0]);
                Assert.Equal(new[] { "SB00000301", "SB00000302" }, Values(Grid(site, "BillByRevenueStreamDetailLoadData", "TaxYear=0&BillStatusID=0&BillTypeID=2&RevenueStreamID=" + id, columns), "BillRef"));
                // Status 3 combined with type 0 keeps only AB00000305, the same bill the aging
                // test leaves out as paid.
                Assert.Equal(new[] { "AB00000305" }, Values(Grid(site, "BillByRevenueStreamDetailLoadData", "TaxYear=0&BillStatusID=3&BillTypeID=0&RevenueStreamID=" + id, columns), "BillRef"));
                // a search passes over a bill without a date
                var stream = Db.Scalar("INSERT INTO \"Revenue_Stream\" (\"RevenueStreamName\", \"Active\") VALUES ('Undated Bills', true) RETURNING \"RevenueStreamID\"");
                // One statement chains the inserts: each CTE reads the previous one's RETURNING id
                // to link rule, company, assessment and rule mapping. The assessment gets no
                // AssessmentDate.
                Db.Scalar("WITH r AS (INSERT INTO \"Assessment_Rules\" (\"AssessmentRuleCode\", \"AssessmentRuleName\", \"TaxYear\", \"RevenueStreamID\", \"Active\") VALUES ('UND', 'Undated Levy', 2024, @s, true) RETURNING \"AssessmentRuleID\"), " +
                    "c AS (INSERT INTO \"Companies\" (\"CompanyRIN\", \"CompanyName\", \"TaxPayerTypeID\", \"Active\", \"CreatedDate\") VALUES ('CMPUNDATED', 'Undated Co', 2, true, now()) RETURNING \"CompanyID\"), " +
                    "a AS (INSERT INTO \"Assessments\" (\"AssessmentRefNo\", \"TaxPayerID\", \"TaxPayerTypeID\", \"AssessmentAmount\", \"SettlementStatusID\", \"Active\", \"CreatedDate\") SELECT 'ABUNDATED', \"CompanyID\", 2, 500, 3, true, now() FROM c RETURNING \"AssessmentID\") " +
                    "INSERT INTO \"MAP_Assessment_AssessmentRule\" (\"AssessmentID\", \"AssetTypeID\", \"AssetID\", \"AssessmentRuleID\", \"AssessmentRuleAmount\", \"TaxYear\") SELECT a.\"AssessmentID\", 4, 1, r.\"AssessmentRuleID\", 500, 2024 FROM a, r", P("s", stream));
                // The search term "undated" is lowercase, yet it matches ABUNDATED, so the search
                // ignores case and a row without a date is still returned.
                Assert.Equal(new[] { "ABUNDATED" }, Values(Grid(site, "BillByRevenueStreamDetailLoadData", "TaxYear=0&BillStatusID=0&BillTypeID=0&RevenueStreamID=" + stream, columns, "undated"), "BillRef"));
                Assert.Empty(Rows(Grid(site, "BillByRevenueStreamDetailLoadData", "TaxYear=0&BillStatusID=0&BillTypeID=0&RevenueStreamID=" + stream, columns, "qqq")));
                // The export uses the Waste Management stream, not the undated one.
                Export(site, "/OperationManager/BillByRevenueStreamDetailExportToExcel?TaxYear=0&BillStatusID=0&BillTypeID=0&RevenueStreamID=" + id);
            }
        }

        [Fact]
        public void BillAgingByRevenueStreamShowsTheUnpaidBillsOfEachStreamLinkingToTheirDetails()
        {
            using (var site = Site.Staff())
            {
                var page = site.GetPage("/OperationManager/BillAgingByRevenueStream");
                foreach (var text in new[] { "name=\"BillTypeID\"", "name=\"StageID\"", "Greater than 12 months" })
                    Assert.Contains(text, page);
                // the paid AB00000305 is left out: 10000 + 20000 + 40000 + 80000 + 1000 + 3000
                var row = Stream(Grid(site, "BillAgingByRevenueStreamLoadData", "BillTypeID=0&StageID=0", StreamColumns), WasteManagement);
                // 10000 + 20000 + 40000 + 80000 + 1000 + 3000 = 154000 over six bills.
                Assert.Equal(154000m, Dec(row["Amount"]));
                Assert.Equal(6, Convert.ToInt32(row["TransactionCount"]));
                // Both ids are compared as strings because the database value and the JSON number
                // can arrive as different numeric types.
                Assert.Equal(Convert.ToString(WasteManagementID()), Convert.ToString(row["RevenueStreamID"]));
                // bill type as the page's list: 1 = service bills, 2 = assessments
                Assert.Equal(4000m, Dec(Stream(Grid(site, "BillAgingByRevenueStreamLoadData", "BillTypeID=1&StageID=0", StreamColumns), WasteManagement)["Amount"]));
                Assert.Equal(150000m, Dec(Stream(Grid(site, "BillAgingByRevenueStreamLoadData", "BillTypeID=2&StageID=0", StreamColumns), WasteManagement)["Amount"]));
                Export(site, "/OperationManager/BillAgingByRevenueStreamExportToExcel?BillTypeID=0&StageID=0");
            }
        }

        [Fact]
        public void BillAgingDetailsByRevenueStreamListsTheBillsOfTheStreamAndStage()
        {
            var id = WasteManagementID();
            using (var site = Site.Staff())
            {
                // The page's short query names btypeId, stgid and rstrmID come back as BillTypeID,
                // StageID and RevenueStreamID in the data URL. The export link appears
                // HTML-encoded, with &amp; between its parameters.
                var page = site.GetPage("/OperationManager/BillAgingDetailsByRevenueStream?btypeId=0&stgid=3&rstrmID=" + id);
                Assert.Contains("BillAgingDetailsByRevenueStreamLoadData?BillTypeID=0&StageID=3&RevenueStreamID=" + id, page);
                Assert.Contains("BillAgingDetailsByRevenueStreamExportToExcel?BillTypeID=0&amp;StageID=3&amp;RevenueStreamID=" + id, page);
                // Without rstrmID the page does not render; it redirects to the summary report.
                var response = site.Get("/OperationManager/BillAgingDetailsByRevenueStream?btypeId=0&stgid=3");
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                Assert.EndsWith("/OperationManager/BillAgingByRevenueStream", response.Headers.Location.OriginalString);

                // The filters travel in the action's query string, so the filter argument is
                // empty.
                var json = Grid(site, "BillAgingDetailsByRevenueStreamLoadData?BillTypeID=0&StageID=3&RevenueStreamID=" + id, "", new[] { "BillRef" });
                var rows = Rows(json);
                Assert.Equal(new[] { "AB00000303", "SB00000302" }, Values(json, "BillRef"));
                // Only Amount goes through Dec; the other fields are compared as the strings the
                // JSON gives.
                Assert.Equal(new object[] { "Company", "Refuse Free Ltd", "CMP0000301", 40000m, "Part Paid", "08030000301", "30 Dump Road" },
                    new[] { "TaxPayerTypeName", "TaxPayerName", "TaxPayerRIN", "Amount", "BillStatusName", "ContactNumber", "ContactAddress" }.Select(f => f == "Amount" ? (object)Dec(rows[0][f]) : rows[0][f]).ToArray());
                // The search "bello" narrows stage 3 to the service bill alone.
                Assert.Equal(new[] { "SB00000302" }, Values(Grid(site, "BillAgingDetailsByRevenueStreamLoadData?BillTypeID=0&StageID=3&RevenueStreamID=" + id, "", new[] { "BillRef" }, "bello"), "BillRef"));
                var bytes = Export(site, "/OperationManager/BillAgingDetailsByRevenueStreamExportToExcel?BillTypeID=0&StageID=3&RevenueStreamID=" + id);
                using (var package = new ExcelPackage(new MemoryStream(bytes)))
                {
                    // EPPlus numbers worksheets from 1 here, and row 2 is the first data row under
                    // the header. The third exported column holds a TIN value where the grid shows
                    // TaxPayerRIN.
                    var sheet = package.Workbook.Worksheets[1];
                    Assert.Equal(new[] { "Company", "Refuse Free Ltd", "TIN-10301", "AB00000303" }, Enumerable.Range(1, 4).Select(c => Convert.ToString(sheet.Cells[2, c].Value)).ToArray());
                }
            }
        }

        [Fact]
        public void POATaxPayerWithoutAssetListsTaxpayersWithAPaymentOnAccountAndNoAsset()
        {
            string[] columns = { "TaxPayerRIN", "TaxPayerName" };
            using (var site = Site.Staff())
            {
                var page = site.GetPage("/OperationManager/POATaxPayerWithoutAsset");
                foreach (var text in new[] { "name=\"TaxYear\"", "name=\"FromDate\"", "name=\"ToDate\"", "name=\"TaxPayerTypeID\"", "name=\"TaxOfficeID\"", "Northgate Tax Office", "Individual" })
                    Assert.Contains(text, page);
                // The unfiltered list holds one company and one individual, and leaves out
                // CMP0000302.
                var all = Values(Grid(site, "POATaxPayerWithoutAssetLoadData", "TaxYear=0&TaxPayerTypeID=0&TaxOfficeID=0", columns), "TaxPayerRIN");
                Assert.Contains("CMP0000301", all);
                Assert.Contains("IND0000301", all);
                Assert.DoesNotContain("CMP0000302", all);
                // Taxpayer type 2 keeps the company and drops the individual.
                var companies = Values(Grid(site, "POATaxPayerWithoutAssetLoadData", "TaxYear=0&TaxPayerTypeID=2&TaxOfficeID=0", columns), "TaxPayerRIN");
                Assert.Contains("CMP0000301", companies);
                Assert.DoesNotContain("IND0000301", companies);
                // Tax office 2 leaves only the individual.
                Assert.Equal(new[] { "IND0000301" }, Values(Grid(site, "POATaxPayerWithoutAssetLoadData", "TaxYear=0&TaxPayerTypeID=0&TaxOfficeID=2", columns), "TaxPayerRIN"));
                Export(site, "/OperationManager/POATaxPayerWithoutAssetExportToExcel?TaxYear=0&TaxPayerTypeID=0&TaxOfficeID=0");
            }
        }

        [Fact]
        public void RunAutoProfilerShowsItsDropdowns()
        {
            using (var site = Site.Staff())
            {
                var page = site.GetPage("/OperationManager/RunAutoProfiler");
                // The current year is read from the clock, so the expected text changes with the
                // date the test runs.
                foreach (var text in new[] { "name=\"TaxYear\"", DateTime.Now.Year.ToString(), "name=\"TaxPayerTypeID\"", "Company", "name=\"TaxOfficeID\"", "Seaview Tax Office" })
                    Assert.Contains(text, page);
            }
        }

        [Fact]
        public void CallGISApiStoresThePagesFilesWithTheirPartiesInvoicesAssessmentsAndAssets()
        {
            using (var site = Site.Staff())
            {
                Assert.Contains("/OperationManager/GISSearchParameter\"", site.GetPage("/OperationManager/PoASettlement"));
                // The call names both the form page and the action the form posts to, with PageNo
                // 1.
                var response = site.PostForm("/OperationManager/GISSearchParameter", "/OperationManager/CallGISApi", new Dictionary<string, string> { { "PageNo", "1" } });
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // the page lists each file's owner with the file's assessed amount
                Assert.Matches("<td>LUC/2022/0001</td><td>Bola Adeyemi</td><td>[^<]*</td><td>\\d+</td>", Site.Text(response));
                // InsertIntoFile cannot be reached directly by a post; storing happens only
                // through CallGISApi.
                Assert.Equal(HttpStatusCode.NotFound, site.Post("/OperationManager/InsertIntoFile", new Dictionary<string, string> { { "PageNo", "1" } }).StatusCode);
                var counts = new[] { "GISFileHolder", "GISFileParty", "GISFileInvoice", "GISFileInvoiceItem", "GISFileAssessment", "GISFileAssessmentItem", "GISFileAsset" }
                    .Select(t => Db.Count("SELECT count(*) FROM \"" + t + "\" WHERE \"PageNo\" = '1'")).ToArray();
                Assert.Equal(new long[] { 2, 4, 2, 3, 2, 3, 2 }, counts);
                Assert.Equal("LUC/2022/0001", Db.Scalar("SELECT \"FileNumber\" FROM \"GISFileParty\" WHERE \"PageNo\" = '1' AND \"PartyRelation\" = 'Owner' AND \"PartyFullName\" = 'Bola Adeyemi'"));
            }
        }
        #endregion

        #region Rules
        [Fact]
        public void BillAgingStagesSplitAtThreeSixAndTwelveMonths()
        {
            // A random eight-character suffix keeps each run's stream separate, so Stream matches
            // only this run's bills.
            string name = "Aging " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var stream = Db.Scalar("INSERT INTO \"Revenue_Stream\" (\"RevenueStreamName\", \"Active\") VALUES (@name, true) RETURNING \"RevenueStreamID\"", P("name", name));
            var rule = Db.Scalar("INSERT INTO \"Assessment_Rules\" (\"AssessmentRuleName\", \"RevenueStreamID\", \"Active\") VALUES (@name, @stream, true) RETURNING \"AssessmentRuleID\"", P("name", name), P("stream", stream));
            var company = Db.Scalar("SELECT \"CompanyID\" FROM \"Companies\" WHERE \"CompanyRIN\" = 'CMP0000301'");
            // The time is read once, so every bill date shares the same base.
            DateTime now = DateTime.Now;
            // a day inside and a day outside each boundary, each with its own amount
            var bills = new[] { Tuple.Create(-3, 1, 1m), Tuple.Create(-3, -1, 2m), Tuple.Create(-6, 1, 4m), Tuple.Create(-6, -1, 8m), Tuple.Create(-12, 1, 16m), Tuple.Create(-12, -1, 32m) };
            foreach (var bill in bills)
            {
                // All six bills share the reference ABAGE; only the dates and amounts tell them
                // apart.
                var id = Db.Scalar("INSERT INTO \"Assessments\" (\"AssessmentRefNo\", \"TaxPayerID\", \"TaxPayerTypeID\", \"AssessmentDate\", \"AssessmentAmount\", \"SettlementStatusID\", \"Active\") VALUES ('ABAGE', @company, 2, @date, @amount, 1, true) RETURNING \"AssessmentID\"",
                    P("company", company), P("date", now.AddMonths(bill.Item1).AddDays(bill.Item2)), P("amount", bill.Item3));
                // The rule mapping links each bill to the new stream through the rule, which is
                // what the per-stream totals group on.
                Db.Scalar("INSERT INTO \"MAP_Assessment_AssessmentRule\" (\"AssessmentID\", \"AssessmentRuleID\", \"AssessmentRuleAmount\") VALUES (@id, @rule, @amount)", P("id", id), P("rule", rule), P("amount", bill.Item3));
            }
            using (var site = Site.Staff())
            {
                var amounts = Enumerable.Range(1, 4).Select(stage => Dec(Stream(Grid(site, "BillAgingByRevenueStreamLoadData", "BillTypeID=2&StageID=" + stage, StreamColumns), name)["Amount"])).ToArray();
                // Stage 1 holds only bill 1. Stage 2 takes 2 and 4, the two bills between three
                // and six months. Stage 3 takes 8 and 16, and stage 4 takes only 32, past twelve
                // months.
                Assert.Equal(new[] { 1m, 2m + 4m, 8m + 16m, 32m }, amounts);
                // With no stage filter all six bills are counted: 1 + 2 + 4 + 8 + 16 + 32 = 63.
                Assert.Equal(63m, Dec(Stream(Grid(site, "BillAgingByRevenueStreamLoadData", "BillTypeID=0&StageID=0", StreamColumns), name)["Amount"]));
            }
        }

        [Fact]
        public void TotalsCoverAllSearchedRowsNotOnlyThePage()
        {
            using (var site = Site.Staff())
            {
                // The search "waste" narrows the rows to the one stream, and the totals match its
                // 51000 over 4 transactions.
                var payment = Grid(site, "PaymentByRevenueStreamLoadData", "TaxYear=0&PaymentTypeID=0", StreamColumns, "waste");
                var totals = (Dictionary<string, object>)payment["totals"];
                Assert.Equal(new object[] { 51000m, 4 }, new object[] { Dec(totals["Amount"]), Convert.ToInt32(totals["TransactionCount"]) });
                // A page length of 1 returns one row while recordsTotal reports more.
                var all = Grid(site, "PaymentByRevenueStreamLoadData", "TaxYear=0&PaymentTypeID=0", StreamColumns, "", 1);
                Assert.Single(Rows(all));
                Assert.True(Convert.ToInt32(all["recordsTotal"]) > 1);
                // The one-row page's totals still equal the sum over up to 100 rows, so totals
                // come from all filtered rows, not from the page.
                Assert.Equal(Rows(Grid(site, "PaymentByRevenueStreamLoadData", "TaxYear=0&PaymentTypeID=0", StreamColumns)).Sum(r => Dec(r["Amount"])), Dec(((Dictionary<string, object>)all["totals"])["Amount"]));

                // The aging report returns its totals under "userdata" rather than "totals".
                var aging = (Dictionary<string, object>)Grid(site, "BillAgingByRevenueStreamLoadData", "BillTypeID=0&StageID=0", StreamColumns, "waste")["userdata"];
                Assert.Equal(new object[] { 154000m, 6 }, new object[] { Dec(aging["Amount"]), Convert.ToInt32(aging["TransactionCount"]) });
            }
        }

        [Fact]
        public void PaymentTypeSelectsSettlementsOrPaymentsOnAccount()
        {
            // The test year is taken from the seeded payment on account, so the year filter below
            // is not tied to a fixed date.
            int year = Convert.ToInt32(Db.Scalar("SELECT extract(year FROM \"PaymentDate\")::int FROM \"Payment_Account\" WHERE \"TransactionRefNo\" = 'POA-WMS-001'"));
            using (var site = Site.Staff())
            {
                // The lambda captures the open session, so each filter string costs one request.
                Func<string, Dictionary<string, object>> wms = filters => Stream(Grid(site, "PaymentByRevenueStreamLoadData", filters, StreamColumns), WasteManagement);
                var settlements = wms("TaxYear=0&PaymentTypeID=1");
                Assert.Equal(new object[] { 5000m, 1 }, new object[] { Dec(settlements["Amount"]), Convert.ToInt32(settlements["TransactionCount"]) });
                var poa = wms("TaxYear=0&PaymentTypeID=2");
                Assert.Equal(new object[] { 46000m, 3 }, new object[] { Dec(poa["Amount"]), Convert.ToInt32(poa["TransactionCount"]) });
                // Filtering on the payment's year still gives 46000, so all three payments on
                // account fall in that year.
                Assert.Equal(46000m, Dec(wms("TaxYear=" + year + "&PaymentTypeID=2")["Amount"]));
                // Five years earlier there are no Waste Management payments, so Stream returns
                // null.
                Assert.Null(wms("TaxYear=" + (year - 5) + "&PaymentTypeID=0"));
            }
        }

        [Fact]
        public void ExportedRowsEqualTheGridRows()
        {
            using (var site = Site.Staff())
            {
                var grid = Rows(Grid(site, "PaymentByRevenueStreamLoadData", "TaxYear=0&PaymentTypeID=0", StreamColumns));
                var bytes = Export(site, "/OperationManager/PaymentByRevenueStreamExportToExcel?TaxYear=0&PaymentTypeID=0");
                using (var package = new ExcelPackage(new MemoryStream(bytes)))
                {
                    var sheet = package.Workbook.Worksheets[1];
                    Assert.Equal(StreamColumns, Enumerable.Range(1, 3).Select(c => Convert.ToString(sheet.Cells[1, c].Value)).ToArray());
                    // Sheet rows 2 through grid.Count + 1 are joined as name|amount|count, the
                    // same way as the grid rows, so any difference in order or value fails the
                    // test.
                    var rows = Enumerable.Range(2, grid.Count).Select(r => string.Join("|", Convert.ToString(sheet.Cells[r, 1].Value), Dec(sheet.Cells[r, 2].Value), Dec(sheet.Cells[r, 3].Value))).ToList();
                    Assert.Equal(grid.Select(r => string.Join("|", r["RevenueStreamName"], Dec(r["Amount"]), Dec(r["TransactionCount"]))).ToList(), rows);
                    // The row after the data holds the label "Total" and the sum of the amounts.
                    Assert.Equal("Total", sheet.Cells[grid.Count + 2, 1].Value);
                    Assert.Equal(grid.Sum(r => Dec(r["Amount"])), Dec(sheet.Cells[grid.Count + 2, 2].Value));
                }
            }
        }

        [Fact]
        public void AGISPageIsStoredOnce()
        {
            using (var site = Site.Staff())
            {
                // Page 2 is posted twice; each reply must list a row whose first cell is 2.
                for (int i = 0; i < 2; i++)
                    Assert.Contains("<td>2</td><td>", Site.Text(site.PostForm("/OperationManager/GISSearchParameter", "/OperationManager/CallGISApi", new Dictionary<string, string> { { "PageNo", "2" } })));
            }
            // These counts run after the session closes. Exactly two holders and two assets mean
            // the second call did not add duplicates.
            Assert.Equal(2, Db.Count("SELECT count(*) FROM \"GISFileHolder\" WHERE \"PageNo\" = '2'"));
            Assert.Equal(2, Db.Count("SELECT count(*) FROM \"GISFileAsset\" WHERE \"PageNo\" = '2'"));
        }
        #endregion
    }
}
