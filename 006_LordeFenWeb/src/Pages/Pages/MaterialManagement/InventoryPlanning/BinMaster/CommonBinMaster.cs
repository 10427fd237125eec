/*
 * Wraps the bin master stored procedures in three async data calls and a permission check. Each
 * call builds its parameters from the entity it is given and from the signed-in user's session
 * profile, then runs a stored procedure through a fresh clConn. Any exception is logged and
 * swallowed, so callers get an empty list, a zero or an error dictionary instead of an exception.
 * InsertOrUpdateBinMaster turns the procedure's scalar into a status dictionary whose "Id" is "1"
 * on success and "2" on failure, and writes an audit entry on success. The Create, Index and
 * Update pages each build a new instance per use from their connection options.
 */
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using Autofac.Core;
using System;
using LordeFen.Core.Framework.DatabaseBE;
using Microsoft.Extensions.Configuration;
using BinMasterEntities = LordeFen.Core.Business.MaterialManagementBE;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.BinMaster
{
    public class CommonBinMaster
    {
        #region Constructor
        /// <summary>
        /// Deletes go through a shared record-remove procedure that receives the table name as a
        /// parameter, not through a bin-specific procedure.
        /// </summary>
        const string _GetBinMasterData = "SIp.pBinMasterGet";
        const string _InsertOrUpdateBinMasterData = "sIp.pBinMasterUpdate";
        const string _RecordRemove = "sCommon.pRecordRemove";
        /// <summary>
        /// Used only to build clConn instances on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonBinMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            try
            {
                strConnectionString = _strConnectionString;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns a new clConn on every access, so the GetSqlParam calls and the Execute call in
        /// one method each work on a separate instance; only the connection options are shared.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        #endregion
        #region Event

        /// <summary>
        /// Searches or loads bins. Index passes code and title filters, while Update passes only an
        /// Id.
        /// </summary>
        public async Task<List<BinMasterEntities.BinMaster>> GetBinMasterDetails(BinMasterEntities.BinMaster BinMasterEntities)
        {
            List<BinMasterEntities.BinMaster> BinMasterList = new List<BinMasterEntities.BinMaster>();

            try
            {
                // The organisation comes from the session, not from the entity, so results are
                // scoped to the signed-in user's organisation whatever entity.OrgId holds. The
                // entity's IsObsolete flag, as text, is what fills @rIsWildCardSearch.
                var Result = await clConnObj.ExecuteSQLAsync<BinMasterEntities.BinMaster>(_GetBinMasterData, CommandType.StoredProcedure, [
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, BinMasterEntities.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, BinMasterEntities.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, BinMasterEntities.Title),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.NVarChar, BinMasterEntities.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, BinMasterEntities.StoreLocationId)
                 ]);

                // On any exception the empty list created above is returned, so callers see a
                // failure the same way as no matches.
                BinMasterList = Result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return BinMasterList;
        }

        /// <summary>
        /// Saves one bin. An Id of 0 means create, and a positive Id means update of that row.
        /// </summary>
        public async Task<Dictionary<string, string>> InsertOrUpdateBinMaster(BinMasterEntities.BinMaster BinMasterEntities)
        {
            // Stays 0 if the procedure call throws, which sends control to the generic error
            // branch below.
            int Result = 0;
            try
            {
                // Both the created-user and updated-user parameters get the current user on either
                // path. The procedure receives both.
                var rResult = await clConnObj.ExecuteSQLScalarAsync(_InsertOrUpdateBinMasterData, CommandType.StoredProcedure,
                      [
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, BinMasterEntities.Id.ToString()),
                       clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, BinMasterEntities.Code),
                       clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, BinMasterEntities.Title),
                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, BinMasterEntities.IsObsolete.ToString()),
                       clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId),
                       clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, BinMasterEntities.StoreLocationId.ToString()),
                      ]);

                // A null scalar converts to 0. A non-numeric scalar throws, is caught, and leaves
                // Result at 0.
                Result = Convert.ToInt32(rResult);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Success needs a scalar above 1, so a returned 0 or 1 lands in the error branch.
            // Example: scalar 57 with Id 12 gives "Updated Successfully", and scalar 57 with Id 0
            // gives "Created Successfully".
            if (Result > 1 && BinMasterEntities.Id > 0)
            {
                //Activity Log
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // The audit detail reads, for example, "Id-12 Code-B01 Title-Rack A".
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(MaterialManagementScreenId.InventoryPlanning.BinMaster), "Update", BinMasterEntities.Id, "Id-" + BinMasterEntities.Id.ToString() + " Code-" + BinMasterEntities.Code + " Title-" + BinMasterEntities.Title,
                     3, 2023, false, false);
                }
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result > 1 && BinMasterEntities.Id == 0)
            {
                //Activity Log
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // The entity Id passed here is still 0, because the new id from the procedure
                    // is not copied back onto the entity.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(MaterialManagementScreenId.InventoryPlanning.BinMaster), "Create", BinMasterEntities.Id, " Code-" + BinMasterEntities.Code + " Title-" + BinMasterEntities.Title,
                     3, 2023, false, false);
                }
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -102)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else
            {
                // Any other result, including the 0 left by an exception, gets a generic message
                // chosen by whether the call was a create or an update.
                if (BinMasterEntities.Id == 0)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
                }
                else
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
                }
            }
        }

        /// <summary>
        /// Removes a bin row by id, naming the table for the shared procedure. It returns the
        /// scalar as an int, or 0 if the call throws; Update treats only values above 0 as a
        /// successful delete.
        /// </summary>
        public async Task<int> DeleteBinMaster(int binmastertid)
        {
            int ReturnCode = 0;

            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure, [
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, binmastertid.ToString()),
                        clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sIp.tBinMaster")
                ]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ReturnCode;
        }

        /// <summary>
        /// Returns the read, update/create and delete flags for the bin master task, in that order.
        /// Pages read Item1 for AllowCreate, and Item2 and Item3 for edit and delete.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            bool rReadPermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.InventoryManagement.BinMaster, PermissionType.Read);
            bool rUpdateCreatePermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.InventoryManagement.BinMaster, PermissionType.Update);
            bool rDeletePermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.InventoryManagement.BinMaster, PermissionType.Delete);
            return new Tuple<bool, bool, bool>(rReadPermission, rUpdateCreatePermission, rDeletePermission);
        }

        #endregion


    }
}
