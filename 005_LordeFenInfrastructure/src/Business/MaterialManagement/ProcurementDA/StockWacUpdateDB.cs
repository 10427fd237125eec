/*
 * Updates the weighted average cost (WAC) of stock items, either for one item entered directly or
 * for every row of an imported table, and provides the lookups those screens use: import field
 * names, the WAC change log, item counts and batch checks. Each query runs through a fresh clConn
 * built from the stored connection options, with org, location, store location and user ids taken
 * from SecuritySession.UserProfile. The import path is ImportClicked for the expected field names,
 * then ImportClickValidate, which checks and enriches every row before running UpdateWac once per
 * row. Every method catches and logs exceptions with Serilog and returns its default or partly
 * built result instead of throwing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;


namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockWacUpdateDB
    {
        /// <summary>
        /// Connection options kept from the constructor; every clConn this class creates is built
        /// from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockWacUpdateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every read, so each GetSqlParam and query call in a method goes
        /// through its own instance; no connection state is shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns 1 after UpdateWac has run, -101 when a batch number was checked and no matching
        /// batch exists, and 0 when an exception was caught and logged.
        /// </summary>
        public async Task<int> UpdateWacDetails(string ddlSublocationName, string txtcode, decimal txtWeightedAverageNewCost, string txtBatchNo, string IsBatchWiseTracking, string StockItemId)
        {
            int Result = 0;
            try
            {
                string SQLString = string.Empty;
                // Only the exact lower-case string "true" selects the batch-wise query; any other
                // value, including "True", is treated as not batch tracked.
                if (IsBatchWiseTracking == "true")
                {
                    SQLString = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId AND Number=@Number";
                }
                else
                {
                    SQLString = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId";
                    // Clearing the batch number for items that are not batch tracked skips the
                    // lookup below and sends an empty batch number to UpdateWac.
                    txtBatchNo = "";
                }
                // The batch lookup runs only for a batch-tracked item with a non-empty batch
                // number, matching a non-discarded batch of this item, org and store location.
                if (txtBatchNo != "")
                {
                    DataSet ba = await clConnObj.getDataSetAsync(SQLString, CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                      clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, StockItemId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@Number", SqlDbType.VarChar, txtBatchNo),
                     clConnObj.GetSqlParam("@rItemcode", SqlDbType.VarChar, txtcode),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));

                    // No returned row means the batch was not found, so -101 is set and the update
                    // below is skipped.
                    if(ba.Tables[0].Rows.Count==0 || ba.Tables.Count==0)
                    {
                        Result= -101;
                    }

                }
                if(Result!=-101)
                {
                    // The old cost is always sent as zero; only the new cost comes from the
                    // caller.
                    string OldAverage = "0";
                    clConnObj.ExecuteNonQuerySQL("UpdateWac",
                    clConnObj.GetSqlParam("@rStoreLocationName", SqlDbType.VarChar, ddlSublocationName),
                    clConnObj.GetSqlParam("@rItemcode", SqlDbType.VarChar, txtcode),
                    clConnObj.GetSqlParam("@rWeightedAverageoldcost", SqlDbType.Decimal, OldAverage.ToString()),
                    clConnObj.GetSqlParam("@rWeightedAverageCost", SqlDbType.Decimal, txtWeightedAverageNewCost.ToString()),
                    clConnObj.GetSqlParam("@orgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rBatchNumber", SqlDbType.VarChar, txtBatchNo),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    );
                    // Reaching this line means UpdateWac raised no exception; an exception jumps
                    // to the catch and leaves Result at 0.
                    Result = 1;
                }
                 

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Returns the import field names for the "WACUPDATE" functionality in ColumnIndex order,
        /// or an empty DataSet if the query fails.
        /// </summary>
        public async Task<DataSet> ImportClicked()
        {
            DataSet dtt = new DataSet();
            try
            {
                string SQLString = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName=@rFunctionalityName order by ColumnIndex";
                dtt = await clConnObj.getDataSetAsync(SQLString, CommandType.Text,
                    clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "WACUPDATE"));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return dtt;
        }
        /// <summary>
        /// Validates every row of ds.Tables[0] and then applies the WAC updates; the dictionary
        /// returned holds either one error key with a message or the single key "Success". The same
        /// DataTable is edited in place, so the caller's DataSet ends up with the added columns and
        /// values.
        /// </summary>
        public async Task<Dictionary<string, object>> ImportClickValidate(DataSet ds, IOptions<ConnectionStrings> strConnectionString)
        {
            Dictionary<string, object> myArraylist = new Dictionary<string, object>();


     
            try
            {
                DataTable dt = ds.Tables[0];
                // Columns.Add throws if a column with that name already exists, so passing a table
                // that already has these columns ends in the outer catch with an empty dictionary.
                dt.Columns.Add("StockItemId", typeof(int));
                dt.Columns.Add("IsBatchWiseTracking", typeof(Boolean));
                dt.Columns.Add("StockItemName", typeof(string));
                int count = 1;
               
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        count++;

                        // The first failing check returns at once, so no row is updated unless
                        // every row passes all checks.
                        if (ds.Tables[0].Rows[i]["ItemCode"].ToString() == "")
                        {
                            myArraylist.Add("ValidateCode", "Enter Stock Item Code In Line No " + count);

                            return myArraylist;
                        }
                        if (ds.Tables[0].Rows[i]["WeightedAverageNewCost"].ToString() != "")
                        {
                            decimal random;
                            // Any decimal text passes, for example "12.5"; text such as "abc"
                            // fails here.
                            if (decimal.TryParse(ds.Tables[0].Rows[i]["WeightedAverageNewCost"].ToString(), out random) == false)
                            {
                                myArraylist.Add("ValidateWACAverageInt", "WAC Average New cost must be integer In Line No " + count);

                                return myArraylist;
                            }
                            // Only negative values are rejected: "-1" fails while "0" passes.
                            if (Convert.ToDecimal(ds.Tables[0].Rows[i]["WeightedAverageNewCost"].ToString()) < 0)
                            {
                                myArraylist.Add("ValidateWACAverageInt", "WAC Average New cost must be greater than 0 In Line No " + count);

                                return myArraylist;
                            }
                            dt.Rows[i]["WeightedAverageNewCost"] = ds.Tables[0].Rows[i]["WeightedAverageNewCost"].ToString();
                        }
                        else
                        {
                            myArraylist.Add("ValidateWACAverageEnter", "Please Enter WAC Average New cost In Line No " + count);

                            return myArraylist;
                        }

                        // Looks up the trimmed item code in the user's location; if it is not
                        // found the else branch below ends validation.
                        string SQLString = "Select * from sIp.tStockItemMaster where Code= @rItemcode  AND LocationId=@rLocationId";
                        DataSet st = await clConnObj.getDataSetAsync(SQLString, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rItemcode", SqlDbType.VarChar, ds.Tables[0].Rows[i]["ItemCode"].ToString().Trim()),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));
                        if (st.Tables[0] != null && st != null && st.Tables[0].Rows.Count > 0)
                        {
                            // Title, Id, Code and the batch flag from the master row overwrite the
                            // row's values, so the later update uses the code as stored in the
                            // master.
                            dt.Rows[i]["StockItemName"] = st.Tables[0].Rows[0]["Title"].ToString();
                            dt.Rows[i]["StockItemId"] = st.Tables[0].Rows[0]["Id"].ToString();
                            dt.Rows[i]["ItemCode"] = st.Tables[0].Rows[0]["Code"].ToString();
                            dt.Rows[i]["IsBatchWiseTracking"] = st.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();
                            string SQLStringIsBatchTrack = string.Empty;
                            // The column is Boolean, so a stored true reads back as "True".
                            if (dt.Rows[i]["IsBatchWiseTracking"].ToString() == "True")
                            {
                                SQLStringIsBatchTrack = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId AND Number=@Number";
                            }
                            else
                            {
                                SQLStringIsBatchTrack = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId";

                            }
                            // A batch number is checked only when given; for a batch-tracked item
                            // it must match a non-discarded batch with that number, otherwise any
                            // non-discarded batch of the item at this store location is enough.
                            if (ds.Tables[0].Rows[i]["BatchNo"].ToString() != null && ds.Tables[0].Rows[i]["BatchNo"].ToString() != "")
                            {
                                DataSet tt = await clConnObj.getDataSetAsync(SQLStringIsBatchTrack, CommandType.Text,
                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                               clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, st.Tables[0].Rows[0][0].ToString()),
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                               clConnObj.GetSqlParam("@Number", SqlDbType.VarChar, ds.Tables[0].Rows[i]["BatchNo"].ToString()),
                                 clConnObj.GetSqlParam("@rStckItem", SqlDbType.VarChar, ds.Tables[0].Rows[i]["StockItemName"].ToString().Trim()),
                               clConnObj.GetSqlParam("@rItemcode", SqlDbType.VarChar, st.Tables[0].Rows[0]["Code"].ToString().Trim()),
                               clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));

                                if(tt.Tables[0] != null && tt != null && tt.Tables[0].Rows.Count > 0)
                                {
                                    // The batch number is replaced with the value stored on the
                                    // batch row that was found.
                                    dt.Rows[i]["BatchNo"] = tt.Tables[0].Rows[0]["Number"].ToString();
 
                                }
                                else
                                {

                                    myArraylist.Add("ValidateValidBatch", "Enter Valid Batch In Line No " + count);

                                    return myArraylist;
                                }
                            }
                            else
                            {
                                // DBNull turns into an empty string when read with ToString later,
                                // so UpdateWac receives an empty batch number for this row.
                                dt.Rows[i]["BatchNo"] =System.DBNull.Value;
                            }
                        }

                        else
                        {

                            myArraylist.Add("ValidateValidBatch", "In line No "+ count +" Item Code for "+ds.Tables[0].Rows[i]["ItemCode"] + " not found");
                            return myArraylist;


                        }

                       
                    }

                // Checks the ItemCode values written from the master rows; the message reports
                // count as left by the first loop, which by now is the number of rows plus one.
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    if (dt.Rows[j]["ItemCode"].ToString() == "")
                    {
                        myArraylist.Add("blankentry", "Remove blank entry from File In Line No " + count);

                        return myArraylist;

                    }
                }



                // This is the same table that was validated and enriched above.
                DataTable finaldata = ds.Tables[0];
                bool updateFailed = false;
                for (int k = 0; k < finaldata.Rows.Count; k++)
                {
                    // A failure on one row is logged and the loop continues; Success is added only
                    // when every row was applied.
                    try
                    {
                        string OldAverage = "0";
                        clConnObj.ExecuteNonQuerySQL("UpdateWac",
                        clConnObj.GetSqlParam("@rStoreLocationName", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationName.ToString()),
                        clConnObj.GetSqlParam("@rItemcode", SqlDbType.VarChar, finaldata.Rows[k]["ItemCode"].ToString()),
                        clConnObj.GetSqlParam("@rWeightedAverageoldcost", SqlDbType.Decimal, OldAverage.ToString()),
                        clConnObj.GetSqlParam("@rWeightedAverageCost", SqlDbType.Decimal, finaldata.Rows[k]["WeightedAverageNewCost"].ToString()),
                        clConnObj.GetSqlParam("@orgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rBatchNumber", SqlDbType.VarChar, finaldata.Rows[k]["BatchNo"].ToString()),
                          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())

                        );
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                        updateFailed = true;
                    }
                }
                // updateFailed is set by any row that threw, so a single failed row keeps Success
                // out of the result even though the other rows were updated.
                if (!updateFailed)
                {
                    myArraylist.Add("Success", "WAC Updated Successfully");
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return myArraylist;
        }

        /// <summary>
        /// Reads the WAC change log through the stored procedure; a null or empty item code is sent
        /// as an empty string. Dates are formatted as yyyy/MM/dd, so the time part of both bounds
        /// is dropped.
        /// </summary>
        public async Task<DataSet> SearchClicked(string itemCode, DateTime fromDate, DateTime toDate)
        {
            DataSet dt = new DataSet();
            try
            {
                dt = await clConnObj.getDataSetAsync("[sIp].[pGetUpdateWeightedAverageCostLog]",
                CommandType.StoredProcedure,
                 !string.IsNullOrEmpty(itemCode) ? clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, itemCode) : clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, ""),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate.ToString("yyyy/MM/dd")),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.SmallInt, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return dt;
        }
        /// <summary>
        /// Returns a DataSet whose single value is the number of items in the user's location whose
        /// Code or Title matches. Null or empty inputs are sent as empty strings, so that side of
        /// the OR matches only items whose Code or Title is empty.
        /// </summary>
        public async Task<DataSet> GetStockItem(string SearchByCode, string SearchByTitle)
        {
            DataSet ds = new DataSet();
            try
            {
                string SQLString = "Select count(*) from sIp.tStockItemMaster where (Code = ISNULL(@rCode,'') or Title = ISNULL(@rTitle,'')) AND LocationId=@rLocationId";
                ds = await clConnObj.getDataSetAsync(SQLString, CommandType.Text,
                   !string.IsNullOrEmpty(SearchByCode) ? clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, SearchByCode) : clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ""),
                    !string.IsNullOrEmpty(SearchByTitle) ? clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SearchByTitle) : clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ""),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                      );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the batch-tracking flag and Id of the item whose upper-cased Code equals the
        /// given code, for the user's org and location; null or empty input is sent as an empty
        /// string.
        /// </summary>
        public async Task<DataSet> IsBatchWiseTracking(string SearchByCode)
        {
            DataSet ds = new DataSet();
            try
            {
                string SQLString = "select IsBatchWiseTracking,Id from sIp.tStockItemMaster where upper(Code)=@rCode and OrgId=@rOrgId and LocationId=@rLocationId";
                ds = await clConnObj.getDataSetAsync(SQLString, CommandType.Text,
                        !string.IsNullOrEmpty(SearchByCode) ? clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, SearchByCode) : clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ""),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                        );

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Result keys: "Id" is "1" when the batch is valid, "-1" when no matching batch exists and
        /// "0" when no batch number was given. An unknown item code yields only a "Message" and no
        /// "Id"; an exception returns whatever had been added before it.
        /// </summary>
        public async Task<Dictionary<string, string>> IsValidBatch(string SearchByCode, string BatchNumber)
        {
            Dictionary<string, string> IsBatchWiseTracking = new Dictionary<string, string>();
            DataSet wac = new DataSet();
            try
            {
                string SQLString = "select Id,Code,Title as StockItemName,IsBatchWiseTracking from sIp.tStockItemMaster where upper(Code)=@rCode and OrgId=@rOrgId and LocationId=@rLocationId";
                wac = await clConnObj.getDataSetAsync(SQLString, CommandType.Text,
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, SearchByCode ?? ""),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                        );
                if (wac.Tables[0] != null && wac != null && wac.Tables[0].Rows.Count > 0)
                {
                    string SQLStringIsBatchTrack = string.Empty;
                    // The value is compared with "True", the text of a true bit, to choose between
                    // the two batch queries.
                    if (wac.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString() == "True")
                    {
                        SQLStringIsBatchTrack = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId AND Number=@Number";
                    }
                    else
                    {
                        SQLStringIsBatchTrack = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId";

                    }
                    // With no batch number given, no lookup is run and the result is "No Need of
                    // Batch" with Id "0".
                    if(BatchNumber!=null && BatchNumber!="")
                    {
                        DataSet tt = await clConnObj.getDataSetAsync(SQLStringIsBatchTrack, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, wac.Tables[0].Rows[0]["Id"].ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@Number", SqlDbType.VarChar, BatchNumber),
                          clConnObj.GetSqlParam("@rStckItem", SqlDbType.VarChar, wac.Tables[0].Rows[0]["StockItemName"].ToString().Trim()),
                        clConnObj.GetSqlParam("@rItemcode", SqlDbType.VarChar, wac.Tables[0].Rows[0]["Code"].ToString().Trim()),
                         clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));


                        // For a batch-tracked item any row means that batch number exists; for
                        // other items any non-discarded batch of the item is enough.
                        if (tt.Tables[0] != null && tt.Tables[0].Rows.Count > 0)
                        {
                            IsBatchWiseTracking.Add("Message", "Valid Batch Number");
                            IsBatchWiseTracking.Add("Id", "1");

                        }
                        else
                        {
                            IsBatchWiseTracking.Add("Message", "Enter Valid Batch Number");
                            IsBatchWiseTracking.Add("Id", "-1");

                        }
                    }
                    else
                    {
                        IsBatchWiseTracking.Add("Message", "No Need of Batch");
                        IsBatchWiseTracking.Add("Id", "0");
                    }
                    
                }
                else
                {
                    IsBatchWiseTracking.Add("Message", "Item Code  " + SearchByCode + " not found");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return IsBatchWiseTracking;
        }
    }

}
