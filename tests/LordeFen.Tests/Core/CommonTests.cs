/*
 * Unit tests for the shared helpers, run with no web host, database or session. Each test feeds
 * literal values to one group of helpers and checks the result directly, mostly on static members
 * of Common and on two instances built with a null argument.
 */
using System.Data;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace LordeFen.Tests.Core
{
    public class CommonTests
    {
        [Theory]
        [InlineData("42")]
        [InlineData("Name with spaces & ümlauts")]
        public void Encode_gives_link_safe_text_that_Decode_reverses(string text)
        {
            string encoded = Common.Encode(text);
            // Only letters, digits, underscore and hyphen may appear, so the space, ampersand and
            // umlaut of the second case must all be encoded away.
            Assert.Matches("^[A-Za-z0-9_-]*$", encoded);
            Assert.Equal(text, Common.Decode(encoded));
            Assert.True(Common.DecryptId(encoded));
        }

        [Theory]
        [InlineData("abc&x")]
        [InlineData("A")]
        public void A_tampered_link_value_is_not_a_valid_id(string value)
        {
            Assert.False(Common.DecryptId(value));
            // A value Encode could not have produced decodes to the empty string rather than
            // throwing.
            Assert.Equal("", Common.Decode(value));
        }

        [Fact]
        public void Api_payloads_round_trip_and_the_same_text_encrypts_the_same()
        {
            string json = "{\"EmployeeName\":\"Ünal\"}";
            string first = Common.EncryptAPIData_unicode(json);
            // Encrypting twice gives the same text, so an encrypted value can be compared as it
            // stands.
            Assert.Equal(first, Common.EncryptAPIData_unicode(json));
            Assert.Equal(json, Common.DecryptAPIString_unicode(first));
            Assert.Equal("True", Common.DecryptString(Common.EncryptString("True")));
        }

        [Fact]
        public void Null_checks_read_db_nulls_and_bad_text_as_empty()
        {
            Assert.Equal("", Common.CheckNullString(DBNull.Value));
            // Non-numeric text reads as 0; the long version also ignores surrounding spaces.
            Assert.Equal(0, Common.CheckNullInt("x"));
            Assert.Equal(7L, Common.CheckNullInt64(" 7 "));
        }

        [Fact]
        public void CheckDsIsNull_is_true_only_when_a_first_row_exists()
        {
            DataSet ds = new DataSet();
            // Null, a set with no tables and a table with no rows all read as false; only a first
            // row makes it true.
            Assert.False(Common.CheckDsIsNull(null));
            Assert.False(Common.CheckDsIsNull(ds));
            ds.Tables.Add().Columns.Add("Id");
            Assert.False(Common.CheckDsIsNull(ds));
            ds.Tables[0].Rows.Add("1");
            Assert.True(Common.CheckDsIsNull(ds));
        }

        [Fact]
        public void Dates_reach_sql_as_iso_text_and_unset_dates_as_null()
        {
            DateTime date = new DateTime(2026, 3, 4, 13, 5, 0);
            Assert.Equal("2026-03-04", Common.ConvertDateToString(date));
            // Times come out in 24-hour form with seconds, so 1:05 pm becomes 13:05:00;
            // DateTime.MinValue reads as unset and gives null, while a null date gives the empty
            // string.
            Assert.Equal("2026-03-04 13:05:00", Common.ConvertTimeToString(date));
            Assert.Null(Common.ConvertDateToStringNull(DateTime.MinValue));
            Assert.Equal("", Common.ConvertDateToString(null));
        }

        [Fact]
        public void Organisation_one_uses_the_default_connection_and_others_their_own()
        {
            IConfiguration config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:DefaultConnection"] = "Server=127.0.0.1;Database=Main",
                ["ConnectionStrings:7"] = "Server=127.0.0.1;Database=Seven",
            }).Build();
            // Organisation 1 reads DefaultConnection; any other id reads the connection string
            // keyed by its number, and the options keep that id in OrgId.
            Assert.Equal("Server=127.0.0.1;Database=Main", Common.GetConnectionStringByOrgId(1, config).Value.DefaultConnection);
            Assert.Equal("Server=127.0.0.1;Database=Seven", Common.GetConnectionStringByOrgId(7, config).Value.DefaultConnection);
            Assert.Equal(7, Common.GetConnectionStringByOrgId(7, config).Value.OrgId);
        }

        [Theory]
        [InlineData("smtp", 1)]
        [InlineData("mailjet", 2)]
        [InlineData("sendgrid", 3)]
        [InlineData("mailkit smtp", 4)]
        [InlineData("microsoft graph api", 5)]
        public void Mail_provider_names_map_to_their_mail_type(string provider, int mailTypeId)
        {
            // Common is built with null, so the mapping needs no configuration; MailTypeId and Id
            // carry the same number for each provider.
            IDictionary<string, int> result = new Common(null).CheckMailConfiguration(provider);
            Assert.Equal(mailTypeId, result["MailTypeId"]);
            Assert.Equal(mailTypeId, result["Id"]);
        }

        [Fact]
        public void Uploads_are_checked_by_extension_and_file_name()
        {
            // The extension check ignores case, so .PDF passes.
            Assert.True(Common.ValidateDefaultExtension("report.PDF"));
            Assert.False(Common.ValidateDefaultExtension("run.exe"));
            Assert.True(Common.ValidateExcel("staff.xlsx"));
            Assert.False(Common.ValidateExcel("staff.pdf"));
            // Angle brackets in FileName count as special while parentheses do not, and the markup
            // in Title of the second object does not make the result true.
            Assert.True(Common.HasSpecialCharacters(new { FileName = "a<script>.pdf", Title = "ok" }));
            Assert.False(Common.HasSpecialCharacters(new { FileName = "scan (1).pdf", Title = "<b>" }));
        }

        [Fact]
        public void An_encrypted_org_scoped_role_passes_only_when_the_api_lists_its_plain_id()
        {
            // The two roles differ only in their last digit; 2 appears in the permitted list
            // "1,2,4," and 3 does not.
            Assert.True(Common.CheckUserPermission(Common.EncryptAPIData_unicode("300002"), "1,2,4,", "3"));
            Assert.False(Common.CheckUserPermission(Common.EncryptAPIData_unicode("300003"), "1,2,4,", "3"));
        }

        [Fact]
        public void A_table_is_rendered_with_its_header_and_cell_text_encoded()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("R&D");
            dt.Rows.Add("<5 years");
            string html = new clConn(null).ConvertDataTableToHTML(dt);
            // Header and cell text are HTML-encoded, so the ampersand becomes &amp; and the angle
            // bracket &lt;.
            Assert.Contains("<th>R&amp;D</th>", html);
            Assert.Contains("<td>&lt;5 years</td>", html);
        }

        [Fact]
        public void Password_hashes_depend_on_the_configured_key()
        {
            IConfiguration keyed = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["AppSettings:HashKey"] = "k" }).Build();
            // With no configuration the hash is still stable; setting AppSettings:HashKey changes
            // it.
            Assert.Equal(Common.EncryptToHashString("pw", null), Common.EncryptToHashString("pw", null));
            Assert.NotEqual(Common.EncryptToHashString("pw", null), Common.EncryptToHashString("pw", keyed));
        }
    }
}
