/*
 * Returns issued stock batches and discards the returned batch when it appears on the expiry list,
 * and supplies the lookup lists that feed the selection screens for this work. Most queries take
 * organisation, location, store location and user from the static session profile instead of from
 * arguments, and every database call goes through a freshly built clConn. IssueReturn finds the
 * issue for a batch, narrows it to one item and batch, and runs ValidateForSave. Only when that
 * passes does it call StockIssueReturnAdd, which writes the return as an XML detail string and, on
 * status "1", hands the same row to Save for a stock discard. Results come back as tuples of
 * message, success flag and discard status code, and most failures are logged with Serilog and
 * turned into a message or an empty default instead of being thrown.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Its only instance state is the connection options, so the per-user context has to be present
    /// in the session profile whenever a method runs.
    /// </summary>
    public class OtherStockBatchDB
    {
        /// <summary>
        /// Passed to each clConn that this class builds; it is never read for any other purpose.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public OtherStockBatchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a new clConn from the stored options, so a method
        /// that reads it several times, as in the parameter arrays below, works with several
        /// separate instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Returns the store locations linked to the session user through tUserLocation, limited to
        /// the session organisation and location and to rows whose IsObsolete equals the bit sent,
        /// sorted by title.
        /// </summary>
        public async Task<List<CommonIDTitle<int,string>>> LoadDepartmentDropDownList()
        {
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();
            // Sent as the bit parameter, so only rows with IsObsolete = 0 match.
            Boolean IsObsolete = false;
            try
            {
                string strSql = "SELECT " +
                                      "Id,Title from sIp.tStoreLocationMaster SLM " +
                                 " INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id" +
                                     " WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId" +
                                     " AND SLM.LocationId =@rLocationId" +
                          " AND SLM.IsObsolete=@rIsObsolete" +
                                     " ORDER BY SLM.Title";

                IEnumerable<CommonIDTitle<int,string>> getDropDownList = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(strSql, CommandType.Text, new SqlParameter[]{
                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                      clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString())});
                getDropDownLists = getDropDownList.ToList();
                // The placeholder is appended after the sorted rows, so it ends up last in the
                // list. If the query throws, this line is skipped and the caller gets an empty
                // list with no placeholder.
                getDropDownLists.Add(new CommonIDTitle<int, string>() { Title = "--Select--", Id = -1 });
             
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a failed lookup looks like an empty
                // list to the caller.
                Serilog.Log.Error(ex, ex.Message);
            }
            return getDropDownLists;
        }

        /// <summary>
        /// Fills two lookup tables in one round trip: non-obsolete item main groups and stock item
        /// categories for the session organisation.
        /// </summary>
        public async Task<DataSet> LoadDropDownList()
        {
            DataSet ds = new DataSet();
            string strSql = string.Empty;
            Boolean IsObsolete = false;
            try
            {
                strSql = "select Id, Title from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";
                // The leading space keeps the two SELECT statements apart when they are joined.
                // The batch returns two result sets, main groups first and categories second, and
                // callers index the DataSet in that order.
                strSql += " select Id, Title from sIp.tStockItemCategoryMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId ";

                ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]{
                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())});
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // On an exception this is still the empty DataSet created at the start, with no
            // tables.
            return ds;
        }


        /// <summary>
        /// Returns the sub groups of one main group, or a single "--All--" entry when no real group
        /// is chosen.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadSubGroupDropDownList(long mainGroupId)
        {
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();
            string strSql = string.Empty;
            Boolean IsObsolete = false;
            try
            {
                // Ids below 1, such as 0 for "all" or -1 for the "--Select--" placeholder, skip
                // the query entirely.
                if (mainGroupId >=1)
                {
                    strSql = "select Id,Title from sIp.tItemSubGroupMaster where ItemMainGroupId = @rMainGroupId AND " +
                             "  IsObsolete = @rIsObsolete AND OrgId = @rOrgId ";

                    IEnumerable<CommonIDTitle<int, string>> getDropDownList = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(strSql, CommandType.Text, new SqlParameter[]{
                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@rMainGroupId", SqlDbType.BigInt, mainGroupId.ToString())});
                    getDropDownLists = getDropDownList.ToList();
                    // As in the department list, "--Select--" (Id -1) is added after the query
                    // rows, so it comes last.
                    getDropDownLists.Add(new CommonIDTitle<int, string>() { Title = "--Select--", Id = -1 });
                }
                else
                {

                    // Example: mainGroupId = 0 returns exactly one entry, { Id = 0, Title =
                    // "--All--" }.
                    getDropDownLists.Add(new CommonIDTitle<int, string>() { Title = "--All--", Id = 0 });
               
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return getDropDownLists;
        }




        /// <summary>
        /// Picks one of four sources by code: 1 first-aid points, 2 ambulances (code shown as
        /// title), 3 other stock locations, 5 group stock items. Sources 1 to 3 are limited to rows
        /// the session user can reach through tUserAccess.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadDetailDropDownList(int firstAid)
        {
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();
            string strSql = string.Empty;
            Boolean IsObsolete = false;
            try
            {
                if (firstAid == 1)
                {
                    // The source type 120 is concatenated into the text as a literal, while the
                    // user and store location are passed as parameters. Ambulances use 121 and
                    // other stock locations use 122 in the same way.
                    strSql = "SELECT FA.Id,FA.Title from sCommon.tFirstAidMaster FA INNER JOIN sSecurity.tUserAccess UA "+
                             "ON UA.SourceId=FA.Id "+
                             " WHERE IsObsolete = 0 "+
                             " AND StoreLocationId = @rStoreLocationId "+
                             " AND UA.UserId=@rUserId "+
                             "AND UA.SourceTypeId=" + 120; 
                }
                else if (firstAid == 2)
                {
                    // AmbulanceCode is aliased as Title so the row maps onto the Title member of
                    // CommonIDTitle.
                    strSql = "SELECT AM.Id,AM.AmbulanceCode as Title from sSupport.tAmbulanceMaster AM INNER JOIN "+
                             " sSecurity.tUserAccess UA ON UA.SourceId=AM.Id "+
                             "WHERE IsObsolete = @rIsObsolete " +
                             " AND StoreLocationId = @rStoreLocationId " +
                             " AND UA.UserId=@rUserId AND UA.SourcetypeID=" + 121; 
                }

                else if (firstAid==3)
                {
                    strSql = "SELECT " +
                       " OL.Id, OL.Title FROM " +
                       " sProcurement.tOtherStockLocationMaster OL " +
                       "INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = OL.Id " +
                       " WHERE IsObsolete = 0" +
                       " AND " +
                       "StoreLocationId = @rStoreLocationId " +
                       "AND " +
                        "UA.SourceTypeId=" + 122 + " AND UA.UserId=@rUserId";
                }
                else if (firstAid == 5)//Stock GP
                {
                    // This branch joins through the store location's LocationId instead of
                    // tUserAccess, so it is not filtered by user, and it keeps only items flagged
                    // as group items.
                    strSql = "SELECT " +
                       " SIM.Id, SIM.Title FROM " +
                       " sIp.tStockItemMaster SIM " +
                       "INNER JOIN sIp.tStoreLocationMaster SLM ON SLM.LocationId = SIM.LocationId " +
                       " WHERE " +
                       "SIM.IsGroupItem = 1 and SIM.IsObsolete =@rIsObsolete " +
                       " AND " +
                        "SLM.Id = @rStoreLocationId";
                }
                else
                {
                    // Any other code, including 4, returns the empty list at once without touching
                    // the database, and no placeholder entry is added.
                    return getDropDownLists;
                }


                // The same three parameters go with every branch. Branches 1 and 3 fix IsObsolete
                // at 0 in the SQL text, and branch 5 does not refer to the user.
                IEnumerable<CommonIDTitle<int, string>> getDropDownList = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(strSql, CommandType.Text, new SqlParameter[]{
                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                                       clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())});
                getDropDownLists = getDropDownList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return getDropDownLists;
        }


        /// <summary>
        /// Entry point for returning one batch of one issued item. It calls pStockIssueReturn to
        /// find the issue, reloads that issue's lines through pStockIssueNumberGet, narrows them to
        /// this item and batch, validates, and then saves. It returns null when nothing is found or
        /// when an exception is caught.
        /// </summary>
        public async Task<Tuple<object, bool,int>> IssueReturn(int storeLocationId, int stockItemId,int otherLocationSourceTypeId, int otherLocationSourceId,string batch, string ReturnQuantity)
        {
           
            Tuple<object, bool,int> rtSave = null;
            Tuple<object, bool, int> rtSaveValue = null;
            try
            {
                // A null batch throws on ToString here; the catch below logs it and the method
                // returns null.
                DataSet ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockIssueReturn]", CommandType.StoredProcedure, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, storeLocationId.ToString()),
                            clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, batch.ToString()),
                            clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, stockItemId.ToString()),
                            clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.Int, otherLocationSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, otherLocationSourceId.ToString()),
                                           });
                // Only the Number column of the first row is used. When the procedure returns no
                // rows, rtSave stays null.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    string strSql = "[sProcurement].[pStockIssueNumberGet]";
                    // Id is sent as "0" and the other-location source is the same as in the first
                    // call; the issue is identified by the Number found above.
                    DataSet ds1 = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, storeLocationId.ToString()),
                            clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, ds.Tables[0].Rows[0]["Number"].ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"),
                            clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.Int, otherLocationSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, otherLocationSourceId.ToString()),
                                           });
                    // Example: stockItemId 15 and batch "B'7" produce the filter StockItemId =
                    // '15' and StockBatchNumber='B''7'. Doubling the quote keeps the batch text
                    // inside its literal.
                    ds1.Tables[0].DefaultView.RowFilter = ("StockItemId = '" + stockItemId + "' and StockBatchNumber='" + EscapeFilterValue(batch) + "'").ToString();
                    DataTable dt1 = ds1.Tables[0].DefaultView.ToTable();
                    // Validation runs against the filtered rows only. If the filter matched
                    // nothing, ValidateForSave throws on Rows[0], and this method logs the error
                    // and returns null.
                    rtSaveValue = await ValidateForSave(ReturnQuantity, dt1);
                    if (rtSaveValue.Item2 == true)
                    {
                        // The save result is passed straight back. Its Item3 is the discard status
                        // that StockIssueReturnAdd reports.
                        rtSave = await StockIssueReturnAdd(ReturnQuantity, dt1);

                        int _status = rtSave.Item3;
                    }
                    else
                    {
                        // On a failed check the caller gets the validation tuple, whose message
                        // names the problem and whose flag is false.
                        rtSave = rtSaveValue;
                    }


                   

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                
            }
            return rtSave;
        }

        /// <summary>
        /// Finds the Id of a non-obsolete reason in the session organisation whose title contains
        /// ReasonTitle. Category 4 is used for returns and 6 for discards. Because TOP 1 has no
        /// ORDER BY, the server decides which of several matches comes back.
        /// </summary>
        private async Task<string> GetReasonIdByTitle(string ReasonTitle, int ReasonCategoryId)
        {

            string strSql = "select Top 1 Id,Title from sCommon.tReasonMaster where IsObsolete = @rIsObsolete AND ReasonCategoryId = @rReasonCategoryId AND OrgId = @rOrgId and Title like @rReasonTitle";
            Boolean IsObsolete = false;
            // Wrapping the title in % turns the LIKE into a substring match, so "Expired" also
            // matches longer titles that contain it.
            DataSet ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]{
                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                  clConnObj.GetSqlParam("@rReasonCategoryId", SqlDbType.Int, ReasonCategoryId.ToString()),
                                  clConnObj.GetSqlParam("@rReasonTitle", SqlDbType.NVarChar, "%" + ReasonTitle + "%")});
            if(ds.Tables[0]!=null && ds.Tables[0].Rows.Count>0)
            {
                return ds.Tables[0].Rows[0]["Id"].ToString();
            }
            else
            {
                // Callers parse this "0" into a reason Id of 0 and carry on; it does not stop the
                // return or the discard.
                return "0";
            }
        }

        /// <summary>
        /// Prepares a value for a DataView RowFilter literal by doubling single quotes; null
        /// becomes an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Rewrites markup characters as #name; tokens before the text goes into single-quoted XML
        /// attributes or a message. Example: "A&amp;B's" becomes "A#amp;B#39;s". Replacing the
        /// apostrophe stops it from closing the attribute early.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            if (str != null)
            {
                str = str.Replace("&", "#amp;");
                str = str.Replace(">", "#gt;");
                str = str.Replace("\"", "#quot;");
                str = str.Replace("<", "#lt;");
                str = str.Replace("'", "#39;");
            }
            return str;
        }

        /// <summary>
        /// Builds the XML detail for the return, blocks items that already appear in an other-stock
        /// issue, and calls pStockIssueReturnAdd_New. On status "1" it tries to discard the same
        /// batch. Item1 is the message, Item2 reports full success and Item3 is the discard status,
        /// which stays 0 unless Save ran.
        /// </summary>
        public async Task<Tuple<object, bool, int>> StockIssueReturnAdd(string ReturnQuantity,DataTable dt)
        {
            Tuple<object, bool,int> tp = null;
            string str = string.Empty;
            int StatusCode = 0;
            try
            {
                DataTable dttem = dt;
                string remark = "";

                // The reason Id is looked up once, before the loop, and is written into every
                // detail element.
                string RId = await GetReasonIdByTitle("Expired", 4);


                // Non-breaking and ordinary spaces are removed before parsing; a value that still
                // is not an integer throws and is caught below.
                int ReasonId = int.Parse(RId.Replace("\u00A0", "").Replace(" ",""));
                
                string Detail = string.Empty;
                StringBuilder StrXmlDoc = new StringBuilder();
                // The detail is a <Table> element holding one self-closing child per returned
                // line, with values as attributes. The stored procedure reads it from @rDetail.
                StrXmlDoc.Append("<Table>\r\n");
                if (dttem.Rows.Count > 0)
                {
                    int i = 0, j = 0;
                    for (int k = 0; k < dttem.Rows.Count; k++)
                    {

                        i += 1;

                        // i counts the rows and j counts the rows with no positive quantity. An
                        // empty string short-circuits before decimal.Parse, and non-numeric text
                        // throws and ends in "Error on loading data".
                        if (ReturnQuantity == "" || decimal.Parse(ReturnQuantity) <= 0)
                        {
                            j += 1;
                        }
                        else
                        {

                            // Sums the quantity already moved out of this batch through
                            // other-stock issues from the same other location, for this issue
                            // detail line.
                            string Strr = @"select ISNULL(SUM(OSIB.Quantity),0)   From sProcurement.tOtherStockIssue OSI
   INNER JOIN sProcurement.tOtherStockIssueBatch OSIB ON OSIB.OtherStockIssueId = OSI.Id  
   INNER JOIN sProcurement.tOtherStockBatch OSB ON OSB.Id= OSIB.OtherStockBatchID 
   Inner join sProcurement.tStockIssue SI on OSI.FromOtherLocationSourceTypeId=SI.OtherLocationSourceTypeId and OSI.FromOtherLocationSourceId=SI.OtherLocationSourceId
   INNER JOIN sProcurement.tStockIssueDetail SIND ON SIND.StockIssueId=SI.Id
   INNER JOIN sProcurement.tStockIssueBatch SIB ON SIB.StockIssueDetailId=SIND.Id and OSB.StockBatchId=SIB.StockBatchId
   where OSB.StockBatchId=@rStockBatchId and SIND.Id=@rId ";
                            DataSet dsBatch = await clConnObj.getDataSetAsync(Strr, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rStockBatchId",SqlDbType.BigInt,dttem.Rows[0]["StockBatchId"].ToString()),
                        
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,dttem.Rows[0]["Id"].ToString()),


                        });
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(dsBatch))
                            {
                                // Any positive sum blocks the return and exits before any save
                                // procedure is called. Example: if 3 units of the batch were
                                // reissued, the user gets the "already issued" message.
                                if (Convert.ToDouble(dsBatch.Tables[0].Rows[0][0].ToString()) > 0)
                                {

                                    string strIT= ReplaceSpecialChar(dttem.Rows[0]["StockItemName"].ToString());
                                    return new Tuple<object, bool, int>(" Item : "+ strIT + " can not be Returned beacuse it is already issued in Other Stock Issue.", false, StatusCode);
                                }

                            }
                            // Each element carries the issue batch, the return quantity, the
                            // reason and the item and batch Ids. Numeric values are parsed first,
                            // so text that is not a number throws instead of reaching the XML.
                            str = "StockIssueReturnDetail";
                            StrXmlDoc.Append("<" + str + " ");
                            StrXmlDoc.Append("StockIssueBatchId='" + long.Parse((dttem.Rows[0]["StockIssueBatchId"].ToString().Replace("\u00A0", "").Replace(" ", ""))) + "' ");
                            StrXmlDoc.Append("Quantity='" + decimal.Parse(ReturnQuantity.Replace("\u00A0", "").Replace(" ", "")) + "' ");
                            StrXmlDoc.Append("ReasonId='" + ReasonId + "' ");

                            StrXmlDoc.Append("StockItemId='" + int.Parse(dttem.Rows[0]["StockItemId"].ToString().Replace("\u00A0", "").Replace(" ", "")) + "' ");
                            // Spaces are stripped from the item name before escaping, so "Para
                            // Cetamol" is written as "ParaCetamol".
                            StrXmlDoc.Append("StockItemName='" + ReplaceSpecialChar(dttem.Rows[0]["StockItemName"].ToString().Replace("\u00A0", "").Replace(" ", "")) + "' ");
                            StrXmlDoc.Append("StockBatchId='" + int.Parse(dttem.Rows[0]["StockBatchId"].ToString().Replace("\u00A0", "").Replace(" ", "")) + "' ");
                            StrXmlDoc.Append("/>\r\n");
                        }

                    }
                    StrXmlDoc.Append("</Table>");
                    // When every row was skipped, nothing is sent. Example: one row with
                    // ReturnQuantity "0" gives i = 1 and j = 1, and the user is asked for a
                    // quantity above zero.
                    if (i == j)
                    {
                        return new Tuple<object, bool, int>("Please Enter More then zero Return Quantity", false, StatusCode);
                    }
                    else
                    {



                        Detail = StrXmlDoc.ToString();

                        // @rStockIssueId is filled from the first row's StockIssueDetailId column.
                        // The returner's name, user, organisation and locations come from the
                        // session profile.
                        DataSet ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockIssueReturnAdd_New]", CommandType.StoredProcedure, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rStockIssueId", SqlDbType.Int, dttem.Rows[0]["StockIssueDetailId"].ToString().Replace("\u00A0","")),

                            clConnObj.GetSqlParam("@rReturnByName", SqlDbType.NVarChar,LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle.Replace("\u00A0","")),
                            clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, remark.Replace("\u00A0","")),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, Detail),

                            clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                        });

                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                        {
                            // The first column of the first row is the status: "1" is success,
                            // "-300" with StatusReturn or StatusDiscard in the second column means
                            // a missing number prefix, and "-501" is a quantity mismatch. Any
                            // other value falls through to the generic error.
                            if (ds.Tables[0].Rows[0][0].ToString() == "1")
                            {
                                string strSql = "[sProcurement].[pStockDiscardExpiryGet]";
                                DataSet ds1 = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DateTime.Now.ToString("yyyy-MM-dd"))
                                           });
                                if (ds1.Tables[0] != null && ds1.Tables[0].Rows.Count > 0)
                                {
                                    // All five columns must match the returned row exactly. Each
                                    // value is quote-escaped so names containing apostrophes still
                                    // filter correctly.
                                    ds1.Tables[0].DefaultView.RowFilter = ("StockItemId = '" + EscapeFilterValue(dttem.Rows[0]["StockItemId"].ToString())
                                        + "' and StockBatchId='" + EscapeFilterValue(dttem.Rows[0]["StockBatchId"].ToString()) + "' and StockItemCode='" + EscapeFilterValue(dttem.Rows[0]["StockItemCode"].ToString()) + "'"
                                        + " and StockItemName='" + EscapeFilterValue(dttem.Rows[0]["StockItemName"].ToString()) + "' and StockBatch='" + EscapeFilterValue(dttem.Rows[0]["StockBatchNumber"].ToString()) + "'").ToString();
                                    DataTable dtstk = ds1.Tables[0].DefaultView.ToTable();

                                    if (dtstk != null && dtstk.Rows.Count > 0)
                                    {

                                        // The discard uses the quantity shown in the expiry list,
                                        // not the return quantity. Example: if the list shows 12
                                        // for this batch, Save is asked to discard 12.
                                        StatusCode = await Save(dtstk.Rows[0]["Quantity"].ToString(), dttem);
                                    }

                                    if (StatusCode == 1)
                                    {
                                        // Item2 is true on this success path, and Item3 is 1.
                                        return new Tuple<object, bool, int>("Issue Returned and Discarded Successfully", true, StatusCode);
                                    }
                                    
                                        // Reached when the batch is not on the expiry list
                                        // (StatusCode stays 0) or when Save reports anything other
                                        // than 1. The return itself has already been saved.
                                        return new Tuple<object, bool, int>("Issue Returned Successfully <br/>Error in stock discard", false, StatusCode);

                                    
                                }
                                else
                                {
                                    // The return is saved, but the expiry list came back empty, so
                                    // no discard is attempted.
                                    return new Tuple<object, bool, int>("Issue Returned Successfully <br/>Error in stock discard", false, StatusCode);
                                }
                               


                            }
                            else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-300" && (ds.Tables[0].Rows[0][1].ToString() == "StatusReturn"))
                            {
                                // These -300 codes are told apart only by the text in the second
                                // column.
                                return new Tuple<object, bool, int>("Prefix for stock Issue return has not been created", false, StatusCode);
                                
                            }
                            else if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-300" && (ds.Tables[0].Rows[0][1].ToString() == "StatusDiscard"))
                            {
                                return new Tuple<object, bool, int>("Prefix For Stock Discard has not beed created", false, StatusCode);
                            }
                            else if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-501")//Quantity Not Match from Transaction Closing Quantity
                            {
                                // A -501 status means the quantity did not match the transaction's
                                // closing quantity.
                                return new Tuple<object, bool, int>("Status Quantity not match with Transaction Closing Quantity", false, StatusCode);
                            }
                            else
                            {
                                return new Tuple<object, bool, int>("Error on loading data", false, StatusCode);
                            }
                        }
                        // Reached when the save procedure returns no rows at all.
                        return new Tuple<object, bool, int>("Error on loading data", false, StatusCode);
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any parse or database failure in this method, including the reason lookup, ends
                // here as a generic failure with StatusCode at its current value.
                return new Tuple<object, bool, int>("Error on loading data", false, StatusCode);
            }
            // Reached only when dt has no rows, in which case the caller receives null.
            return tp;
        }

        /// <summary>
        /// Sends a stock discard for every row of dt, each row with the same DiscardQuantity, and
        /// returns the status in the first cell of the result. The status is 0 when dt is empty,
        /// when no row comes back, or after a logged exception.
        /// </summary>
        private async Task<int> Save(string DiscardQuantity,DataTable dt)
        {
            int _StatusCode = 0;
            // Reason category 6 is used here. This lookup runs outside the try below, so its
            // failure reaches StockIssueReturnAdd's catch instead of Save's.
            string Reason1 = await GetReasonIdByTitle("Expired", 6);
            int ReasonId = int.Parse(Reason1.Replace("\u00A0", "").Replace(" ", ""));
            try
            {

                DataTable dttem = dt;
                

                string Detail = string.Empty;
                StringBuilder StrXmlDoc = new StringBuilder();
                StrXmlDoc.Append("<Table>\r\n");
                if (dttem.Rows.Count > 0)
                {
                   
                    // Unlike the return builder, this loop indexes row k, so each row of dt
                    // becomes its own StockDiscard element.
                    for (int k = 0; k < dttem.Rows.Count; k++)
                    {

                       

                        string str = "StockDiscard";


                        StrXmlDoc.Append("<" + str + " ");

                        StrXmlDoc.Append("StockItemId = '" + int.Parse(dttem.Rows[k]["StockItemId"].ToString()) + "' ");
                        // A quantity that is not a decimal throws here, is logged below, and Save
                        // returns 0.
                        StrXmlDoc.Append("Quantity = '" + decimal.Parse(DiscardQuantity) + "' ");

                        StrXmlDoc.Append("StockBatchId = '" + int.Parse(dttem.Rows[k]["StockBatchId"].ToString()) + "' ");
                        StrXmlDoc.Append("/>\r\n");
                    }

                    StrXmlDoc.Append("</Table>");

                    Detail = StrXmlDoc.ToString();




                    // The remark is empty, and the reason Id is sent as NVarChar text.
                    // Organisation, user and locations come from the session profile.
                    DataSet ds = await clConnObj.getDataSetAsync("sProcurement.pStockDiscard_New", CommandType.StoredProcedure, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),

                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,""),
                            clConnObj.GetSqlParam("@rReasonId", SqlDbType.NVarChar,ReasonId.ToString()),


                             clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, Detail)


                        });
                      
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                        {
                            // Convert.ToInt32 reads the first cell. A value of 1 is what
                            // StockIssueReturnAdd treats as a successful discard.
                            _StatusCode = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                        }

                    




                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return _StatusCode;
        }
       
       
        /// <summary>
        /// Runs pStockBatchQuantityIssueCheck for one issue batch and maps the first row to
        /// StockIssueReturn. No row yields null through FirstOrDefault, while an exception leaves
        /// the empty instance created at the start.
        /// </summary>
        public async Task<StockIssueReturn> StockBatchQuantityCheck(long stockIssueBatchId,int storeLocationId)
        {
            StockIssueReturn tp = new StockIssueReturn();
            try
            {
                tp =(await clConnObj.ExecuteSQLAsync<StockIssueReturn>("[sProcurement].[pStockBatchQuantityIssueCheck]", CommandType.StoredProcedure, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rStockIssueBatchId", SqlDbType.BigInt, stockIssueBatchId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,storeLocationId.ToString())})).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return tp;
        }

        /// <summary>
        /// Checks each candidate row before saving. It returns ("", true, 1) when every row allows
        /// the return, or a message with false and 0 for the first row that fails.
        /// </summary>
        private async Task<Tuple<object, bool, int>> ValidateForSave(string ReturnQuantity,DataTable dt)
        {
            // An empty StockIssueDetailId on the first row means no issue was chosen. An empty
            // table throws on Rows[0] instead of reaching this check.
            if (string.IsNullOrEmpty(dt.Rows[0]["StockIssueDetailId"].ToString()))
            {
                return new Tuple<object, bool, int>("Select Issue No", false, 0);
            }
           
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string Quantity = ReturnQuantity;
                // Only non-breaking spaces are removed here, so any other stray characters make
                // the parse throw.
                long StockIssueBatchId= long.Parse(dt.Rows[i]["StockIssueBatchId"].ToString().Replace("\u00A0",""));
                decimal IssueQuantity = decimal.Parse(dt.Rows[i]["IssueQuantity"].ToString().Replace("\u00A0",""));
                decimal ReturnedQuantity = decimal.Parse( dt.Rows[i]["ReturnedQuantity"].ToString().Replace("\u00A0", ""));

                // Called only to get the item name for the messages; it uses the session store
                // location, not the one passed to IssueReturn.
                StockIssueReturn stockQuantity = await StockBatchQuantityCheck(StockIssueBatchId, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId);
                
                if (string.IsNullOrEmpty(Quantity))
                {
                   // An empty quantity counts as 0 for validation, so it passes here.
                   // StockIssueReturnAdd then rejects it as a non-positive quantity.
                   Quantity = "0";
                }

                // The quantity already returned plus the new one must not exceed the issued
                // quantity. Example: issued 10 with 4 already returned allows up to 6; entering 7
                // gives 11 > 10 and is rejected.
                if (IssueQuantity< decimal.Parse(Quantity) + ReturnedQuantity)
                {
                    return new Tuple<object, bool, int>("Return Quantity Can not be Greater than Issue Quantity Of the Item : " + stockQuantity.StockItemName, false, 0);
                }
               
                else if (IssueQuantity < decimal.Parse(Quantity))
                {
                    return new Tuple<object, bool, int>("This Sublocation have not available Quantity of the Item : " + stockQuantity.StockItemName, false, 0);
                }
               
            }
            // Item3 is 1 on success, and IssueReturn checks only Item2 to decide whether to save.
            return new Tuple<object, bool, int>("", true, 1);

        }
    }
}
