using System.Data;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Core.Common
{
    /// <summary>
    /// Helpers shared by every part: null-safe conversions, date texts for SQL parameters, the
    /// encodings of ids in links and of API payloads, file checks, tenant connection strings and
    /// the mail settings of an organisation.
    /// </summary>
    public partial class Common
    {
        private const string EncryptionKey = "YOUR_ENCRYPTION_KEY";
        private static readonly string[] DefaultExtensions = { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".csv", ".txt", ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
        private static readonly string[] ExcelExtensions = { ".xls", ".xlsx", ".csv" };

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration Configuration;

        public Common(IOptions<ConnectionStrings> strConnectionString, IConfiguration Configuration = null)
        {
            this.strConnectionString = strConnectionString;
            this.Configuration = Configuration;
        }

        #region Null checks and conversions
        public static string CheckNullString(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString().Trim();
        }

        public static int CheckNullInt(object value)
        {
            int.TryParse(CheckNullString(value), out int result);
            return result;
        }

        public static long CheckNullInt64(object value)
        {
            long.TryParse(CheckNullString(value), out long result);
            return result;
        }

        public static long CheckNullLongValue(object value)
        {
            return CheckNullInt64(value);
        }

        public static bool ConvertToBool(string value)
        {
            string text = CheckNullString(value);
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the DataSet holds a first table with at least one row, so that
        /// Tables[0].Rows[0] can be read.
        /// </summary>
        public static bool CheckDsIsNull(DataSet ds)
        {
            return ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
        }

        public static List<SelectListItem> DatasetTolist(DataTable table, string valueField, string textField)
        {
            List<SelectListItem> list = new List<SelectListItem>();
            if (table == null)
                return list;
            foreach (DataRow row in table.Rows)
                list.Add(new SelectListItem { Value = CheckNullString(row[valueField]), Text = CheckNullString(row[textField]) });
            return list;
        }
        #endregion

        #region Dates
        public static string ConvertDateToString(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>
        /// Null for a missing or unset (MinValue) date, so that the parameter reaches SQL as NULL.
        /// </summary>
        public static string ConvertDateToStringNull(DateTime? date)
        {
            return date.HasValue && date.Value != DateTime.MinValue ? ConvertDateToString(date) : null;
        }

        public static string ConvertDateToNullString(DateTime? date)
        {
            return ConvertDateToStringNull(date);
        }

        /// <summary>
        /// Date and time of day, for DateTime and Time parameters.
        /// </summary>
        public static string ConvertTimeToString(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : null;
        }

        public static DateTime ConvertToDateFormat(object value)
        {
            return value is DateTime date ? date : Convert.ToDateTime(CheckNullString(value), CultureInfo.CurrentCulture);
        }
        #endregion

        #region Encodings
        /// <summary>
        /// Encodes an id or name for a link: URL-safe Base64 of its UTF-8 text, without padding.
        /// </summary>
        public static string Encode(object value)
        {
            string text = CheckNullString(value);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Reverses Encode; a text that is not such an encoding gives "".
        /// </summary>
        public static string Decode(string value)
        {
            return TryDecode(value, out string text) ? text : "";
        }

        /// <summary>
        /// True when the value of a link's query string is an encoding that Encode made.
        /// </summary>
        public static bool DecryptId(string value)
        {
            return TryDecode(value, out _);
        }

        private static bool TryDecode(string value, out string text)
        {
            text = "";
            string base64 = CheckNullString(value).Replace('-', '+').Replace('_', '/');
            if (base64.Length % 4 == 1)
                return false;
            base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
            try
            {
                text = new UTF8Encoding(false, true).GetString(Convert.FromBase64String(base64));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Encrypts an API response (UTF-16 text) with AES; the IV leads the Base64 result.
        /// </summary>
        public static string EncryptAPIData_unicode(string plainText)
        {
            return Encrypt(plainText, Encoding.Unicode);
        }

        public static string DecryptAPIString_unicode(string cipherText)
        {
            return Decrypt(cipherText, Encoding.Unicode);
        }

        public static string EncryptString(string plainText)
        {
            return Encrypt(plainText, Encoding.UTF8);
        }

        public static string DecryptString(string cipherText)
        {
            return Decrypt(cipherText, Encoding.UTF8);
        }

        public static string DecryptStringAES(string cipherText)
        {
            return DecryptString(cipherText);
        }

        private static string Encrypt(string plainText, Encoding encoding)
        {
            if (plainText == null)
                return null;
            using Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(EncryptionKey));
            // A fixed IV drawn from the key, so that the same text always gives the same cipher text: the
            // RoleId claim and header are compared as sent, and stored encrypted values are matched as parameters.
            aes.IV = SHA256.HashData(aes.Key)[..16];
            byte[] cipher = aes.EncryptCbc(encoding.GetBytes(plainText), aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
        }

        private static string Decrypt(string cipherText, Encoding encoding)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;
            byte[] data = Convert.FromBase64String(cipherText);
            using Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(EncryptionKey));
            return encoding.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }

        /// <summary>
        /// One-way hash of a password or token (SHA-256, upper-case hex), salted with
        /// AppSettings:HashKey where the configuration has one.
        /// </summary>
        public static string EncryptToHashString(string text, IConfiguration configuration)
        {
            string salted = CheckNullString(text) + configuration?["AppSettings:HashKey"];
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salted)));
        }
        #endregion

        #region Tokens and permissions
        /// <summary>
        /// Reads one claim of a JWT without validating it; "" when the token or claim is missing.
        /// The value is given as the token carries it (the RoleId claim stays encrypted, as the RoleId header is sent).
        /// </summary>
        public static string ReadClaims(string token, string claimType)
        {
            try
            {
                JwtSecurityToken jwt = new JwtSecurityTokenHandler().ReadJwtToken(token);
                return jwt.Claims.FirstOrDefault(c => c.Type == claimType)?.Value ?? "";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return "";
            }
        }

        /// <summary>
        /// True when the role is one of the comma-separated role ids that an API allows. The role comes
        /// encrypted and org-scoped (IdHelper.GetIntIdForOrg), so the organisation's part is taken off.
        /// </summary>
        public static bool CheckUserPermission(string roleId, string rolePermission, string orgId)
        {
            long role = CheckNullInt64(DecryptAPIString_unicode(roleId)) - IdHelper.GetIntIdForOrg(CheckNullInt(orgId), 0);
            return CheckNullString(rolePermission).Split(',', StringSplitOptions.RemoveEmptyEntries).Contains(role.ToString());
        }

        /// <summary>
        /// SHA-256 thumbprint of the certificate that the host serves on port 443.
        /// </summary>
        public static async Task<string> GetSha2Thumbprint(string host)
        {
            using TcpClient client = new TcpClient();
            await client.ConnectAsync(host, 443);
            using SslStream ssl = new SslStream(client.GetStream(), false, (sender, certificate, chain, errors) => true);
            await ssl.AuthenticateAsClientAsync(host);
            return Convert.ToHexString(SHA256.HashData(ssl.RemoteCertificate.GetRawCertData()));
        }
        /// <summary>
        /// An access token for the SAP HR service from the Microsoft identity platform (resource
        /// owner password grant of the service's app registration).
        /// </summary>
        public static async Task<string> GetTokenFornormefen(string tenantId, string clientId, string clientSecret, string userName, string password)
        {
            using HttpClient client = new HttpClient();
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "client_id", clientId },
                { "client_secret", clientSecret },
                { "username", userName },
                { "password", password },
                { "scope", clientId + "/.default" }
            });
            HttpResponseMessage response = await client.PostAsync("https://login.microsoftonline.com/" + tenantId + "/oauth2/v2.0/token", form);
            response.EnsureSuccessStatusCode();
            return JObject.Parse(await response.Content.ReadAsStringAsync())["access_token"]?.ToString();
        }
        #endregion

        #region Tenants
        /// <summary>
        /// OrgId 1 uses ConnectionStrings:DefaultConnection; any other organisation the connection
        /// string named after its id, as MasterPageModel.getconnectionstring does.
        /// </summary>
        public static IOptions<ConnectionStrings> GetConnectionStringByOrgId(int orgId, IConfiguration configuration)
        {
            ConnectionStrings connectionStrings = new ConnectionStrings { OrgId = orgId };
            connectionStrings.DefaultConnection = orgId == 1
                ? configuration["ConnectionStrings:DefaultConnection"]
                : configuration["ConnectionStrings:" + orgId.ToString()];
            return Options.Create(connectionStrings);
        }
        #endregion

        #region Files
        public static bool ValidateDefaultExtension(string fileName)
        {
            return DefaultExtensions.Contains(Path.GetExtension(CheckNullString(fileName)).ToLowerInvariant());
        }

        public static bool ValidateExtension(string fileName)
        {
            return ValidateDefaultExtension(fileName);
        }

        public static bool ValidateExcel(string fileName)
        {
            return ExcelExtensions.Contains(Path.GetExtension(CheckNullString(fileName)).ToLowerInvariant());
        }

        /// <summary>
        /// The upload folder below the web root.
        /// </summary>
        public static string CommonUploadDirectory()
        {
            return "Uploads";
        }

        /// <summary>
        /// True when a file name in the object (a property whose name holds "File", or the object
        /// itself when it is text) has a character other than letters, digits, space, '.', '_',
        /// '-' and brackets.
        /// </summary>
        public static bool HasSpecialCharacters(object value)
        {
            if (value == null)
                return false;
            JToken token = value as string != null ? new JValue(value) : JToken.FromObject(value);
            IEnumerable<JValue> names = token is JValue single ? new[] { single }
                : token.SelectTokens("$..*").OfType<JValue>().Where(v => v.Parent is JProperty p && p.Name.Contains("File", StringComparison.OrdinalIgnoreCase)
                    || v.Parent is JArray);
            return names.Any(v => v.Type == JTokenType.String && Regex.IsMatch((string)v, @"[^\w\s.\-()]"));
        }

        public async Task<bool> UploadImage(string strFileName, IFormFile file, string FolderPath)
        {
            try
            {
                if (file == null || file.Length == 0)
                    return false;
                Directory.CreateDirectory(FolderPath);
                using (FileStream stream = new FileStream(Path.Combine(FolderPath, Path.GetFileName(strFileName)), FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }

        public static void errorlog(string message)
        {
            Log.Error(message);
        }
        #endregion

        #region Mail settings
        /// <summary>
        /// The mail type and settings id of the configured provider: smtp 1, mailjet 2,
        /// mailkit smtp 4, microsoft graph api 5, any other 3.
        /// </summary>
        public IDictionary<string, int> CheckMailConfiguration(string emailProvider)
        {
            int mailTypeId = CheckNullString(emailProvider).ToLowerInvariant() switch
            {
                "smtp" => 1,
                "mailjet" => 2,
                "mailkit smtp" => 4,
                "microsoft graph api" => 5,
                _ => 3
            };
            return new Dictionary<string, int> { { "MailTypeId", mailTypeId }, { "Id", mailTypeId } };
        }

        /// <summary>
        /// The organisation's mail server settings for a mail type (one row).
        /// </summary>
        public async Task<DataSet> GetMailConfiguration(string orgId, int mailTypeId, int id)
        {
            const string query = "select SMTPPort,FromMail,SendPassword,SendUserName,SMTPServer,isnull(APIKey,'') as APIKey,isnull(SecretKey,'') as SecretKey, EnableSSL from sAlert.tEmailConfiguration where OrgId=@rOrgId and MailTypeId=@rMailTypeId";
            clConn conn = new clConn(strConnectionString);
            return await conn.getDataSetAsync(query, CommandType.Text,
                conn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId),
                conn.GetSqlParam("@rMailTypeId", SqlDbType.Int, mailTypeId));
        }
        #endregion
        #region Master records
        /// <summary>
        /// Status turns false when a row of another table refers to the item (Id in TableName)
        /// through a foreign key, so that the item must not be retired.
        /// </summary>
        public async Task<LordeFen.Core.Framework.UtilityBE.ObsoleteItem> CanObsolete(LordeFen.Core.Framework.UtilityBE.ObsoleteItem item)
        {
            const string query = @"DECLARE @q nvarchar(max) = N'';
SELECT @q = @q + N' UNION ALL SELECT 1 FROM ' + QUOTENAME(OBJECT_SCHEMA_NAME(fc.parent_object_id)) + N'.' + QUOTENAME(OBJECT_NAME(fc.parent_object_id))
    + N' WHERE ' + QUOTENAME(COL_NAME(fc.parent_object_id, fc.parent_column_id)) + N' = @rId'
FROM sys.foreign_key_columns fc WHERE fc.referenced_object_id = OBJECT_ID(@rTableName);
IF @q = N'' SELECT 0;
ELSE BEGIN SET @q = N'SELECT COUNT(*) FROM (' + STUFF(@q, 1, 11, N'') + N') r(n)'; EXEC sp_executesql @q, N'@rId bigint', @rId; END";
            clConn conn = new clConn(strConnectionString);
            object count = await conn.ExecuteSQLScalarAsync(query, CommandType.Text,
                conn.GetSqlParam("@rTableName", SqlDbType.NVarChar, item.TableName),
                conn.GetSqlParam("@rId", SqlDbType.BigInt, item.Id.ToString()));
            item.Status = CheckNullInt(count) == 0;
            return item;
        }
        #endregion

        public enum DashletType
        {
            OccupationHealthDashlet = -1
        }
    }
}
