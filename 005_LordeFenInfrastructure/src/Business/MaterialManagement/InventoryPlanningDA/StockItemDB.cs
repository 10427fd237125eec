/*
 * Runs the stored procedures behind stock item masters, purchase units of measure and item bins on
 * SQL Server through the clConn helper, making one stored procedure call per method. Callers pass
 * StockItem, tStockItemPurchaseUom, BinLocation, UomAvailble or BinAvailble objects. Each method
 * turns the properties it needs into a SqlParameter array, then either runs a scalar call for
 * writes and converts the returned text to a numeric status code, or runs a typed list query for
 * reads. The only state is the injected connection options, so calls can come in any order;
 * DeleteStockItemMaster sets its own order of removals. Each data method catches every exception,
 * logs it through Serilog and returns 0 or an empty list instead of throwing.
 */
using Microsoft.Data.SqlClient;

using Microsoft.Extensions.Options;

using LordeFen.Core;

using LordeFen.Core.Business.MaterialManagementBE;

using LordeFen.Core.Common;

using LordeFen.SessionHelper;

using Serilog;
using System.Data;


namespace LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;



/// <summary>
/// Holds no per-call data, so one instance can serve many requests. The signed-in session is read
/// only by CreateStockItemMaster; every other method takes its organisation from an argument or
/// from the passed object.
/// </summary>
public class StockItemDB

{

    /// <summary>
    /// Stored procedure names in the sIp schema, each run with CommandType.StoredProcedure. The
    /// create, single delete, code list and generic record removal procedures are written as
    /// literals inside their methods instead.
    /// </summary>
    private const string _ModifyItem = "[sIp].[pStockItemMasterModify]";
    private const string _ModifyGrnItem = "[sIp].[pStockItemMasterGrnModify]";    
    private const string _GetItemUom = "[sIp].[pStockItemPurchaseUomGet]";
    private const string _AddItemUom = "[sIp].[pStockItemPurchaseUomAdd]";
    private const string _ModifyItemUom = "[sIp].[pStockItemPurchaseUomModify]";
    private const string _GetStockItemMasterList = "[sIp].[pStockItemMasterListGet]";
    private const string _GetStockItemMasterUOMList = "[sIp].[pStockItemPurchaseUomGetlist]";
    private const string _StockItemPlannigAdd = "[sIp].[pStockItemPlanningAdd]";
    /// <summary>
    /// Connection settings supplied through the options pattern; clConnObj reads them each time it
    /// builds a helper.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;

    /// <summary>
    /// Used only by CheckUomList.
    /// </summary>
    private const string cHeckUpmget = "[sIp].[pCheckUomGet]";

    /// <summary>
    /// These procedure names serve the FreeBinSetting region below.
    /// </summary>
    private const string _AddItembin = "[sIp].[pStockItembinAdd]";
    private const string _GetStockItembin = "[sIp].[pStockItemTotalBinGet]";
    private const string _UpdateBin = "[sIp].[pStockItemBinModify]";
    private const string _GetStockItemMasterbINList = "[sIp].[pStockItemBinGetlist]";

    /// <summary>
    /// Stores the options without reading or validating them, so a bad connection string only shows
    /// up on the first database call, where it is caught and logged.
    /// </summary>
    public StockItemDB(IOptions<ConnectionStrings> _strConnectionString)

    {

        this.strConnectionString = _strConnectionString;

    }



    /// <summary>
    /// Each read of this property constructs a new clConn from the stored options, so no helper
    /// object is kept in a field between calls.
    /// </summary>
    private clConn clConnObj => new clConn(this.strConnectionString);





    /// <summary>

    /// Create new stock items

    /// </summary>

    public async Task<long> CreateStockItemMaster(List<StockItem> StockItemList)

    {

        // Starts at 0, so an empty list, or a failure before the first call completes, returns 0.
        long StatusCode = 0;

        string _StockItemMasterAdd = "sIp.pStockItemMasterUpdate";

        try

        {

            // Each item is saved by its own procedure call, and StatusCode is overwritten each
            // time, so only the last item's result reaches the caller. If item 3 of 5 throws,
            // items 1 and 2 are already written, items 4 and 5 are never sent, and the method
            // returns item 2's result. Convert.ToInt64 on a null scalar string gives 0, while
            // non-numeric text throws a FormatException that the catch below absorbs.
            foreach (StockItem StockItemMasterObject in StockItemList)

            {

                // The organisation always comes from the signed-in user's session, not from the
                // item, so items for another organisation cannot be created here. The location
                // also comes from the session, while the store location comes from the item. The
                // item's IsDrugdetail value is sent as @rIsDrug and IsDangerousDrug as @rIsDangerousDrug.
                StatusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_StockItemMasterAdd, CommandType.StoredProcedure, new SqlParameter[]

                {

                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.Id)),

                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.Code)),

                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.Title)),                  

                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, Common.CheckNullString(StockItemMasterObject.CreatedUserId)),

                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, Common.CheckNullString(StockItemMasterObject.UpdatedUserId)),

                    clConnObj.GetSqlParam("@rStockItemCategoryId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.StockItemCategoryId)),

                    clConnObj.GetSqlParam("@rIsBatchWiseTracking", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsBatchWiseTracking)),

                    clConnObj.GetSqlParam("@rIssueStockUomId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.IssueStockUomId)),

                    clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.ItemSubGroupId)),

                    clConnObj.GetSqlParam("@rSafetyStock", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.SafetyStock)),

                    clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.VendorId)),

                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsObsolete)),

                    clConnObj.GetSqlParam("@rDrugInstructionId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.DrugInstructionId)),

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),

                    clConnObj.GetSqlParam("@rTaxGroupId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.TaxGroupId)),

                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, Common.CheckNullString(SecuritySession.UserProfile.LocationId)),

                    clConnObj.GetSqlParam("@rReminder", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.Reminder)),

                    clConnObj.GetSqlParam("@rDrugRemark", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.DrugRemark)),

                    clConnObj.GetSqlParam("@rIsDrug", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsDrugdetail)),

                    clConnObj.GetSqlParam("@rIsBlockedForIssue", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsBlockedForIssue)),

                    clConnObj.GetSqlParam("@rIsNotInStore", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsNotInStore)),

                    clConnObj.GetSqlParam("@rIsAllowDirectIssue", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsAllowDirectIssue)),

                    clConnObj.GetSqlParam("@rPatentDrugName", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.PatentDrugName)),

                    clConnObj.GetSqlParam("@rIsPsychotropic", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsPsychotropic)),

                    clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsCritical)),

                   clConnObj.GetSqlParam("@rIsDangerousDrug", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsDangerousDrug)),

                   clConnObj.GetSqlParam("@rIsPoison", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsPoison)),

                   clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsFirstAdd)),

                   clConnObj.GetSqlParam("@rBinId", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.BIN)),

                   clConnObj.GetSqlParam("@rStandardDose", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.StandardDose)),

                    clConnObj.GetSqlParam("@rMaximumInventory", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.MaximumInventory)),

                    clConnObj.GetSqlParam("@rReOrderPoint", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.ReOrderPoint)),

                    clConnObj.GetSqlParam("@rStandardPrice", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.StandardPrice)),

                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, Common.CheckNullString(StockItemMasterObject.StoreLocationId)),

                    clConnObj.GetSqlParam("@rReOrderQuantity", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.ReOrderQuantity)),

                    clConnObj.GetSqlParam("@rDrawSize", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.DrawSize)),

                    clConnObj.GetSqlParam("@rDurgDosageQty", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.DurgDosageQty)),

                    clConnObj.GetSqlParam("@rDosageFrequencyId", SqlDbType.SmallInt, Common.CheckNullString(StockItemMasterObject.DosageFrequencyId)),

                    clConnObj.GetSqlParam("@rDrugDosageScheduleId", SqlDbType.SmallInt, Common.CheckNullString(StockItemMasterObject.DrugDosageScheduleId)),

                    clConnObj.GetSqlParam("@rIsIssueInSingleUnit", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsIssueInSingleUnit)),

                    clConnObj.GetSqlParam("@rTagIdList", SqlDbType.NVarChar, Common.CheckNullString(StockItemMasterObject.TagIdList)),

                    clConnObj.GetSqlParam("@rDQAL", SqlDbType.Decimal, Common.CheckNullString(StockItemMasterObject.DispenseQuantityAlertLimit)),

                    clConnObj.GetSqlParam("@rIsGroupItem", SqlDbType.Bit, Common.CheckNullString(StockItemMasterObject.IsGroupItem))

                }));



            }

        }

        catch (Exception e)

        {

            // Logging is the only trace of the failure; the caller just sees whatever StatusCode
            // held when the exception was raised.
            Log.Error(e, e.Message);

        }



        return StatusCode;

    }


    /// <summary>

    /// Create stock item planning, including last purchase price and weighted average cost

    /// </summary>

    public async Task<int> CreateStockItemPlanning(StockItem StockItemMasterObject, int StockItemId)

    {

        // Stays 0 when the call or the conversion fails, so the caller cannot tell a logged error
        // apart from a procedure that returned 0.
        int StatusCode = 0;

        try

        {

            // The item id comes from the StockItemId argument, not from StockItemMasterObject.Id,
            // so the caller decides which master row the planning row belongs to. No organisation
            // is sent. The decimal values are sent as ToString text, which follows the current
            // culture: 12.5 becomes "12,5" under a culture that uses a comma separator.
            string res = await clConnObj.ExecuteSQLScalarAsync(_StockItemPlannigAdd, CommandType.StoredProcedure, new SqlParameter[]

            {

                clConnObj.GetSqlParam("@rStockItemPlanningId", SqlDbType.Int, StockItemMasterObject.StockItemPlanningId),

                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, StockItemId),

                    clConnObj.GetSqlParam("@rMaximumInventory", SqlDbType.Decimal, StockItemMasterObject.MaximumInventory.ToString()),

                    clConnObj.GetSqlParam("@rReorderPoint", SqlDbType.Decimal, StockItemMasterObject.ReOrderPoint.ToString()),

                    clConnObj.GetSqlParam("@rSafetyStock", SqlDbType.Decimal, StockItemMasterObject.SafetyStock.ToString()),

                    clConnObj.GetSqlParam("@rStandardPrice", SqlDbType.Decimal, StockItemMasterObject.StandardPrice.ToString()),

                    // save last purchase price and weighted avg cost

                    clConnObj.GetSqlParam("@rLastPurchasePrice", SqlDbType.Decimal, StockItemMasterObject.LastPurchasePrice.ToString()),

                    clConnObj.GetSqlParam("@rWeightedAverageCost", SqlDbType.Decimal, StockItemMasterObject.WeightedAverage.ToString()),

                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockItemMasterObject.StoreLocationId),

            });

            // The scalar comes back as text: "7" becomes 7, null becomes 0, and text such as "OK"
            // throws a FormatException that is caught and logged, leaving 0.
            StatusCode = Convert.ToInt32(res);

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }



        return StatusCode;
    }


    /// <summary>

    /// Delete stock item

    /// </summary>

    public async Task<int> DeleteStockItem(int StockItemId)

    {

        // Defaults to 0, which is also what a failed call returns.
        int StatusCode = 0;

        try

        {

            // Sends only the row id to pStockItemMasterRemove, with no organisation. Unlike
            // DeleteStockItemMaster, it does not first remove the purchase units of measure, bins
            // or standard price log.
            var paramResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sIp].[pStockItemMasterRemove]", CommandType.StoredProcedure, new SqlParameter[]

            {

                clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockItemId),

            }));


            // The procedure's scalar result is passed back unchanged.
            StatusCode = paramResult;



        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }



        return StatusCode;

    }

    /// <summary>
    /// Removes a stock item together with its dependent rows, calling the generic
    /// sCommon.pRecordRemove procedure once per table for the given organisation.
    /// </summary>
    public async Task<int> DeleteStockItemMaster(int orgId, int id)

    {

        int ReturnCode = 0;

        try

        {

            // The child tables are cleared before the master row: first the purchase units of
            // measure, then the bins, then the standard price log. Each of these calls only passes
            // the stock item id and the StockItemId field name, and their results are overwritten
            // by the next call.
            ReturnCode = await DeleteStockItemMasterUom(orgId, id);

            ReturnCode = await DeleteStockBinMaster(orgId, id);

            ReturnCode = await DeleteStockItemStandardPrice(orgId, id);

            // The master row is removed last, after its children have been processed.
            ReturnCode = await DeleteStockItemMasterForTransation(orgId, id);

            // Only the master removal's result is checked. If it returns 1, the method returns 1
            // even if a child removal returned 0. Any other value, including the 0 that
            // DeleteStockItemMasterForTransation returns after catching its own exception, becomes
            // -101.
            if (ReturnCode != 1)

            {

                ReturnCode = -101;

            }

        }

        catch (Exception e)

        {

            // Each awaited helper catches its own exceptions, so failures there arrive here as
            // return codes, not as exceptions.
            Log.Error(e, e.Message);

        }

        return ReturnCode;

    }

    public async Task<int> DeleteStockItemMasterForTransation(int orgId, int id)

    {

        // Stays 0 on any failure; DeleteStockItemMaster turns that 0 into -101.
        int StatusCode = 0;

        try

        {

            StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]

                    {

                clConnObj.GetSqlParam("@rId", SqlDbType.Int, id),

                        clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sIp.tStockItemMaster"),

                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)

                    }));

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }

        return StatusCode;
    }

    /// <summary>
    /// Sends the stock item id with the field name StockItemId, so the generic procedure receives a
    /// stock item id here, not a row id of the unit-of-measure table.
    /// </summary>
    public async Task<int> DeleteStockItemMasterUom(int orgId, int id)

    {

        // Defaults to 0, so a failure is reported as 0.
        int StatusCode = 0;

        try

        {

            StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]

                    {

                        clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sIp.tStockItemPurchaseUom "),

                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, id),

                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),

                        clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, "StockItemId")

                    }));

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }

        return StatusCode;
    }

    /// <summary>
    /// Same pattern as the unit-of-measure removal, aimed at the sIp.tStockItemBin table and keyed
    /// by StockItemId.
    /// </summary>
    public async Task<int> DeleteStockBinMaster(int orgId, int id)

    {

        // Defaults to 0, so a failure is reported as 0.
        int StatusCode = 0;

        try

        {

           var paramResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]

                    {

                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, id),

                        clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, "StockItemId"),

                        clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sIp.tStockItemBin"),

                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)

                    }));

            StatusCode = paramResult;

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }

        return StatusCode;
    }

    /// <summary>
    /// Same pattern again, aimed at the sIp.tItemStandardPriceLog table and keyed by StockItemId.
    /// </summary>
    public async Task<int> DeleteStockItemStandardPrice(int orgId, int id)

    {

        // Defaults to 0, so a failure is reported as 0.
        int StatusCode = 0;

        try

        {

            StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]

                    {

                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, id),

                        clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, "StockItemId"),

                        clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sIp.tItemStandardPriceLog"),

                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)

                    }));

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }

        return StatusCode;
    }

    /// <summary>

    /// Get stock item list with result set column mapping

    /// </summary>

    public async Task<List<StockItem>> GetStockItemMasterList(int orgId, StockItem StockItemMasterObject, bool IsWildCardSearch)

    {

        // Starts empty, so a failed query returns an empty list, never null.
        List<StockItem> StockItemDataList = new List<StockItem>();

        try

        {


            // Each pair goes to customMapper. The values WeightedAverage,
            // DispenseQuantityAlertLimit, IsDrugdetail and BIN are the StockItem property names
            // that the write methods in this class read.
            Dictionary<string, string> mapping = new Dictionary<string, string>

            {

                {"WeightedAverageCost", "WeightedAverage"},

                {"DispQtyAltLimit", "DispenseQuantityAlertLimit"},

                {"IsDrug", "IsDrugdetail"},

                {"MAINID", "MainId"},

                {"BinId", "BIN"}


            };


            // The mapping is registered before the query runs, so it is in place when the rows are
            // read into StockItem objects.
            clConnObj.customMapper<StockItem>(mapping);

            // The organisation comes from the orgId argument, not from StockItemMasterObject.OrgId
            // or the session. The other filters come from the passed object, and the flags are
            // sent as the text "True" or "False" from bool.ToString.
            var res = await clConnObj.ExecuteSQLAsync<StockItem>(_GetStockItemMasterList, CommandType.StoredProcedure, new SqlParameter[]

            {

                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  orgId),

                clConnObj.GetSqlParam("@rId", SqlDbType.Int,  StockItemMasterObject.Id),

                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,  StockItemMasterObject.Title),

                clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),

                clConnObj.GetSqlParam("@rCode ", SqlDbType.NVarChar, StockItemMasterObject.Code),             

                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockItemMasterObject.LocationId),

                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockItemMasterObject.StoreLocationId),

                clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, StockItemMasterObject.ItemMainGroupId),

                 clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int, StockItemMasterObject.ItemSubGroupId),

                 clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, StockItemMasterObject.IsCritical.ToString()),

                 clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, StockItemMasterObject.IsFirstAdd.ToString()),

                 clConnObj.GetSqlParam("@rIsIssueInSingleUnit", SqlDbType.Bit, StockItemMasterObject.IsIssueInSingleUnit.ToString()),



                // stock item type search

                clConnObj.GetSqlParam("@rStockItemCategoryId", SqlDbType.Int, StockItemMasterObject.StockItemCategoryId),


            });


            // Copies the result sequence into a concrete list for the caller.
            StockItemDataList = res.ToList();

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }



        return StockItemDataList;

    }


    /// <summary>

    /// Get stock item code list

    /// </summary>

    public async Task<List<StockItem>> GetItemCodeList(int orgId, StockItem StockItemMasterObject, bool IsWildCardSearch)

    {

        // Starts empty, so a failed query returns an empty list.
        List<StockItem> StockItemDataList = new List<StockItem>();

        try

        {

            // Pairs Code, Title and the group name columns with the ItemCode, ItemName and group
            // name names used by this code list result.
            Dictionary<string, string> mapping = new Dictionary<string, string>

            {

           { "Code", "ItemCode"},

           { "Title", "ItemName" },

           { "SubGroupName", "ItemSubGroupName" },

           { "MainGroupName", "ItemMainGroupName"}

            };


            clConnObj.customMapper<StockItem>(mapping);

            // Filters only by organisation, location, store location and the main and sub group
            // ids. The title and code in the passed object are not sent.
            var res = await clConnObj.ExecuteSQLAsync<StockItem>("[sIp].[pStockItemMasterCodeListGet]", CommandType.StoredProcedure, new SqlParameter[]

            {

                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  orgId),                           

                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockItemMasterObject.LocationId),

                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockItemMasterObject.StoreLocationId),

                clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, StockItemMasterObject.ItemMainGroupId),

                 clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int, StockItemMasterObject.ItemSubGroupId),




            });


            // Copies the result sequence into a concrete list for the caller.
            StockItemDataList = res.ToList();

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }



        return StockItemDataList;

    }
    /// <summary>

    /// Update stock item

    /// </summary>

    public async Task<int> UpdateStockItemMaster(StockItem StockItemMasterObject)

    {

        // Stays 0 when the call or the conversion fails.
        int StatusCode = 0;

        try

        {

            // Unlike CreateStockItemMaster, the organisation and location come from the passed
            // object and not from the session, and no values go through Common.CheckNullString.
            // The BIN, tag list, dosage, draw size, alert limit and group item values are not sent
            // by this update.
            string res = await clConnObj.ExecuteSQLScalarAsync(_ModifyItem, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockItemMasterObject.Id),

                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, StockItemMasterObject.Code),

                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, StockItemMasterObject.Title),

                clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, StockItemMasterObject.UpdatedUserId.ToString()),

                clConnObj.GetSqlParam("@rStockItemCategoryId", SqlDbType.Int, StockItemMasterObject.StockItemCategoryId),

                clConnObj.GetSqlParam("@rIsBatchWiseTracking", SqlDbType.Bit, StockItemMasterObject.IsBatchWiseTracking.ToString()),

                clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, StockItemMasterObject.IsCritical.ToString()),

                clConnObj.GetSqlParam("@rIsDangerousDrug", SqlDbType.Bit, StockItemMasterObject.IsDangerousDrug.ToString()),

                clConnObj.GetSqlParam("@rIsPoison", SqlDbType.Bit, StockItemMasterObject.IsPoison.ToString()),

                clConnObj.GetSqlParam("@rIsPsychotropic", SqlDbType.Bit, StockItemMasterObject.IsPsychotropic.ToString()),

                clConnObj.GetSqlParam("@rIssueStockUomId", SqlDbType.Int, StockItemMasterObject.IssueStockUomId),

                clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int, StockItemMasterObject.ItemSubGroupId),

                clConnObj.GetSqlParam("@rMaximumInventory", SqlDbType.Decimal, StockItemMasterObject.MaximumInventory.ToString()),

                clConnObj.GetSqlParam("@rPatentDrugName", SqlDbType.NVarChar, StockItemMasterObject.PatentDrugName),

                clConnObj.GetSqlParam("@rReOrderPoint", SqlDbType.Decimal, StockItemMasterObject.ReOrderPoint.ToString()),

                clConnObj.GetSqlParam("@rSafetyStock", SqlDbType.Decimal, StockItemMasterObject.SafetyStock.ToString()),

                clConnObj.GetSqlParam("@rStandardPrice", SqlDbType.Decimal, StockItemMasterObject.StandardPrice.ToString()),

                clConnObj.GetSqlParam("@rTaxGroupId", SqlDbType.Int, StockItemMasterObject.TaxGroupId),

                clConnObj.GetSqlParam("@rIsdrug", SqlDbType.Bit, StockItemMasterObject.IsDrugdetail.ToString()),

                clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, StockItemMasterObject.VendorId),

                clConnObj.GetSqlParam("@rDrugInstructionId", SqlDbType.Int, StockItemMasterObject.DrugInstructionId),

                clConnObj.GetSqlParam("@rIsNotInStore", SqlDbType.Bit, StockItemMasterObject.IsNotInStore.ToString()),

                clConnObj.GetSqlParam("@rIsAllowDirectIssue", SqlDbType.Bit, StockItemMasterObject.IsAllowDirectIssue.ToString()),

                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, StockItemMasterObject.IsObsolete.ToString()),

                clConnObj.GetSqlParam("@rIsBlockedForIssue", SqlDbType.Bit, StockItemMasterObject.IsBlockedForIssue.ToString()),

                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockItemMasterObject.LocationId.ToString()),

                clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, StockItemMasterObject.IsFirstAdd.ToString()),

                clConnObj.GetSqlParam("@rDrugRemark", SqlDbType.NVarChar, StockItemMasterObject.DrugRemark),

                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockItemMasterObject.StoreLocationId),

                clConnObj.GetSqlParam("@rReminder", SqlDbType.NVarChar, StockItemMasterObject.Reminder),

                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockItemMasterObject.OrgId),

                clConnObj.GetSqlParam("@rReOrderQuantity", SqlDbType.Decimal, StockItemMasterObject.ReOrderQuantity.ToString()),

            });



            // The scalar text is converted here: null gives 0, and non-numeric text throws into
            // the catch, which also leaves 0.
            StatusCode = Convert.ToInt32(res);

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }



        return StatusCode;

    }

    /// <summary>
    /// Updates only the goods receipt side of an item: its id, store location, last purchase price
    /// and updating user. The other master fields are left to UpdateStockItemMaster.
    /// </summary>
    public async Task<int> UpdateGrnForStockItemMaster(StockItem StockItemMasterObject)
    {
        int StatusCode = 0;
        try
        {

            string res = await clConnObj.ExecuteSQLScalarAsync(_ModifyGrnItem, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockItemMasterObject.Id),

                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockItemMasterObject.StoreLocationId),
                clConnObj.GetSqlParam("@rLastPurchasePrice", SqlDbType.Decimal, StockItemMasterObject.LastPurchasePrice.ToString()),
                clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, StockItemMasterObject.UpdatedUserId.ToString()),



            });
            // Null text becomes 0; non-numeric text throws into the catch below.
            StatusCode = Convert.ToInt32(res);
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }
        return StatusCode;
    }


    #region UomSetting


    /// <summary>
    /// The organisation comes from the orgId argument. The conversion factor and obsolete flag are
    /// sent as ToString text.
    /// </summary>
    public async Task<int> CreateStockItemPurchaseUom(int orgId, tStockItemPurchaseUom tStockItemPurchaseUomObject)
    {
        int StatusCode = 0;
        try
        {
            string res = await clConnObj.ExecuteSQLScalarAsync(_AddItemUom, CommandType.StoredProcedure, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  orgId),
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.NVarChar, tStockItemPurchaseUomObject.StockItemId),
                clConnObj.GetSqlParam("@rStockUomId", SqlDbType.NVarChar, tStockItemPurchaseUomObject.StockUomId),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, tStockItemPurchaseUomObject.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rConversionFactor", SqlDbType.Int, tStockItemPurchaseUomObject.ConversionFactor.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, tStockItemPurchaseUomObject.IsObsolete.ToString()),

                });
            // The procedure's scalar text becomes the status code; a null result gives 0.
            StatusCode = Convert.ToInt32(res);
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }
        return StatusCode;
    }

    /// <summary>
    /// Filters only by stock item id and the wildcard flag; no organisation is sent.
    /// </summary>
    public async Task<List<tStockItemPurchaseUom>> GetStockItemPurchaseUomList(tStockItemPurchaseUom tStockItemPurchaseUomObject, bool IsWildCardSearch)
    {
        List<tStockItemPurchaseUom> StockItemDataList = new List<tStockItemPurchaseUom>();
        try
        {
            var res = await clConnObj.ExecuteSQLAsync<tStockItemPurchaseUom>(_GetItemUom, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int,  tStockItemPurchaseUomObject.StockItemId),
                clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
            });
            // Copies the result sequence into a concrete list for the caller; on failure the empty
            // list above is returned.
            StockItemDataList = res.ToList();
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }

        return StockItemDataList;
    }

    /// <summary>
    /// Sends only the organisation id, so it lists purchase units of measure across that
    /// organisation.
    /// </summary>
    public async Task<List<tStockItemPurchaseUom>> FillPurchaseUomList(int orgId, tStockItemPurchaseUom tStockItemPurchaseUomObject)
    {
        List<tStockItemPurchaseUom> StockItemDataList = new List<tStockItemPurchaseUom>();
        try
        {
            var res = await clConnObj.ExecuteSQLAsync<tStockItemPurchaseUom>(_GetStockItemMasterUOMList, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  orgId),
            });
            // Copies the result sequence into a concrete list for the caller.
            StockItemDataList = res.ToList();
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }

        return StockItemDataList;
    }

    /// <summary>
    /// Updates a purchase unit-of-measure row by its Id. No organisation is sent, unlike the create
    /// call.
    /// </summary>
    public async Task<int> UpdatetStockItemPurchaseUom(tStockItemPurchaseUom tStockItemPurchaseUomObject)
    {
        int StatusCode = 0;
        try
        {
            string res = await clConnObj.ExecuteSQLScalarAsync(_ModifyItemUom, CommandType.StoredProcedure, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, tStockItemPurchaseUomObject.Id),
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.NVarChar, tStockItemPurchaseUomObject.StockItemId),
                clConnObj.GetSqlParam("@rStockUomId", SqlDbType.NVarChar, tStockItemPurchaseUomObject.StockUomId),
                clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, tStockItemPurchaseUomObject.UpdatedUserId.ToString()),
                clConnObj.GetSqlParam("@rConversionFactor", SqlDbType.Int, tStockItemPurchaseUomObject.ConversionFactor.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, tStockItemPurchaseUomObject.IsObsolete.ToString()),

                });
            // Null text becomes 0; non-numeric text throws into the catch below.
            StatusCode = Convert.ToInt32(res);
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }
        return StatusCode;
    }


    /// <summary>
    /// Get uom available list
    /// </summary>

    public async Task<List<UomAvailble>> CheckUomList(UomAvailble tStockItemPurchaseUomObject)

    {

        // Starts empty, so a failed check returns an empty list, never null.
        List<UomAvailble> StockItemDataList = new List<UomAvailble>();
        try
        {

            // Pairs the StockItemId and UomId names with the ITEMsOURCEID and
            // sTOCKITEMPURCHASEUOMID names, with that mixed casing kept exactly as written.
            Dictionary<string, string> mapping = new Dictionary<string, string>

            {

                {"StockItemId","ITEMsOURCEID" },

                {"UomId","sTOCKITEMPURCHASEUOMID" },

            };


            clConnObj.customMapper<UomAvailble>(mapping);

            // Sends only the stock item id and unit-of-measure id taken from the passed object.
            var res = await clConnObj.ExecuteSQLAsync<UomAvailble>(cHeckUpmget, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int,  tStockItemPurchaseUomObject.StockItemId),
                clConnObj.GetSqlParam("@rUomId", SqlDbType.Int,  tStockItemPurchaseUomObject.UomId),

            });

            // Copies the result sequence into a concrete list for the caller.
            StockItemDataList = res.ToList();

        }

        catch (Exception e)

        {

            Log.Error(e, e.Message);

        }



        return StockItemDataList;

    }


    #endregion


    #region FreeBinSetting


    /// <summary>
    /// The organisation comes from the passed BinLocation's OrgId, unlike the purchase
    /// unit-of-measure create call, which takes it as an argument.
    /// </summary>
    public async Task<int> CreateStockItemBin(BinLocation tStockItemPurchaseUomObject)
    {
        int StatusCode = 0;
        try
        {
            string res = await clConnObj.ExecuteSQLScalarAsync(_AddItembin, CommandType.StoredProcedure, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  tStockItemPurchaseUomObject.OrgId),
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.NVarChar, tStockItemPurchaseUomObject.StockItemId),
                clConnObj.GetSqlParam("@rBinId", SqlDbType.Int, tStockItemPurchaseUomObject.BinId),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, tStockItemPurchaseUomObject.CreatedUserId.ToString()),               
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, tStockItemPurchaseUomObject.IsObsolete.ToString()),

                });
            // Null text becomes 0; non-numeric text throws into the catch below.
            StatusCode = Convert.ToInt32(res);
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }
        return StatusCode;
    }

    /// <summary>
    /// Reads the bins of one stock item, filtered by stock item id and the wildcard flag, which is
    /// sent as "True" or "False".
    /// </summary>
    public async Task<List<BinLocation>> GetStockItemBinList(BinLocation tStockItemPurchaseUomObject, bool IsWildCardSearch)
    {
        List<BinLocation> StockItemDataList = new List<BinLocation>();
        try
        {
            // Registers the single BinName and StockItemId pair with customMapper before the query
            // runs.
            Dictionary<string, string> mapping = new Dictionary<string, string>
            {
                {"BinName", "StockItemId"},
            };

            clConnObj.customMapper<BinLocation>(mapping);


            var res = await clConnObj.ExecuteSQLAsync<BinLocation>(_GetStockItembin, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int,  tStockItemPurchaseUomObject.StockItemId),
                clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
            });
            // Copies the result sequence into a concrete list for the caller; on failure the empty
            // list above is returned.
            StockItemDataList = res.ToList();
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }

        return StockItemDataList;
    }

    /// <summary>
    /// Updates a bin row by its Id, with the organisation taken from the passed object.
    /// </summary>
    public async Task<int> UpdatetStockItemBin(BinLocation tStockItemPurchaseUomObject)
    {
        int StatusCode = 0;
        try
        {
            string res = await clConnObj.ExecuteSQLScalarAsync(_UpdateBin, CommandType.StoredProcedure, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, tStockItemPurchaseUomObject.OrgId),
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, tStockItemPurchaseUomObject.Id),
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.NVarChar, tStockItemPurchaseUomObject.StockItemId),
                clConnObj.GetSqlParam("@rBinId", SqlDbType.NVarChar, tStockItemPurchaseUomObject.BinId),
               
                clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, tStockItemPurchaseUomObject.UpdatedUserId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, tStockItemPurchaseUomObject.IsObsolete.ToString()),

                });
            // Null text becomes 0; non-numeric text throws into the catch below.
            StatusCode = Convert.ToInt32(res);
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }
        return StatusCode;
    }   

    /// <summary>
    /// Lists bins for an organisation. Only orgId is sent, so the passed BinAvailble object does
    /// not filter the query.
    /// </summary>
    public async Task<List<BinAvailble>> FillBinList(int orgId, BinAvailble tStockItemPurchaseUomObject)
    {
        List<BinAvailble> StockItemDataList = new List<BinAvailble>();
        try
        {
            // Pairs BinId with Id, BinName with Title and LocationId with StoreLocationId for the
            // BinAvailble rows.
            Dictionary<string, string> mapping = new Dictionary<string, string>
            {
                {"BinId", "Id"},
                {"BinName", "Title"},
                {"LocationId", "StoreLocationId"},
            };


            clConnObj.customMapper<BinAvailble>(mapping);

            var res = await clConnObj.ExecuteSQLAsync<BinAvailble>(_GetStockItemMasterbINList, CommandType.StoredProcedure, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  orgId),
            });
            // Copies the result sequence into a concrete list for the caller; on failure the empty
            // list above is returned.
            StockItemDataList = res.ToList();
        }
        catch (Exception e)
        {
            Log.Error(e, e.Message);
        }

        return StockItemDataList;
    }

    #endregion

}
