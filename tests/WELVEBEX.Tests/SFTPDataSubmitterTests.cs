/*
 * Drives the staff SFTP data submitter pages over HTTP and checks both the returned HTML and the
 * rows in PostgreSQL. AddSubmitter posts the Add form under a unique user name from NewName,
 * requires a redirect, then reads the new DataSubmitterID back by that name, so later steps can
 * open the Edit and Details pages by id. Each test opens its own staff session through Site.Staff
 * and disposes it when done. One test runs the services start script between two sessions and
 * expects the saved submitter to be listed again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using Npgsql;
using Xunit;

namespace WELVEBEX.Tests
{
    public class SFTPDataSubmitterTests
    {
        /// <summary>
        /// Builds one form field. A list of these may repeat a key, and that is how several
        /// DataSubmissionTypeID values are posted for one submitter.
        /// </summary>
        private static KeyValuePair<string, string> F(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// Adds a submitter with a fixed password and one DataSubmissionTypeID field per type
        /// given, then returns its id. The redirect assertion fails the calling test if the form
        /// was refused. The id lookup by user name depends on that name being unique, which callers
        /// get from NewName.
        /// </summary>
        private static int AddSubmitter(Site site, string userName, params int[] types)
        {
            var fields = new List<KeyValuePair<string, string>> { F("SubmitterRIN", "RIN-" + userName), F("UserName", userName), F("Password", "Secret#1"), F("ConfirmPassword", "Secret#1") };
            foreach (var type in types)
                fields.Add(F("DataSubmissionTypeID", type.ToString()));
            var response = site.SubmitForm("/SFTPDataSubmitter/Add", "/SFTPDataSubmitter/Add", fields);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            return Convert.ToInt32(Db.Scalar("SELECT \"DataSubmitterID\" FROM \"SFTP_DataSubmitter\" WHERE \"UserName\" = @u", new NpgsqlParameter("u", userName)));
        }

        /// <summary>
        /// Returns "sub" plus the first ten hex digits of a new GUID, 13 characters in all. This
        /// keeps each test's rows apart from those of other tests and earlier runs.
        /// </summary>
        private static string NewName()
        {
            return "sub" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        [Fact]
        public void AddSavesEncryptedPasswordAndOneMappingPerTypeAndListShowsIt()
        {
            using (var site = Site.Staff())
            {
                var name = NewName();
                // Types 1 and 3 must give two mapping rows, and the list must show their names in
                // that order, joined by a comma and a space.
                var id = AddSubmitter(site, name, 1, 3);
                var stored = (string)Db.Scalar("SELECT \"Password\" FROM \"SFTP_DataSubmitter\" WHERE \"DataSubmitterID\" = @id", new NpgsqlParameter("id", id));
                // This only checks that the stored value differs from the typed password. No
                // particular stored format is asserted.
                Assert.NotEqual("Secret#1", stored);
                Assert.Equal(2, Db.Count("SELECT count(*) FROM \"SFTP_MAP_DataSubmitter_DataSubmissionType\" WHERE \"DataSubmitterID\" = @id", new NpgsqlParameter("id", id)));
                var list = site.GetPage("/SFTPDataSubmitter/List");
                Assert.Contains("Data Submitter Added Successfully", list);
                // The regex allows any whitespace between the name cell and the types cell. The
                // name holds only letters and hex digits, so it needs no regex escaping.
                Assert.Matches(name + "</td>\\s*<td>PAYE Schedule, Direct Assessment Returns</td>", list);
                Assert.Contains("/SFTPDataSubmitter/Edit/" + id, list);
                Assert.Contains("/SFTPDataSubmitter/Details/" + id, list);
                // the Edit page decrypts it again
                Assert.Contains("value=\"Secret#1\"", site.GetPage("/SFTPDataSubmitter/Edit/" + id));
            }
        }

        [Fact]
        public void InvalidAddFormComesBackAndSavesNothing()
        {
            using (var site = Site.Staff())
            {
                var name = NewName();
                // The first post leaves Password out entirely. A 200 status means the form was
                // shown again with its message instead of redirecting.
                var missing = site.PostForm("/SFTPDataSubmitter/Add", "/SFTPDataSubmitter/Add", new[] { F("SubmitterRIN", "RIN-" + name), F("UserName", name), F("ConfirmPassword", "x") });
                Assert.Equal(HttpStatusCode.OK, missing.StatusCode);
                Assert.Contains("Enter Password", Site.Text(missing));
                var differ = site.PostForm("/SFTPDataSubmitter/Add", "/SFTPDataSubmitter/Add", new[] { F("SubmitterRIN", "RIN-" + name), F("UserName", name), F("Password", "one"), F("ConfirmPassword", "two") });
                Assert.Equal(HttpStatusCode.OK, differ.StatusCode);
                Assert.Contains("Password and Confirm Password do not match", Site.Text(differ));
                // Neither invalid post may leave a row under this user name.
                Assert.Equal(0, Db.Count("SELECT count(*) FROM \"SFTP_DataSubmitter\" WHERE \"UserName\" = @u", new NpgsqlParameter("u", name)));
            }
        }

        [Fact]
        public void EditSavesChangesRemovesUnchosenTypesAndAddsNewOnes()
        {
            using (var site = Site.Staff())
            {
                var name = NewName();
                // The submitter starts with types 1 and 2. The edit keeps 2, drops 1 and adds 3,
                // so the aggregate below must read exactly "2,3".
                var id = AddSubmitter(site, name, 1, 2);
                var response = site.PostForm("/SFTPDataSubmitter/Edit/" + id, "/SFTPDataSubmitter/Edit", new[] {
                    F("DataSubmitterID", id.ToString()), F("SubmitterRIN", "RIN-NEW"), F("UserName", name), F("Password", "Other#2"), F("ConfirmPassword", "Other#2"),
                    F("DataSubmissionTypeID", "2"), F("DataSubmissionTypeID", "3"), F("Active", "false") });
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                Assert.Equal("RIN-NEW", Db.Scalar("SELECT \"RIN\" FROM \"SFTP_DataSubmitter\" WHERE \"DataSubmitterID\" = @id", new NpgsqlParameter("id", id)));
                Assert.Equal(false, Db.Scalar("SELECT \"Active\" FROM \"SFTP_DataSubmitter\" WHERE \"DataSubmitterID\" = @id", new NpgsqlParameter("id", id)));
                // string_agg orders the type ids, so the comparison does not depend on the order
                // the rows were stored in.
                Assert.Equal("2,3", Db.Scalar("SELECT string_agg(\"DataSubmissionTypeID\"::text, ',' ORDER BY \"DataSubmissionTypeID\") FROM \"SFTP_MAP_DataSubmitter_DataSubmissionType\" WHERE \"DataSubmitterID\" = @id", new NpgsqlParameter("id", id)));
                // with no type chosen, every mapping goes
                Assert.Equal(HttpStatusCode.Redirect, site.PostForm("/SFTPDataSubmitter/Edit/" + id, "/SFTPDataSubmitter/Edit", new[] {
                    F("DataSubmitterID", id.ToString()), F("SubmitterRIN", "RIN-NEW"), F("UserName", name), F("Password", "Other#2"), F("ConfirmPassword", "Other#2"), F("Active", "true") }).StatusCode);
                Assert.Equal(0, Db.Count("SELECT count(*) FROM \"SFTP_MAP_DataSubmitter_DataSubmissionType\" WHERE \"DataSubmitterID\" = @id", new NpgsqlParameter("id", id)));
            }
        }

        [Fact]
        public void EditOrDetailsOfAnUnknownSubmitterGoBackToList()
        {
            using (var site = Site.Staff())
            {
                // The last URL has no id at all. All three URLs must redirect to the list instead
                // of showing an error page.
                foreach (var url in new[] { "/SFTPDataSubmitter/Edit/999999", "/SFTPDataSubmitter/Details/999999", "/SFTPDataSubmitter/Edit" })
                {
                    var response = site.Get(url);
                    Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                    Assert.EndsWith("/SFTPDataSubmitter/List", response.Headers.Location.OriginalString);
                }
            }
        }

        [Fact]
        public void TheStartCommandKeepsWhatWasSaved()
        {
            // The submitter is added in a session that is closed before the script runs.
            var name = NewName();
            using (var site = Site.Staff())
            {
                AddSubmitter(site, name, 2);
            }
            // Runs the start script with FRESH removed from the inherited environment. After a
            // zero exit code, the test expects the submitter to still be listed.
            var start = new ProcessStartInfo("bash", Path.Combine(Db.Root, "scripts", "run-services.sh")) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables.Remove("FRESH");
            using (var process = Process.Start(start))
            {
                // Standard output is drained before WaitForExit. If the redirected pipe filled up,
                // the script would block and the wait would not return.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            using (var site = Site.Staff())
            {
                Assert.Contains(name, site.GetPage("/SFTPDataSubmitter/List"));
            }
        }

        [Fact]
        public void DetailsShowsTheSubmitter()
        {
            using (var site = Site.Staff())
            {
                var name = NewName();
                var id = AddSubmitter(site, name, 3);
                var page = site.GetPage("/SFTPDataSubmitter/Details/" + id);
                Assert.Contains("RIN-" + name, page);
                Assert.Contains("Direct Assessment Returns", page);
                // AddSubmitter posts no Active field, yet the details page must show the submitter
                // as Active.
                Assert.Contains("<th>Status</th><td>Active</td>", page);
            }
        }
    }
}
