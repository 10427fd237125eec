/*
 * Loads the lists for a bulk stock-issue screen, then checks and saves one issue of the selected
 * stock items to one or more destinations. A FirstAidId of 1, 2 or 3 picks first-aid points,
 * ambulances or other stock locations, and is turned into source type 120, 121 or 122. The
 * destination dropdown and the item list both use that source type. Item binding fills each row's
 * batch flag and batch list through two per-item queries. The save re-checks every selected row
 * against the database, builds an XML detail document and passes it to a stored procedure, whose
 * status code becomes a message. Every query is scoped by the current session's OrgId, LocationId,
 * StoreLocationId or UserId, and failures are logged through Serilog and turned into null, empty
 * or default results.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockIssueBulkAddDB
    {
        /// <summary>
        /// Connection options injected once; every database call in this class builds its clConn
        /// from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockIssueBulkAddDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on every read, so each use of clConnObj in a method, even for
        /// GetSqlParam, gets its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Lists the Id and Title of non-obsolete issue types for the session's OrgId; on any
        /// exception it logs and returns null, so callers must handle null as well as an empty
        /// list.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> LoadIssueTypeDropDown()
        {
            try
            {
                string strSQL = @"select Id,Title from sProcurement.tSstockIssueTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSQL, CommandType.Text,
                new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return null;
            }
        }
        /// <summary>
        /// FirstAidId picks the source table: 1 gives first-aid masters, 2 gives ambulances with
        /// AmbulanceCode shown as Title, and 3 gives other stock locations. Each is joined to
        /// tUserAccess with SourceTypeId 120, 121 or 122, so only entries the session user may
        /// access in their store location appear. Any other value returns the empty list, and an
        /// exception returns null.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> FirstAid_DropDownList_SelectedIndexChanged(LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn stockissuereturns)
        {
            List<DDlRoundDropDownList> ddlFADroplist = new List<DDlRoundDropDownList>();
            try
            {
                if (stockissuereturns.FirstAidId == 1)
                {
                    string strSQL = @"SELECT FA.Id,FA.Title FROM sCommon.tFirstAidMaster FA INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = FA.Id   WHERE IsObsolete = @rIsObsolete AND StoreLocationId = @rStoreLocationId   AND UA.SourceTypeId=120 AND UA.UserId=@rUserId";
                    ddlFADroplist = (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSQL, CommandType.Text,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        })).ToList();
                }
                else if (stockissuereturns.FirstAidId == 2)
                {
                    string strSQL = @"SELECT AM.Id,AM.AmbulanceCode as Title FROM sSupport.tAmbulanceMaster  AM INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = AM.Id WHERE IsObsolete = @rIsObsolete AND  StoreLocationId = @rStoreLocationId AND   UA.SourceTypeId=121 AND UA.UserId=@rUserId";

                    ddlFADroplist = (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSQL, CommandType.Text,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),

                        })).ToList();
                }
                else if (stockissuereturns.FirstAidId == 3)
                {

                    string strSQL = @"SELECT  OL.Id, OL.Title FROM sProcurement.tOtherStockLocationMaster OL INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=OL.Id  WHERE IsObsolete = @rIsObsolete AND StoreLocationId = @rStoreLocationId   AND UA.UserId=@rUserId AND Sourcetypeid=122";
                    ddlFADroplist = (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSQL, CommandType.Text,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        })).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return null;
            }
            return ddlFADroplist;
        }
        public async Task<List<stockissuereturn>> OnClickCheckBox_BindList(stockissuereturn stockissuereturns)
        {
            List<LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn> stockissuereturn = new List<LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn>();
            try
            {
                // Comma-joins the chosen destination ids, e.g. ids 4, 7 and 9 become "4,7,9"; an
                // empty selection gives an empty string.
                var concatenatedList = string.Join(",", stockissuereturns.FirstAidDetailDropDownList.Select(e => e.Id));
                // Maps the destination kind to the same source type codes used in the dropdown
                // joins (1→120, 2→121, 3→122); any other value stays 0.
                int firstAid = 0;
                if (stockissuereturns.FirstAidId == 1)
                {
                    firstAid = 120;
                }
                else if (stockissuereturns.FirstAidId == 2)
                {
                    firstAid = 121;
                }
                else if (stockissuereturns.FirstAidId == 3)
                {
                    firstAid = 122;
                }

                // The procedure gets the source type, the id list and its count, plus the
                // session's location and store location, and returns the item rows to bind.
                List<LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn> list = (await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn>("sProcurement.pStockIssueBulkGet", CommandType.StoredProcedure,
                    new SqlParameter[]
                    {                           
                        clConnObj.GetSqlParam("@rFirstAid", SqlDbType.Int, firstAid.ToString()),
                       concatenatedList != null? clConnObj.GetSqlParam("@rFirstAidDetail", SqlDbType.NVarChar,concatenatedList.ToString()):clConnObj.GetSqlParam("@rFirstAidDetail",SqlDbType.Int,0),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rcnt", SqlDbType.Int, stockissuereturns.FirstAidDetailDropDownList.Count),
                    })).ToList<LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn>();

                // Runs two more queries per returned row, one after another, so N rows cost 2N
                // extra round trips.
                foreach (LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn item in list)
                {
                    LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn stockissuereturn1 = item;
                    // IsEnableBatch tells the screen whether the item is batch-tracked; a failed
                    // lookup gives false.
                    bool flag = await LoadStockBatchDropDown(item);
                    stockissuereturn1.IsEnableBatch = flag;
                    LordeFen.Core.Business.Hrm.EmployeeBE.stockissuereturn stockissuereturn2 = item;
                    // BatchList becomes null if the batch query throws.
                    List<DDlRoundDropDownList> ddlroundbatch = await LoadStockBatch(item);
                    stockissuereturn2.BatchList = ddlroundbatch;

                    stockissuereturn.Add(item);

                }
            }
            catch (Exception ex)
            {
                // On failure, the rows added so far are returned, which may be an empty list but
                // never null.
                Log.Error(ex, ex.Message);
            }
            return stockissuereturn;
        }
        /// <summary>
        /// Returns true only when a non-obsolete item with this id exists in the session's location
        /// and its IsBatchWiseTracking flag is set; no row or an exception gives false.
        /// </summary>
        public async Task<bool> LoadStockBatchDropDown(stockissuereturn stockissuereturns)
        {
            try
            {
                string str = "SELECT IsBatchWiseTracking FROM sIp.tStockItemMaster WHERE   LocationId = @rLocationId AND IsObsolete=@rIsObsolete AND   Id=@rId";
                DataSet dataSet = await clConnObj.getDataSetAsync(str, CommandType.Text, new SqlParameter[3]
                {
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, stockissuereturns.StockItemId.ToString())
                });
                // The row-count check comes first, so an unknown item returns false instead of
                // indexing an empty table.
                return dataSet.Tables[0].Rows.Count > 0 && Convert.ToBoolean(dataSet.Tables[0].Rows[0][0]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Lists batches of the item in the session's store location that have a batch number and
        /// stock left, with a NULL AvailableQuantity counted as 0. The batch number is shown as
        /// Title, and the result is null on error.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> LoadStockBatch(stockissuereturn stockissuereturns)
        {
            try
            {
                string str = "Select Id,Number as Title From sProcurement.tStockBatch Where   StockItemId=@rId  AND StoreLocationId=@rStoreLocationId And isnull(AvailableQuantity,0) > 0 And Number is not null";
               List<DDlRoundDropDownList> list1 = ((IEnumerable<DDlRoundDropDownList>)await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(str, CommandType.Text, 
                            new SqlParameter[3]
                            {
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, stockissuereturns.StockItemId.ToString())
                            })).ToList<DDlRoundDropDownList>();
                return list1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return (List<DDlRoundDropDownList>)null;
            }
        }
        /// <summary>
        /// Validates and saves a bulk issue, returning (status, message, payload). Any failed check
        /// on a selected row returns status 0 with a message before anything is written. After the
        /// procedure runs, its first result cell is mapped to a message and the DataSet is passed
        /// back as the payload.
        /// </summary>
        public async Task<Tuple<int, string, object>> Issue_New(stockissuereturn stockissueretur)
        {
            DataSet dataSet = new DataSet();
            try
            {
                CommonDataOut commonDataOut = new CommonDataOut();
                string strXmlDoc = string.Empty;
                StringBuilder StrXmlDoc = new StringBuilder();
                StrXmlDoc.Append("<Table>\r\n");

                // objC is a separate connection helper, used for the per-row checks and most of
                // the save's parameters.
                LordeFen.Core.Common.clConn objC = new LordeFen.Core.Common.clConn(strConnectionString);
                var cnt = 0;
                // Each selected item is issued to every chosen destination, so stock demand is the
                // destination count times IssueQuantity.
                var fadcnt = stockissueretur.FirstAidDetailDropDownList.Count;
                // An empty item list skips the save and ends at the final return of (1, "Please
                // try again", false).
                if (stockissueretur.stockissuereturnlist.Count > 0)
                {
                    foreach (stockissuereturn item in stockissueretur.stockissuereturnlist)
                    {
                        // ListDetail is a fresh empty list each time, so the
                        // StockIssueRequestDetailId attribute below is always written with an
                        // empty value.
                        List<StockIssueDetail> ListDetail = new List<StockIssueDetail>();
                        // Only rows marked IsSelected are checked and written to the XML; others
                        // are ignored.
                        if (item.IsSelected)
                        {
                            cnt++;
                            // The first selected row with zero quantity stops the whole save, and
                            // nothing has been sent to the procedure yet.
                            if (item.IssueQuantity == 0)
                            {
                                return new Tuple<int, string, object>(0, " Enter Issue Quantity", false);
                            }

                            // Re-reads the batch-tracking flag from the database at save time,
                            // with the same query as LoadStockBatchDropDown.
                            string s1 = "SELECT IsBatchWiseTracking FROM sIp.tStockItemMaster WHERE   LocationId = @rLocationId AND IsObsolete=@rIsObsolete AND   Id=@rId";
                            DataSet dataSet1 = await objC.getDataSetAsync(s1, CommandType.Text, new SqlParameter[3]
                            {
                                    objC.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                                    objC.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                    objC.GetSqlParam("@rId", SqlDbType.BigInt, item.StockItemId.ToString())
                            });

                            // A batch-tracked item with no batch chosen (BatchListId 0 or less) is
                            // rejected.
                            if (dataSet1 != null && dataSet1.Tables.Count > 0 && dataSet1.Tables[0].Rows.Count > 0 && bool.Parse(dataSet1.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString()) && item.BatchListId <= 0)
                            {
                                return new Tuple<int, string, object>(0, "select batch for Item Code -" + item.StockItemCode, false);
                            }

                            // Finds the batch row to draw from. With no batch chosen, @rNumber is
                            // empty and matches rows whose Number is NULL or empty, so untracked
                            // items still need such a row in this store location.
                            string batchselectq = @"Select Id,Isnull(AvailableQuantity,0)AvailableQuantity from sProcurement.tStockBatch where StockItemId=@rStockItemId AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgId AND ISNULL(Number,'')=@rNumber";

                            DataSet batchdataSet = await objC.getDataSetAsync(batchselectq, CommandType.Text, new SqlParameter[4]
                            {
                                    objC.GetSqlParam("@rStockItemId", SqlDbType.BigInt, item.StockItemId.ToString()),
                                    objC.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                    objC.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                          objC.GetSqlParam("@rNumber", SqlDbType.VarChar, item.BatchListId >0 ? item.BatchListText:""),
                            });
                            // If no batch row matches, the save stops with the same message the
                            // stored procedure gives for a batch missing from this location.
                            if (batchdataSet != null && batchdataSet.Tables.Count > 0 && batchdataSet.Tables[0].Rows.Count > 0)
                            {
                                // Only the first matching batch row is used for availability and
                                // for StockBatchId.
                                double avail = double.Parse(batchdataSet.Tables[0].Rows[0]["AvailableQuantity"].ToString());

                                // Example: 3 destinations and IssueQuantity 5 need 15; with 12
                                // available, the save stops and the message shows 12.
                                if (fadcnt * double.Parse(item.IssueQuantity.ToString()) > avail)
                                {
                                    return new Tuple<int, string, object>(0, "Issue Quantity is more than available quantity(" + avail.ToString() + ")  in " + item.StockItemCode + "  for selected Batch ", false);
                                }
                            }
                            else
                            {
                                return new Tuple<int, string, object>(0, "Batch not exists in this Location for item " + item.StockItemCode, false);
                            }


                            // Writes one self-closing StockIssue element per selected row. Text
                            // values go through SecurityElement.Escape so quotes and angle
                            // brackets cannot break the single-quoted attributes. Numeric ids and
                            // quantities are written as their ToString text.
                            string tableName = "StockIssue";
                            StrXmlDoc.Append("<" + tableName + " ");
                            StrXmlDoc.Append("StockItemId = '" + item.StockItemId.ToString() + "' ");
                            StrXmlDoc.Append("StockItemCode = '" + SecurityElement.Escape(item.StockItemCode) + "' ");
                            StrXmlDoc.Append("StockItemName = '" + SecurityElement.Escape(item.StockItemTitle) + "' ");
                            StrXmlDoc.Append("IssuedQuantity = '" + item.IssueQuantity.ToString() + "' ");
                            // A bulk issue has no request behind it, so RequestedQuantity is
                            // written as 0.
                            StrXmlDoc.Append("RequestedQuantity = '" + 0.ToString() + "' ");
                            if (ListDetail != null)
                            {
                                StrXmlDoc.Append("StockIssueRequestDetailId = '" + "" + "' ");

                            }
                            // The batch number is written only when a batch was chosen; otherwise
                            // ItemBatch is empty.
                            if (item.BatchListId > 0)
                            {
                                StrXmlDoc.Append("ItemBatch = '" + SecurityElement.Escape(item.BatchListText) + "' ");
                            }
                            else
                            {
                                StrXmlDoc.Append("ItemBatch = '" + "" + "' ");
                            }
                            // The batch lookup above returned at least one row, so Rows[0] is there.
                            StrXmlDoc.Append("StockBatchId = '" + int.Parse(batchdataSet.Tables[0].Rows[0]["Id"].ToString()) + "' ");
                            StrXmlDoc.Append("/>\r\n");
                        }
                    }
                    // Closes the root only after all rows pass their checks, since any failure
                    // above has already returned.
                    StrXmlDoc.Append("</Table>");
                    strXmlDoc = StrXmlDoc.ToString();


                    // Same id list and source-type mapping as in OnClickCheckBox_BindList; they
                    // tell the procedure which destinations receive the items.
                    var concatenatedList = string.Join(",", stockissueretur.FirstAidDetailDropDownList.Select(e => e.Id));
                    int firstaidsourceTypeId = 0;
                    if (stockissueretur.FirstAidId == 1)
                    {
                        firstaidsourceTypeId = 120;
                    }
                    else if (stockissueretur.FirstAidId == 2)
                    {
                        firstaidsourceTypeId = 121;
                    }
                    else if (stockissueretur.FirstAidId == 3)
                    {
                        firstaidsourceTypeId = 122;
                    }
                    // Sends the XML detail, the session's org, location, store location and user,
                    // the issuer name, the destinations and the issue type. An issue type of 0 or
                    // less is sent as 0.
                    dataSet = await clConnObj.getDataSetAsync("[sProcurement].[pStockIssueAdd_New]", CommandType.StoredProcedure, new SqlParameter[9]
                        {
                objC.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rIssuedByName", SqlDbType.NVarChar, stockissueretur.IssuedByName),
                objC.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                objC.GetSqlParam("@rCreatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                objC.GetSqlParam("@rDetail", SqlDbType.NVarChar, strXmlDoc),
                objC.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                 objC.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.Int,firstaidsourceTypeId.ToString()),
                 objC.GetSqlParam("@rOtherLocationSourceId", SqlDbType.NVarChar, concatenatedList ?? "0"),
               stockissueretur.ddlissueType <= 0 ? objC.GetSqlParam("@rStockIssueTypeId", SqlDbType.BigInt,0) : objC.GetSqlParam("@rStockIssueTypeId", SqlDbType.BigInt, stockissueretur.ddlissueType.ToString())
                        });
                    // The procedure reports its outcome in the first cell of the first row. 1
                    // means saved. -101, -102 and -103 name the item in the second cell. -300 and
                    // -501 carry fixed messages. Any other value returns "Error on Saving". Every
                    // branch returns the DataSet as the payload.
                    if (dataSet != null && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0].ToString() == "1")
                    {
                        return new Tuple<int, string, object>(1, "Saved Successfully", dataSet);
                    }
                    else if (dataSet != null && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0].ToString() == "-101")
                    {
                        return new Tuple<int, string, object>(0, "Issue Quantity is more than available quantity in " + dataSet.Tables[0].Rows[0][1].ToString(), dataSet);
                    }
                    else if (dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0].ToString() == "-102")
                    {
                        return new Tuple<int, string, object>(0, "Batch not exists in this Location for item " + dataSet.Tables[0].Rows[0][1].ToString(), dataSet);
                    }
                    else if (dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0].ToString() == "-300")
                    {
                        return new Tuple<int, string, object>(0, "Prefix For Stock Issue has not beed created", dataSet);
                    }
                    else if (dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0].ToString() == "-501")
                    {
                        return new Tuple<int, string, object>(0, "Status Quantity not match with Transaction closing Quantity", dataSet);
                    }
                    else if (dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0].ToString() == "-103")
                    {
                        return new Tuple<int, string, object>(0, "Batch Already Expired for Stock Item : " + dataSet.Tables[0].Rows[0][1].ToString(), dataSet);
                    }
                    else
                    {
                        return new Tuple<int, string, object>(0, "Error on Saving", dataSet);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception in the checks or the save is logged and falls through to the final
                // return.
                Log.Error(ex, ex.Message);
            }
            // This fallback carries status 1, like a successful save, so only its message and the
            // false payload set it apart.
            return new Tuple<int, string, object>(1, "Please try again", false);
        }
        /// <summary>
        /// Runs the stock-issue details procedure for one item in the session's store location and
        /// org; returns an empty DataSet on error.
        /// </summary>
        public async Task<DataSet> TotalQuantitylink_Click(stockissuereturn stockissuereturns)
        {
            DataSet ds = new DataSet();
            try
            {
                string str = "sProcurement.pStockIssueBulkGetDetails";
                CommandType commandType = CommandType.StoredProcedure;
                SqlParameter[] sqlParameter = new SqlParameter[3]
                {
                    clConnObj.GetSqlParam("@rStockItemid", SqlDbType.Int, stockissuereturns.StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocationid", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                };
                ds = await clConnObj.getDataSetAsync(str, commandType, sqlParameter);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

    }
}
