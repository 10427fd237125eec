/*
 * Runs a Razor Page that lists app notifications filtered by OS type, event, source type,
 * notification group and date range, and fills the three filter drop-downs. Both GET and POST go
 * through OnSearchData. It copies the bound filter properties into one AppNotificationEntities
 * object, passes that to a stored procedure, then reloads each drop-down list from its own query.
 * A separate JSON handler returns a single notification template by id. Database access goes
 * through clConn objects built from the connection string that the constructor resolves.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using Serilog;
using Serilog.Formatting.Display;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Components.Alert.AppNotification

{
    public class IndexModel : MasterPageModel
    {
        // DataSet
        public DataSet ds = new DataSet();
        // Stored Procedure Name
        private const string _GetAppNotificationDataList = "sAlert." + nameof(sAlert.pAppNotificationGet);
        //stored procedure for getting the template.
        private const string _GetNotificationTemplate = "[sExamination].[pNotificationTemplateGetById]";
        public string ScreenName { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// The connection string is resolved again from configuration and kept in the field, while
        /// the injected options go only to the base class. ScreenName is set here once, so it is
        /// ready for every handler.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.ComponentsScreenId.Alert.AppNotification, strConnectionString);
        }


        // connection
        private clConn clConnObj
        {
            // A new clConn is built from the stored connection string on each access of this
            // property, so each use of clConnObj below works on a fresh instance.
            get
            {
                return new clConn(strConnectionString);
            }
        }
        [BindProperty]
        public int OSTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlOSType { get; set; }
        
        [BindProperty]
        public int EventId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEvent { get; set; }

        [BindProperty]
        public int SourceTypeId { get; set; }


        [BindProperty]
        public int NotificationGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlNotificationGroup { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        public List<CommonMaster> CommonMasterListObject { get; set; }
        public List<AppNotificationEntities> AppNotificationList = new List<AppNotificationEntities>();
        public AppNotificationEntities _appnotificationentities = new AppNotificationEntities();

        /// <summary>
        /// On first load both dates are set to today and every id filter stays 0, so the page opens
        /// listing only today's notifications with no other filter applied.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                FromDate = DateTime.Today;
                ToDate= DateTime.Today;
                await OnSearchData();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message); // Log Error message
            }
        }
        /// <summary>
        /// The filter values come in through the BindProperty members, so a post simply repeats the
        /// search with what the user chose.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
               await  OnSearchData();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message); // Log Error message
            }
        }
        /// <summary>
        /// Any id that is not positive is sent as 0; for example, an OSTypeId of -3 becomes 0. The
        /// drop-downs are reloaded after the list on every call, because bound lists are not kept
        /// between requests.
        /// </summary>
        public async Task OnSearchData()
        {
            try
            {
                
                _appnotificationentities.OSTypeId = OSTypeId > 0 ? OSTypeId : 0;

                // A missing date becomes 1 January 1900. The string parses to the same day whether
                // the culture reads it as day/month or month/day.
                _appnotificationentities.FromDate = (FromDate == null) ? Convert.ToDateTime("01/01/1900") : (DateTime)FromDate;
                _appnotificationentities.ToDate = (ToDate == null) ? Convert.ToDateTime("01/01/1900") : (DateTime)ToDate;
               
                _appnotificationentities.EventId = EventId > 0 ? EventId : 0;

                _appnotificationentities.SourceTypeId = SourceTypeId > 0 ? SourceTypeId : 0;

                _appnotificationentities.NotificationGroupId = NotificationGroupId > 0 ? NotificationGroupId : 0;

                // Exceptions thrown in the helpers are logged inside them, and each helper then
                // returns an empty list. Only errors outside those calls reach the catch below,
                // which leaves the remaining lists unset.
                AppNotificationList = await GetAppRegisteredUserDetails(_appnotificationentities);

                ddlOSType = await OSTypeDropDown();

                ddlEvent = await EventDropDown();

                ddlNotificationGroup = await NotificationDropDown();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message); // Log Error message
            }
        }

        /// <summary>
        /// Returns an empty list when the procedure call fails. The error is logged rather than
        /// thrown, so the page shows no rows instead of an error.
        /// </summary>
        public async Task<List<AppNotificationEntities>> GetAppRegisteredUserDetails(AppNotificationEntities appRegisteredUserEntities)
        {
            List<AppNotificationEntities> appRegisteredUserList = new();
            try
            {
                // Pairs the name IsNotificationTemplate with the ViewTemplate property name and
                // registers it through customMapper before the query runs.
                Dictionary<string, string> map = new Dictionary<string, string>
                {
                    { "IsNotificationTemplate", $"{nameof(AppNotificationEntities.ViewTemplate)}" },
                };
                clConnObj.customMapper<AppNotificationEntities>(map);

                // Each filter is passed as a string, and the dates are first cut to their date
                // part and formatted as year/month/day with slashes. A value of 0 is sent as-is
                // for any filter the user left unset.
                appRegisteredUserList = (await clConnObj.ExecuteSQLAsync<AppNotificationEntities>(_GetAppNotificationDataList, CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOSTypeId", SqlDbType.TinyInt, appRegisteredUserEntities.OSTypeId.ToString()),
                         clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, appRegisteredUserEntities.FromDate.Date.ToString("yyyy/MM/dd")),                         
                         clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, appRegisteredUserEntities.ToDate.Date.ToString("yyyy/MM/dd")),                        
                         clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, appRegisteredUserEntities.EventId.ToString()),
                         clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, appRegisteredUserEntities.SourceTypeId.ToString()),
                         clConnObj.GetSqlParam("@rNotificationGroupId", SqlDbType.Int, appRegisteredUserEntities.NotificationGroupId.ToString())
                         )).ToList();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message); // Log Error message
            }
            return appRegisteredUserList;
        }

        /// <summary>
        /// The query selects Id and Title under the aliases Value and Text, so each row maps onto
        /// the Value and Text properties of SelectListItem, sorted by Title.
        /// </summary>
        public async Task<List<SelectListItem>> OSTypeDropDown()
        {
            List<SelectListItem> Result = new();
            try
            {
                string sql_Qry = "select Id as Value,Title as Text from sAlert.tOSType order by Title";
                var IsObsolete = false;
                // The IsObsolete flag and the OrgId of the current session user are sent as
                // parameters. An empty list is returned on failure.
                var getstaff = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql_Qry, CommandType.Text,
                                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                       );
                // Conversion
                Result = getstaff.ToList();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message); // Log Error message
            }
            return Result;
        }
        /// <summary>
        /// Uses the same pattern as OSTypeDropDown, but the SQL text comes from
        /// AlertQueries.EventList. IsObsolete is false and the user's OrgId is passed in the same
        /// way.
        /// </summary>
        public async Task<List<SelectListItem>> EventDropDown()
        {
            List<SelectListItem> Result = new();
            try
            {
                string sql_Qry = AlertQueries.EventList;
                var IsObsolete = false;
                var getstaff = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql_Qry, CommandType.Text,
                                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                       );
                // Conversion
                Result = getstaff.ToList();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message); // Log Error message
            }
            return Result;
        }
        /// <summary>
        /// Fills the notification group drop-down from AlertQueries.NotificationGroupList with the
        /// same IsObsolete and OrgId parameters. It yields an empty list when the query throws.
        /// </summary>
        public async Task<List<SelectListItem>> NotificationDropDown()
        {
            List<SelectListItem> Result = new();

            try
            {
                string sql_Qry = AlertQueries.NotificationGroupList;
                var IsObsolete = false;
                var getstaff = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql_Qry, CommandType.Text,
                                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                       );
                // Conversion
                Result = getstaff.ToList();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message); // Log Error message
            }
            return Result;
        }

        /// <summary>
        /// Under Razor Pages naming, this is reached as a GET with handler
        /// NotificationTemplateGetById. It stores the result in the public ds field and returns
        /// only the first column of the first row, as a string wrapped in JSON. Unlike the other
        /// methods it has no try/catch, so an empty result or a database error makes it throw.
        /// </summary>
        public async Task<JsonResult> OnGetNotificationTemplateGetById(long NotificationId)
        {
            // declaration to access result of stored procedure.
            ds = await clConnObj.getDataSetAsync(_GetNotificationTemplate, CommandType.StoredProcedure,
                                                  clConnObj.GetSqlParam("@rNotificationId", SqlDbType.BigInt, NotificationId.ToString())                                             
                                                  );
            return new JsonResult(ds.Tables[0].Rows[0][0].ToString());
        }
        /// <summary>
        /// Serves both as the filter object sent to the notification procedure and as the type of
        /// each row read back from it.
        /// </summary>
        public class AppNotificationEntities

        {
            public long Id { get; set; }
            public int OrgId { get; set; }
            public string Code { get; set; }
            public string EmployeeName { get; set; }
            public int OSTypeId { get; set; }
            public string OSType { get; set; }
            /// <summary>
            /// FromDate and ToDate are non-nullable here. OnSearchData turns a missing page date
            /// into the 1900 value before filling them.
            /// </summary>
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public DateTime RegisterDate { get; set; }
            public int EventId { get; set; }
            public string EventName { get; set; }
            public int NotificationGroupId { get; set; }
            public string NotificationGroup { get; set; }
            public int SourceTypeId { get; set; }
            public string SourceType { get; set; }
            public DateTime Date { get; set; }
            public string Message { get; set; }            
            /// <summary>
            /// Filled through the IsNotificationTemplate mapping set up in
            /// GetAppRegisteredUserDetails rather than by a matching property name.
            /// </summary>
            public int ViewTemplate { get; set; }
            public string MessageTitle { get; set; }
        }
    }
}
