/*
 * Reads and writes stock issue return records through stored procedures and inline SQL, using
 * clConn instances built from the injected connection-string options. CreateStockIssue inserts a
 * return header, copies the returned Id and document number onto the caller's object, then adds
 * each batch line and reloads the header by that number. StockIssueReturnAdd is a second save
 * path: it runs ValidateForSave, which checks quantities per batch through
 * StockBatchQuantityCheck, then refuses lines already used by an Other Stock Issue, packs the
 * remaining lines into an XML detail string and sends it in one procedure call. Several methods
 * take the organisation, user and store location from SecuritySession.UserProfile rather than from
 * their arguments. Most methods log failures with Serilog and return null, while
 * SaveIssueReturnNew and Search_Button return an empty DataSet.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
using DDlRoundDropDownList = LordeFen.Core.Business.ClinicalInformationBE.DDlRoundDropDownList;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Data access for stock issue returns; it keeps no per-call state beyond the injected
    /// connection options, so one instance can serve many requests.
    /// </summary>
    public class StockIssueReturnDB
    {
        /// <summary>
        /// Injected connection-string options; every clConn this class creates is built from them.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Procedure names shared by the header insert, the batch-line insert and the two header
        /// reads.
        /// </summary>
        private const string _StockIssueReturnAdd = "sProcurement.pStockIssueReturnAdd";
        private const string _StockIssueReturnBatchAdd = "sProcurement.pStockIssueReturnBatchAdd";
        private const string _StockIssueReturnGet = "sProcurement.pStockIssueReturnDataGet";
        public StockIssueReturnDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a new clConn from the stored options, so separate
        /// uses within one method talk to separate instances.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Inserts a return header and, only when the procedure reports a positive Code, writes its
        /// batch lines and reloads it. Returns the header Result, or null if anything throws.
        /// </summary>
        public async Task<Result> CreateStockIssue(StockIssueReturn StockIssueReturnData)
        {
            Result ResultData = new Result();
            Result StockIssueReturnBatchStatusCode = new Result();
            try
            {
                // Renames the procedure's Result and Number columns so they land in Result.Code
                // and Result.DocumentNumber.
                Dictionary<string, string> _resultMapper = new Dictionary<string, string>(){
                    { "Result", "Code" },
                    { "Number", "DocumentNumber"}
                };
                clOnnObj.customMapper<Result>(_resultMapper);
                // The object's FromStoreLocationId is sent as @rToStoreLocationId;
                // GetStockIssueReturn maps the ToStoreLocationId column back onto
                // FromStoreLocationId the same way.
                var lstResult = await clOnnObj.ExecuteSQLAsync<Result>(_StockIssueReturnAdd, CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueReturnData.OrgId.ToString()),
                                                                                                          clOnnObj.GetSqlParam("@rReturnByName", SqlDbType.NVarChar, StockIssueReturnData.ReturnByName),
                                                                                                          clOnnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.Int, StockIssueReturnData.FromStoreLocationId.ToString()),
                                                                                                          clOnnObj.GetSqlParam("@rStockIssueId", SqlDbType.BigInt, StockIssueReturnData.StockIssueId.ToString()),
                                                                                                          clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, StockIssueReturnData.Remark),
                                                                                                          clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, StockIssueReturnData.CreatedUserId.ToString()));
                // An empty result set leaves ResultData null, so the Code check below throws, the
                // catch logs it and the method returns null.
                ResultData = lstResult.FirstOrDefault();
                if (ResultData.Code > 0)
                {
                    // Id and Number must be set before the next two calls: the batch insert sends
                    // Id as @rStockIssueReturnId and the reload looks the header up by Number.
                    StockIssueReturnData.Id = ResultData.Id;
                    StockIssueReturnData.Number = ResultData.DocumentNumber;
                    StockIssueReturnBatchStatusCode = await CreateStockIssueReturnBatch(StockIssueReturnData);
                    // The reloaded header is not assigned anywhere, so the caller still receives
                    // the insert's Result.
                    await GetStockIssueReturn(StockIssueReturnData);
                }
                else
                {
                    StockIssueReturnBatchStatusCode.Code = -1;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return ResultData;
        }
        /// <summary>
        /// Sends one batch-add procedure call per entry in StockIssueReturnBatchDataList, using the
        /// header Id already stored on the object. It returns an empty Result on success and null
        /// on any exception.
        /// </summary>
        public async Task<Result> CreateStockIssueReturnBatch(StockIssueReturn StockIssueReturnData)
        {
            Result ResultData = new Result();
            try
            {
                // An empty list makes no database calls and still returns the empty Result. An
                // exception part-way stops the loop, and the lines already sent are not undone
                // here.
                foreach (StockIssueReturnBatch StockItemDetail in StockIssueReturnData.StockIssueReturnBatchDataList)
                {
                    Dictionary<string, string> _resultMapper = new Dictionary<string, string>(){
                        { "Result", "Code" },
                        { "Number", "DocumentNumber"}
                    };
                    clOnnObj.customMapper<Result>(_resultMapper);
                    // The procedure's output is discarded; StockIssueBatchId is sent as NVarChar
                    // while the other ids are Int.
                    await clOnnObj.ExecuteSQLAsync<Result>(_StockIssueReturnBatchAdd, CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rStockIssueReturnId", SqlDbType.Int, StockIssueReturnData.Id.ToString()),
                                                                                                                                   clOnnObj.GetSqlParam("@rStockIssueBatchId", SqlDbType.NVarChar, StockItemDetail.StockIssueBatchId.ToString()),
                                                                                                                                   clOnnObj.GetSqlParam("@rQuantity", SqlDbType.Int, StockItemDetail.Quantity.ToString()),
                                                                                                                                   clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockItemDetail.OrgId.ToString()),
                                                                                                                                   clOnnObj.GetSqlParam("@rReasonId", SqlDbType.Int, StockItemDetail.ReasonId.ToString()));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return ResultData;
        }
        /// <summary>
        /// Looks a return header up by document number and store location and returns its first
        /// row. That is null when nothing matches, and also null after an exception.
        /// </summary>
        public async Task<StockIssueReturn> GetStockIssueReturn(StockIssueReturn StockIssueReturnData)
        {
            StockIssueReturn StockIssueReturn = new StockIssueReturn();
            try
            {
                // ADD THIS CUSTOMMAPPER (INSTEAD OF CUSTOMMAPPING IN EACH API).               
                Dictionary<string, string> _resultMapper = new Dictionary<string, string>(){
                    { "ToStoreLocationId", "FromStoreLocationId" },
                    { "Number", "DocumentNumber"}
                };
                clOnnObj.customMapper<StockIssueReturn>(_resultMapper);
                // Number comes from the object; CreateStockIssue fills it from the insert's
                // DocumentNumber before calling here.
                var lstResult = await clOnnObj.ExecuteSQLAsync<StockIssueReturn>(_StockIssueReturnGet, CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockIssueReturnData.Number),
                                                                                                                                      clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockIssueReturnData.FromStoreLocationId.ToString()));
                StockIssueReturn = lstResult.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return StockIssueReturn;
        }
        /// <summary>
        /// Runs the same header procedure as GetStockIssueReturn but hands back the raw DataSet
        /// with every result table. It returns null on exception.
        /// </summary>
        public async Task<DataSet> GetStockIssueReturns(StockIssueReturn StockIssueReturnData)
        {
            DataSet StockIssueReturn = new DataSet();
            try
            {
                // ADD THIS CUSTOMMAPPER (INSTEAD OF CUSTOMMAPPING IN EACH API).               
                Dictionary<string, string> _resultMapper = new Dictionary<string, string>(){
                    { "ToStoreLocationId", "FromStoreLocationId" },
                    { "Number", "DocumentNumber"}
                };
                clOnnObj.customMapper<StockIssueReturn>(_resultMapper);
                // getDataSetAsync fills a DataSet, so the column mapping registered above does not
                // shape what the caller receives here.
                StockIssueReturn = await clOnnObj.getDataSetAsync(_StockIssueReturnGet, CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockIssueReturnData.Number),
                                                                                                                     clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockIssueReturnData.FromStoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return StockIssueReturn;
        }
        /// <summary>
        /// Fetches stock issue rows by Id, store location and number, mapping the
        /// StockIssueDetailId column onto Id. Both an exception and an empty result return null, so
        /// callers cannot tell the two apart.
        /// </summary>
        public async Task<List<StockIssueReturn>> GetStockIssueDataByNumber(StockIssueReturn StockIssueReturnData)
        {
            List<StockIssueReturn> LstStockData = new List<StockIssueReturn>();
            string StrSQL = "[sProcurement].[pStockIssueNumberGet]";
            try
            {
                // ADD THIS CUSTOMMAPPER (INSTEAD OF CUSTOMMAPPING IN EACH API).               
                Dictionary<string, string> _resultMapper = new Dictionary<string, string>(){
                    { "StockIssueDetailId", "Id" },
                    { "Number", "DocumentNumber"}
                };
                clOnnObj.customMapper<StockIssueReturn>(_resultMapper);
                // @rStoreLocationId is sent as BigInt here, while the other methods send store
                // locations as Int.
                LstStockData = (await clOnnObj.ExecuteSQLAsync<StockIssueReturn>(StrSQL, CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, StockIssueReturnData.Id.ToString()),
                                                                                                                     clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StockIssueReturnData.FromStoreLocationId.ToString()),
                                                                                                                     clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockIssueReturnData.Number))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            // An empty list is turned into null, so callers only ever see a non-empty list or
            // null.
            if (LstStockData.Count <= 0)
            { return null; }
            else
            { return LstStockData; }
        }
        /// <summary>
        /// Lists Id and Title of non-obsolete reasons in category 4 for the session's organisation,
        /// in whatever order the database returns them. It returns null on exception.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> GetReasonDropDownList()
        {
            try
            {
                // Parameters carry the obsolete flag and OrgId; the category 4 filter is fixed in
                // the SQL text.
                string StrSQL = "select Id,Title from sCommon.tReasonMaster where IsObsolete = @rIsObsolete AND ReasonCategoryId = 4 AND OrgId = @rOrgId";
                return (await clOnnObj.ExecuteSQLAsync<DDlRoundDropDownList>(StrSQL, CommandType.Text,
                                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Same reason query as GetReasonDropDownList, but sorted by Title ascending.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> GetReasonsDropDownList()
        {
            try
            {
                string StrSQL = "select Id,Title from sCommon.tReasonMaster where IsObsolete = @rIsObsolete AND ReasonCategoryId = 4 and OrgId = @rOrgId Order by Title asc";
                return (await clOnnObj.ExecuteSQLAsync<DDlRoundDropDownList>(StrSQL, CommandType.Text,
                                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Saves an issue return through pIssueReturnAdd_NEW, taking organisation, user, store
        /// location and location from the session and the line detail from StringDepartmentXml. An
        /// exception is logged and the still-empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> SaveIssueReturnNew(stockissuereturn stockissuereturn)
        {
            DataSet ds = new DataSet();
            try
            {
                // The participant source type is picked in order: Relation "Other" wins, otherwise
                // a positive Dependent gives Dependent, otherwise Employee. For example, Relation
                // "Self" with Dependent 3 sends the Dependent enum value, and Relation "Other"
                // with Dependent 3 still sends Other.
                ds = await clOnnObj.getDataSetAsync("[sOrderEntry].[pIssueReturnAdd_NEW]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rReturnedByName", SqlDbType.NVarChar, stockissuereturn.ReturnedByName),
                    clOnnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, stockissuereturn.EmployeeId.ToString()),
                    stockissuereturn.Relation == "Other" ? clOnnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, (int)Enum.Parse(typeof(LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum), "Other")) :
                           stockissuereturn.Dependent > 0 ? clOnnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, (int)Enum.Parse(typeof(LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum), "Dependent")) :
                                           clOnnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, (int)Enum.Parse(typeof(LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum), "Employee")),
                    clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockissuereturn.Remark),
                    clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clOnnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, stockissuereturn.StringDepartmentXml),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
            }
            catch (Exception ex)
            {
                // No rethrow and no null: callers get the empty DataSet created above.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Searches saved returns for the session's organisation and store location, filtered by
        /// number and date range. Errors yield an empty DataSet.
        /// </summary>
        public async Task<DataSet> Search_Button(stockissuereturn stockissuereturn)
        {
            DataSet ds = new DataSet();
            try
            {
                // A null Number is sent as an empty string, and the dates go through
                // ConvertDateToString before being bound as DateTime.
                ds = await clOnnObj.getDataSetAsync("[sProcurement].[pStockIssueReturnGet]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, (stockissuereturn.Number == null ? "" : stockissuereturn.Number)),
                    clOnnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ConvertDateToString(stockissuereturn.FromDate)),
                    clOnnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ConvertDateToString(stockissuereturn.ToDate)),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Validates, builds an XML line list from rows with a positive quantity, and saves them in
        /// one pStockIssueReturnAdd_New call. It returns a code (1 success, 0 failure), a message,
        /// and either the result DataSet or false.
        /// </summary>
        public async Task<Tuple<int, string, object>> StockIssueReturnAdd(LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn stockissueretur)
        {
            // Validation runs first; any failure is passed straight back, with its bool boxed as
            // the object item.
            Tuple<int, string, bool> validation = await ValidateForSave(stockissueretur);
            if (validation.Item3)
            {
                LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut commonDataOut = new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut();
                string StrXmlDetail = string.Empty;
                StringBuilder StrXmlDoc = new StringBuilder();
                // The detail XML is a Table root holding one StockIssueReturnDetail element per
                // accepted row, each separated by CRLF.
                StrXmlDoc.Append("<Table>" +
                 "\r\n");
                clConn objC = new clConn(strConnectionString);
                // An empty row list skips everything and falls through to the "Please try again"
                // reply.
                if (stockissueretur.stockissuereturnlist.Count > 0)
                {
                    int totalcount = 0;
                    int nullcount = 0;
                    foreach (stockissuereturn stockissueretu in stockissueretur.stockissuereturnlist)
                    {
                        totalcount++;
                        // Quantity is a string; Convert.ToDecimal turns a null string into 0, so
                        // such a row counts as zero below.
                        decimal ind = Convert.ToDecimal(stockissueretu.Quantity);
                        decimal reason = Convert.ToDecimal(stockissueretu.Reason);
                        // Rows with zero or negative quantity are counted and left out of the XML
                        // rather than rejected.
                        if (ind.ToString() == "" || ind <= 0)
                        {
                            nullcount++;
                        }

                        else
                        {
                            // Sums the quantity already issued through Other Stock Issue for this
                            // stock batch and stock issue detail, matching the issue's
                            // other-location source type and id.
                            var sqlstockqty = "select ISNULL(SUM(OSIB.Quantity),0)   From sProcurement.tOtherStockIssue OSI   INNER JOIN sProcurement.tOtherStockIssueBatch OSIB ON OSIB.OtherStockIssueId = OSI.Id   INNER JOIN sProcurement.tOtherStockBatch OSB ON OSB.Id= OSIB.OtherStockBatchID   Inner join sProcurement.tStockIssue SI on OSI.FromOtherLocationSourceTypeId=SI.OtherLocationSourceTypeId and OSI.FromOtherLocationSourceId=SI.OtherLocationSourceId   INNER JOIN sProcurement.tStockIssueDetail SIND ON SIND.StockIssueId=SI.Id   INNER JOIN sProcurement.tStockIssueBatch SIB ON SIB.StockIssueDetailId=SIND.Id and OSB.StockBatchId=SIB.StockBatchId   where OSB.StockBatchId=@rStockBatchId and SIND.Id=@rId ";
                            DataSet stockcount = await objC.getDataSetAsync(sqlstockqty, CommandType.Text, objC.GetSqlParam("@rStockBatchId", SqlDbType.BigInt, stockissueretu.StockBatchId.ToString()), objC.GetSqlParam("@rId", SqlDbType.BigInt, stockissueretu.Id.ToString()));
                            // Any positive sum rejects the whole save and names the item, before
                            // the procedure is called.
                            if (CheckDsIsNull(stockcount) && Convert.ToDouble(stockcount.Tables[0].Rows[0][0].ToString()) > 0)
                            {
                                string stockitemname = stockissueretu.StockItemName;
                                return new Tuple<int, string, object>(0, " Item: " + stockitemname + " can not be Returned beacuse it is already issued in Other Stock Issue.", false);
                            }
                            // Each attribute value is wrapped in single quotes; only StockItemName
                            // goes through SecurityElement.Escape, the rest are numeric ToString
                            // output or the raw Quantity text.
                            string StockIssueReturnDetail = "StockIssueReturnDetail";
                            StrXmlDoc.Append("<" + StockIssueReturnDetail + " ");
                            StrXmlDoc.Append("StockIssueBatchId='" + stockissueretu.StockIssueBatchId.ToString() + "' ");
                            StrXmlDoc.Append("Quantity='" + stockissueretu.Quantity + "' ");
                            StrXmlDoc.Append("ReasonId='" + stockissueretu.ReasonId.ToString() + "' ");
                            StrXmlDoc.Append("StockItemId='" + stockissueretu.StockItemId.ToString() + "' ");
                            StrXmlDoc.Append("StockItemName='" + System.Security.SecurityElement.Escape(stockissueretu.StockItemName) + "' ");
                            StrXmlDoc.Append("StockBatchId='" + stockissueretu.StockBatchId.ToString() + "' ");
                            StrXmlDoc.Append("/>" +
                 "\r\n");
                        }
                    }
                    // Total equals skipped only when every row had zero or negative quantity, e.g.
                    // 3 rows all 0 gives 3 == 3 and the save is refused.
                    StrXmlDoc.Append("</Table>");
                    if (totalcount == nullcount)
                    {
                        return new Tuple<int, string, object>(0, "Please Enter More then zero Return Quantity", false);
                    }
                    StrXmlDetail = StrXmlDoc.ToString();
                    // Header values come from the first row's Id, the request's name and remark,
                    // and the session, while the line detail comes from the XML.
                    DataSet ds = await objC.getDataSetAsync("sProcurement.pStockIssueReturnAdd_New", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rStockIssueId", SqlDbType.BigInt, stockissueretur.stockissuereturnlist[0].Id.ToString()),
                    clOnnObj.GetSqlParam("@rReturnByName", SqlDbType.NVarChar, stockissueretur.ReturnedByName),
                    clOnnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockissueretur.Remark),
                    clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clOnnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, StrXmlDetail),
                    clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
                    // The first cell of the first table holds the procedure's status: "1" returns
                    // the whole DataSet to the caller, "-300" and "-501" map to specific messages,
                    // anything else to a generic error.
                    if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "1")
                    {
                        return new Tuple<int, string, object>(1, "Saved Successfully", ds);
                    }
                    else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-300")
                    {
                        return new Tuple<int, string, object>(0, "Prefix for stock Issue return has not been created", false);
                    }
                    else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-501")
                    {
                        return new Tuple<int, string, object>(0, "Status Quantity not match with Transaction Closing Quantity", false);
                    }
                    else
                    {
                        return new Tuple<int, string, object>(0, "Error on loading data", false);
                    }
                }
                else
                {
                    // Reached only when the row list is empty.
                    return new Tuple<int, string, object>(0, "Please try again", false);
                }
            }
            else
            {
                return new Tuple<int, string, object>(validation.Item1, validation.Item2, validation.Item3);
            }
        }

        /// <summary>
        /// Checks that an issue number is chosen and that, for each row with a quantity entered,
        /// the new quantity plus what was already returned does not exceed the issued quantity. It
        /// returns (1, "Success", true) when all pass.
        /// </summary>
        public async Task<Tuple<int, string, bool>> ValidateForSave(stockissuereturn StockInwardReturnData)
        {
            try
            {
                // Checked before any row, so a missing IssueNo stops validation without querying
                // batches.
                if (string.IsNullOrEmpty(StockInwardReturnData.IssueNo))
                {
                    return new Tuple<int, string, bool>(0, "Select Issue No", false);
                }
                foreach (var item in StockInwardReturnData.stockissuereturnlist)
                {
                    // Rows left blank are skipped here; zero and negative values still pass and
                    // are filtered later by StockIssueReturnAdd.
                    if (string.IsNullOrEmpty(item.Quantity))
                    {
                        continue;
                    }
                    //To get StockIssueBatch Id
                    long StockIssueBatchId = item.StockIssueBatchId;
                    // The batch check uses the session's store location, not a value from the
                    // request.
                    StockInwardReturn StockInwardReturnBatchData = await StockBatchQuantityCheck(StockIssueBatchId, (int)SecuritySession.UserProfile.StoreLocationId);
                    // Null here means the check procedure returned no row; an exception inside
                    // StockBatchQuantityCheck gives an empty object instead.
                    if (StockInwardReturnBatchData == null)
                    {
                        return new Tuple<int, string, bool>(0, "Please try again", false);
                    }
                    // Example: issued 10, already returned 6, entering 5 gives 11 and is refused;
                    // entering 4 gives 10 and passes. A Quantity that is not numeric makes
                    // decimal.Parse throw, which ends in "Please try again".
                    if (item.IssueQuantity < decimal.Parse(item.Quantity) + decimal.Parse(StockInwardReturnBatchData.ReturnedQuantity.ToString()))
                    {
                        return new Tuple<int, string, bool>(0, "Return Quantity Can not be Greater than Issue Quantity Of the Item " + (StockInwardReturnBatchData.StockItemName), false);
                    }
                    // Compares the entered quantity alone against the issued quantity.
                    if (item.IssueQuantity < decimal.Parse(item.Quantity))
                    {
                        return new Tuple<int, string, bool>(0, "This Sublocation have not available Quantity of the Item  : " + StockInwardReturnBatchData.StockItemName, false);

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new Tuple<int, string, bool>(0, "Please try again", false);
            }
            return new Tuple<int, string, bool>(1, "Success", true);
        }
        /// <summary>
        /// Returns the first row of pStockBatchQuantityIssueCheck for one stock issue batch and
        /// store location, carrying at least ReturnedQuantity and StockItemName. An empty result
        /// gives null, and an exception leaves the default-constructed object.
        /// </summary>
        private async Task<StockInwardReturn> StockBatchQuantityCheck(long StockIssueBatchId, int storeLocationId)
        {
            StockInwardReturn StockInwardReturnData = new StockInwardReturn();
            try
            {
                StockInwardReturnData = (await clOnnObj.ExecuteSQLAsync<StockInwardReturn>("[sProcurement].[pStockBatchQuantityIssueCheck]", CommandType.StoredProcedure,
                                    clOnnObj.GetSqlParam("@rStockIssueBatchId", SqlDbType.BigInt, StockIssueBatchId.ToString()),
                                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On exception this is still the new StockInwardReturn created above, so the caller's
            // null check does not catch that case.
            return StockInwardReturnData;
        }
    }
}
