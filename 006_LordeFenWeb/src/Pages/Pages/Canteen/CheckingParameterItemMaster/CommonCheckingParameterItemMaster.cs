/*
 * Wraps the database calls for checking parameter items: a dropdown of checking parameters, a
 * filtered search, and a combined insert/update. Each method builds its SQL parameters as strings
 * through a fresh clConn and runs either resource command text or a stored procedure. Every
 * exception is caught and logged, so callers get an empty list or a failure dictionary instead of
 * a throw. Organisation and user ids come from the session rather than from the caller, so these
 * methods need a signed-in session. The nested CheckingParameterItemMaster class carries both the
 * search filters and the rows read back.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster
{
    public class CommonCheckingParameterItemMaster
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public CommonCheckingParameterItemMaster(Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Each read constructs a new clConn from the stored options, so one method call may create
        /// several instances; nothing is cached between calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns the checking parameters for the given organisation as select items, using
        /// command text kept in Resource. IsObsolete goes as the string "True" or "False" from
        /// Convert.ToString. Any failure is logged and the empty list is returned, so a page still
        /// renders with an empty dropdown.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCheckingParameterDropdown(bool IsObsolete, short OrgId)
        {
            List<SelectListItem> SelectListItem = new List<SelectListItem>();
            try
            {
                string cmdText = Resource.fCheckingParameterItemMasterSelectListAsync;
                SelectListItem = (await clConnObj.ExecuteSQLAsync<SelectListItem>(cmdText, System.Data.CommandType.Text, new[] {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString( IsObsolete)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, Convert.ToString( OrgId)),
                })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return SelectListItem;
        }
        /// <summary>
        /// Searches items through the Get stored procedure and maps each row to
        /// CheckingParameterItemMaster. The organisation always comes from the session, so
        /// obj.OrgId is not sent. An exception leaves the result as the empty list created above.
        /// </summary>
        public async Task<List<CheckingParameterItemMaster>> OnPostCheckingParameterItemMasterGet(CheckingParameterItemMaster obj)
        {
            List<CheckingParameterItemMaster> CheckingParameterItemMaster = new List<CheckingParameterItemMaster>();
            try
            {
                // Dates are sent as "yyyy-MM-dd" strings, so the time part is dropped: a ToDate at
                // 14:30 is sent as that day's date only.
                var result = await clConnObj.ExecuteSQLAsync<CheckingParameterItemMaster>("[sCanteen].[pCheckingParameterItemMasterGet]", CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToString(obj.Id)),
                    clConnObj.GetSqlParam("@rCheckingParameterId", SqlDbType.Int, Convert.ToString(obj.CheckingParameterId)),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, obj.Title),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, obj.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, obj.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(obj.IsObsolete)),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, Convert.ToString(SessionHelper.SecuritySession.UserProfile.OrgId)),
                });
                CheckingParameterItemMaster = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return CheckingParameterItemMaster;
        }
        /// <summary>
        /// Saves one item through the AddUpdate procedure and turns its scalar result into a
        /// two-key dictionary that the pages read. "Id" is "1" for success and "2" for failure, and
        /// "Tempvalue" carries the message to show. obj.Id picks the wording and the audit action:
        /// zero or less means create, anything larger means update.
        /// </summary>
        public async Task<IDictionary<string, string>> OnPostCheckingParameterItemMasterAddUpdate(CheckingParameterItemMaster obj)
        {
            int result = 0;
            try
            {
                // The scalar is converted to int. Zero or more counts as success; -102 and -103
                // are a duplicate name and a duplicate order index; any other value is a generic
                // save or update failure.
                result =  Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sCanteen].[pCheckingParameterItemMasterAddUpdate]", CommandType.StoredProcedure, new[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToString(obj.Id)),
                    clConnObj.GetSqlParam("@rCheckingParameterId", SqlDbType.Int, Convert.ToString(obj.CheckingParameterId)),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, obj.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(obj.IsObsolete)),
                    clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, Convert.ToString(obj.OrderIndex)),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, Convert.ToString(SessionHelper.SecuritySession.UserProfile.UserId)),
                }));
                // Only successful saves write an audit entry. Its description includes
                // CheckingParameterId and Title, plus the Id for updates, e.g. "Id-7
                // CheckingParameterId-3 Title-Rice".
                if (result >= 0)
                {
                    // On the create path the audit logs obj.Id, which is still 0 for a new record,
                    // not the procedure's result.
                    if (obj.Id <= 0)
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 
                            (int)Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterItemMaster, "Create", Convert.ToInt32(obj.Id), " CheckingParameterId-" + obj.CheckingParameterId.ToString() + " Title-" + obj.Title, 
                            (int)Core.Framework.BaseFrameworkBE.ModuleId.Canteen, 2023);
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                           { "Tempvalue", "Successfully Saved" }
                        };
                    }
                    else
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 
                            (int)Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterItemMaster, "Update", Convert.ToInt32(obj.Id), "Id-" + Convert.ToInt32(obj.Id).ToString() + " CheckingParameterId-" + obj.CheckingParameterId.ToString() + " Title-" + obj.Title, 
                            (int)Core.Framework.BaseFrameworkBE.ModuleId.Canteen, 2023);
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", "Successfully Updated" }
                        };
                    }
                }
                else if (result == -102)
                {
                    // -102 means the title clashes with an existing record. No audit entry is
                    // written for any failure.
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Name Already Exists" }
                    };
                }
                else if (result == -103)
                {
                    // -103 means the order index is already taken.
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "OrderIndex Already Exists" }
                    };
                }
                else if (obj.Id <= 0)
                {
                    // Any other negative result falls back on obj.Id to choose the message: for
                    // example, -1 with Id 0 gives "Error in Saving", and -1 with Id 5 gives "Error
                    // in Updation".
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Saving" }
                    };
                }
                else
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Updation" }
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            // Reached only when something above throws, including the audit write that follows a
            // successful save.
            return new Dictionary<string, string>
                {
                    { "Id", "2" },
                    { "Tempvalue", "Error on loading" }
                };

        }
        /// <summary>
        /// Serves as the filter for the Get procedure (Id, CheckingParameterId, Title, dates,
        /// IsObsolete) and as the payload for AddUpdate (Id, CheckingParameterId, Title,
        /// IsObsolete, OrderIndex). CheckingParameterCode, CheckingParameterTitle and OrgId are not
        /// sent as parameters by either call here.
        /// </summary>
        public class CheckingParameterItemMaster
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public int CheckingParameterId { get; set; }
            public string CheckingParameterCode { get; set; }
            public string CheckingParameterTitle { get; set; }
            public int OrderIndex { get; set; }
            public bool IsObsolete { get; set; }
            public short OrgId { get; set; }
            /// <summary>
            /// FromDate and ToDate only bound the search; AddUpdate does not send them.
            /// </summary>
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
        }
    }
}
