/*
 * Tests the staff tax-profile screens over HTTP against the seeded profiles. Landing, family,
 * taxpayer and asset pages must link to each other and name the right feed URL in their script.
 * The JSON feeds are posted DataTables paging, search and order fields through Feed, and their
 * rows are read in order through Values. Id resolves a reference number to its generated
 * ProfileID, so no test hard-codes one. A few tests insert extra rows under random keys and leave
 * them in place.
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
    /// <summary>The tax-profile screens, against the profiles of seed.sql (PRF-0001 … PRF-0016).</summary>
    public class ProfileTests
    {
        /// <summary>
        /// Convert.ToInt32 turns a null result into 0, so an unknown reference gives id 0 rather
        /// than throwing.
        /// </summary>
        private static int Id(string reference)
        {
            return Convert.ToInt32(Db.Scalar("SELECT \"ProfileID\" FROM \"Profiles\" WHERE \"ProfileReferenceNo\" = @r", new NpgsqlParameter("r", reference)));
        }

        /// <summary>Posts a DataTables request to a feed and returns the JSON text.</summary>
        private static string Feed(Site site, string url, string search = "", string column = "0", string dir = "asc", int start = 0, int length = 10, string draw = "1")
        {
            // The keys follow DataTables server-side naming. The defaults ask for the first ten
            // rows, unfiltered, sorted ascending on column 0.
            var response = site.Post("/Profile/" + url, new Dictionary<string, string> {
                { "draw", draw }, { "start", start.ToString() }, { "length", length.ToString() },
                { "search[value]", search }, { "order[0][column]", column }, { "order[0][dir]", dir } });
            // The feed must answer 200 itself; a redirect, for example to sign-in, fails here.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Site.Text(response);
        }

        /// <summary>
        /// Captures what follows "field": an optional quote, then everything up to the next quote,
        /// comma or brace, in order of appearance. "TaxPayerCount":3 gives "3" and
        /// "ProfileReferenceNo":"PRF-0006" gives "PRF-0006". A value containing a comma is cut at
        /// the comma.
        /// </summary>
        private static string[] Values(string json, string field)
        {
            return Regex.Matches(json, "\"" + field + "\":\"?([^\",}]*)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void LandingPagesAndTheMenuLinkToTheFamiliesListPages()
        {
            // Maps each landing page to the families it must link.
            var pages = new Dictionary<string, string[]> {
                { "PAYE", new[] { "PAYEPCME", "PAYEPCFBE" } }, { "DirectAssessment", new[] { "DA", "DAFBSE", "DAMEBO" } },
                { "WithHoldingTax", new[] { "WTC", "WTCCB", "WTCSL" } }, { "VehicleLicenseRegistration", new[] { "VL", "VLC" } },
                { "LandUseCharges", new[] { "LUC" } }, { "WasteManagement", new[] { "CWM", "WMC", "WMCR", "WMR", "WMRe", "WMH", "WMS" } } };
            using (var site = Site.Staff())
            {
                foreach (var page in pages)
                {
                    var text = site.GetPage("/Profile/" + page.Key);
                    foreach (var family in page.Value)
                        Assert.Contains("href=\"/Profile/" + family + "\"", text);
                }
                // the staff menu links the Consumption Tax and Pools Betting families, which have no landing page
                var menu = Regex.Match(site.GetPage("/Profile/PAYE"), "<nav>[\\s\\S]*</nav>").Value;
                foreach (var family in new[] { "CTCB", "CTCR", "CTCEC", "CTCGH", "CTCH", "CTCM", "CTCODT", "PBLTA", "PBLA", "PBLTO", "PBOSBA", "PBOSBO" })
                {
                    Assert.Contains("href=\"/Profile/" + family + "\"", menu);
                    // Each of these families' list pages must still render with an h2 heading.
                    Assert.Contains("<h2>", site.GetPage("/Profile/" + family));
                }
            }
        }

        [Fact]
        public void ListPagePostsToItsFeedAndLinksEachRowToItsTaxPayersAndAssets()
        {
            using (var site = Site.Staff())
            {
                var page = site.GetPage("/Profile/WTCCB");
                // The AJAX settings are matched as exact text, including the mixed quote styles.
                Assert.Contains("url: '/Profile/GetWTCCBData', type: \"POST\"", page);
                Assert.Contains("'/Profile/WTCCB_TaxPayer/'", page);
                Assert.Contains("'/Profile/WTCCB_Asset/'", page);
                // families with only one of the two pages link only to that one
                var bars = site.GetPage("/Profile/CTCB");
                Assert.Contains("'/Profile/CTCB_Asset/'", bars);
                Assert.DoesNotContain("CTCB_TaxPayer", bars);
                var luc = site.GetPage("/Profile/LUC");
                Assert.Contains("'/Profile/GetLUCData'", luc);
                Assert.DoesNotContain("LUC_Asset", luc);

                var json = Feed(site, "GetWTCCBData");
                // The default order gives PRF-0006, PRF-0007 and PRF-0008 with 3, 1 and 0
                // taxpayers, so a profile with no taxpayers is still listed.
                Assert.Equal(new[] { "PRF-0006", "PRF-0007", "PRF-0008" }, Values(json, "ProfileReferenceNo"));
                Assert.Equal(new[] { "3", "1", "0" }, Values(json, "TaxPayerCount"));
                // ProfileID must be serialised as a bare number, not a quoted string.
                Assert.Contains("\"ProfileID\":" + Id("PRF-0006") + ",", json);
                Assert.Equal(new[] { "PRF-0013" }, Values(Feed(site, "GetLUCData"), "ProfileReferenceNo"));
            }
        }

        [Fact]
        public void TaxPayerPageShowsTheProfileAndItsFeedListsCompaniesAndIndividuals()
        {
            using (var site = Site.Staff())
            {
                int id = Id("PRF-0006");
                var page = site.GetPage("/Profile/WTCCB_TaxPayer/" + id);
                Assert.Contains("Withholding Tax Collections - Commercial Banks", page);
                Assert.Contains("url: '/Profile/GetWTCCBTaxPayerData?id=" + id + "', type: \"POST\"", page);
                // Column 1 ascending sorts by taxpayer name, giving Bola, Harbour, Lagoon.
                var json = Feed(site, "GetWTCCBTaxPayerData?id=" + id, column: "1");
                // first words only: the panel tests rename company 1
                Assert.Equal(new[] { "Bola", "Harbour", "Lagoon" }, Values(json, "TaxPayerName").Select(n => n.Split(' ')[0]));
                Assert.Equal(new[] { "Individual", "Company", "Company" }, Values(json, "TaxPayerTypeName"));
                Assert.Equal(new[] { "IND0000101", "CMP0000001", "CMP0000101" }, Values(json, "TaxPayerRIN"));
                Assert.Contains("\"MobileNumber\":\"08030000001\",\"ContactAddress\":\"12 Seaview Road\"", json);
                // an inactive profile still opens (details include inactive ones); families without their own feed use a sibling's
                int inactive = Id("PRF-0010");
                var vlc = site.GetPage("/Profile/VLC_TaxPayer/" + inactive);
                Assert.Contains("In Active", vlc);
                Assert.Contains("/Profile/GetVLTaxPayerData?id=" + inactive, vlc);
                // The PBOSBO taxpayer page uses the PBOSBA feed, and the LUC taxpayer page uses
                // the CTCODT feed.
                Assert.Contains("/Profile/GetPBOSBATaxPayerData?id=" + id, site.GetPage("/Profile/PBOSBO_TaxPayer/" + id));
                Assert.Contains("/Profile/GetCTCODTTaxPayerData?id=" + id, site.GetPage("/Profile/LUC_TaxPayer/" + id));
                Assert.Equal(new[] { "Chidi Eze" }, Values(Feed(site, "GetVLTaxPayerData?id=" + inactive), "TaxPayerName"));
            }
        }

        [Fact]
        public void AssetPageShowsTheProfileAndItsFeedListsAssetsWithTheirTaxPayerCount()
        {
            using (var site = Site.Staff())
            {
                int id = Id("PRF-0006");
                var page = site.GetPage("/Profile/WTCCB_Asset/" + id);
                Assert.Contains("PRF-0006", page);
                Assert.Contains("url: '/Profile/GetWTCCBAssetData?id=" + id + "', type: \"POST\"", page);
                var json = Feed(site, "GetWTCCBAssetData?id=" + id);
                Assert.Equal(new[] { "Building", "Business" }, Values(json, "AssetTypeName"));
                Assert.Equal(new[] { "Seaview Plaza", "Lagoon Foods Kitchen" }, Values(json, "AssetName"));
                Assert.Equal(new[] { "BLD0000101", "BUS0000101" }, Values(json, "AssetRIN"));
                Assert.Equal(new[] { "2", "1" }, Values(json, "TaxPayerCount"));
                // Each pair names a family page and the feed it must call; for example, the WMS
                // asset page uses GetWMHAssetData.
                foreach (var family in new[] { "VLC:GetVLAssetData", "PBOSBO:GetPBOSBAAssetData", "WMS:GetWMHAssetData", "CTCB:GetCTCBAssetData" })
                {
                    var parts = family.Split(':');
                    Assert.Contains("/Profile/" + parts[1] + "?id=" + id, site.GetPage("/Profile/" + parts[0] + "_Asset/" + id));
                }
                // the feeds without a page answer the same rows
                foreach (var feed in new[] { "GetPBLOAssetData", "GetPBPPAssetData" })
                    Assert.Equal(new[] { "BLD0000101", "BUS0000101" }, Values(Feed(site, feed + "?id=" + id), "AssetRIN"));
            }
        }

        [Fact]
        public void SearchTypeOneMatchesTheWholeDescriptionAndTwoMatchesPartOfIt()
        {
            using (var site = Site.Staff())
            {
                // The references each family's default feed returns pin which seed profiles its
                // description rule selects.
                Assert.Equal(new[] { "PRF-0009", "PRF-0010" }, Values(Feed(site, "GetVLData"), "ProfileReferenceNo"));
                Assert.Equal(new[] { "PRF-0011" }, Values(Feed(site, "GetVLCData"), "ProfileReferenceNo"));
                Assert.Equal(new[] { "PRF-0005" }, Values(Feed(site, "GetWTCData"), "ProfileReferenceNo"));
                Assert.Equal(new[] { "PRF-0003" }, Values(Feed(site, "GetDAData"), "ProfileReferenceNo"));
                Assert.Equal(new[] { "PRF-0012" }, Values(Feed(site, "GetCTCBData"), "ProfileReferenceNo"));
            }
        }

        [Fact]
        public void ASearchMatchesRowsWhoseOtherFieldsAreEmpty()
        {
            // The eight-character random key keeps the inserted profile, company and building
            // unique across runs.
            string key = Guid.NewGuid().ToString("N").Substring(0, 8);
            int profile = Convert.ToInt32(Db.Scalar("INSERT INTO \"Profiles\" (\"ProfileReferenceNo\", \"ProfileDescription\", \"Active\") VALUES (@r, 'Null Field Check', true) RETURNING \"ProfileID\"", new NpgsqlParameter("r", "PRF-" + key)));
            // a company without a mobile number, found by its address; a building without a name, found by its RIN
            Db.Scalar("WITH c AS (INSERT INTO \"Companies\" (\"CompanyRIN\", \"CompanyName\", \"ContactAddress\", \"TaxPayerTypeID\", \"Active\", \"CreatedDate\") VALUES (@rin, @name, @address, 2, true, now()) RETURNING \"CompanyID\") INSERT INTO \"MAP_Profile_TaxPayer\" (\"ProfileID\", \"TaxPayerID\", \"TaxPayerTypeID\") SELECT @p, \"CompanyID\", 2 FROM c",
                new NpgsqlParameter("p", profile), new NpgsqlParameter("rin", "CMPN" + key), new NpgsqlParameter("name", "Nomobile " + key), new NpgsqlParameter("address", "Quiet Lane " + key));
            Db.Scalar("WITH b AS (INSERT INTO \"Buildings\" (\"BuildingRIN\", \"AssetTypeID\", \"Active\") VALUES (@rin, 1, true) RETURNING \"BuildingID\") INSERT INTO \"MAP_Profile_Asset\" (\"ProfileID\", \"AssetID\", \"AssetTypeID\") SELECT @p, \"BuildingID\", 1 FROM b",
                new NpgsqlParameter("p", profile), new NpgsqlParameter("rin", "BLDN" + key));
            using (var site = Site.Staff())
            {
                foreach (var feed in new[] { "GetDATaxPayerData", "GetDAFBSETaxPayerData", "GetCTCBTaxPayerData" })
                    Assert.Equal(new[] { "CMPN" + key }, Values(Feed(site, feed + "?id=" + profile, search: "quiet lane " + key), "TaxPayerRIN"));
                // The lower-case search terms must still find the mixed-case address and RIN, so
                // matching ignores case.
                Assert.Equal(new[] { "BLDN" + key }, Values(Feed(site, "GetDAAssetData?id=" + profile, search: "bldn" + key), "AssetRIN"));
            }
        }

        [Fact]
        public void TotalCountsBeforeSearchFilteredAfterAndDataIsTheRequestedSlice()
        {
            using (var site = Site.Staff())
            {
                // The search leaves 2 of the 3 rows. start 1 with length 1 returns only the second
                // filtered row, PRF-0008, and draw is echoed back as the number 7.
                var json = Feed(site, "GetWTCCBData", search: "commercial banks -", start: 1, length: 1, draw: "7");
                Assert.Contains("\"draw\":7,", json);
                Assert.Contains("\"recordsTotal\":3,", json);
                Assert.Contains("\"recordsFiltered\":2,", json);
                Assert.Equal(new[] { "PRF-0008" }, Values(json, "ProfileReferenceNo"));
                // Profile PRF-0009 has two vehicle assets, and "kvr" must match KVR-202-BB only.
                var assets = Feed(site, "GetVLAssetData?id=" + Id("PRF-0009"), search: "kvr");
                Assert.Contains("\"recordsTotal\":2,", assets);
                Assert.Contains("\"recordsFiltered\":1,", assets);
                Assert.Equal(new[] { "VHC0000102" }, Values(assets, "AssetRIN"));
            }
        }

        [Fact]
        public void FeedsSortByTheClickedColumnBothWays()
        {
            using (var site = Site.Staff())
            {
                // Ascending on column 2 gives 0008, 0007, 0006, so that column does not follow the
                // reference number; desc must give the exact reverse.
                Assert.Equal(new[] { "PRF-0008", "PRF-0007", "PRF-0006" }, Values(Feed(site, "GetWTCCBData", column: "2", dir: "asc"), "ProfileReferenceNo"));
                Assert.Equal(new[] { "PRF-0006", "PRF-0007", "PRF-0008" }, Values(Feed(site, "GetWTCCBData", column: "2", dir: "desc"), "ProfileReferenceNo"));
                Assert.Equal(new[] { "Lagoon", "Harbour", "Bola" }, Values(Feed(site, "GetCTCMTaxPayerData?id=" + Id("PRF-0006"), column: "1", dir: "desc"), "TaxPayerName").Select(n => n.Split(' ')[0]));
                Assert.Equal(new[] { "WLX-101-AA", "KVR-202-BB" }, Values(Feed(site, "GetVLAssetData?id=" + Id("PRF-0009"), column: "1", dir: "desc"), "AssetName"));
            }
        }

        /// <summary>
        /// The cases cover an unknown id, a missing id and an id of 0. After each redirect the
        /// family list itself must open.
        /// </summary>
        [Fact]
        public void UnknownMissingOrNonPositiveIdGoesBackToTheFamilyList()
        {
            using (var site = Site.Staff())
            {
                var cases = new Dictionary<string, string> {
                    { "/Profile/WTCCB_TaxPayer/999999", "/Profile/WTCCB" }, { "/Profile/WTCCB_Asset", "/Profile/WTCCB" },
                    { "/Profile/PAYEPCME_Asset/0", "/Profile/PAYEPCME" }, { "/Profile/CTCB_Asset/999999", "/Profile/CTCB" } };
                foreach (var item in cases)
                {
                    var response = site.Get(item.Key);
                    Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                    Assert.EndsWith(item.Value, response.Headers.Location.OriginalString);
                    site.GetPage(item.Value);
                }
            }
        }

        [Fact]
        public void WithNoStaffUserSignedInEveryProfileUrlGoesToSignIn()
        {
            // Signed in as a taxpayer rather than staff, a landing page, a taxpayer page and a
            // feed POST must all redirect to a page with a UserName field.
            using (var site = Site.SignIn("RIN", "CMP0000001"))
            {
                foreach (var response in new[] { site.Get("/Profile/PAYE"), site.Get("/Profile/VL_TaxPayer/" + Id("PRF-0009")), site.Post("/Profile/GetVLData", new Dictionary<string, string> { { "draw", "1" } }) })
                {
                    Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                    Assert.Contains("name=\"UserName\"", site.GetPage(response.Headers.Location.OriginalString));
                }
            }
        }
    }
}
