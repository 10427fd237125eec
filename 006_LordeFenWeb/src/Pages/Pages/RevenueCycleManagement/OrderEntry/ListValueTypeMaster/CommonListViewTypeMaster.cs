/*
 * Serves the list value type master pages: it reads type lists and single types for the session
 * user's organisation, reads a type's values, saves a type together with its values, and deletes
 * type or value rows. Each data-access property builds a new object from the stored connection
 * options on every access, so the only state shared between calls is those options. Each public
 * method catches and logs its own exceptions and returns a fallback instead of throwing: an empty
 * list, an empty entity, zero, or an error dictionary. A save runs the data call first and then
 * ErrorAndAuditLogs, which maps the numeric result to a status pair and writes an audit entry on
 * success.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ListValueTypeMaster
{
    using LordeFen.Core.Business.RevenueCycleManagementBE;

    public class CommonListViewTypeMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Only stores the options; no connection is opened until a method uses one of the
        /// properties below.
        /// </summary>
        public CommonListViewTypeMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a fresh data-access object on each read, so two uses inside one method would
        /// work on two separate instances.
        /// </summary>
        public LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.ListValueTypeMasterDB listValueTypeMaster
        {
            get
            {
                return new LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.ListValueTypeMasterDB(strConnectionString);
            }
        }

        public LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
            }
        }

        /// <summary>
        /// GetListValueTypeMasterData reads this property three times: one instance runs the query
        /// and two only build parameters.
        /// </summary>
        public Core.Common.clConn clConn
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Null filters become empty strings and OrgId comes from the session, so callers cannot
        /// query another organisation; if the call throws, the empty list created first is
        /// returned.
        /// </summary>
        public List<ListValueTypeMaster> GetListValueTypeMasterList(string code, string name)
        {
            List<ListValueTypeMaster> ListValueTypeMasterList = new List<ListValueTypeMaster>();

            try
            {
                ListValueTypeMaster listValueTypeMasterBE = new ListValueTypeMaster
                {
                    Code = code ?? "",
                    Name = name ?? "",
                    OrgId = SessionHelper.SecuritySession.UserProfile.OrgId
                };

                ListValueTypeMasterList = listValueTypeMaster.GetListValueTypeMaster(listValueTypeMasterBE);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ListValueTypeMasterList;
        }

        /// <summary>
        /// Loads one type row by id, limited to the session user's organisation.
        /// </summary>
        public async Task<ListValueTypeMaster> GetListValueTypeMasterData(long listValueTypeMasterId)
        {
            ListValueTypeMaster listValueTypeMaster = new();

            try
            {
                // Both values are bound as parameters, so an id that belongs to another
                // organisation matches no row.
                string query = @"SELECT * FROM sOrderEntry.tListValueTypeMaster WHERE OrgId=@rOrgId AND Id=@rId";

                var ListValueTypeMasterData = await clConn.ExecuteSQLAsync<ListValueTypeMaster>(query, CommandType.Text, new SqlParameter[]
                    {
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rId", SqlDbType.Int, listValueTypeMasterId.ToString())
                    });

                // When no row matches, FirstOrDefault's default replaces the empty instance
                // created above; only an exception leaves that empty instance in place.
                listValueTypeMaster = ListValueTypeMasterData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return listValueTypeMaster;
        }

        /// <summary>
        /// Returns the value rows of one type, or an empty list if the data call throws.
        /// </summary>
        public List<ListValueMaster> GetListValueMasterList(int listValueTypeMasterId)
        {
            List<ListValueMaster> ListValueMasterList = new List<ListValueMaster>();

            try
            {
                ListValueMasterList = listValueTypeMaster.GetListValueTypeMasterDetail(listValueTypeMasterId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ListValueMasterList;
        }

        /// <summary>
        /// result stays 0 when the data call throws, and ErrorAndAuditLogs then reports an error
        /// chosen by Id. For example, Id 0 gives "Error in Creating Data" and Id 5 gives "Error in
        /// Updating Data".
        /// </summary>
        public async Task<Dictionary<string, string>> CreateAndUpdateListValueTypeMaster(List<ListValueMaster> ListValueTypeDataList, ListValueTypeMaster ListValueTypeMasterData)
        {
            long result = 0;

            try
            {
                result = listValueTypeMaster.CreateListValueTypeMasterAdd(ListValueTypeDataList, ListValueTypeMasterData);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // This runs outside the try, so an exception from auditing reaches the caller.
            Dictionary<string, string> returnValues = await ErrorAndAuditLogs(ListValueTypeMasterData.Id, result);
            return returnValues;
        }

        /// <summary>
        /// Maps (id, result) to a pair whose "Id" is "1" for success or "2" for failure, with the
        /// message under "TempData". The positive branches are tested first, so -102 and -103 apply
        /// only to non-positive results. For example, result 7 with id 4 gives "Updated
        /// Successfully", result -103 gives "Name Already Exists" and result 0 with id 4 gives
        /// "Error in Updating Data".
        /// </summary>
        private static async Task<Dictionary<string, string>> ErrorAndAuditLogs(int ListValueTypeId, long result)
        {
            if (result > 0 && ListValueTypeId > 0)
            {
                // The audit entry is written only when the session has a non-empty id; the success
                // pair is returned either way.
                if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId))
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId,
                                           SessionHelper.SecuritySession.UserProfile.UserId,
                                           SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.ListValueTypeMaster, "Update", ListValueTypeId,
                                           "", 3, 2023, false, false, null);
                }

                return new() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (result > 0 && ListValueTypeId == 0)
            {
                // On this branch ListValueTypeId is 0, so the audit entry records 0, and result is
                // not passed on.
                if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId))
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId,
                                           SessionHelper.SecuritySession.UserProfile.UserId,
                                           SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.ListValueTypeMaster, "Save", ListValueTypeId,
                                           "", 3, 2023, false, false, null);
                }

                return new() { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (result == -102)
            {
                return new() { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }
            else if (result == -103)
            {
                return new() { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else if (ListValueTypeId == 0)
            {
                return new() { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }

            return new() { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
        }

        /// <summary>
        /// Deletes one type row through the shared delete helper, scoped by organisation and table
        /// name. Only a return of 1 triggers the audit entry; any other code is returned unchanged,
        /// and an exception before the delete returns 0.
        /// </summary>
        public async Task<int> DeleteListValueTypeMaster(long id)
        {
            int ReturnCode = 0;

            try
            {
                ReturnCode = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), id, "sOrderEntry.tListValueTypeMaster");
                if (ReturnCode == 1)
                {
                    // The second test is true for any non-null id, so an empty session id is
                    // audited too; only a null one skips it.
                    if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId) || SessionHelper.SecuritySession.UserProfile.SessionId != null)
                    {
                        // If Convert.ToInt32 overflows for a large id, the catch logs it after the
                        // delete has run, and the method still returns 1.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId,
                            SessionHelper.SecuritySession.UserProfile.UserId,
                            SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.ListValueTypeMaster, "Delete", Convert.ToInt32(id),
                            "Id-" + id.ToString(),
                            3, 2023, false, false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ReturnCode;
        }

        /// <summary>
        /// Same steps as the type delete, but for a value row; its audit entry uses the same task
        /// id and "Delete" action.
        /// </summary>
        public async Task<int> DeleteListValueMaster(long id)
        {
            int ReturnCode = 0;

            try
            {
                ReturnCode = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), id, "sOrderEntry.tListValueMaster");
                if (ReturnCode == 1)
                {
                    if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId) || SessionHelper.SecuritySession.UserProfile.SessionId != null)
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId,
                            SessionHelper.SecuritySession.UserProfile.UserId,
                            SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.ListValueTypeMaster, "Delete", Convert.ToInt32(id),
                            "Id-" + id.ToString(),
                            3, 2023, false, false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ReturnCode;
        }

        #region Model

        public class ListValueTypeMasterEntity
        {
            public int ListValueTypeId { get; set; }
            public string? ListValueTypeCode { get; set; }
            public string? ListValueTypeName { get; set; }
            public bool IsObsolete { get; set; }
        }

        #endregion
    }
}
