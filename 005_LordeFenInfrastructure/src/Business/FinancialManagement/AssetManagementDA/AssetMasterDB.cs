/*
 * Data access for asset master records. Each public method builds a SqlParameter array, runs one
 * stored procedure or SQL text through a clConn, and turns the rows into AssetMaster, Result,
 * DataSet, int or string values. Create, Update and Delete return a Result whose columns are
 * renamed onto Code and Message. Get and FetchData call the same list procedure with different
 * parameter sets and column maps, and Export runs a full-detail procedure with Get's filters. The
 * only state is the read-only connection options, so the methods can be called in any order. The
 * CRUD and query methods log and rethrow failures, while the log and document methods log and
 * return 0, -1 or null instead.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FinancialManagementBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA
{
    public class AssetMasterDB
    {
        /// <summary>
        /// Connection settings supplied through the constructor. They are read-only afterwards and
        /// are the only state this class keeps.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Procedure names for Create, Get and FetchData, Update and Export. Delete and the log and
        /// document methods name their procedures inline.
        /// </summary>
        const string _Create = "[sAssetManagement].[pAssetMasterAdd]";
        const string _Get = "[sAssetManagement].[pAssetMasterListDataGet]";
        const string _Update = "[sAssetManagement].[pAssetMasterModify]";
        const string _Export = "[sAssetManagement].[pAssetMasterFullDetailGet]";

        public AssetMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Every read of this property constructs a new clConn from the stored options and nothing
        /// is cached, so each clConnObj expression in a method works on its own object.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Inserts one asset by sending every field of AssetMasterData as a string value, with
        /// GetSqlParam given the SQL type to use. The first row the procedure returns becomes the
        /// Result.
        /// </summary>
        public async Task<Result> Create(AssetMaster AssetMasterData)
        {
            // Placeholder that the query result replaces on success. On failure the method
            // rethrows, so this empty Result is never returned then.
            Result result = new Result();
            try
            {
                // Renames the procedure's Result and Msg columns to the Code and Message
                // properties of Result.
                Dictionary<string, string> customMaps = new()
                {
                    { "Result", "Code" },
                    { "Msg", "Message" }
                };

                clConnObj.customMapper<Result>(customMaps);
                // A LocationId of zero or less is sent as "0", so -1 becomes 0 rather than a
                // negative id. Dates pass through Common.ConvertDateToString, and numbers and
                // booleans through ToString, so true is sent as "True". If the procedure returns
                // no rows, FirstOrDefault yields the default for Result in place of the empty one
                // above.
                result = (await clConnObj.ExecuteSQLAsync<Result>(_Create, CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AssetMasterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,AssetMasterData.Title),
                    clConnObj.GetSqlParam("@rSpecification",SqlDbType.VarChar,AssetMasterData.Specification),
                    clConnObj.GetSqlParam("@rAccessories",SqlDbType.VarChar,AssetMasterData.Accessories),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,AssetMasterData.LocationId > 0 ?AssetMasterData.LocationId.ToString() : "0"),
                    clConnObj.GetSqlParam("@rVendorId",SqlDbType.Int,AssetMasterData.VendorId.ToString()),
                    clConnObj.GetSqlParam("@rGoodsReceiptNumber",SqlDbType.VarChar,AssetMasterData.GoodsReceiptNumber),
                    clConnObj.GetSqlParam("@rGoodsReceiptDate",SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.GoodsReceiptDate)),
                    clConnObj.GetSqlParam("@rIsInstallationRequired",SqlDbType.Bit,AssetMasterData.IsInstallationRequired.ToString()),
                    clConnObj.GetSqlParam("@rInstallationDate",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.InstallationDate)),
                    clConnObj.GetSqlParam("@rCategoryId",SqlDbType.Int,AssetMasterData.CategoryId.ToString()),
                    clConnObj.GetSqlParam("@rMinStockRequired",SqlDbType.Int,AssetMasterData.MinStockRequired.ToString()),
                    clConnObj.GetSqlParam("@rMaintenancePeriod",SqlDbType.Int,AssetMasterData.MaintenancePeriod.ToString()),
                    clConnObj.GetSqlParam("@rIsAmc",SqlDbType.Bit,AssetMasterData.IsAmc.ToString()),
                    clConnObj.GetSqlParam("@rMaintenanceAlertPeriod",SqlDbType.Int,AssetMasterData.MaintenanceAlertPeriod.ToString()),
                    clConnObj.GetSqlParam("@rAmcVendorId",SqlDbType.Int,AssetMasterData.AmcVendorId.ToString()),
                    clConnObj.GetSqlParam("@rUsageStatusId",SqlDbType.Int,AssetMasterData.UsageStatusId.ToString()),
                    clConnObj.GetSqlParam("@rLastServiceCost",SqlDbType.Decimal,AssetMasterData.LastServiceCost.ToString()),
                    clConnObj.GetSqlParam("@rTotalServiceCost",SqlDbType.Decimal,AssetMasterData.TotalServiceCost.ToString()),
                    clConnObj.GetSqlParam("@rLastDownTime",SqlDbType.Int,AssetMasterData.LastDownTime.ToString()),
                    clConnObj.GetSqlParam("@rTotalDownTime",SqlDbType.Int,AssetMasterData.TotalDownTime.ToString()),
                    clConnObj.GetSqlParam("@rLastMaintenanceDate",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.LastMaintenenceData)),
                    clConnObj.GetSqlParam("@rNextMaintenanceDate",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.NextMaintenenceDate)),
                    clConnObj.GetSqlParam("@rModelNumber",SqlDbType.VarChar,AssetMasterData.ModalNumber),
                    clConnObj.GetSqlParam("@rIsCritical",SqlDbType.Bit,AssetMasterData.IsCritical.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,AssetMasterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,AssetMasterData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rNoOfRecords", SqlDbType.Int,AssetMasterData.NoOfRecords.ToString()),
                    clConnObj.GetSqlParam("@rServiceEntry",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.ServiceEntry)),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AssetMasterData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCheckedLastDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.CheckedLastDate)),
                    clConnObj.GetSqlParam("@rIsCheckRequired", SqlDbType.Bit,AssetMasterData.IsCheckRequired.ToString()),
                    clConnObj.GetSqlParam("@rCheckFrequencyId", SqlDbType.Int,AssetMasterData.CheckFrequencyId.ToString()),
                    clConnObj.GetSqlParam("@rCheckList", SqlDbType.VarChar,AssetMasterData.CheckList),
                    clConnObj.GetSqlParam("@rIsRenewRequired", SqlDbType.Bit,AssetMasterData.IsRenewRequired.ToString()),
                    clConnObj.GetSqlParam("@rRenewLastDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.RenewLastDate)),
                    clConnObj.GetSqlParam("@rRenewNextDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.RenewNextDate)),
                    clConnObj.GetSqlParam("@rRenewRemark", SqlDbType.VarChar,AssetMasterData.RenewRemark),
                    clConnObj.GetSqlParam("@rRenewCheckList", SqlDbType.VarChar,AssetMasterData.RenewCheckList),
                    clConnObj.GetSqlParam("@rRenewAlertBeforeDays", SqlDbType.Int,AssetMasterData.RenewAlertBeforeDays.ToString()),
                    clConnObj.GetSqlParam("@rIsMaintenanceRequired", SqlDbType.Bit,AssetMasterData.IsMaintanaceDetail.ToString()),
                    clConnObj.GetSqlParam("@rPurchasecost", SqlDbType.Float,AssetMasterData.PurchaseCost.ToString()),
                    clConnObj.GetSqlParam("@rIsCalibrationRequired", SqlDbType.Bit,AssetMasterData.IsCalibrationRequired.ToString()),
                    clConnObj.GetSqlParam("@rCalibrationDueDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.CalibrationDueDate)),
                    clConnObj.GetSqlParam("@rCalibrationDoneDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.CalibrationDoneDate))
                })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Logs and then rethrows with a bare throw, which keeps the original stack trace,
                // so callers still see the failure.
                Log.Error(ex, ex.Message);
                throw;
            }
            // Holds the procedure's first row, or FirstOrDefault's default when it returned none.
            return result;
        }

        /// <summary>
        /// Lists the assets that match the filter fields of AssetMasterData by running the list
        /// procedure and mapping each row to an AssetMaster.
        /// </summary>
        public async Task<List<AssetMaster>> Get(int orgId, AssetMaster AssetMasterData)
        {
            List<AssetMaster> assetMasterList = new();
            try
            {
                // Renames procedure columns to the property names AssetMaster uses. For example,
                // the ModelNumber column fills ModalNumber and AMCVendorName fills AmcVendorName.
                Dictionary<string, string> customMaps = new()
                {
                    { "IsMaintenanceRequired", "IsMaintanaceDetail" },
                    { "NextMaintenanceDate", "NextMaintenenceDate" },
                    { "ModelNumber", "ModalNumber" },
                    { "AMCVendorName", "AmcVendorName" },
                };
                clConnObj.customMapper<AssetMaster>(customMaps);

                // All ten filters come from AssetMasterData. A null Code, MultiCode or Title is
                // sent as an empty string, and CategoryId is sent as VarChar text rather than Int.
                // IsWildCard goes through exactly as the caller set it.
                assetMasterList = (await clConnObj.ExecuteSQLAsync<AssetMaster>(_Get, CommandType.StoredProcedure, new SqlParameter[]
                                    {
                                         clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AssetMasterData.StoreLocationId.ToString()),
                                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AssetMasterData.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,AssetMasterData.LocationId.ToString()),
                                         clConnObj.GetSqlParam("@rIsWildCard",SqlDbType.Int,AssetMasterData.IsWildCard.ToString()),
                                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,AssetMasterData.Id.ToString()),
                                         clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,AssetMasterData.StatusId.ToString()),
                                         clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,AssetMasterData.Code ?? ""),
                                         clConnObj.GetSqlParam("@rMultiCode",SqlDbType.VarChar,AssetMasterData.MultiCode ?? ""),
                                         clConnObj.GetSqlParam("@rAssetCategoryId",SqlDbType.VarChar,AssetMasterData.CategoryId.ToString()),
                                         clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,AssetMasterData.Title == null ? "" : AssetMasterData.Title),
                                     })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // An empty list means no rows matched. Errors do not reach this line because they are
            // rethrown above.
            return assetMasterList;
        }

        /// <summary>
        /// Modifies the asset identified by AssetMasterData.Id. It sends the same fields as Create,
        /// minus OrgId, NoOfRecords and StoreLocationId and plus StatusId.
        /// </summary>
        public async Task<Result> Update(AssetMaster AssetMasterData)
        {
            Result result = new Result();
            try
            {
                // Uses the same Result and Msg renaming as Create, so both methods report status
                // the same way.
                Dictionary<string, string> customMaps = new()
                {
                    { "Result", "Code" },
                    { "Msg", "Message" }
                };

                clConnObj.customMapper<Result>(customMaps);
                // The updating user id is read from CreatedUserId, so callers must put the editing
                // user there before calling. LocationId follows Create's rule that zero or less
                // becomes "0".
                result = (await clConnObj.ExecuteSQLAsync<Result>(_Update, CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,AssetMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,AssetMasterData.Title),
                    clConnObj.GetSqlParam("@rSpecification",SqlDbType.VarChar,AssetMasterData.Specification),
                    clConnObj.GetSqlParam("@rAccessories",SqlDbType.VarChar,AssetMasterData.Accessories),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,AssetMasterData.LocationId > 0 ? AssetMasterData.LocationId.ToString() : "0"),
                    clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,AssetMasterData.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rVendorId",SqlDbType.Int,AssetMasterData.VendorId.ToString()),
                    clConnObj.GetSqlParam("@rGoodsReceiptNumber",SqlDbType.VarChar,AssetMasterData.GoodsReceiptNumber),
                    clConnObj.GetSqlParam("@rGoodsReceiptDate",SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.GoodsReceiptDate)),
                    clConnObj.GetSqlParam("@rIsInstallationRequired",SqlDbType.Bit,AssetMasterData.IsInstallationRequired.ToString()),
                    clConnObj.GetSqlParam("@rInstallationDate",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.InstallationDate)),
                    clConnObj.GetSqlParam("@rCategoryId",SqlDbType.Int,AssetMasterData.CategoryId.ToString()),
                    clConnObj.GetSqlParam("@rMinStockRequired",SqlDbType.Int,AssetMasterData.MinStockRequired.ToString()),
                    clConnObj.GetSqlParam("@rMaintenancePeriod",SqlDbType.Int,AssetMasterData.MaintenancePeriod.ToString()),
                    clConnObj.GetSqlParam("@rIsAmc",SqlDbType.Bit,AssetMasterData.IsAmc.ToString()),
                    clConnObj.GetSqlParam("@rMaintenanceAlertPeriod",SqlDbType.Int,AssetMasterData.MaintenanceAlertPeriod.ToString()),
                    clConnObj.GetSqlParam("@rAmcVendorId",SqlDbType.Int,AssetMasterData.AmcVendorId.ToString()),
                    clConnObj.GetSqlParam("@rUsageStatusId",SqlDbType.Int,AssetMasterData.UsageStatusId.ToString()),
                    clConnObj.GetSqlParam("@rLastServiceCost",SqlDbType.Decimal,AssetMasterData.LastServiceCost.ToString()),
                    clConnObj.GetSqlParam("@rTotalServiceCost",SqlDbType.Decimal,AssetMasterData.TotalServiceCost.ToString()),
                    clConnObj.GetSqlParam("@rLastDownTime",SqlDbType.Int,AssetMasterData.LastDownTime.ToString()),
                    clConnObj.GetSqlParam("@rTotalDownTime",SqlDbType.Int,AssetMasterData.TotalDownTime.ToString()),
                    clConnObj.GetSqlParam("@rLastMaintenanceDate",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.LastMaintenenceData)),
                    clConnObj.GetSqlParam("@rNextMaintenanceDate",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.NextMaintenenceDate)),
                    clConnObj.GetSqlParam("@rModelNumber",SqlDbType.VarChar,AssetMasterData.ModalNumber),
                    clConnObj.GetSqlParam("@rIsCritical",SqlDbType.Bit,AssetMasterData.IsCritical.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,AssetMasterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID",SqlDbType.BigInt,AssetMasterData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rServiceEntry",SqlDbType.Date,Core.Common.Common.ConvertDateToString(AssetMasterData.ServiceEntry)),
                    clConnObj.GetSqlParam("@rCheckedLastDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.CheckedLastDate)),
                    clConnObj.GetSqlParam("@rIsCheckRequired", SqlDbType.Bit,AssetMasterData.IsCheckRequired.ToString()),
                    clConnObj.GetSqlParam("@rCheckFrequencyId", SqlDbType.Int,AssetMasterData.CheckFrequencyId.ToString()),
                    clConnObj.GetSqlParam("@rCheckList", SqlDbType.VarChar,AssetMasterData.CheckList),
                    clConnObj.GetSqlParam("@rIsRenewRequired", SqlDbType.Bit,AssetMasterData.IsRenewRequired.ToString()),
                    clConnObj.GetSqlParam("@rRenewLastDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.RenewLastDate)),
                    clConnObj.GetSqlParam("@rRenewNextDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.RenewNextDate)),
                    clConnObj.GetSqlParam("@rRenewRemark", SqlDbType.VarChar,AssetMasterData.RenewRemark),
                    clConnObj.GetSqlParam("@rRenewCheckList", SqlDbType.VarChar,AssetMasterData.RenewCheckList),
                    clConnObj.GetSqlParam("@rRenewAlertBeforeDays", SqlDbType.Int,AssetMasterData.RenewAlertBeforeDays.ToString()),
                    clConnObj.GetSqlParam("@rIsMaintenanceRequired", SqlDbType.Bit,AssetMasterData.IsMaintanaceDetail.ToString()),
                    clConnObj.GetSqlParam("@rPurchasecost", SqlDbType.Float,AssetMasterData.PurchaseCost.ToString()),
                    clConnObj.GetSqlParam("@rIsCalibrationRequired", SqlDbType.Bit,AssetMasterData.IsCalibrationRequired.ToString()),
                    clConnObj.GetSqlParam("@rCalibrationDueDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.CalibrationDueDate)),
                    clConnObj.GetSqlParam("@rCalibrationDoneDate", SqlDbType.DateTime,Core.Common.Common.ConvertDateToString(AssetMasterData.CalibrationDoneDate))
                })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a failed update reaches the caller as an exception rather
                // than as a Result.
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Removes one asset through the shared sCommon.pRecordRemove procedure, which is given the
        /// target table by name along with the id and organisation.
        /// </summary>
        public async Task<Result> Delete(int orgId, int id)
        {
            Result result = new Result();
            try
            {
                // Only the Result column is mapped here, so Code can be filled from the row but no
                // Msg-to-Message mapping is registered, unlike in Create and Update.
                Dictionary<string, string> customMaps = new()
                {
                    { "Result", "Code" }
                };

                clConnObj.customMapper<Result>(customMaps);
                // The id is sent as BigInt although the method takes an int. The table name is
                // fixed, so this method only ever targets the asset master table.
                result = (await clConnObj.ExecuteSQLAsync<Result>("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sAssetManagement.tAssetMaster")
                })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Looks up a single asset by code and title within one store location. It reuses the list
        /// procedure that Get calls, with a narrower set of parameters.
        /// </summary>
        public async Task<AssetMaster> FetchData(int OrgId, string ItemCode, string ItemTitle, int StoreLocationId)
        {
            // Stays null when the lookup finds nothing, and that null is what the method returns.
            AssetMaster search = null;
            try
            {
                // This map differs from Get's. Columns named AssetId, AssetCode and AssetTitle
                // fill Id, Code and Title here.
                Dictionary<string, string> customMaps = new()
                {
                    { "AssetId", "Id" },
                    { "AssetCode", "Code" },
                    { "AssetTitle", "Title" },
                    { "ModelNumber", "ModalNumber" },
                    { "NextMaintenanceDate", "NextMaintenenceDate" },

                };
                clConnObj.customMapper<AssetMaster>(customMaps);
                // Only five parameters are sent, and IsWildCard is fixed at "0". ItemCode and
                // ItemTitle go in unchanged, without the null-to-empty substitution that Get
                // applies. FirstOrDefault gives null when no row matches, so callers must check
                // for null.
                search = (await clConnObj.ExecuteSQLAsync<AssetMaster>(_Get, CommandType.StoredProcedure, new SqlParameter[]
                                    {
                                         clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreLocationId.ToString()),
                                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rIsWildCard",SqlDbType.Int,"0"),                                         
                                         clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,ItemCode),
                                         clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,ItemTitle)
                                     })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return search;
        }

        /// <summary>
        /// Adds log entries for an asset from a field list sent as NVarChar. It returns the
        /// procedure's scalar converted to int.
        /// </summary>
        public async Task<int> CreateAssetLog(string xmlAssetLog, int AssetId)
        {
            // Keeps its initial 0 if the call fails, and that 0 is what the method then returns.
            int StatusCode = 0;
            string sprocName = "[sAssetManagement].[pAssetLogAdd]";

            try
            {
                #region proc Call
                // Convert.ToInt32 turns a null scalar into 0 and throws on non-numeric text. That
                // throw is caught below like any other failure.
                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sprocName, CommandType.StoredProcedure, new SqlParameter[]{ clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString()),
                                                         clConnObj.GetSqlParam("@rAssetLogFields", SqlDbType.NVarChar,xmlAssetLog)}));
                #endregion

            }
            catch (Exception ex)
            {
                // Unlike the CRUD methods, this does not rethrow. A failure shows up only as the
                // returned 0, which callers cannot tell apart from a procedure that itself
                // returned 0.
                Log.Error(ex, ex.Message);
            }

            return StatusCode;
        }

        /// <summary>
        /// Deletes the log entries for AssetId and returns the procedure's scalar as an int. It
        /// returns 0 on failure, the same as CreateAssetLog.
        /// </summary>
        public async Task<int> DeleteAssetLog(int AssetId)
        {
            int StatusCode = 0;
            string sprocName = "[sAssetManagement].[pAssetLogDelete]";

            try
            {
                #region proc Call
                // Only the asset id is sent, so every log row the procedure links to that asset is
                // in scope.
                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sprocName, CommandType.StoredProcedure, new SqlParameter[]{ clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString())}));
                #endregion

            }
            catch (Exception ex)
            {
                // Swallows the exception after logging, and StatusCode keeps its initial 0.
                Log.Error(ex, ex.Message);
            }

            return StatusCode;
        }

        /// <summary>
        /// Returns the export procedure's output as a DataSet, keeping every result set it produces
        /// without mapping to AssetMaster.
        /// </summary>
        public async Task<DataSet> Export(int orgId, AssetMaster AssetMasterData)
        {
            // Replaced by the procedure's DataSet on success. On failure the method rethrows, so
            // this empty set is never returned then.
            DataSet data = new DataSet();
            try
            {

                // Sends the same ten filters, built the same way as in Get. A filter change made
                // in one method also needs to be made in the other for the export to keep matching
                // the list.
                data = (await clConnObj.getDataSetAsync(_Export, CommandType.StoredProcedure, new SqlParameter[]
                                    {
                                         clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,AssetMasterData.StoreLocationId.ToString()),
                                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,AssetMasterData.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,AssetMasterData.LocationId.ToString()),
                                         clConnObj.GetSqlParam("@rIsWildCard",SqlDbType.Int,AssetMasterData.IsWildCard.ToString()),
                                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,AssetMasterData.Id.ToString()),
                                         clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,AssetMasterData.StatusId.ToString()),
                                         clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,AssetMasterData.Code ?? ""),
                                         clConnObj.GetSqlParam("@rMultiCode",SqlDbType.VarChar,AssetMasterData.MultiCode ?? ""),
                                         clConnObj.GetSqlParam("@rAssetCategoryId",SqlDbType.VarChar, AssetMasterData.CategoryId.ToString()),
                                         clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,AssetMasterData.Title == null ? "" : AssetMasterData.Title),
                                     }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return data;
        }

        /// <summary>
        /// Records one uploaded document against an asset. It returns the new id from the
        /// procedure's scalar, or -1 if anything fails.
        /// </summary>
        public async Task<int> AssetMasterDocumentDetailsSave(string fileName, int AssetMasterId, int configurationTypeId, string fileExtension)
        {
            try
            {
                // The creating user comes from SecuritySession.UserProfile, not from a parameter,
                // so this call needs a session with a user profile. IsObsolete is always sent as
                // false, which ToString renders as "False".
                var id = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pAssetMasterDocumentDetailsSave]", CommandType.StoredProcedure, new SqlParameter[]
                                  {
                                         clConnObj.GetSqlParam("@rAssetMasterId",SqlDbType.Int,AssetMasterId.ToString()),
                                         clConnObj.GetSqlParam("@rFileName",SqlDbType.VarChar,fileName),
                                         clConnObj.GetSqlParam("@rFileExtension",SqlDbType.VarChar,fileExtension),
                                         clConnObj.GetSqlParam("@rTypeId",SqlDbType.Int,configurationTypeId.ToString()),
                                         clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                                         clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,false.ToString())
                                  }));
                return id;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // -1 is the failure sentinel, so callers must test for it because the exception is
                // not rethrown.
                return Convert.ToInt32(-1);
            }
        }

        /// <summary>
        /// Returns the detail for one asset document as the procedure's scalar string. It also
        /// passes the current user's read and delete permissions on the asset master task, their
        /// organisation and a storage code.
        /// </summary>
        public async Task<string> GetAssetDocuments(int AssertMasterDocumentId)
        {
            try
            {
                // If the configuration value were null, the ToString call would throw and end in
                // the catch, so the method would return null.
                string confVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                bool readPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaster, PermissionType.Read);
                bool deletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaster, PermissionType.Delete);
                string processId;

                // Maps the upload configuration to a code by exact, case-sensitive match. "Local
                // Drive" gives 1, "Different Drive" gives 2, and any other value gives 3.
                if (confVal == "Local Drive") {
                    processId = "1";
                }
                else if (confVal == "Different Drive") {
                    processId = "2";
                }
                else {
                    processId = "3";
                }

                // processId is already a string and is sent as an Int parameter, so "3" reaches
                // the procedure as 3. The permission flags go as Bit values from bool.ToString.
                return await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pAssertDocumentsDetailGet]", CommandType.StoredProcedure, new SqlParameter[]
                                 {
                                        clConnObj.GetSqlParam("@rAssertMasterDocumentId",SqlDbType.Int,AssertMasterDocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rReadPermission",SqlDbType.Bit,readPermission.ToString()),
                                        clConnObj.GetSqlParam("@rDeletePermission",SqlDbType.Bit,deletePermission.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, processId.ToString()),
                                 });
            }
            catch (Exception ex)
            {
                // Returns null on failure, so callers must treat null as an error and not as an
                // empty result.
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Deletes one document row by id with inline SQL. It returns 1 on completion or -1 on
        /// failure.
        /// </summary>
        public async Task<int> DeleteAssetDocument(int docId)
        {
            try
            {
                // The trailing select 1 makes the scalar 1 whenever the delete runs, even if no
                // row had that id, so the return value does not report whether anything was
                // removed. The id is bound as a parameter, not concatenated into the text.
                string query = "Delete from  sAssetManagement.tAssetMasterDocumentDetails where Id = @rId select 1";

                var id = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(query, CommandType.Text, new SqlParameter[]
                                 {
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,docId.ToString()),
                                 }));

                return id;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // -1 signals an exception, which has been logged and is not rethrown.
                return -1;
            }
        }
    }
}
