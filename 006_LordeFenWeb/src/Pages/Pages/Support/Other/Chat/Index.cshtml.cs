/*
 * Backs a chat page. The GET handler loads the users at the signed-in user's store location into
 * Dsuser. Three AJAX handlers return the organisation id, fetch the chat history with another user
 * as one scalar string, and mark messages sent to the current user as delivered with a given read
 * flag. Every database call goes through a clConn built from configuration, and the user's
 * identity comes from SecuritySession. The history and status handlers log exceptions and still
 * answer with a string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Timeouts;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Business;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.Support.OtherBE;

namespace LordeFen.Web.Pages.Pages.Support.Other.Chat
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor httpContextAccessor;

        public string ScreenName { get; set; }

        public bool AllowUpdate { get; set; }

        public bool AllowRead { get; set; }
        [BindProperty]
        public DataSet Dsuser { get; set; }
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor _httpContextAccessor, IOptions<LordeFen.Core.AppSettings> _appSetting, IConfiguration configuration)
           : base(_httpContextAccessor, _strConnectionString)
        {
            // The connection options used here come from getconnectionstring(configuration), not
            // from the injected options that were passed to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = "Chat Application";
            httpContextAccessor = _httpContextAccessor;
        }
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public async Task OnGet()
        {

            Dsuser = new DataSet();
            // The stored procedure is keyed on StoreLocationId and the current UserId, and the
            // DataSet it returns replaces Dsuser as a whole.
            DataSet dtnormalrate = await clConnObj.getDataSetAsync("[sSecurity].[pGetUserDetailLocationWiseForChat]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            Dsuser = dtnormalrate;
        }
        public JsonResult OnGetSession()
        {
            // This is the only handler here that checks for a null profile. In that case it
            // returns "0" instead of reading OrgId.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }
        public async Task<JsonResult> OnGetLoadMessages(string FromUserId)
        {
            string htmlstring = "";
            try
            {
                // FromUserId is passed as text into an Int parameter of size 4, and the current
                // user is the recipient. If anything throws, the error is logged and an empty
                // string is returned.
                htmlstring = await clConnObj.ExecuteSQLScalarAsync("SSecurity.pGetUserChatHistory", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromUserId", SqlDbType.Int, 4, FromUserId),
                clConnObj.GetSqlParam("@rToUserId", SqlDbType.Int, 4, SecuritySession.UserProfile.UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(htmlstring);
        }

        public JsonResult OnGetUpdateMessageStatus(bool ReadStatus)
        {
            string htmlstring = "";
            try
            {
                // Every row addressed to the current user is marked delivered and given the
                // supplied read flag, whatever its sender.
                string strsql = "UPDATE SSecurity.tUserChatHistory set IsDelivered = 1,IsRead = @rReadStatus where ToUserId = @rToUserId";
                clConnObj.ExecuteQuerySQL(strsql, clConnObj.GetSqlParam("@rReadStatus", SqlDbType.Bit, ReadStatus.ToString()),
                    clConnObj.GetSqlParam("@rToUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            // htmlstring is never assigned after initialisation, so the response is an empty
            // string whether or not the update succeeded.
            return new JsonResult(htmlstring);
        }
    }
}
