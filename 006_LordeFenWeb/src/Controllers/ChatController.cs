/*
 * Provides Bearer-authenticated, versioned POST endpoints that bridge HTTP calls to the ChatHub
 * SignalR hub and to chat stored procedures. The constructor fixes the organisation connection
 * string from the session profile, or from the OrgId header when there is no profile. The hub
 * wrapper and the clConn database helper are rebuilt from that string on every property read.
 * Message endpoints read a ChatEntity from the raw body, while the user-list and history queries
 * take the store location and user id from SecuritySession. Every endpoint logs and swallows
 * exceptions and returns an unpopulated CommonDataOut instead of a failure code.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.SignalR;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Web.Hubs;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json.Linq;
using System.Net;
using Serilog;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Excluded from API explorer listings. It is still routed by action name under the versioned
    /// path and still requires a Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ChatController : Controller
    {
        private readonly IHubContext<ChatHub> hubContext;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IHttpContextAccessor Context;
        private readonly IOptions<AppSettings> appSetting;

        public ChatController(IHubContext<ChatHub> _hubContext, IOptions<AppSettings> _appSetting, IOptions<ConnectionStrings> _strConnectionString, IConfiguration _Configuration, IHttpContextAccessor context)
        {
            hubContext = _hubContext;
            // The profile's OrgId takes precedence, and the header is parsed only when there is no
            // profile. A missing or non-numeric header then makes int.Parse throw during
            // construction.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            configuration = _Configuration;
            Context = context;
            appSetting = _appSetting;
        }
        /// <summary>
        /// A fresh ChatHub is built on every access from the connection string, accessor,
        /// configuration and injected hub context, so no hub instance state carries between calls.
        /// </summary>
        private ChatHub _chatHub => new ChatHub(strConnectionString, Context, configuration, hubContext);
        private clConn clConnObj => new clConn(strConnectionString);
        [HttpPost]
        public async Task<CommonDataOut> SendMessage()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<UserConnectionSignal> returnType = new List<UserConnectionSignal>();
            ChatEntity a_Chat = new ChatEntity();
            try
            {

                using (var reader = new System.IO.StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string JSONbody = body;
                    a_Chat = JsonConvert.DeserializeObject<ChatEntity>(JSONbody);
                }

                // The recipient user id is converted to a string before reaching the hub. HasFile
                // and FileName travel with the message text.
                await _chatHub.SendMessage(a_Chat.ToUserId.ToString(), a_Chat.message, a_Chat.HasFile, a_Chat.FileName);


                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(1));
            }
            catch (Exception ex)
            {
                // On failure, only the log records the error. The caller receives the
                // CommonDataOut created at the start, with none of the success fields set.
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetConectionId([FromQuery] ChatMessage message)
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<UserConnectionSignal> returnType = new List<UserConnectionSignal>();
            ChatEntity a_Chat = new ChatEntity();
            try
            {

                using (var reader = new System.IO.StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string JSONbody = body;
                    a_Chat = JsonConvert.DeserializeObject<ChatEntity>(JSONbody);
                }

                await _chatHub.SendMessage(a_Chat.ToUserId.ToString(), a_Chat.message, a_Chat.HasFile, a_Chat.FileName);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(1));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> Connected()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                // Invokes the hub's connection handler directly from an HTTP request on a newly
                // built ChatHub instance.
                await _chatHub.OnConnectedAsync();

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(1));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetUserChat()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            DataSet Dsuser = new DataSet();
            try
            {
                // The whole DataSet is serialised, which Json.NET writes as an object keyed by
                // table name. A failed query inside GetUserChatDB yields an empty DataSet that
                // still reports success.
                DataSet DsUserList = await GetUserChatDB();
                Dsuser = DsUserList;
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Dsuser));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetLoadedMessage()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string LoadedMessage = "";
            ChatEntity a_Chat = new ChatEntity();
            try
            {
                using (var reader = new System.IO.StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    string JSONbody = body;
                    a_Chat = JsonConvert.DeserializeObject<ChatEntity>(JSONbody);
                }
                // Fetches the history between the posted FromUserId and the signed-in user, who is
                // always the other party.
                string messagesList = await LoadMessagesDB(a_Chat.FromUserId.ToString());
                LoadedMessage = messagesList;
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // The procedure's string is JSON-serialised again before encryption, so the client
                // decrypts a quoted JSON string.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LoadedMessage));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Loads chat users for the session's store location and user. Both values are sent as
        /// BigInt parameters built from their string form, and any error leaves the returned
        /// DataSet empty.
        /// </summary>
        public async Task<DataSet> GetUserChatDB()
        {
            DataSet Dsuser = new DataSet();
            try
            {
                Dsuser = await clConnObj.getDataSetAsync("[sSecurity].[pGetUserDetailLocationWiseForChat]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rSublocationId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),

                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Dsuser;
        }

        public async Task<string> LoadMessagesDB(string FromUserId)
        {
            DataSet dt = new DataSet();
            string htmlstring = "";
            try
            {
                // Takes the single string value returned by clConn's scalar call. FromUserId and
                // the session UserId are sent as Int parameters of size 4.
                htmlstring = await clConnObj.ExecuteSQLScalarAsync("SSecurity.pGetUserChatHistory", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rFromUserId", System.Data.SqlDbType.Int, 4, FromUserId),
                    clConnObj.GetSqlParam("@rToUserId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.UserId.ToString())
                });
            }
            catch (Exception ex)
            {

                // Logs the full exception text and returns the empty string, so callers cannot
                // tell a failure from an empty history.
                Log.Error(ex.ToString());
            }
            return htmlstring;
        }
    }
}
