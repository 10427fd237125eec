/*
 * Creates stock inward requests and reads stock status and item master data by calling stored
 * procedures through clConnObj. Each method wraps its result in a list envelope with StatusCode
 * and StatusMessage: 1 for success, 3 for no records, -1 for a caught exception and -300 for
 * "Prefix is not Set". The two add methods share one flow: run the insert procedure, read the new
 * id back from the @rId output parameter, then load the saved request by org and that id through a
 * getter. Exceptions are logged with Serilog and turned into a status code instead of being
 * rethrown, so callers must check StatusCode.
 */
using Microsoft.Data.SqlClient;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;

public partial class StockStatusDB
{
    /// <summary>
    /// Inserts a stock inward request and returns it, as loaded back through GetStockInwardRequest,
    /// inside a one-item list.
    /// </summary>
    public async Task<StockInwardRequestList> RequestAdd(StockInwardRequestEntity stockInwardRequestEntity)
    {
        List<StockInwardRequest> StockInwardRequestOut = new List<StockInwardRequest>();
        StockInwardRequest stockInwardRequestAddGet = new StockInwardRequest();
        StockInwardRequestList StockInwardRequestList = new StockInwardRequestList();

        string strproc = "[sProcurement].[pStockInwardRequestAdd]";
        try
        {
            // The third argument names @rId as the output parameter, so s holds the id the
            // procedure writes there, as a string. The checked enquiry rows travel as one VarChar
            // XML string built by GetXmlForStockInwardRequestDetail rather than as separate
            // parameters.
            string s = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(strproc, CommandType.StoredProcedure, "@rId",
                new SqlParameter[]
                        {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardRequestEntity.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int,stockInwardRequestEntity.FromStoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rRequestedByName", SqlDbType.VarChar, stockInwardRequestEntity.RequestedByName),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, stockInwardRequestEntity.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rStockInwardRequestXml", SqlDbType.VarChar, GetXmlForStockInwardRequestDetail(stockInwardRequestEntity.CheckedStockEnquiryDataList)),
                                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, "10"),
                                clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, stockInwardRequestEntity.StatusId.ToString()),
                                clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, stockInwardRequestEntity.VendorId.ToString())
                        });

            // The procedure signals a missing prefix by putting -300 in @rId, and the check
            // compares the text exactly. This path returns the empty list with StatusCode -300,
            // and no getter is called.
            if (s == "-300")
            {
                StockInwardRequestList.StatusCode = -300;
                StockInwardRequestList.StatusMessage = "Prefix is not Set";
                StockInwardRequestList.StockInwardRequestOut = StockInwardRequestOut;
                return StockInwardRequestList;
            }
            else
            {
                // Int64.Parse throws on a null or non-numeric s, and Convert.ToInt32 throws if
                // OrgId does not fit an int. Either exception lands in the catch below and yields
                // StatusCode -1. The request is already inserted by then.
                stockInwardRequestAddGet = await GetStockInwardRequest(Convert.ToInt32(stockInwardRequestEntity.OrgId),
                        Int64.Parse(s));

                // The object returned by the getter is added as it is, so the list holds exactly
                // one entry on this path.
                StockInwardRequestOut.Add(stockInwardRequestAddGet);
                StockInwardRequestList.StatusCode = 1;
                StockInwardRequestList.StatusMessage = "Success";
                StockInwardRequestList.StockInwardRequestOut = StockInwardRequestOut;
            }

        }
        catch (Exception ex)
        {
            // Every failure in the try block, whether from SQL, XML building, parsing or the
            // getter, collapses into this one generic message. The real cause is only in the log.
            Serilog.Log.Error(ex, ex.Message);
            StockInwardRequestList.StatusCode = -1;
            StockInwardRequestList.StatusMessage = "Request failure, please contact to system administrator.";
            return StockInwardRequestList;
        }
        if (StockInwardRequestOut.Count <= 0)
        {
            StockInwardRequestList.StatusCode = 3;
            StockInwardRequestList.StatusMessage = "No Record Found";
            return StockInwardRequestList;
        }

        return StockInwardRequestList;
    }

    /// <summary>
    /// Does the same as RequestAdd, using the same procedure, parameters and status codes. The only
    /// difference is that the saved request is loaded through GetStockInwardRequestWithMail.
    /// Changes to the insert parameters need to be made in both methods.
    /// </summary>
    public async Task<StockInwardRequestList> RequestAddWithMail(StockInwardRequestEntity stockInwardRequestEntity)
    {
        List<StockInwardRequest> StockInwardRequestOut = new List<StockInwardRequest>();
        StockInwardRequest stockInwardRequestAddGet = new StockInwardRequest();
        StockInwardRequestList StockInwardRequestList = new StockInwardRequestList();

        string strproc = "[sProcurement].[pStockInwardRequestAdd]";
        try
        {
            string s = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(strproc, CommandType.StoredProcedure, "@rId",
                new SqlParameter[]
                        {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardRequestEntity.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int,stockInwardRequestEntity.FromStoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rRequestedByName", SqlDbType.VarChar, stockInwardRequestEntity.RequestedByName),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, stockInwardRequestEntity.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rStockInwardRequestXml", SqlDbType.VarChar, GetXmlForStockInwardRequestDetail(stockInwardRequestEntity.CheckedStockEnquiryDataList)),
                                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, "10"),
                                clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, stockInwardRequestEntity.StatusId.ToString()),
                                clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, stockInwardRequestEntity.VendorId.ToString())
                        });
            // Same exact-text -300 check as RequestAdd. It returns before
            // GetStockInwardRequestWithMail is reached.
            if (s == "-300")
            {
                StockInwardRequestList.StatusCode = -300;
                StockInwardRequestList.StatusMessage = "Prefix is not Set";
                StockInwardRequestList.StockInwardRequestOut = StockInwardRequestOut;
                return StockInwardRequestList;
            }
            else
            {
                // The org id and the parsed @rId value are passed to
                // GetStockInwardRequestWithMail. A parse or conversion failure here is handled by
                // the catch, as in RequestAdd.
                stockInwardRequestAddGet = await GetStockInwardRequestWithMail(Convert.ToInt32(stockInwardRequestEntity.OrgId),
                        Int64.Parse(s));

                StockInwardRequestOut.Add(stockInwardRequestAddGet);
                StockInwardRequestList.StatusCode = 1;
                StockInwardRequestList.StatusMessage = "Success";
                StockInwardRequestList.StockInwardRequestOut = StockInwardRequestOut;
            }

        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            StockInwardRequestList.StatusCode = -1;
            StockInwardRequestList.StatusMessage = "Request failure, please contact to system administrator.";
            return StockInwardRequestList;
        }
        if (StockInwardRequestOut.Count <= 0)
        {
            StockInwardRequestList.StatusCode = 3;
            StockInwardRequestList.StatusMessage = "No Record Found";
            return StockInwardRequestList;
        }

        return StockInwardRequestList;
    }

    /// <summary>
    /// Lists stock status rows for the current session without any filter argument. Org, location,
    /// store location and user come from SecuritySession.UserProfile, and every item filter is sent
    /// as zero, empty or false.
    /// </summary>
    public async Task<StockStatusList> CommonSearch()
    {
        List<StockStatus> StockEnquirySearchList = new List<StockStatus>();
        StockStatus? StockEnquirySearchData = null;
        StockStatusList StockStatusList = new StockStatusList();
        string strproc = "[sProcurement].[pStockStatusGet]";
        try
        {
            // The rows are mapped to StockStatus by ExecuteSQLAsync. Note that @rIsActive is
            // passed as false, not left out, so what the procedure returns depends on how it reads
            // that flag.
            var result = await clConnObj.ExecuteSQLAsync<StockStatus>(strproc, CommandType.StoredProcedure,
           new SqlParameter[]
             {
                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.VarChar, string.Empty),
                                clConnObj.GetSqlParam("@rStockItemName", SqlDbType.VarChar, string.Empty),
                                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId),
                                clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, 0),
                                clConnObj.GetSqlParam("@rItemName", SqlDbType.VarChar, ""),
                                clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rTagIds", SqlDbType.VarChar, string.Empty)
             });

            // The result is materialised once with ToList, so the Count check below and the
            // returned list refer to the same rows.
            StockEnquirySearchList = result.ToList();
            await Task.Run(() => StockEnquirySearchData = StockEnquirySearchList.FirstOrDefault());

            StockStatusList.StatusCode = 1;
            StockStatusList.StatusMessage = "Success";
            StockStatusList.StockStatusListOut = StockEnquirySearchList;

        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            StockStatusList.StatusCode = -1;
            StockStatusList.StatusMessage = "Request failure, please contact to system administrator.";
            return StockStatusList;
        }
        // An empty result replaces the earlier success status with 3 and "No Record Found".
        // StockStatusListOut still holds the empty list, not null.
        if (StockEnquirySearchList.Count <= 0)
        {
            StockStatusList.StatusCode = 3;
            StockStatusList.StatusMessage = "No Record Found";
            return StockStatusList;
        }

        return StockStatusList;
    }

    /// <summary>
    /// Looks up a single item master row by org, code, title, store location and location, and
    /// returns it as the transfer request detail. Despite the method name, the query runs against
    /// the item master procedure with an exact, non-wildcard match.
    /// </summary>
    public async Task<StockTransferRequestDetailList> PendingTransferRequestedItemGetItemById(PurchaseItemQueryString purchaseItemQueryString)
    {
        StockTransferRequestDetailList StockTransferRequestDetailListOut = new StockTransferRequestDetailList();
        StockTransferRequestDetail StockTransferRequestDetail = new StockTransferRequestDetail();

        try
        {
            // The pairs link the names Code and Title to ItemCode and ItemTitle for
            // StockTransferRequestDetail. They are handed to customMapper before the query runs,
            // so they are in place when the rows are mapped.
            var customFieldMappings = new Dictionary<string, string>
                {
                    { "Code", "ItemCode" },
                    { "Title", "ItemTitle" }
                };

            clConnObj.customMapper<StockTransferRequestDetail>(customFieldMappings);

            // A null or empty code or title is sent as "", and @rIsWildCardSearch is fixed at "0".
            // FirstOrDefault keeps only the first row. When nothing matches, the result is null
            // and is still returned with StatusCode 1, because this method has no "No Record
            // Found" check.
            StockTransferRequestDetail = (await clConnObj.ExecuteSQLAsync<StockTransferRequestDetail>("sIp.pStockItemMasterGet", CommandType.StoredProcedure,
                                                        new SqlParameter[]{
                                                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,purchaseItemQueryString.OrgId),
                                                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,string.IsNullOrEmpty(purchaseItemQueryString.ItemCode)? "" : purchaseItemQueryString.ItemCode),
                                                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,string.IsNullOrEmpty(purchaseItemQueryString.ItemTitle)? "" : purchaseItemQueryString.ItemTitle),
                                                        clConnObj.GetSqlParam("@rIsWildCardSearch",SqlDbType.SmallInt,"0"),
                                                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,purchaseItemQueryString.StoreLocationId),
                                                        clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,purchaseItemQueryString.LocationId)}))
                                                        .FirstOrDefault();

            StockTransferRequestDetailListOut.StatusCode = 1;
            StockTransferRequestDetailListOut.StatusMessage = "Success";
            StockTransferRequestDetailListOut.StockTransferRequestDetailOut = StockTransferRequestDetail;
        }
        catch (Exception ex)
        {
            // On failure, StockTransferRequestDetailOut is not set, so callers should check
            // StatusCode -1 before reading the detail.
            Serilog.Log.Error(ex, ex.Message);
            StockTransferRequestDetailListOut.StatusCode = -1;
            StockTransferRequestDetailListOut.StatusMessage = "Request failure, please contact to system administrator.";
            return StockTransferRequestDetailListOut;
        }

        return StockTransferRequestDetailListOut;
    }
}
