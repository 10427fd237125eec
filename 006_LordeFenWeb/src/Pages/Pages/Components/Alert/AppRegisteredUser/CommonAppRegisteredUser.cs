/*
 * Loads data for a registered-app-user alert page from SQL Server: a filtered, sorted and paged
 * user list, a non-registered-user export list, and option lists for the page's filter drop-downs.
 * Each query goes through clConnObj, which builds a new clConn from the injected connection-string
 * options on every access. Every value is passed to clConn.GetSqlParam as a string together with
 * its SqlDbType. Each async method logs any exception through Serilog and returns an empty list
 * rather than throwing, so a failure looks the same as a query with no rows.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Components.Alert.AppRegisteredUser
{
    public class CommonAppRegisteredUser
    {
        /// <summary>
        /// Stored procedure names, run with CommandType.StoredProcedure; the drop-down queries
        /// instead send SQL text with CommandType.Text.
        /// </summary>
        private const string _GetAppRegisteredUserData = "sAlert.pAppRegisteredUserGet";
        private const string _ExportNonRegisteredUserData = "sAlert.pAppNonRegisteredUserGet";
        /// <summary>
        /// Kept only so that clConnObj can build a clConn from it on each use.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonAppRegisteredUser(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every get, so within one call the GetSqlParam calls and
        /// ExecuteSQLAsync each run on a separate instance.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region GetData
        /// <summary>
        /// Sends every filter, sort and paging value from the passed entity and maps the returned
        /// rows back into the same entity type. The entity doubles as filter input and as result
        /// row.
        /// </summary>
        public async Task<List<AppRegisteredUserEntities>> GetAppRegisteredUserDetails(AppRegisteredUserEntities appRegisteredUserEntities)
        {
            List<AppRegisteredUserEntities> appRegisteredUserList = new List<AppRegisteredUserEntities>();
            try
            {

                // SortColumnName, IsAscendingOrder, PageNumber, PageSize and GlobalSearch are not
                // declared on the entity, so they come from DataTableSearchModel. Both dates are
                // cut to their Date part and formatted, so a FromDate at 14:30 is sent as midnight
                // of that day.
                var result = await clConnObj.ExecuteSQLAsync<AppRegisteredUserEntities>(_GetAppRegisteredUserData, System.Data.CommandType.StoredProcedure,
         new SqlParameter[]{
          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,appRegisteredUserEntities.OrgId.ToString()),
          clConnObj.GetSqlParam("@rOSTypeId",SqlDbType.Int,appRegisteredUserEntities.OSTypeId.ToString()),
          clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime,appRegisteredUserEntities.FromDate.Date.ToString("yyyy/MM/dd")),
          clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,appRegisteredUserEntities.ToDate.Date.ToString("yyyy/MM/dd")),

          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,appRegisteredUserEntities.DepartmentId.ToString()),
          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,appRegisteredUserEntities.Code),
          clConnObj.GetSqlParam("@rUserSourceTypeId",SqlDbType.SmallInt,appRegisteredUserEntities.UserSourceTypeId.ToString()),
          clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,appRegisteredUserEntities.StatusId.ToString()),
          clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,appRegisteredUserEntities.LocationId.ToString()),
           clConnObj.GetSqlParam("@rBusinessId",SqlDbType.Int,appRegisteredUserEntities.BusinessId.ToString()),

          clConnObj.GetSqlParam("@SortColumnName",SqlDbType.NVarChar,appRegisteredUserEntities.SortColumnName),
          clConnObj.GetSqlParam("@IsAscendingOrder",SqlDbType.Bit,appRegisteredUserEntities.IsAscendingOrder?"1":"0"),
          clConnObj.GetSqlParam("@PageNumber",SqlDbType.Int,appRegisteredUserEntities.PageNumber.ToString()),
          clConnObj.GetSqlParam("@PageSize",SqlDbType.Int,appRegisteredUserEntities.PageSize.ToString()),
          clConnObj.GetSqlParam("@GlobalSearch",SqlDbType.NVarChar,appRegisteredUserEntities.GlobalSearch)
         });
                // The list is replaced only after the procedure returns. If an exception occurs,
                // the empty list created above is returned.
                appRegisteredUserList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return appRegisteredUserList;
        }

        /// <summary>
        /// The SQL is inline here and does not reference either parameter, so the rows are all OS
        /// types ordered by Title.
        /// </summary>
        public async Task<List<SelectListItem>> OSTypeDropDown()
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                // The column aliases Value and Text match SelectListItem's property names, which
                // is how ExecuteSQLAsync fills the items.
                string Sql = @"select Id as Value,Title as Text from sAlert.tOSType order by Title";
                // bool.ToString() gives "False", and that string is what GetSqlParam receives for
                // the Bit parameter.
                bool IsObsolete = false;
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, System.Data.CommandType.Text,
             new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
             clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString())});
                Result = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Same shape as LocationDropDown: the SQL text comes from Messages, with IsObsolete and
        /// the session OrgId as parameters.
        /// </summary>
        public async Task<List<SelectListItem>> DepartmrntDropDown()
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                string Sql = Messages.auva;
                bool IsObsolete = false;
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, System.Data.CommandType.Text,
             new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
             clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString())});
                Result = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Unlike the other drop-downs, this sends only the IsObsolete parameter and no
        /// organisation id.
        /// </summary>
        public async Task<List<SelectListItem>> StatusDropDown()
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                string Sql = Messages.auvx;
                bool IsObsolete = false;
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, System.Data.CommandType.Text,
             new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Builds the location options from the SQL in Messages, filtered with the session OrgId.
        /// </summary>
        public async Task<List<SelectListItem>> LocationDropDown()
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                string Sql = Messages.auus;
                bool IsObsolete = false;
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, System.Data.CommandType.Text,
             new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
             clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString())});
                Result = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Synchronous, unlike the other loaders. It waits on the task through .Result and has no
        /// try/catch, so a query or session error reaches the caller instead of being logged.
        /// </summary>
        public List<SelectListItem> BindBusinessDropDownList()
        {
            bool IsObsolete = false;
            string sql = Messages.auia;
            var masterData = clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
         new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,
         IsObsolete.ToString()),clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,
         SessionHelper.SecuritySession.UserProfile.OrgId.ToString())}).Result;
            return masterData.ToList<SelectListItem>();
        }
        #endregion GetData

        #region ExportExcel
        /// <summary>
        /// Runs the export procedure with a smaller filter set: OS type, organisation, department,
        /// location, status and code. No dates, paging, sorting, search, user source or business
        /// are sent.
        /// </summary>
        public async Task<List<AppRegisteredUserEntities>> ExportNonRegisteredUser(AppRegisteredUserEntities appRegisteredUserEntities)
        {
            List<AppRegisteredUserEntities> appRegisteredUserList = new List<AppRegisteredUserEntities>();
            try
            {
                // The parameter order differs from GetAppRegisteredUserDetails because each
                // SqlParameter is named.
                var result = await clConnObj.ExecuteSQLAsync<AppRegisteredUserEntities>(_ExportNonRegisteredUserData, System.Data.CommandType.StoredProcedure,
          new SqlParameter[]{
          clConnObj.GetSqlParam("@rOSTypeId",SqlDbType.Int,appRegisteredUserEntities.OSTypeId.ToString()),
          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,appRegisteredUserEntities.OrgId.ToString()),
          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,appRegisteredUserEntities.DepartmentId.ToString()),
          clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,appRegisteredUserEntities.LocationId.ToString()),
          clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,appRegisteredUserEntities.StatusId.ToString()),
          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,appRegisteredUserEntities.Code)
                });
                appRegisteredUserList = result.ToList();
            }
            catch (Exception ex)
            {
                // Logs the failure and returns the still-empty list, so an export after an error
                // holds no rows.
                Log.Error(ex, ex.Message);
            }
            return appRegisteredUserList;
        }
        #endregion ExportExcel

        #region Entity
        /// <summary>
        /// Filter fields such as FromDate, ToDate and the Id properties are read by the queries
        /// above. Display fields such as Name, Department and ApplicationVersion are filled from
        /// returned columns.
        /// </summary>
        public class AppRegisteredUserEntities : DataTableSearchModel
        {
            public long EmployeeId { get; set; }
            public int AppRegisteredUserId { get; set; }
            public int OrgId { get; set; }
            public int OSTypeId { get; set; }
            public string OSType { get; set; }
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public DateTime RegisterDate { get; set; }
            public string Code { get; set; }
            public string Name { get; set; }
            public int DepartmentId { get; set; }
            public string Department { get; set; }
            public int LocationId { get; set; }
            public string LocationName { get; set; }
            public string UserTypeName { get; set; }
            public string DeviceToken { get; set; }
            public DateTime Date { get; set; }
            public int UserSourceTypeId { get; set; }
            public int StatusId { get; set; }
            /// <summary>
            /// Both IsObsolete and IsAscendingOrder go to Bit parameters as strings, so any new
            /// boolean filter needs the same conversion.
            /// </summary>
            public bool IsCheck { get; set; }
            public string WorkingStatus { get; set; }

            public string ApplicationVersion { get; set; }
            public int BusinessId { get; set; }
            public int srno { get; set; }
            public string BusinessName { get; set; }


        }
        #endregion Entity
    }
}
