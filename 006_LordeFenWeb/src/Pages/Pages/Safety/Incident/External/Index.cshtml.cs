/*
 * Builds a hand-off link to an external safety application when the page is requested. On GET it
 * gathers the session id and the current user profile into a LoginDetail and adds an
 * eight-character random token. It stores that token against the user in tUserToken, then appends
 * the encoded JSON of the whole LoginDetail to the configured SafetyUrl and places the result in
 * ViewData["token"] for the view. The constructor resolves the screen title once for each page
 * instance.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.External
{
    public class IndexModel : MasterPageModel
    {

        public string ScreenName { get; set; }

        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _httpContextAccessor;
        private IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        public IndexModel(Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            _httpContextAccessor = httpContextAccessor;
            strConnectionString = _strConnectionString;
            _Configuration = configuration;
            Securitysessionservice();
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.ExternalSafety, strConnectionString);
        }

        /// <summary>
        /// Each access creates a new clConn from the same connection strings, so no connection
        /// object is shared between calls.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        private SecuritySession Securitysessionservice()
        {
            return new SecuritySession(_httpContextAccessor);
        }

        /// <summary>
        /// Serialized to JSON and sent in the link, so its property names become the keys the
        /// receiving application reads.
        /// </summary>
        public class LoginDetail
        {
            public string OrgId { get; set; }
            public string SessionId { get; set; }
            public int CurrentScreenId { get; set; }
            public int StoreLocationid { get; set; }
            public long UserId { get; set; }
            public string Token { get; set; }
        }

        public async Task OnGetAsync()
        {
            LoginDetail param = new LoginDetail();

            // GetString returns null when the session has no "SessionID" entry, and that null is
            // serialized as-is.
            param.SessionId = _httpContextAccessor.HttpContext.Session.GetString("SessionID");
            param.OrgId = SecuritySession.UserProfile.OrgId.ToString();
            param.CurrentScreenId = SecuritySession.UserProfile.CurrentScreenId;
            param.UserId = SecuritySession.UserProfile.UserId;
            param.StoreLocationid = SecuritySession.UserProfile.StoreLocationId;
            // The same token is written to the database row and carried in the encoded payload.
            param.Token = GenerateRandomString(8);

            string _ParameterString = LordeFen.Core.Common.Common.Encode(Newtonsoft.Json.JsonConvert.SerializeObject(param));
            // CreatedDateTime is filled from DateTime.Now, which is local server time rather than
            // UTC.
            string _cmd = "INSERT INTO [sCommon].[tUserToken] ([Token],[UserId],[IsObsolete],[CreatedDateTime]) VALUES (@Token, @UserId, 1, @CreatedDateTime)";
            int result = await clOnnObj.ExecuteDMLSQLAsync(_cmd, System.Data.CommandType.Text,
                new Microsoft.Data.SqlClient.SqlParameter("@Token", param.Token),
                new Microsoft.Data.SqlClient.SqlParameter("@UserId", param.UserId),
                new Microsoft.Data.SqlClient.SqlParameter("@CreatedDateTime", DateTime.Now));
            // The configuration indexer returns null for a missing key, so this line throws if
            // SafetyUrl is not configured; the encoded payload is appended with no separator
            // added.
            var appUrl =  _Configuration["SafetyUrl"].ToString() + _ParameterString;
            ViewData["token"] = appUrl;
        }

        /// <summary>
        /// GetInt32(62) draws an index from 0 to 61 with a cryptographic generator, so each
        /// character is chosen independently; a length of 8 gives 62^8 possible tokens.
        /// </summary>
        private static string GenerateRandomString(int length)
        {

            System.Text.StringBuilder sb = new System.Text.StringBuilder(length);

            for (int i = 0; i < length; i++)
            {
                sb.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"[System.Security.Cryptography.RandomNumberGenerator.GetInt32("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789".Length)]);
            }

            return sb.ToString();

        }
    }
}
