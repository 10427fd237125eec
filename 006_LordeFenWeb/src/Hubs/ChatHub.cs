/*
 * Runs a SignalR hub for one-to-one chat that keeps one connection id per user in
 * SSecurity.tSignalrConnection and stores each message it sends in SSecurity.tChatMessages.
 * OnConnectedAsync upserts the caller's current connection id under their session user id, and
 * OnDisconnectedAsync clears the connected flag for that same id. SendMessage and SendNotification
 * read the recipient's stored connection id, insert the message row, then push a ReceiveMessage
 * event to that single connection. Each database call goes through a new clConn built from the
 * injected connection strings, and the sender comes from SecuritySession.UserProfile rather than
 * the hub's caller context.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Hubs
{
    
    /// <summary>
    /// Pairs a user name with a SignalR connection id.
    /// </summary>
    public class UserConnectionSignal
    {
        public string? UserName { get; set; }
        public string? ConnectionID { get; set; }
    }
    public class ChatHub : Hub
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _ContextAccessor;
        /// <summary>
        /// Held so messages can still be pushed when this instance was not created by SignalR for a
        /// client call and its Clients property is null.
        /// </summary>
        public readonly IHubContext<ChatHub> _hubContext;

        public ChatHub(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration, IHubContext<ChatHub> hubContext)
        {
            strConnectionString = _strConnectionString;
            _hubContext = hubContext;
            _ContextAccessor = httpContextAccessor;
        }
       
        /// <summary>
        /// Returns a new clConn on every read, so a single SendMessage call creates several
        /// instances, one per use.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(this.strConnectionString); }
        }

        public List<UserConnectionSignal> uList { get; set; } = null;

        public async Task SendMessage(string ToUserId, string message,bool hasfile, string FileName)
        {
                var FromUserName = SecuritySession.UserProfile.DisplayTitle;
                var  FromUserId = SecuritySession.UserProfile.UserId.ToString();
                // A recipient id that fails to parse becomes 0; e.g. "42" looks up UserId 42,
                // while "abc" looks up UserId 0. The parsed long, not the raw string, is spliced
                // into the lookup SQL.
                var toUserIdValue = long.TryParse(ToUserId, out var parsedToUserId) ? parsedToUserId : 0;
                // Yields the stored ConnectionId when the user has a row, otherwise an empty
                // string, which the send step below treats as no connection.
                string strGetConnection = @"if exists(Select ConnectionId from SSecurity.tSignalrConnection WITH (NOLOCK) where UserId  =" + toUserIdValue + " ) begin Select ConnectionId from SSecurity.tSignalrConnection WITH (NOLOCK) where UserId  =" + toUserIdValue + " end else begin select '' end ";
                var Connection = clConnObj.ExecuteSQLScalarQuery(strGetConnection);
                // Emailed is written as 1 and Read and Archived as 0; CreatedDate takes the web
                // server's local time while ModifiedDate takes the database's UTC time.
                var sqry = @"INSERT INTO [SSecurity].[tChatMessages] 
                            ([FromUserId] ,[ToUserId] ,[Message] ,[Emailed] ,[Read]  ,[Archived]  ,[CreatedBy]  ,[ModifiedBy]  ,[IsFile] ,[FileName]  ,[CreatedDate]  ,[ModifiedDate] ,[IsDeleted])
                            VALUES(@rFromUserId ,@rToUserId ,@rMessage ,1 ,0 ,0 ,@rFromUserId, @rFromUserId, @risFile, @rFileName, @rCreatedDateTime, GETUTCDATE(), 0)";
                // The stored file name gets the /Content/SFiles/ prefix, but the ReceiveMessage
                // event below carries the bare FileName.
                clConnObj.ExecuteQuerySQL(sqry,
                    clConnObj.GetSqlParam("@rFromUserId", SqlDbType.BigInt, FromUserId.ToString()),
                    clConnObj.GetSqlParam("@rToUserId", SqlDbType.BigInt, ToUserId.ToString()),
                    clConnObj.GetSqlParam("@rMessage", SqlDbType.NVarChar, message),
                    clConnObj.GetSqlParam("@risFile", SqlDbType.Bit, hasfile.ToString()),
                    clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, "/Content/SFiles/" + FileName),
                    clConnObj.GetSqlParam("@rCreatedDateTime", SqlDbType.DateTime, DateTime.Now.ToString())
                );
                // Clients is null when this instance was not activated by SignalR for a client
                // call, so the injected hub context does the push instead.
                if (Clients == null && _hubContext != null)
                {
                    await _hubContext.Clients.Client(Connection).SendAsync("ReceiveMessage", FromUserId, FromUserName, message, hasfile, FileName);
                }
                // An empty connection id means the recipient has no stored row, so nothing is
                // pushed, while the message row above is already saved.
                if (!string.IsNullOrEmpty(Connection) && Clients != null)
                {
                    await Clients.Client(Connection).SendAsync("ReceiveMessage", FromUserId, FromUserName, message, hasfile, FileName);
                }
        }

        /// <summary>
        /// Sends a system message to one user from server code: the client sees it as from "Admin"
        /// with no file, and it is stored through the same insert as a chat message.
        /// </summary>
        internal async Task SendNotification(string ToUserId, string message)
        {
                var toUserIdValue = long.TryParse(ToUserId, out var parsedToUserId) ? parsedToUserId : 0;
                string strGetConnection = @"if exists(Select ConnectionId from SSecurity.tSignalrConnection WITH (NOLOCK) where UserId  =" + toUserIdValue + " ) begin Select ConnectionId from SSecurity.tSignalrConnection WITH (NOLOCK) where UserId  =" + toUserIdValue + " end else begin select '' end ";

                var Connection = clConnObj.ExecuteSQLScalarQuery(strGetConnection);
                var sqry = @"INSERT INTO [SSecurity].[tChatMessages] 
                            ([FromUserId] ,[ToUserId] ,[Message] ,[Emailed] ,[Read]  ,[Archived]  ,[CreatedBy]  ,[ModifiedBy]  ,[IsFile] ,[FileName]  ,[CreatedDate]  ,[ModifiedDate] ,[IsDeleted])
                            VALUES(@rFromUserId ,@rToUserId ,@rMessage ,1 ,0 ,0 ,@rFromUserId, @rFromUserId, @risFile, @rFileName, @rCreatedDateTime, GETUTCDATE(), 0)";
                clConnObj.ExecuteQuerySQL(sqry,
                    clConnObj.GetSqlParam("@rFromUserId", SqlDbType.BigInt, ToUserId.ToString()),
                    clConnObj.GetSqlParam("@rToUserId", SqlDbType.BigInt, ToUserId.ToString()),
                    clConnObj.GetSqlParam("@rMessage", SqlDbType.NVarChar, message),
                    clConnObj.GetSqlParam("@risFile", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, ""),
                    clConnObj.GetSqlParam("@rCreatedDateTime", SqlDbType.DateTime, DateTime.Now.ToString())
                );
                if (Clients == null && _hubContext != null)
                {
                    await _hubContext.Clients.Client(Connection).SendAsync("ReceiveMessage", ToUserId, "Admin", message, false, "");
                }
                if (!string.IsNullOrEmpty(Connection) && Clients != null)
                {
                    await Clients.Client(Connection).SendAsync("ReceiveMessage", ToUserId, "Admin", message, false, "");
                }
        }

        public override Task OnConnectedAsync()
        {
            if (SecuritySession.UserProfile != null)
            {
                // Upserts one row per user: an existing row gets this connection id and
                // IsConnected = 1, otherwise a row is inserted, so a user's latest connection
                // replaces any earlier one.
                string strQry =
                @"if exists(Select Id from SSecurity.tSignalrConnection WITH (NOLOCK) where UserId = " + SecuritySession.UserProfile.UserId.ToString() + ")" +
                " begin update SSecurity.tSignalrConnection set ConnectionId = @rConnectionId" +
                " ,IsConnected = 1 where UserId = " + SecuritySession.UserProfile.UserId.ToString() + " end else begin" +
                " Insert into SSecurity.tSignalrConnection(UserId, ConnectionId, IsConnected, CreatedDate) Values(" + SecuritySession.UserProfile.UserId.ToString() +
                ", @rConnectionId, 1,GetDate())" +
                " End";

                clConnObj.ExecuteQuerySQL(strQry,
                    clConnObj.GetSqlParam("@rConnectionId", SqlDbType.NVarChar, Context.ConnectionId));
                // Tells every connected client that this user is online; the send is started but
                // not awaited.
                Clients.All.SendAsync("UserOnline", SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.DisplayTitle);
            }
            return base.OnConnectedAsync();
        }
        public override Task OnDisconnectedAsync(Exception? exception)
        {
            if (SecuritySession.UserProfile != null)
            {
                // Matching on ConnectionId as well as UserId means a disconnect from an older
                // connection, already replaced by a newer one in OnConnectedAsync, leaves the row
                // marked connected.
                string strQry = @"Update SSecurity.tSignalrConnection Set IsConnected = 0 where ConnectionId=@rConnectionId and  UserId = " + SecuritySession.UserProfile.UserId.ToString();

                clConnObj.ExecuteQuerySQL(strQry,
                    clConnObj.GetSqlParam("@rConnectionId", SqlDbType.NVarChar, Context.ConnectionId));
                // Tells every connected client that this user went offline; like the online event,
                // the send is not awaited.
                Clients.All.SendAsync("UserOffline", SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.DisplayTitle);
            }
            return base.OnDisconnectedAsync(exception);
        }

        /// <summary>
        /// Lets a client ask the hub for its own SignalR connection id.
        /// </summary>
        public string GetConnectionId()
        {
            return Context.ConnectionId;
        }
    }
}
