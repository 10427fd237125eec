/*
 * Wraps the stored procedures behind a stock item import: checking an uploaded XML document,
 * importing it, deleting by it, and adding items one at a time from a list. Each method reads
 * clConnObj, which builds a new clConn per read, and sends its arguments as string values to
 * GetSqlParam. Any exception is logged through Serilog and swallowed, and the method returns the
 * default it started with: string.Empty, a new StatusInfo, or 0. The XML-based methods all pass
 * the document as a single NVarChar parameter, @rXmlDoc.
 */
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Data;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Infrastructure.Application.UploadFileDA
{
    public class ImportStockItemDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ImportStockItemDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn from the stored connection settings on every read; nothing is cached
        /// between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Procedure names are sent as command text with CommandType.StoredProcedure, so the schema
        /// prefix is part of each name.
        /// </summary>
        const string _ValidateImportStockItem = "sIp.pValidateImportStockItem";

        const string _ImportStockIem = "sIp.pImportStockIem";

        const string _ImportStockIemValidate = "sIp.[pImportStockIemValidate]";

        const string _ImportStockItem_Update_Dynamicly = "[sHrm].[pImportStockItem_Update_Dynamicly]";
        /// <summary>
        /// Returns the validation procedure's scalar as a string. If an exception occurs, it
        /// returns string.Empty, the value it starts with. LocationoId is converted to text and
        /// sent as NVarChar.
        /// </summary>
        public async Task<string> ValidateImportStockItem(int orgId, string XmlString, int LocationoId)
        {
            string StockItemCode = string.Empty;
            
            try
            {
                StockItemCode = await clConnObj.ExecuteSQLScalarAsync(_ValidateImportStockItem, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, LocationoId.ToString())
                });
               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return StockItemCode;
        }

        



        /// <summary>
        /// Sends the XML document with org, user, location and main group, and returns the first
        /// result row as a StatusInfo. With no rows, FirstOrDefault gives null. On an exception,
        /// the empty StatusInfo created at the start is returned instead.
        /// </summary>
        public async Task<StatusInfo> ImportStockItem(int orgId,long UserId, string XmlString,int locationId, int MainGroup)
        {
            StatusInfo StatusInfo = new();
            
            try
            {
                // Pairs the result names Result and ResultDetail with the StatusInfo properties
                // StatusId and StatusText. The pairing is handed to customMapper before the query
                // runs.
                Dictionary<string, string> mapper = new()
                {
                    { "Result", "StatusId" },
                    { "ResultDetail", "StatusText" },

                };

                clConnObj.customMapper<StatusInfo>(mapper);

                StatusInfo = (await clConnObj.ExecuteSQLAsync<StatusInfo>(_ImportStockIem, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString()),
                     clConnObj.GetSqlParam("@rMainGroup", SqlDbType.BigInt, MainGroup.ToString()),
                }
               )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return StatusInfo;
        }

        /// <summary>
        /// Same flow as ImportStockItem, but calls the validate procedure. It returns a StatusInfo,
        /// whereas ValidateImportStockItem returns a plain string.
        /// </summary>
        public async Task<StatusInfo> ImportStockItemValidate(int orgId, long UserId, string XmlString, int locationId, int MainGroup)
        {
            StatusInfo StatusInfo = new();

            try
            {
                Dictionary<string, string> mapper = new()
                {
                    { "Result", "StatusId" },
                    { "ResultDetail", "StatusText" },

                };

                clConnObj.customMapper<StatusInfo>(mapper);

                StatusInfo = (await clConnObj.ExecuteSQLAsync<StatusInfo>(_ImportStockIemValidate, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString()),
                     clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, MainGroup.ToString()),
                }
               )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return StatusInfo;
        }

        /// <summary>
        /// Converts the procedure's scalar with Convert.ToInt32. A null scalar becomes 0.
        /// Non-numeric text throws a FormatException, which is caught and logged, so the method
        /// also returns 0. For example, "3" returns 3.
        /// </summary>
        public async Task<int> DeleteImportStockItem(int orgId, string XmlString, int locationId)
        {            
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_ImportStockIemValidate, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString()),
                }
               ));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        /// <summary>
        /// Calls the update procedure once per list item, each as a separate awaited call. An
        /// exception stops the loop, so later items are skipped, and calls already made are not
        /// undone here. An empty list makes no calls.
        /// </summary>
        public async Task ImportStockItemAddForDynamic(List<StockItem> obj)
        {
            try
            {
                foreach (var stock in obj)
                {
                    // Flag values go out as the item's NVarChar ...forDiynamic text properties.
                    // DrawSize and DurgDosageQty are sent as "0" when their text form is empty.
                    await clConnObj.ExecuteDMLSQLAsync(_ImportStockItem_Update_Dynamicly, CommandType.StoredProcedure, new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stock.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, stock.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, stock.Code),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,stock.Title),
                    clConnObj.GetSqlParam("@rItemSubGroupId",SqlDbType.BigInt,stock.ItemSubGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemCategoryId",SqlDbType.BigInt,stock.StockItemCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rIssueStockUomId",SqlDbType.BigInt,stock.IssueStockUomId.ToString()),
                    clConnObj.GetSqlParam("@rIsDrug",SqlDbType.NVarChar,stock.IsDrugdetailforDiynamic),
                    clConnObj.GetSqlParam("@rReminder",SqlDbType.NVarChar,stock.Reminder),
                    clConnObj.GetSqlParam("@rAllowDirectIssue",SqlDbType.NVarChar,stock.IsAllowDirectIssueforDiynamic),
                    clConnObj.GetSqlParam("@rIsNotInStore",SqlDbType.NVarChar,stock.IsNotInStoreforDiynamic),
                    clConnObj.GetSqlParam("@rFirstAid",SqlDbType.NVarChar,stock.IsFirstAddforDiynamic),
                    clConnObj.GetSqlParam("@rDrawSize",SqlDbType.Decimal,stock.DrawSize.ToString()==""?"0":stock.DrawSize.ToString()),
                    clConnObj.GetSqlParam("@rDrugDosageQty",SqlDbType.Decimal,stock.DurgDosageQty.ToString()==""?"0":stock.DurgDosageQty.ToString()),
                    clConnObj.GetSqlParam("@rDosageFrequencyId",SqlDbType.BigInt,stock.DosageFrequencyId.ToString()),
                    clConnObj.GetSqlParam("@rDrugDosageScheduleId",SqlDbType.BigInt,stock.DrugDosageScheduleId.ToString()),
                    clConnObj.GetSqlParam("@rIsBatch",SqlDbType.NVarChar,stock.IsBatchWiseTrackingforDiynamic),
                    clConnObj.GetSqlParam("@rIsIssueInSingleUnit",SqlDbType.NVarChar,stock.IsIssueInSingleUnitforDiynamic),
                    clConnObj.GetSqlParam("@rTagIdList",SqlDbType.NVarChar,stock.TagIdList),
                    clConnObj.GetSqlParam("@rlocationId",SqlDbType.BigInt,stock.LocationId.ToString())
                    }
                   );
                }                
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so the caller's await completes normally even when some
                // items were not sent.
                Serilog.Log.Error(ex, ex.Message);
            }
        }

    }
}
