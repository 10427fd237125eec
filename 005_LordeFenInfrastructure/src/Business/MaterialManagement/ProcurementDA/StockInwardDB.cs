/*
 * Reads and writes stock inward records, stock inward requests, stock batches, stock item and
 * unit-of-measure master rows, import field definitions and store-location freeze checks, through
 * a mix of stored procedures and inline SQL. Every database call goes through a clConn instance
 * obtained from the clConnObj property, with parameters built by GetSqlParam and rows mapped into
 * entity lists. Many methods wrap their result in a response object whose StatusCode is 1 on
 * success, 3 when nothing came back and -1 when an exception was caught and logged with Serilog.
 * GetStockInwardList attaches detail rows from the private GetStockInwardDetail,
 * GetStockInwardRequest reshapes its rows with MapObjects, and GetStockItemFreezeVerification
 * sends XML built by GetXmlForStockItemDetail. Several methods read the organisation, location or
 * store location from SecuritySession.UserProfile instead of from their arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using static LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using System.Xml;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Holds only the injected options. No connection or query state is kept between calls, because
    /// each database call creates its own clConn from the stored connection options.
    /// </summary>
    public class StockInwardDB
    {
        /// <summary>
        /// The connection string options handed to every clConn this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IOptions<AppSettings> appSettingProperties;


        /// <summary>
        /// Both option wrappers are stored exactly as given. The connection options are read only
        /// when clConnObj builds a new clConn.
        /// </summary>
        public StockInwardDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingProperties)
        {
            strConnectionString = _strConnectionString;
            appSettingProperties = _appSettingProperties;


        }


        /// <summary>
        /// Returns a new clConn on every read. A single method therefore uses one instance for the
        /// query call and a separate instance for each GetSqlParam call in its argument list.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Searches inward entries by the filters in the query string and returns flat rows with
        /// header, request and item fields. StatusCode is 1 when rows were found, 3 when the search
        /// matched nothing, and -1 when the call threw.
        /// </summary>
        public async Task<StockInwardList> GetStockInwardata(StockInwardQueryString stockInwardQueryString)
        {
            StockInwardList StockInwardList = new StockInwardList();
            List<StockInwardEntity> StockInwardSearchList = new List<StockInwardEntity>();
            StockInwardEntity StockInwardSearchData = null;
            try
            {
                // Empty or null inward number, PO reference and invoice reference filters are sent
                // as an empty string rather than null. Dates pass through ConvertDateToString, and
                // Status goes out as a bit from its string form.
                var outs = await clConnObj.ExecuteSQLAsync<StockInward>("sProcurement.pStockInward", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardQueryString.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, string.IsNullOrEmpty(stockInwardQueryString.InwardNo) ? "" : stockInwardQueryString.InwardNo.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(stockInwardQueryString.FromDate)),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(stockInwardQueryString.ToDate)),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, stockInwardQueryString.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rPOReference", SqlDbType.VarChar, string.IsNullOrEmpty(stockInwardQueryString.POReference) ? "" : stockInwardQueryString.POReference),
                    clConnObj.GetSqlParam("@rInvoiceReference", SqlDbType.VarChar, string.IsNullOrEmpty(stockInwardQueryString.InvoiceReference) ? "" : stockInwardQueryString.InvoiceReference),
                    clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, stockInwardQueryString.VendorId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, stockInwardQueryString.StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rstatus", SqlDbType.Bit, stockInwardQueryString.Status.ToString()));

                // The mapping loop runs on the thread pool and is awaited before the list is read,
                // so the list is complete and keeps the procedure's row order once this await
                // returns.
                await Task.Run(() =>
                {
                    foreach (var iter in outs)
                    {
                        // A new entity is created for each row so that every list entry is a
                        // separate object. Reusing one instance would fill the list with
                        // references to the last row.
                        StockInwardSearchData = new StockInwardEntity();
                        StockInwardSearchData.Number = iter.Number;
                        StockInwardSearchData.InwardDate = iter.InwardDate;
                        StockInwardSearchData.Id = iter.Id;
                        StockInwardSearchData.StockInwardRequestId = iter.StockInwardRequestId;
                        StockInwardSearchData.ToStoreLocationCode = iter.ToStoreLocationCode;
                        StockInwardSearchData.InwardByName = iter.InwardByName;
                        StockInwardSearchData.RequestNumber = iter.RequestNumber;
                        StockInwardSearchData.RequestedDate = iter.RequestedDate;
                        StockInwardSearchData.POReference = iter.POReference;
                        StockInwardSearchData.InvoiceReference = iter.InvoiceReference;
                        StockInwardSearchData.ItemName = iter.ItemName;
                        StockInwardSearchData.ItemCode = iter.ItemCode;
                        StockInwardSearchList.Add(StockInwardSearchData);
                    }
                });

                // Success is set before the empty check below, which can still downgrade the
                // status to 3.
                StockInwardList.StatusCode = 1;
                StockInwardList.StatusMessage = "Success";
                StockInwardList.StockInwardListOut = StockInwardSearchList;
            }
            catch (Exception ex)
            {
                // This path returns early, so a failure keeps StatusCode -1 and never reaches the
                // "No Record Found" check.
                Log.Error(ex, ex.Message);
                StockInwardList.StatusCode = -1;
                StockInwardList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockInwardList;
            }

            // When no rows came back, the status changes from 1 to 3, while StockInwardListOut
            // still holds the empty list.
            if (StockInwardSearchList.Count <= 0)
            {
                StockInwardList.StatusCode = 3;
                StockInwardList.StatusMessage = "No Record Found";
            }
            return StockInwardList;
        }

        /// <summary>
        /// Loads one inward entry by OrgId, Id and Number for editing. The header rows are mapped
        /// first, then the inward's detail lines are fetched and attached to the first header.
        /// </summary>
        public async Task<StockInwardList> GetStockInwardList(StockInwardQueryString stockInwardQueryString)
        {
            StockInwardList StockInwardList = new StockInwardList();
            List<StockInwardEntity> StockInwardSearchList = new List<StockInwardEntity>();
            StockInwardEntity StockInwardSearchData = null;
            try
            {
                // Number is sent through ToString, so the query string must carry a Number. A null
                // Number throws here and is reported as -1.
                var outs = await clConnObj.ExecuteSQLAsync<StockInward>("[sProcurement].[pStockInwardGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardQueryString.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, stockInwardQueryString.Id.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, stockInwardQueryString.Number.ToString()));

                await Task.Run(() =>
                {
                    foreach (var iter in outs)
                    {
                        StockInwardSearchData = new StockInwardEntity();
                        StockInwardSearchData.Id = iter.Id;
                        StockInwardSearchData.Number = iter.Number;
                        // Request fields are copied only when the row links to a request, that is,
                        // when StockInwardRequestId is non-zero. An inward with no request keeps
                        // the entity's defaults for the request id and requested date. Both values
                        // go through a string round trip, and a requested date whose text cannot
                        // be parsed ends in the catch block with -1.
                        if (iter.StockInwardRequestId != 0)
                        {
                            StockInwardSearchData.StockInwardRequestId = long.Parse(iter.StockInwardRequestId.ToString());
                            StockInwardSearchData.RequestedDate = DateTime.Parse(iter.RequestedDate.ToString());
                        }
                        StockInwardSearchData.InwardByName = iter.InwardByName;
                        StockInwardSearchData.InwardDate = iter.InwardDate;
                        StockInwardSearchData.ToStoreLocationId = iter.ToStoreLocationId;
                        StockInwardSearchData.ToStoreLocationCode = iter.ToStoreLocationCode;
                        StockInwardSearchData.Remark = iter.Remark;
                        StockInwardSearchData.UserId = iter.UserId;
                        StockInwardSearchData.RequestNumber = iter.RequestNumber;
                        StockInwardSearchData.VendorCode = iter.VendorCode;
                        StockInwardSearchData.POReference = iter.POReference;
                        StockInwardSearchData.InvoiceReference = iter.InvoiceReference;
                        StockInwardSearchData.VendorId = iter.VendorId;
                        StockInwardSearchData.Id = iter.Id;
                        StockInwardSearchData.StatusId = iter.StatusId;
                        StockInwardSearchList.Add(StockInwardSearchData);
                    }
                });

                // Details hang only off the first header row. GetStockInwardDetail filters with
                // the same query string (OrgId, Id, Number), not with the row's own Id.
                if (StockInwardSearchList.Count > 0)
                {
                    StockInwardEntity stockInwardEntity = StockInwardSearchList[0];
                    // GetStockInwardDetail catches its own exceptions and returns whatever it
                    // mapped before the failure. A detail failure therefore still leaves this call
                    // reporting success, with fewer or no detail lines.
                    stockInwardEntity.StockInwardDetailDataList = await GetStockInwardDetail(stockInwardQueryString);
                }

                StockInwardList.StatusCode = 1;
                StockInwardList.StatusMessage = "Success";
                StockInwardList.StockInwardListOut = StockInwardSearchList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockInwardList.StatusCode = -1;
                StockInwardList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockInwardList;
            }

            if (StockInwardSearchList.Count <= 0)
            {
                StockInwardList.StatusCode = 3;
                StockInwardList.StatusMessage = "No Record Found";
            }
            return StockInwardList;
        }

        /// <summary>
        /// Loads stock item master rows for a location, using one of three query shapes chosen by
        /// flags on the query string. IsForGeneral is checked first, so it wins when
        /// IsFromImportButtonClick is also set.
        /// </summary>
        public async Task<StockItemMasterList> GetStockItemMasterData(StockInwardQueryString stockInwardQueryString)
        {
            StockItemMasterList StockItemMasterList = new StockItemMasterList();
            List<StockItemMasterEntity> StockItemMasterEntity = new List<StockItemMasterEntity>();
            try
            {
                string query = "";
                if (stockInwardQueryString.IsForGeneral)
                {
                    // General mode returns every item at the location with its sub-group title.
                    // The left join keeps items that have no sub-group, giving them a null
                    // ItemSubGroupName. This mode filters neither by organisation nor by obsolete
                    // flag.
                    query = "select SIM.*,ISGM.Title as ItemSubGroupName from sIp.tStockItemMaster SIM left join sIp.tItemSubGroupMaster ISGM on SIM.ItemSubGroupId = ISGM.Id where SIM.LocationId = @rLocationId";
                }
                else if (stockInwardQueryString.IsFromImportButtonClick)
                {
                    // Import mode compares the title after removing apostrophes (char(39)) and
                    // trimming spaces on both sides, so a stored title of " O'Neil " compares as
                    // "ONeil".
                    query = "Select * from sIp.tStockItemMaster where RTRIM(LTRIM(replace(Title,char(39),'')))=@rInput  AND LocationId=@rLocationId";
                }
                else
                {
                    // The default mode lists explicit columns and returns Title upper-cased with
                    // apostrophes removed. It keeps only items of the given organisation and
                    // location whose IsObsolete equals the @rIsObsolete value, which is sent as
                    // false.
                    query = "Select Id,Code,Upper(replace(Title,char(39),''))Title,CreatedUserId,CreatedDateTime,UpdatedUserId,UpdatedDateTime,StockItemCategoryId,IsBatchWiseTracking,IssueStockUomId,ItemSubGroupId," +
                        "  SafetyStock,VendorID,IsObsolete,DrugInstructionId,OrgId,TaxGroupId,LocationId,Reminder,Remark,IsDrug,IsBlockedForIssue,IsNotInStore,IsAllowDirectIssue," +
                        " PatentDrugName,IsPsychotropic,IsCritical,IsDangerousDrug,IsPoison,IsFirstAdd,BinId,StandardDose,DrawSize,DurgDosageQty,DrugDosageFrequencyId,DrugDosageScheduleId,IsIssueInSingleUnit " +
                        " from sIp.tStockItemMaster where LocationId=@rLocationId and  OrgId = @rOrgId and IsObsolete = @rIsObsolete";
                }
                // The same three parameters are sent whichever branch was chosen. SQL Server
                // accepts parameters that the text does not reference, so the general branch
                // simply ignores @rOrgId and @rIsObsolete.
                StockItemMasterEntity = (await clConnObj.ExecuteSQLAsync<StockItemMasterEntity>(query, CommandType.Text,
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, stockInwardQueryString.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, stockInwardQueryString.OrgId.ToString()))).ToList();
                StockItemMasterList.StatusCode = 1;
                StockItemMasterList.StatusMessage = "Success";
                StockItemMasterList.StockItemMasterEntityOut = StockItemMasterEntity;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockItemMasterList.StatusCode = -1;
                StockItemMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockItemMasterList;
            }

            if (StockItemMasterEntity.Count <= 0)
            {
                StockItemMasterList.StatusCode = 3;
                StockItemMasterList.StatusMessage = "No Record Found";
            }
            return StockItemMasterList;
        }
        //updatingstatus

        public async Task<int> UpdateStockInwardRequest(long requestNumberId, int ddlStatusId)
        {
            // Sets the StatusId of one stock inward request. The method returns whatever
            // ExecuteDMLSQLAsync reports, or the initial 0 if the statement threw. A failure is
            // only logged, so callers see 0 rather than an exception.
            int result = 0;
            try
            {
                string query = "update sProcurement.tStockInwardRequest Set StatusId=@rStatusId  Where Id=@rId";
                result = await clConnObj.ExecuteDMLSQLAsync(query,
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ddlStatusId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, requestNumberId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }


        /// <summary>
        /// Returns the request number and Id for one request, and only when both the Id and the
        /// organisation match. On an exception the new, table-less DataSet is returned, so callers
        /// must check Tables.Count before reading Tables[0].
        /// </summary>
        public async Task<DataSet> InwardLinkClicked(int orgId, long id)
        {
            DataSet ds = new DataSet();

            try
            {
                string query = @"Select SIR.number,SIR.Id  from  sProcurement.tStockInwardRequest SIR" +
                   "  where SIR.Id=@rId AND SiR.Orgid=@rOrgId";

                ds = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[]{

                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,id.ToString())
                        });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ds;


        }


        //InwardRequestDetailsLink_Click
        public async Task<StockInwardRequestDetail> FetchStockInwardRequestDetailItemData(int orgId, string ItemCode, string ItemTitle, int StoreLocationId, int LocationId)
        {
            // Looks up a single stock item by exact code and title in a store location and
            // location, with wildcard search switched off by sending 0. When no row matches,
            // FirstOrDefault replaces the new object with null. When the call throws, the empty
            // new object is returned instead.
            StockInwardRequestDetail StockInwardRequestDetail = new StockInwardRequestDetail();

            try
            {
                // Renames the result columns Id, Code and Title to StockItemId, ItemCode and
                // ItemTitle, because StockInwardRequestDetail uses those property names.
                var mapping = new Dictionary<string, string>() {  { "Id", "StockItemId" },
                                                               { "Code", "ItemCode" },
                                                               { "Title", "ItemTitle" } };
                clConnObj.customMapper<StockInwardRequestDetail>(mapping);
                var outs = await clConnObj.ExecuteSQLAsync<StockInwardRequestDetail>("[sIp].[pStockItemMasterGet]", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ItemCode),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ItemTitle),
                                                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Int, "0"),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));
                StockInwardRequestDetail = outs.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return StockInwardRequestDetail;


        }

        //SearchClicked
        public async Task<List<StockInwardRequest>> SearchClicked(string number, int vendorId, short statusId, DateTime toDate, DateTime fromDate)
        {
            // Searches stock inward requests by number, vendor, status and date range. The
            // organisation and store location come from the signed-in user's SecuritySession
            // profile, not from the arguments. A failure is logged, and the list built up to that
            // point is returned.
            List<StockInwardRequest> StockInwardRequestList = new List<StockInwardRequest>();
            try
            {
                DataSet Result;
                // The "/" in a .NET custom date format is the current culture's date separator, so
                // the date text sent depends on the thread culture. The time of day is dropped. A
                // null number throws at number.ToString() and yields an empty list.
                Result = await clConnObj.getDataSetAsync("sProcurement.pStockInwardReqGet", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, number.ToString()),
                                                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate.ToString("yyyy/MM/dd")),
                                                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate.ToString("yyyy/MM/dd")),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, vendorId.ToString()),
                                                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, statusId.ToString()));
                // Reads only the first result table. Id, FromStoreLocationId and CreatedDateTime
                // are parsed from their text, so a DBNull in any of them (whose text is "")
                // throws. That exception ends the loop, and the rows already added are still
                // returned.
                DataTable dsStockInwardRequest = Result.Tables[0];
                for (int itr = 0; itr < dsStockInwardRequest.Rows.Count; itr++)
                {
                    StockInwardRequest StockInwardRequests = new StockInwardRequest();
                    StockInwardRequests.Number = dsStockInwardRequest.Rows[itr]["Number"].ToString();
                    StockInwardRequests.CreatedDateTime = Convert.ToDateTime(dsStockInwardRequest.Rows[itr]["CreatedDateTime"].ToString());
                    StockInwardRequests.Id = long.Parse(dsStockInwardRequest.Rows[itr]["Id"].ToString());
                    StockInwardRequests.FromStoreLocationId = int.Parse(dsStockInwardRequest.Rows[itr]["FromStoreLocationId"].ToString());
                    StockInwardRequests.RequestedByName = dsStockInwardRequest.Rows[itr]["RequestedByName"].ToString();
                    StockInwardRequests.Remark = dsStockInwardRequest.Rows[itr]["Remark"].ToString();
                    StockInwardRequests.Status = dsStockInwardRequest.Rows[itr]["Status"].ToString();
                    StockInwardRequestList.Add(StockInwardRequests);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return StockInwardRequestList;


        }
        //GetVendorName
        public async Task<List<Core.Business.ClinicalInformationBE.DDlRoundDropDownList>> GetVendorNameFromCode(string vendorCode)
        {
            // Finds vendors by exact code within the user's organisation and location from
            // SecuritySession. A missing Email comes back as an empty string because of ISNULL. No
            // match gives an empty list, while a failure gives null, so callers need to handle
            // both.
            try
            {
                string query = " Select Id,Title,ISNULL(Email,'') as Email from sProcurement.tVendorMaster where   OrgId = @rOrgId AND LocationId = @rLocationId" +
                    "  AND Code=@rCode";
                var _StockInwardDafaulListMaster = await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, vendorCode));
                return _StockInwardDafaulListMaster.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns a DataSet with the request's StatusId, where a NULL status reads as 0. A row
        /// comes back only when both the request number and the Id match the same request. On an
        /// exception the DataSet has no tables.
        /// </summary>
        public async Task<DataSet> GetStatusFromStockInwardRequest(string reqNo, long stockInwardRequestId)
        {
            DataSet ds = new DataSet();
            try
            {
                string query = "Select ISNULL(StatusId,0) As StatusId " +
                    " from sProcurement.tStockInwardRequest   where   Number= @rNumber AND Id = @rId";

                ds = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[]{
                   
                        clConnObj.GetSqlParam("@rNumber",SqlDbType.VarChar,reqNo),
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,stockInwardRequestId.ToString())
                        });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ds;


        }

        /// <summary>
        /// Returns stock items joined to their issue unit of measure, using one of three shapes.
        /// IsFromImportButtonClick is checked first, then IsBeforeImportClick, and the default case
        /// covers everything else.
        /// </summary>
        public async Task<StockItemMasterList> GetQueryUOMData(StockInwardQueryString stockInwardQueryString)
        {
            StockItemMasterList StockItemMasterList = new StockItemMasterList();
            List<StockItemMasterEntity> StockItemMasterEntity = new List<StockItemMasterEntity>();
            try
            {
                string query = "";
                if (stockInwardQueryString.IsFromImportButtonClick)
                {
                    // Import mode returns a single item by SM.Id, with the unit's title as
                    // UOMTitle and its sub-group title, or an empty string when there is none, as
                    // ItemSubGroupName. Aliasing UOM.Title gives it a column name of its own next
                    // to the columns from SELECT *.
                    query = "Select *, UOM.Title AS UOMTitle,ISNULL(SB.Title,'')as ItemSubGroupName from sFinanceCommon.tStockUomMaster UOM " +
                        "  INNER JOIN sIp.tStockItemMaster SM ON SM.IssueStockUomId=UOM.Id " +
                        " LEFT JOIN sIp.tItemSubGroupMaster SB on SB.Id=SM.ItemSubGroupId " +
                        " Where UOM.OrgId=@rOrgId   ANd SM.Id=@rId";
                }
                else if (stockInwardQueryString.IsBeforeImportClick)
                {
                    // Before-import mode returns every item-to-unit pair in the organisation,
                    // including obsolete units, because it has no IsObsolete filter.
                    query = "Select * from sFinanceCommon.tStockUomMaster UOM INNER JOIN sIp.tStockItemMaster SM ON SM.IssueStockUomId=UOM.Id Where UOM.OrgId = @rOrgId";
                }
                else
                {
                    // The default mode drops units whose IsObsolete is set, because @rIsObsolete
                    // is sent as false.
                    query = "Select * from sFinanceCommon.tStockUomMaster UOM INNER JOIN sIp.tStockItemMaster SM" +
                        "   ON SM.IssueStockUomId=UOM.Id Where UOM.OrgId=@rOrgId and UOM.IsObsolete = @rIsObsolete";
                }
                // All three parameters go out in every mode. Each query text references only the
                // ones it needs, which SQL Server allows.
                StockItemMasterEntity = (await clConnObj.ExecuteSQLAsync<StockItemMasterEntity>(query, CommandType.Text,
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, stockInwardQueryString.Id.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, stockInwardQueryString.OrgId.ToString()))).ToList();
                StockItemMasterList.StatusCode = 1;
                StockItemMasterList.StatusMessage = "Success";
                StockItemMasterList.StockItemMasterEntityOut = StockItemMasterEntity;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockItemMasterList.StatusCode = -1;
                StockItemMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockItemMasterList;
            }

            if (StockItemMasterEntity.Count <= 0)
            {
                StockItemMasterList.StatusCode = 3;
                StockItemMasterList.StatusMessage = "No Record Found";
            }
            return StockItemMasterList;
        }

        /// <summary>
        /// Loads the import column definitions for the "StockinwardNew" functionality. ORDER BY
        /// ColumnIndex makes the list order follow the columns of the import layout.
        /// </summary>
        public async Task<ImportFieldMasterList> GetImportFieldMasterData()
        {
            ImportFieldMasterList ImportFieldMasterList = new ImportFieldMasterList();
            List<ImportFieldMasterEntity> ImportFieldMasterData = new List<ImportFieldMasterEntity>();
            try
            {
                string query = "select * from [sCommon].[tImportFieldMaster] where FunctionalityName='StockinwardNew' order by ColumnIndex";
                var outs = await clConnObj.ExecuteSQLAsync<ImportFieldMasterEntity>(query, CommandType.Text);
                ImportFieldMasterData = outs.ToList();
                ImportFieldMasterList.StatusCode = 1;
                ImportFieldMasterList.StatusMessage = "Success";
                ImportFieldMasterList.ImportFieldMasterEntityOut = ImportFieldMasterData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ImportFieldMasterList.StatusCode = -1;
                ImportFieldMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return ImportFieldMasterList;
            }

            if (ImportFieldMasterData.Count <= 0)
            {
                ImportFieldMasterList.StatusCode = 3;
                ImportFieldMasterList.StatusMessage = "No Record Found";
            }
            return ImportFieldMasterList;
        }

        /// <summary>
        /// Resolves a stock inward request number within a store location to its numeric Id, using
        /// a stored procedure that returns a single long.
        /// </summary>
        public async Task<StockInwardRequestIdRes> FetchStockInwardRequestId(StockInwardQueryString stockInwardQueryString)
        {
            StockInwardRequestIdRes StockInwardReqIdData = new StockInwardRequestIdRes();
            List<StockInwardEntity> StockInwardData = new List<StockInwardEntity>();

            try
            {
                string query = "[sProcurement].[pStockInwardRequestIdGet]";

                var outsDes = await clConnObj.ExecuteSQLAsync<long>(query, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardQueryString.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rStockInwardRequestNumber", SqlDbType.VarChar, stockInwardQueryString.StockInwardRequestNumber),
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, stockInwardQueryString.StoreLocationId.ToString())
                                   );
                // FirstOrDefault yields 0 when the procedure returns no row. The check after the
                // try block then turns that 0 into StatusCode 3, "No Record Found".
                long Result = outsDes.FirstOrDefault();
                StockInwardReqIdData.StatusCode = 1;
                StockInwardReqIdData.StatusMessage = "Success";
                StockInwardReqIdData.StockInwardRequestId = Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockInwardReqIdData.StatusCode = -1;
                StockInwardReqIdData.StatusMessage = "Request failure, please contact to system administrator.";
                return StockInwardReqIdData;
            }
            // Any Id of zero or less counts as not found, even though the call itself succeeded.
            if (StockInwardReqIdData.StockInwardRequestId <= 0)
            {
                StockInwardReqIdData.StatusCode = 3;
                StockInwardReqIdData.StatusMessage = "No Record Found";
            }
            return StockInwardReqIdData;
        }

        /// <summary>
        /// Loads one stock inward request with its detail lines and reshapes them, through
        /// MapObjects, into a single StockInwardEntity ready to prefill a new inward. On success
        /// the output list holds exactly one entity.
        /// </summary>
        public async Task<StockInwardList> GetStockInwardRequest(StockInwardQueryString stockInwardQueryString)
        {
            StockInwardList StockInwardList = new StockInwardList();
            StockInwardEntity stockInwardData = null;
            List<StockInwardRequestDataEntity> StockInwardData = new List<StockInwardRequestDataEntity>();

            try
            {
                // Declares the shape of the two result sets the procedure returns, in order. The
                // first is mapped to request header rows in Object1, the second to request detail
                // rows in Object2, and both are read as lists.
                List<MapItem> mapItems = new List<MapItem>()
                {
                    new MapItem(typeof (LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockInwardRequestDataEntity), "ToList", "Object1"),
                    new MapItem(typeof (LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockInwardRequestDetailDataEntity), "ToList", "Object2"),
                };

                   var queryResult = await clConnObj.ExecuteQueryMultipleAsync("[sProcurement].[pStockInwardRequestGet]", CommandType.StoredProcedure, mapItems,
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardQueryString.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, stockInwardQueryString.Id.ToString()));
                    var stockInwardRequest = queryResult.Object1;
                    var stockInwardRequestDetail = queryResult.Object2;


                    // Copies each header row into a new entity. The detail reference carried on
                    // the row is replaced for the first header a few lines below.
                    foreach (var item in stockInwardRequest)
                    {
                        StockInwardData.Add(new StockInwardRequestDataEntity
                        {
                            Id = item.Id,
                            Number = item.Number,
                            FromStoreLocationId = item.FromStoreLocationId,
                            RequestedByName = item.RequestedByName,
                            Remark = item.Remark,
                            CreatedDateTime = item.CreatedDateTime,
                            CreatedUserId = item.CreatedUserId,
                            StatusID = item.StatusID,
                            Status = item.Status,
                            VendorId = item.VendorId,
                            VendorCode = item.VendorCode,
                            VendorTitle = item.VendorTitle,
                            StockInwardRequestDetail = item.StockInwardRequestDetail

                        });
                    }
                

                List<StockInwardRequestDetailDataEntity> stockInwardRequestDetailList = new List<StockInwardRequestDetailDataEntity>();

                // Copies each detail row field by field into a new detail entity, so the list
                // attached below is separate from the mapper's objects.
                foreach (var item in stockInwardRequestDetail)
                {
                    stockInwardRequestDetailList.Add(new StockInwardRequestDetailDataEntity
                    {
                        Id = item.Id,
                        StockItemId = item.StockItemId,
                        RequestedQuantity = item.RequestedQuantity,
                        Remark = item.Remark,
                        ItemCode = item.ItemCode,
                        ItemTitle = item.ItemTitle,
                        UomCode = item.UomCode,
                        UomTitle = item.UomTitle,
                        IssueStockUomId = item.IssueStockUomId,
                        IsBatchWiseTracking = item.IsBatchWiseTracking,
                        ItemSubGroupName = item.ItemSubGroupName,
                        TotalInwardQuantity = item.TotalInwardQuantity,
                    });
                }

                // All detail lines from the second result set are attached to the first header
                // only, because the procedure is queried for a single request Id.
                StockInwardData[0].StockInwardRequestDetail = stockInwardRequestDetailList;

                // stockInwardData is still null here. MapObjects assigns a new entity to it
                // through ref, built from the first header and its detail lines.
                MapObjects(ref stockInwardData, StockInwardData);

                List<StockInwardEntity> myStockInwardEntity = new List<StockInwardEntity>();
                myStockInwardEntity.Add(stockInwardData);

                StockInwardList.StatusCode = 1;
                StockInwardList.StatusMessage = "Success";
                StockInwardList.StockInwardListOut = myStockInwardEntity;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockInwardList.StatusCode = -1;
                StockInwardList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockInwardList;
            }

            if (StockInwardData.Count <= 0)
            {
                StockInwardList.StatusCode = 3;
                StockInwardList.StatusMessage = "No Record Found";
            }
            return StockInwardList;
        }


        /// <summary>
        /// Stock inward entry
        /// </summary>
        /// <param name="stockInwardEntity"></param>
        /// <returns></returns>
        public async Task<StockInwardInsertResponse> StockInwardInsert(StockInwardEntity stockInwardEntity)
        {
            // Saves a new inward entry through a stored procedure and turns the procedure's
            // first-row status code into a response. On success StockInwardInserted carries two
            // values joined with "$". On every failure path it is "-1" with StatusCode -1.
            StockInwardInsertResponse StockInwardInsertResponse = new StockInwardInsertResponse();
            List<SqlParameter> parameter;
            try
            {
                parameter = new List<SqlParameter>();
                parameter.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (stockInwardEntity.OrgId).ToString()));
                parameter.Add(clConnObj.GetSqlParam("@rInwardByName", SqlDbType.VarChar, (stockInwardEntity.InwardByName).ToString()));
                parameter.Add(clConnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.Int, (stockInwardEntity.ToStoreLocationId).ToString()));
                parameter.Add(clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, stockInwardEntity.Remark));
                parameter.Add(clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (stockInwardEntity.UserId).ToString()));
                // RecordDetail and the PO and invoice references are converted with ToString, so
                // they must be non-null. A null value throws and is reported as a request failure.
                parameter.Add(clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, stockInwardEntity.RecordDetail.ToString()));
                parameter.Add(clConnObj.GetSqlParam("@rPOReference", SqlDbType.NVarChar, stockInwardEntity.POReference.ToString()));
                parameter.Add(clConnObj.GetSqlParam("@rInvoiceReference", SqlDbType.NVarChar, stockInwardEntity.InvoiceReference.ToString()));

                parameter.Add(clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, (stockInwardEntity.LocationId).ToString()));
                // A missing vendor is sent as 0 rather than left out, so the procedure always
                // receives @rVendorId.
                if (stockInwardEntity.VendorId != null)
                {
                    parameter.Add(clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, (stockInwardEntity.VendorId).ToString()));
                }
                else
                {
                    parameter.Add(clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, 0));
                }

                // When there is no linked request, @rStockInwardRequestId is not sent at all. The
                // procedure then uses its own declared default, if it has one.
                if (stockInwardEntity.StockInwardRequestId != null)
                {
                    parameter.Add(clConnObj.GetSqlParam("@rStockInwardRequestId", SqlDbType.BigInt, (stockInwardEntity.StockInwardRequestId).ToString()));
                }

                parameter.Add(clConnObj.GetSqlParam("@rIsCompleteRequest", SqlDbType.Bit, (stockInwardEntity.IsCompleteRequest).ToString()));

                // Reads the first cell of the first row of the first table as a status code. The
                // branches below check "1", "-300", "-200", "-501" and "-502" in that order, and
                // anything else falls to the generic "Error on Inward". A DataSet with no tables
                // throws at Tables[0] and is reported as a request failure.
                DataSet DTFordnameRes = await clConnObj.getDataSetAsync("[sProcurement].[pStockInwardAdd_New]", CommandType.StoredProcedure, parameter.ToArray());
                if (DTFordnameRes != null
                        && DTFordnameRes.Tables[0].Rows.Count > 0
                        && DTFordnameRes.Tables[0].Rows[0][0].ToString() == "1")
                {
                    // The second and third cells of the result row are joined with "$". Cells "A"
                    // and "B" give "A$B", so callers split on "$" to recover both values.
                    StockInwardInsertResponse.StockInwardInserted = DTFordnameRes.Tables[0].Rows[0][1].ToString() + "$" + DTFordnameRes.Tables[0].Rows[0][2].ToString();
                    StockInwardInsertResponse.StatusCode = 1;
                    StockInwardInsertResponse.StatusMessage = "Saved Successfully";
                }
                else if (DTFordnameRes != null
                    && DTFordnameRes.Tables[0].Rows.Count > 0
                && DTFordnameRes.Tables[0].Rows[0][0].ToString() == "-300")
                {
                    StockInwardInsertResponse.StockInwardInserted = "-1";
                    StockInwardInsertResponse.StatusCode = -1;
                    StockInwardInsertResponse.StatusMessage = "Prefix For Stock Inward  has not been created";

                }
                else if (DTFordnameRes != null
                    && DTFordnameRes.Tables[0].Rows.Count > 0
                && DTFordnameRes.Tables[0].Rows[0][0].ToString() == "-200")
                {
                    StockInwardInsertResponse.StockInwardInserted = "-1";
                    StockInwardInsertResponse.StatusCode = -1;
                    StockInwardInsertResponse.StatusMessage = "please check batch no which is already discarded";

                }
                else if (DTFordnameRes != null
                    && DTFordnameRes.Tables[0].Rows.Count > 0
                && DTFordnameRes.Tables[0].Rows[0][0].ToString() == "-501")
                {
                    StockInwardInsertResponse.StockInwardInserted = "-1";
                    StockInwardInsertResponse.StatusCode = -1;
                    StockInwardInsertResponse.StatusMessage = "Status Quantity not match with Transaction Closing Quantity";


                }
                else if (DTFordnameRes != null
                    && DTFordnameRes.Tables[0].Rows.Count > 0
                && DTFordnameRes.Tables[0].Rows[0][0].ToString() == "-502")
                {
                    StockInwardInsertResponse.StockInwardInserted = "-1";
                    StockInwardInsertResponse.StatusCode = -1;
                    // For code -502 the message shown is the text the procedure put in the second
                    // column, not a fixed string.
                    StockInwardInsertResponse.StatusMessage = DTFordnameRes.Tables[0].Rows[0][1].ToString();

                }
                else
                {
                    StockInwardInsertResponse.StockInwardInserted = "-1";
                    StockInwardInsertResponse.StatusCode = -1;
                    StockInwardInsertResponse.StatusMessage = "Error on Inward";

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockInwardInsertResponse.StockInwardInserted = "-1";
                StockInwardInsertResponse.StatusCode = -1;
                StockInwardInsertResponse.StatusMessage = "Request failure, please contact to system administrator.";

            }
            return StockInwardInsertResponse;

        }

        /// <summary>
        /// Stock Inward Update
        /// </summary>
        /// <param name="stockInwardEntity"></param>
        /// <returns></returns>
        public async Task<StockBatchAddUpdateList> StockInwardUpdate(StockInwardEntity stockInwardEntity)
        {
            // Updates an existing inward entry, identified by number, from the XML in
            // StockBatchDetailXml. StockBatchAddUpdateLogInserted is 1 only when the procedure's
            // first cell is "1", and -1 for any other outcome.
            StockBatchAddUpdateList StockBatchAddUpdateListOut = new StockBatchAddUpdateList();
            try
            {
                DataSet dsGetId = await clConnObj.getDataSetAsync("[sProcurement].[pStockInwardUpdate_New]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardEntity.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, stockInwardEntity.Number.ToString()),
                    clConnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.Int, stockInwardEntity.ToStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, stockInwardEntity.UserId.ToString()),
                    clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, stockInwardEntity.StockBatchDetailXml.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, stockInwardEntity.LocationId.ToString()));

                // A DataSet that has rows but no "1" in the first cell still leaves StatusCode at
                // 1 further down. Callers must read StockBatchAddUpdateLogInserted to learn
                // whether the update was applied.
                if (dsGetId != null
                    && dsGetId.Tables[0].Rows.Count > 0
                && dsGetId.Tables[0].Rows[0][0].ToString() == "1")
                {
                    StockBatchAddUpdateListOut.StockBatchAddUpdateLogInserted = 1;
                }
                else
                {
                    StockBatchAddUpdateListOut.StockBatchAddUpdateLogInserted = -1;
                }

                StockBatchAddUpdateListOut.StatusCode = 1;
                StockBatchAddUpdateListOut.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                // On an exception StockBatchAddUpdateLogInserted is left at its default value, and
                // only StatusCode -1 signals the failure.
                Log.Error(ex, ex.Message);

                StockBatchAddUpdateListOut.StatusCode = -1;
                StockBatchAddUpdateListOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return StockBatchAddUpdateListOut;
        }

        /// <summary>
        /// Looks up the Ids of stock batches by batch number, stock item and store location. The
        /// result rows are mapped into StockInwardRequestDataEntity, of which only Id is filled.
        /// </summary>
        public async Task<StockInwardRequestDataList> GetStockBatchData(StockInwardQueryString stockInwardQueryString)
        {
            StockInwardRequestDataList StockInwardRequestList = new StockInwardRequestDataList();
            List<StockInwardRequestDataEntity> StockInwardData = new List<StockInwardRequestDataEntity>();
            try
            {
                // ISNULL(Number,'') lets an empty batch number match batches whose Number is NULL.
                // For example, Number "" with item 7 at store location 3 finds the batches of item
                // 7 at location 3 that have no number.
                string query = "select Id from sProcurement.tStockBatch where ISNULL(Number,'') = @rNumber AND StockItemId=@rStockItemId AND StoreLocationId=@rStoreLocationId";

                var outs = await clConnObj.ExecuteSQLAsync<StockInwardRequestDataEntity>(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, stockInwardQueryString.Number.ToString()),
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockInwardQueryString.StockItemId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, stockInwardQueryString.StoreLocationId.ToString()));

                StockInwardData = outs.ToList();

                StockInwardRequestList.StatusCode = 1;
                StockInwardRequestList.StatusMessage = "Success";
                StockInwardRequestList.StockInwardRequestEntityOut = StockInwardData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockInwardRequestList.StatusCode = -1;
                StockInwardRequestList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockInwardRequestList;
            }
            if (StockInwardData.Count <= 0)
            {
                StockInwardRequestList.StatusCode = 3;
                StockInwardRequestList.StatusMessage = "No Record Found";
            }
            return StockInwardRequestList;
        }

        /// <summary>
        /// StockBatchAddUpdate for insert new batch number on Save button click
        /// </summary>
        /// <param name="stockBatchEntity"></param>
        /// <returns></returns>
        public async Task<StockBatchAddUpdateList> StockBatchAddUpdate(StockBatchEntity stockBatchEntity)
        {
            // Adds or updates one stock batch through a stored procedure. The count reported by
            // ExecuteDMLSQLAsync is passed through as StockBatchAddUpdateLogInserted. On an
            // exception that field keeps its default and StatusCode is -1.
            StockBatchAddUpdateList StockBatchAddUpdateList = new StockBatchAddUpdateList();
            try
            {
                int BatchNoInsertd = await clConnObj.ExecuteDMLSQLAsync("sProcurement.pStockBatchAddUpdate", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rAvailableQuantity", SqlDbType.Decimal, (stockBatchEntity.AvailableQuantity).ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (stockBatchEntity.OrgId).ToString()),
                    clConnObj.GetSqlParam("@rbatchNo", SqlDbType.Int, (stockBatchEntity.BatchNo).ToString()),
                    clConnObj.GetSqlParam("@rStockInwardDetailId", SqlDbType.Int, (stockBatchEntity.StockInwardDetailId).ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, (stockBatchEntity.StoreLocationId).ToString()));

                StockBatchAddUpdateList.StockBatchAddUpdateLogInserted = BatchNoInsertd;
                StockBatchAddUpdateList.StatusCode = 1;
                StockBatchAddUpdateList.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockBatchAddUpdateList.StatusCode = -1;
                StockBatchAddUpdateList.StatusMessage = "Request failure, please contact to system administrator.";
            }

            return StockBatchAddUpdateList;
        }

        /// <summary>
        /// For edit case on the click of row
        /// </summary>
        /// <param name="stockInwardQueryString"></param>
        /// <returns></returns>
        private async Task<List<StockInwardDetailEntity>> GetStockInwardDetail(StockInwardQueryString stockInwardQueryString)
        {
            // Loads the detail lines of one inward entry for the edit view and is used only by
            // GetStockInwardList. A failure is logged, and the lines mapped before the failure are
            // returned rather than an error.
            StockInwardDetailEntity StockInwardDetailObj = new StockInwardDetailEntity();
            List<StockInwardDetailEntity> StockInwardDetailList = new List<StockInwardDetailEntity>();
            try
            {
                string query1 = "sProcurement.pStockInwardDetailGet";
                var outsDes1 = await clConnObj.ExecuteSQLAsync<StockInwardDetailEntity>(query1, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (stockInwardQueryString.OrgId).ToString()),
                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, (stockInwardQueryString.Id).ToString()),
                                        clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, stockInwardQueryString.Number.ToString()));

                // The mapping runs on the thread pool and is awaited. An exception thrown inside
                // it surfaces at this await and lands in the catch block below.
                await Task.Run(() =>
                {
                    foreach (var item in outsDes1)
                    {
                        StockInwardDetailObj = new StockInwardDetailEntity();
                        StockInwardDetailObj.Id = item.Id;
                        StockInwardDetailObj.StockItemId = item.StockItemId;
                        StockInwardDetailObj.Id = item.Id;
                        StockInwardDetailObj.StockBatchId = item.StockBatchId;
                        StockInwardDetailObj.InwardQuantity = item.InwardQuantity;
                        StockInwardDetailObj.InwardValue = item.InwardValue;
                        StockInwardDetailObj.Remark = item.Remark;
                        StockInwardDetailObj.StockItemCode = item.StockItemCode;
                        StockInwardDetailObj.StockInwardBatchId = item.StockInwardBatchId;
                        StockInwardDetailObj.StockItemName = item.StockItemName;
                        StockInwardDetailObj.RequestedQuantity = item.RequestedQuantity;
                        StockInwardDetailObj.POReference = item.POReference;
                        StockInwardDetailObj.InvoiceReference = item.InvoiceReference;
                        StockInwardDetailObj.BatchNo = item.BatchNo;
                        StockInwardDetailObj.ExpiryDate = item.ExpiryDate;
                        StockInwardDetailObj.ManufacturingDate = item.ManufacturingDate;
                        StockInwardDetailObj.VendorCode = item.VendorCode;
                        StockInwardDetailObj.VendorId = item.VendorId;
                        StockInwardDetailObj.UOM = item.UOM;
                        // IsCSSD is parsed from the text in CanEdit. bool.Parse accepts only
                        // "True" or "False", in any letter case and with surrounding spaces. Any
                        // other text, including null, throws and stops the loop at that row.
                        StockInwardDetailObj.IsCSSD = bool.Parse(item.CanEdit);
                        StockInwardDetailObj.UnitPrice = item.UnitPrice;
                        StockInwardDetailObj.ItemSubGroupName = item.ItemSubGroupName;
                        StockInwardDetailObj.GST = item.GST;

                        StockInwardDetailList.Add(StockInwardDetailObj);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return StockInwardDetailList;
        }

        /// <summary>
        /// Returns the Id and Title of one non-obsolete store location, selected by the OrgId and
        /// Id from the query string, for a dropdown. StatusCode is 3 when no such location exists.
        /// </summary>
        public async Task<ItemMasterList> LoadSubLocationDropdown(StockInwardQueryString stockInwardQueryString)
        {
            List<ItemMaster> ItemMasterList;
            ItemMaster ItemMasterData;

            ItemMasterList = new List<ItemMaster>();
            ItemMasterData = null;

            ItemMasterList ItemMasterManyList = new ItemMasterList();

            try
            {
                // OrgId and Id are written into the SQL text as their string forms, so the query
                // runs with no parameters.
                string query = "select Id,Title from sIp.tStoreLocationMaster where IsObsolete = 0 AND OrgId = " + stockInwardQueryString.OrgId + " AND Id = " + stockInwardQueryString.Id;

                DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text);

                await Task.Run(() =>
                {
                    // Reads Tables[0] of the returned DataSet, and each Id is parsed from its text
                    // as an int.
                    foreach (DataRow itr in ds.Tables[0].Rows)
                    {
                        ItemMasterData = new ItemMaster();
                        ItemMasterData.Id = int.Parse(itr["Id"].ToString());
                        ItemMasterData.Title = itr["Title"].ToString();
                        ItemMasterList.Add(ItemMasterData);
                    }
                });

                ItemMasterManyList.StatusCode = 1;
                ItemMasterManyList.StatusMessage = "Success";
                ItemMasterManyList.ItemMasterListOut = ItemMasterList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                ItemMasterManyList.StatusCode = -1;
                ItemMasterManyList.StatusMessage = "Request failure, please contact to system administrator.";
                return ItemMasterManyList;
            }

            if (ItemMasterList.Count <= 0)
            {
                ItemMasterManyList.StatusCode = 3;
                ItemMasterManyList.StatusMessage = "No Record Found";
            }
            return ItemMasterManyList;
        }

        #region Private Method

        /// <summary>
        /// Builds a brand-new StockInwardEntity from the first request in the list and returns it
        /// through the ref argument. The caller must pass a non-empty list, because an empty one
        /// makes stockInwardRequestData null and the first property read below throws.
        /// </summary>
        private void MapObjects(ref StockInwardEntity StockInwardData, List<StockInwardRequestDataEntity> StockInwardRequestList)
        {

            StockInwardRequestDataEntity stockInwardRequestData = StockInwardRequestList.FirstOrDefault();

            // Assigning to the ref parameter replaces the caller's variable. Whatever the caller
            // passed in, null in GetStockInwardRequest, is discarded.
            StockInwardData = new StockInwardEntity();

            // Null fallbacks keep the entity usable: a missing request Id or creator becomes 0,
            // and a missing creation time becomes DateTime.MinValue.
            StockInwardData.StockInwardRequestId = stockInwardRequestData.Id != null ? stockInwardRequestData.Id : 0;
            StockInwardData.RequestNumber = stockInwardRequestData.Number;
            StockInwardData.UserId = stockInwardRequestData.CreatedUserId != null ? stockInwardRequestData.CreatedUserId : 0;
            // The request's FromStoreLocationId becomes the inward's ToStoreLocationId.
            StockInwardData.ToStoreLocationId = stockInwardRequestData.FromStoreLocationId;
            StockInwardData.RequestedDate = stockInwardRequestData.CreatedDateTime != null ? stockInwardRequestData.CreatedDateTime : DateTime.MinValue;
            StockInwardData.RequestedBy = stockInwardRequestData.RequestedByName;
            StockInwardData.VendorId = stockInwardRequestData.VendorId;
            StockInwardData.VendorCode = stockInwardRequestData.VendorCode;
            StockInwardData.venderName = stockInwardRequestData.VendorTitle;
            StockInwardData.StatusId = stockInwardRequestData.StatusID;
            StockInwardData.StockInwardDetailDataList = new List<StockInwardDetailEntity>();

            StockInwardDetailEntity stockInwardDetailData = null;
            // Without attached request details the entity keeps the empty
            // StockInwardDetailDataList created above rather than a null list.
            if (stockInwardRequestData.StockInwardRequestDetail != null)
            {
                foreach (StockInwardRequestDetailDataEntity iter in stockInwardRequestData.StockInwardRequestDetail)
                {
                    stockInwardDetailData = new StockInwardDetailEntity();
                    // Each request line becomes an inward line that remembers its request detail
                    // Id and carries the requested and already-inwarded quantities. The unit code
                    // is copied into UOM.
                    stockInwardDetailData.StockInwardRequestDetailId = iter.Id;
                    stockInwardDetailData.StockItemCode = iter.ItemCode;
                    stockInwardDetailData.StockItemName = iter.ItemTitle;
                    stockInwardDetailData.ItemSubGroupName = iter.ItemSubGroupName;
                    stockInwardDetailData.TotalInwardQuantity = iter.TotalInwardQuantity;
                    stockInwardDetailData.StockItemId = iter.StockItemId;
                    stockInwardDetailData.Remark = iter.Remark;
                    stockInwardDetailData.RequestedQuantity = iter.RequestedQuantity;
                    stockInwardDetailData.UOM = iter.UomCode;
                    stockInwardDetailData.IsBatchWiseTracking = iter.IsBatchWiseTracking;
                    stockInwardDetailData.IsCSSD = iter.IsCSSD;
                    stockInwardDetailData.IsLinen = iter.IsLinen;

                    StockInwardData.StockInwardDetailDataList.Add(stockInwardDetailData);

                }
            }


        }

        /// <summary>
        /// Serialises the given items' Ids into an XML string, with every item given a Status of
        /// "0". For Ids 5 and 9 the result is &lt;StockItemIds&gt;&lt;StockItemId Id="5" Status="0"
        /// /&gt;&lt;StockItemId Id="9" Status="0" /&gt;&lt;/StockItemIds&gt;.
        /// </summary>
        private string GetXmlForStockItemDetail(List<StockItemFreezeVerificationEntity> stockItemIdDictionary)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.CreateNode(XmlNodeType.Element, "StockItemIds", "");
            XmlNode stockItemNode = null;

            // A null or empty list still produces the root element alone, <StockItemIds />, so the
            // procedure always receives well-formed XML.
            if (stockItemIdDictionary != null)
            {
                foreach (StockItemFreezeVerificationEntity entry in stockItemIdDictionary)
                {
                    stockItemNode = doc.CreateNode(XmlNodeType.Element, "StockItemId", "");

                    stockItemNode.Attributes.Append(doc.CreateAttribute("Id"));
                    stockItemNode.Attributes["Id"].Value = entry.Id.ToString();

                    stockItemNode.Attributes.Append(doc.CreateAttribute("Status"));
                    stockItemNode.Attributes["Status"].Value = "0";


                    root.AppendChild(stockItemNode);
                }
            }
            doc.AppendChild(root);

            return doc.InnerXml;
        }
        #endregion
        /// <summary>
        /// Returns only the Ids of the detail lines that belong to the given request. StatusCode 3
        /// means the request has no detail lines.
        /// </summary>
        public async Task<StockInwardRequestDetailList> GetStockInwardRequestDetailByStockInwardRequestId(StockInwardRequestDetailQueryString stockInwardRequestDetailQueryString)
        {
            StockInwardRequestDetailList StockInwardRequestDetailList = new StockInwardRequestDetailList();
            List<StockInwardEntity> StockInwardData = new List<StockInwardEntity>();
            try
            {

                // RequestNo is matched against StockInwardRequestId, so it must hold the request's
                // numeric Id, not its display number.
                var outuo = await clConnObj.ExecuteSQLAsync<StockInwardRequestDetailEntity>("Select Id from sProcurement.tStockInwardRequestDetail where StockInwardRequestId = @rRequestNo",
                 CommandType.Text, clConnObj.GetSqlParam("@rRequestNo", SqlDbType.BigInt, stockInwardRequestDetailQueryString.RequestNo.ToString()));
                StockInwardRequestDetailList.StatusCode = 1;
                StockInwardRequestDetailList.StatusMessage = "Success";
                StockInwardRequestDetailList.StockInwardRequestDetailEntityOut = outuo.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockInwardRequestDetailList.StatusCode = -1;
                StockInwardRequestDetailList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockInwardRequestDetailList;
            }
            if (StockInwardRequestDetailList.StockInwardRequestDetailEntityOut.Count() <= 0)
            {
                StockInwardRequestDetailList.StatusCode = 3;
                StockInwardRequestDetailList.StatusMessage = "No Record Found";
            }
            return StockInwardRequestDetailList;
        }

        //Action Method For Verify Freeze
        public async Task<StockItemFreezeRes> GetLocationFreezeVerification(StockInwardQueryString stockInwardQueryString)
        {
            // Runs the store-location freeze check and returns the first integer the procedure
            // produces as IsStockItemFreezed. When the procedure returns no row, that value is 0.
            // A failure leaves IsStockItemFreezed at its default and sets StatusCode -1.
            StockItemFreezeRes StockItemFreezeRes = new StockItemFreezeRes();
            try
            {

                var outsDes = await clConnObj.ExecuteSQLAsync<int>("[sProcurement].[pStockLocationFreeze]", CommandType.StoredProcedure,
                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockInwardQueryString.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, stockInwardQueryString.StoreLocationId.ToString()),
                                                            clConnObj.GetSqlParam("@rstatus", SqlDbType.Int, 50));

                int Result = outsDes.FirstOrDefault();
                StockItemFreezeRes.StatusCode = 1;
                StockItemFreezeRes.StatusMessage = "Success";
                StockItemFreezeRes.IsStockItemFreezed = Result;

            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockItemFreezeRes.StatusCode = -1;
                StockItemFreezeRes.StatusMessage = "Request failure, please contact to system administrator.";

            }
            return StockItemFreezeRes;

        }

        /// <summary>
        /// Checks a set of stock items for freezing at one store location by sending their Ids as
        /// XML. Unlike the search methods, it reports StatusCode 1 even when the result list is
        /// empty.
        /// </summary>
        public async Task<StockItemFreezeVerificationList> GetStockItemFreezeVerification(StockItemFreezeVerificationQueryString stockItemFreezeVerificationQueryString)
        {
            StockItemFreezeVerificationList StockItemFreezeVerificationListObj = new StockItemFreezeVerificationList();
            try
            {
                // GetXmlForStockItemDetail runs while the argument list is being built. It accepts
                // a null ItemIdDictionary and then sends just the empty root element.
                var outs = await clConnObj.ExecuteSQLAsync<StockItemFreezeVerificationEntity>
                                       ("[sProcurement].[pStockItemFreezeVerification]", CommandType.StoredProcedure,
                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, stockItemFreezeVerificationQueryString.OrgId.ToString()),
                                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, stockItemFreezeVerificationQueryString.StoreLocationId.ToString()),
                                             clConnObj.GetSqlParam("@rStockVerificationDataXML", SqlDbType.NVarChar, GetXmlForStockItemDetail(stockItemFreezeVerificationQueryString.ItemIdDictionary))
                                             );

                StockItemFreezeVerificationListObj.StatusCode = 1;
                StockItemFreezeVerificationListObj.StatusMessage = "Success";
                StockItemFreezeVerificationListObj.StockItemFreezeVerificationListOut = outs.ToList();
                return StockItemFreezeVerificationListObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StockItemFreezeVerificationListObj.StatusCode = -1;
                StockItemFreezeVerificationListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return StockItemFreezeVerificationListObj;
            }


        }
        //Method for add Action in freezing
        public async Task<List<StockItemDetails>> GetStockItemDetailGet
            (StockItemDetailGetQuerystring stockItemDetailGetQuerystring)
        {
            // Returns the stock item detail rows for a store location, filtered by item Id, code
            // and title, as a plain list. The organisation and location come from SecuritySession,
            // and @rId is always sent as 0.
            var responsedata = new StockItemFreezeVerificationList();
            List<StockItemDetails> StockInwardSearchList = new List<StockItemDetails>();

            try
            {
                // Renames the result columns Code and Title to ItemCode and ItemTitle, the names
                // used by StockItemDetails.
                var mapping = new Dictionary<string, string>() { { "Code", "ItemCode" }, { "Title", "ItemTitle" } };
                clConnObj.customMapper<StockItemDetails>(mapping);
                var outs = await clConnObj.ExecuteSQLAsync<StockItemDetails>("sProcurement.pStockItemDetailGet",
                 CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId),
                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 0),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, stockItemDetailGetQuerystring.StoreLocationId),
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockItemDetailGetQuerystring.StockItemId),
                     clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.VarChar, stockItemDetailGetQuerystring.ItemCode),
                     clConnObj.GetSqlParam("@rStockItemTitle", SqlDbType.VarChar, stockItemDetailGetQuerystring.ItemTitle),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId)
                     );
                StockInwardSearchList = outs.ToList();
                return StockInwardSearchList;

            }
            catch (Exception ex)
            {
                // On failure the caller receives only the empty list. The status fields set on
                // responsedata are not part of the return value.
                Log.Error(ex, ex.Message);
                responsedata.StatusCode = -1;
                responsedata.StatusMessage = "Request failure, please contact to system administrator.";
                return StockInwardSearchList;
            }

        }


    }
}
