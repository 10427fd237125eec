/*
 * Reads and writes check item masters, their check points and their in-charge employees through
 * SQL Server, and validates rows imported from a spreadsheet. Every query method builds
 * SqlParameter arrays and runs them through clConn's async execute helpers, using stored
 * procedures for most calls and inline SQL for the lookups. GetCheckItemMasterListById chains
 * three reads: the master row first, then two child lists keyed on its Id. Check points are saved
 * in one batch as an XML string. Most methods log a failure with Serilog and rethrow;
 * DeleteCheckItemMaster, GetImportFieldMaster and GetDataTableResult instead return a default
 * value.
 */
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Text;

namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    /// <summary>
    /// Holds no state besides the connection options, so any number of calls may run on one
    /// instance.
    /// </summary>
    public class CheckListMasterDB
    {

        readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Expression-bodied, so every access builds a new clConn; within one method, building the
        /// parameters and running the query each use their own instance.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);
        /// <summary>
        /// The same options object is later handed to CommonUtilityDB in IsReffered.
        /// </summary>
        public CheckListMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Only IsObsolete is read from the argument, so the list holds either the obsolete or the
        /// active field types, never both.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckItemPointFieldTypeList(MyCheckPoint MyCheckPoint)
        {
            List<SelectListItem> ResutListItem = new List<SelectListItem>();
            string StoreProcedure = "select Id as Value, Title as Text from sSafety.tCheckItemPointFieldType where  IsObsolete=@rIsObsolete";
            try
            {
                // The bool is sent as its ToString form, "True" or "False", and GetSqlParam
                // receives it as a string.
                SqlParameter[] Parameters =
                {               
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,MyCheckPoint.IsObsolete.ToString()),
                   };


                // The column aliases Value and Text match the property names of SelectListItem,
                // which is how each row fills an item.
                ResutListItem = (await clConnObj.ExecuteSQLAsync<SelectListItem>(StoreProcedure, CommandType.Text, Parameters)).ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return ResutListItem;
        }





        /// <summary>
        /// Filters on organisation, store location and the obsolete flag together, so a group
        /// appears only for its own OrgId and StoreLocationId pair.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckItemGroupMasterList(CheckItemGroupMaster checkItemGroupMaster)
        {
            List<SelectListItem> ResutListItem = new List<SelectListItem>();
            string StoreProcedure = "select Id as Value, Title as Text from [sSupport].[tCheckItemGroupMaster] where OrgId=@rOrgId and StoreLocationId=@rStoreLocationId and IsObsolete=@rIsObsolete";
            try
            {
                SqlParameter[] Parameters =
                {               
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,checkItemGroupMaster.IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,checkItemGroupMaster.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt ,checkItemGroupMaster.OrgId.ToString())
                   };


                ResutListItem = (await clConnObj.ExecuteSQLAsync<SelectListItem>(StoreProcedure, CommandType.Text, Parameters)).ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResutListItem;
        }

        /// <summary>
        /// The Id, Title, StoreLocationId, UserId, TypeId and OrgId of the argument all go to
        /// sSafety.pCheckItemGet; any filtering on them happens inside the procedure.
        /// </summary>
        public async Task<List<CheckItemMaster>> GetCheckItemMasterList(CheckItemMaster CheckItemMaster)
        {
            List<CheckItemMaster> ResutListItem = new List<CheckItemMaster>();
            string StoreProcedure = "sSafety.pCheckItemGet";
            try
            {
                SqlParameter[] Parameters =
                {
               clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CheckItemMaster.Title ?? ""),
               clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,CheckItemMaster.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,CheckItemMaster.UserId.ToString()),
                clConnObj.GetSqlParam("@rTypeId",SqlDbType.BigInt,CheckItemMaster.TypeId.ToString()),
                  clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt ,CheckItemMaster.OrgId.ToString())              
                   };


                // Rows are mapped onto CheckItemMaster by the helper's generic execute, then
                // copied into a List.
                ResutListItem = (await clConnObj.ExecuteSQLAsync<CheckItemMaster>(StoreProcedure, CommandType.StoredProcedure, Parameters)).ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResutListItem;
        }


        /// <summary>
        /// Sends the full set of master fields, not just Id, to sSafety.pCheckItemGetById and keeps
        /// only the first returned row.
        /// </summary>
        public async Task<CheckItemMaster> GetCheckItemMasterById(CheckItemMaster CheckItemMaster)
        {
            CheckItemMaster ResutListItem = new CheckItemMaster();
            string StoreProcedure = "sSafety.pCheckItemGetById";
            try
            {
                SqlParameter[] Parameters =
                {
               clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
               clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CheckItemMaster.Title ??""),
               clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CheckItemMaster.Description??""),
               clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, CheckItemMaster.OrderIndex.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),

               clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,CheckItemMaster.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,CheckItemMaster.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt ,CheckItemMaster.OrgId.ToString())
                   };


                // FirstOrDefault returns null when the procedure yields no rows, so the caller may
                // get null here instead of the empty object created above.
                ResutListItem = (await clConnObj.ExecuteSQLAsync<CheckItemMaster>(StoreProcedure, CommandType.StoredProcedure, Parameters)).FirstOrDefault();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResutListItem;
        }

        /// <summary>
        /// Used by GetCheckItemMasterListById with only CheckItemMasterId set, so the other fields
        /// reach the procedure at their defaults.
        /// </summary>
        public async Task<List<CheckItemInChargeEmployee>> GetCheckItemInChargeEmployeeList(CheckItemInChargeEmployee checkItemInChargeEmployee)
        {
            List<CheckItemInChargeEmployee> ResutListItem = new List<CheckItemInChargeEmployee>();
            string StoreProcedure = "sSafety.pCheckItemInChargeEmployeeGet";
            try
            {
                SqlParameter[] Parameters =
                {
               clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemInChargeEmployee.Id.ToString()),
               clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkItemInChargeEmployee.CheckItemMasterId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, checkItemInChargeEmployee.EmployeeId.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemInChargeEmployee.IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,checkItemInChargeEmployee.UserId.ToString())       
                   };


                ResutListItem = (await clConnObj.ExecuteSQLAsync<CheckItemInChargeEmployee>(StoreProcedure, CommandType.StoredProcedure, Parameters)).ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResutListItem;
        }

        /// <summary>
        /// Text fields that are null go out as empty strings, numeric and bool fields as their
        /// string forms.
        /// </summary>
        public async Task<List<CheckItemCheckPoint>> GetCheckItemCheckPointList(CheckItemCheckPoint checkItemCheckPoint)
        {
            List<CheckItemCheckPoint> ResutListItem = new List<CheckItemCheckPoint>();
            string StoreProcedure = "sSafety.pCheckItemCheckPointGet";
            try
            {
                SqlParameter[] Parameters =
                {
               clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemCheckPoint.Id.ToString()),
               clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkItemCheckPoint.CheckItemMasterId.ToString()),
               clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar , checkItemCheckPoint.CheckPointGroup??""),
               clConnObj.GetSqlParam("@rCheckPointDescription", SqlDbType.NVarChar, checkItemCheckPoint.CheckPointDescription??""),
              clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, checkItemCheckPoint.TypeId.ToString()),
              clConnObj.GetSqlParam("@rTypeValueList", SqlDbType.NVarChar, checkItemCheckPoint.TypeValueList??""),
               clConnObj.GetSqlParam("@rDefaultValue", SqlDbType.NVarChar, checkItemCheckPoint.DefaultValue??""),
               clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, checkItemCheckPoint.Instruction??""),
               clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, checkItemCheckPoint.OrderIndex.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemCheckPoint.IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, checkItemCheckPoint.UserId.ToString())
                   };


                ResutListItem = (await clConnObj.ExecuteSQLAsync<CheckItemCheckPoint>(StoreProcedure, CommandType.StoredProcedure, Parameters)).ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResutListItem;
        }

        /// <summary>
        /// Order matters: the master is read first because the two child lists are stored on the
        /// returned object.
        /// </summary>
        public async Task<CheckItemMaster> GetCheckItemMasterListById(CheckItemMaster checkItemMaster)
        {
            CheckItemMaster ResultItem = new CheckItemMaster();
            try
            {
                // If no master row is found this is null, the next assignment throws, and the
                // catch logs and rethrows.
                ResultItem = await GetCheckItemMasterById(checkItemMaster);
                CheckItemInChargeEmployee checkItemInChargeEmployee = new CheckItemInChargeEmployee();
                // The child filters take the Id from the argument, not from the loaded row.
                checkItemInChargeEmployee.CheckItemMasterId = checkItemMaster.Id;
                ResultItem.CheckItemInChargeEmployeeList = await GetCheckItemInChargeEmployeeList(checkItemInChargeEmployee);
                CheckItemCheckPoint checkItemCheckPoint = new CheckItemCheckPoint();
                checkItemCheckPoint.CheckItemMasterId = checkItemMaster.Id;
                ResultItem.CheckItemCheckPointList = await GetCheckItemCheckPointList(checkItemCheckPoint);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResultItem;
        }

        /// <summary>
        /// Returns the scalar produced by sSafety.pCheckItemAddOrUpdate converted to int.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItem(CheckItemMaster CheckItemMaster)
        {
            int ResutVal = 0;
            string StoreProcedure = "sSafety.pCheckItemAddOrUpdate";
            try
            {
                SqlParameter[] Parameters =
                {
                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
                  clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CheckItemMaster.Title ??""),
                  clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CheckItemMaster.Description??""),
                  clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, CheckItemMaster.OrderIndex.ToString()),
                  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),
                  clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,CheckItemMaster.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,CheckItemMaster.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt ,CheckItemMaster.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, CheckItemMaster.TypeId.ToString()),
                   };
                // Convert.ToInt32 turns a null scalar into 0; a non-numeric scalar makes it throw,
                // which is logged and rethrown.
                ResutVal = (Convert.ToInt32((await clConnObj.ExecuteSQLScalarAsync(StoreProcedure, CommandType.StoredProcedure, Parameters))));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResutVal;
        }
        /// <summary>
        /// Serialises the whole list into one XML document so that
        /// sSafety.pCheckItemCheckPointAddOrUpdate receives every check point in a single call; an
        /// empty list sends just the empty root element.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItemCheckPoint(List<CheckItemCheckPoint> checkItemCheckPoint, CheckItemMaster CheckItemMaster)

        {
            int ResutVal = 0;
            string StoreProcedure = "sSafety.pCheckItemCheckPointAddOrUpdate";
            try
            {
                StringBuilder sb = new StringBuilder();
                // The procedure receives a <CheckPoints> root holding one self-closing
                // <CheckPoint> element per item, with every field written as an attribute.
                sb.Append("<CheckPoints>");

                foreach (CheckItemCheckPoint checkItemChkPoint in checkItemCheckPoint)
                {
                    sb.Append("<CheckPoint Id = '" + checkItemChkPoint.Id.ToString() + "'");
                    sb.Append(" CheckItemMasterId = '" + checkItemChkPoint.CheckItemMasterId.ToString() + "'");
                    // Free-text fields go through eqz so that quotes and angle brackets in user
                    // text are rewritten before they sit inside the single-quoted attribute
                    // values.
                    sb.Append(" CheckPointGroup = '" + eqz(checkItemChkPoint.CheckPointGroup) + "'");
                    sb.Append(" CheckPointDescription = '" + eqz(checkItemChkPoint.CheckPointDescription) + "'");
                    sb.Append(" TypeId = '" + checkItemChkPoint.TypeId.ToString() + "'");
                    sb.Append(" TypeValueList = '" + eqz(checkItemChkPoint.TypeValueList) + "'");
                    sb.Append(" DefaultValue = '" + eqz(checkItemChkPoint.DefaultValue) + "'");
                    sb.Append(" Instruction = '" + eqz(checkItemChkPoint.Instruction) + "'");
                    // OrderIndex and UserId are concatenated directly, which also uses their
                    // ToString forms.
                    sb.Append(" OrderIndex = '" + checkItemChkPoint.OrderIndex + "'");
                    sb.Append(" IsObsolete = '" + checkItemChkPoint.IsObsolete.ToString() + "'");
                    sb.Append(" UserId = '" + checkItemChkPoint.UserId + "'");
                    sb.Append(" />");
                }
                sb.Append("</CheckPoints>");

                // The location id comes from the static SessionHelper user profile rather than
                // from either argument, so this call depends on a session being set up.
                SqlParameter[] Parameters =
               {
               clConnObj.GetSqlParam("@CheckPointXML",SqlDbType.NVarChar ,sb.ToString()),
               clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int ,CheckItemMaster.OrgId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,CheckItemMaster.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                   };


                // The returned scalar is converted the same way as in CreateorUpdateCheckItem, and
                // null gives 0.
                ResutVal = (Convert.ToInt32((await clConnObj.ExecuteSQLScalarAsync(StoreProcedure, CommandType.StoredProcedure, Parameters))));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResutVal;
        }
        /// <summary>
        /// Asks CommonUtilityDB.CheckForReferalIntigrity about the tCheckItemMaster row with this
        /// Id and OrgId and returns its answer unchanged. With no try block, exceptions reach the
        /// caller without being logged here.
        /// </summary>
        public async Task<bool> IsReffered(CheckItemMaster CheckItemMaster)
        {

            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility commonUtilityRefresult = new CommonUtility();
            commonUtilityRefresult.TableEnumValue = TableEnum.tCheckItemMaster;
            commonUtilityRefresult.IsScreenNameReturn = true;
            commonUtilityRefresult.OrgId = (int)CheckItemMaster.OrgId;
            // Convert.ToInt32 throws OverflowException if Id is outside the int range.
            commonUtilityRefresult.TableRowId = Convert.ToInt32(CheckItemMaster.Id);
            bool CheckID = await commonUtilityDB.CheckForReferalIntigrity(commonUtilityRefresult);
            return CheckID;
        }


        /// <summary>
        /// Calls [sSafety].[pCheckItemMasterDelete] and returns its scalar as a status code.
        /// </summary>
        public async Task<int> DeleteCheckItemMaster(CheckItemMaster checkItemMaster)
        {
            int statusCode = 0;
            try
            {
                SqlParameter[] Parameters =
                {                   
                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemMaster.Id.ToString()),
                  clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,checkItemMaster.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,checkItemMaster.StoreLocationId.ToString())
                   };

                var response = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pCheckItemMasterDelete]", CommandType.StoredProcedure, Parameters);
                statusCode = Convert.ToInt32(response);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so on failure the caller gets 0 and
                // cannot tell it apart from a procedure that returned 0.
                Log.Error(ex, ex.Message);
            }
            return statusCode;
        }



        /// <summary>
        /// Returns the expected import column names for the check item master import, ordered by
        /// ColumnIndex; on error it logs and returns an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetImportFieldMaster()
        {
            DataSet dtdbtable = new DataSet();
            try
            {
                string dtfind = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName='CheckItemMaster' order by ColumnIndex";
                dtdbtable = (await clConnObj.getDataSetAsync(dtfind, CommandType.Text));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dtdbtable;
        }

        /// <summary>
        /// Validates the rows of ds.Tables[0] and returns either one "HtmlValidation" tuple whose
        /// Item2 holds all messages, one "Success" tuple whose Item2 is dt, or, after an exception,
        /// the messages gathered so far plus an "Error" tuple.
        /// </summary>
        public async Task<List<Tuple<string, Object, int, bool>>> GetDataTableResult(DataSet ds, DataTable dt)
        {
            List<Tuple<string, Object, int, bool>> result = new List<Tuple<string, Object, int, bool>>();
            try
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    if (ds.Tables[0].Rows[i]["CheckPointGroup"].ToString() == "")
                    {
                        result.Add(new Tuple<string, object, int, bool>("Enter Check Point Group at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    else
                    {
                        // The chain collapses runs of spaces and decodes a few HTML entities. For
                        // example, "a   b" becomes "a<><><>b", then "a<>b", then "a b", and
                        // "&amp;" becomes "&".
                        ds.Tables[0].Rows[i]["CheckPointGroup"] = ds.Tables[0].Rows[i][0].ToString().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("&quot;", "\"").Replace("&amp;", "&");
                    }
                    // This check runs on the raw value without trimming, so a cell holding only
                    // spaces passes here.
                    if (ds.Tables[0].Rows[i]["CheckPointDescription"].ToString() == "")
                    {
                        result.Add(new Tuple<string, object, int, bool>("Enter Check Point Description at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    else
                    {
                        // Normalised with the same chain as CheckPointGroup above, and written
                        // back into the row.
                        ds.Tables[0].Rows[i]["CheckPointDescription"] = ds.Tables[0].Rows[i]["CheckPointDescription"].ToString().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("&quot;", "\"").Replace("&amp;", "&");
                    }                   
                    string query = "Select CheckPointGroup,CheckPointDescription,TypeId as Type,TypeValueList,DefaultValue,Instruction,OrderIndex " +
                        " from sSupport.tCheckItemCheckPoint " +
                        " where replace(CheckPointGroup,CHAR(39),'')=@rCheckPointGroup";
                    SqlParameter[] queryParameters =
                    {
                        clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar, ds.Tables[0].Rows[i][0].ToString().Trim().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("'", ""))
                    };
                    await clConnObj.getDataSetAsync(query, CommandType.Text, queryParameters);

                    // Catches cells that were blank after trimming, such as "   ", which passed
                    // the raw empty check above but become empty once normalised.
                    if (ds.Tables[0].Rows[i]["CheckPointGroup"].ToString().Trim() == "")
                    {
                        result.Add(new Tuple<string, object, int, bool>("Enter Check Point Group at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    if (ds.Tables[0].Rows[i]["CheckPointDescription"].ToString().Trim() == "")
                    {
                        result.Add(new Tuple<string, object, int, bool>("Enter Check Point at line no: " + (i + 1).ToString(), null, -1, false));
                    }

                    // The Type column must exist in the table; if it is missing, the indexer
                    // throws and the method returns the "Error" tuple.
                    if (ds.Tables[0].Rows[i]["Type"].ToString() == "")
                    {
                        result.Add(new Tuple<string, object, int, bool>("Enter Type at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    else if (ds.Tables[0].Rows[i]["Type"].ToString().Trim().ToUpper() != "LIST" && ds.Tables[0].Rows[i]["Type"].ToString().Trim().ToUpper() != "NUMERIC" && ds.Tables[0].Rows[i]["Type"].ToString().Trim().ToUpper() != "TEXT" && ds.Tables[0].Rows[i]["Type"].ToString().Trim().ToUpper() != "CHECK BOX")
                    {
                        result.Add(new Tuple<string, object, int, bool>("Enter Proper Type at line no: " + (i + 1).ToString(), null, -1, false));
                    }

                    if (ds.Tables[0].Rows[i]["OrderIndex"].ToString() == "")
                    {
                        result.Add(new Tuple<string, object, int, bool>("Enter Order Index at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    // stncount1 receives the parsed value but is used only for the success test.
                    int stncount1 = 0;
                    if (ds.Tables[0].Rows[i]["OrderIndex"].ToString() != "")
                    {
                        // int.TryParse uses the current culture's integer rules; "12" passes while
                        // "1.5" or "abc" add a message.
                        if (!int.TryParse(ds.Tables[0].Rows[i]["OrderIndex"].ToString(), out stncount1))
                        {
                            result.Add(new Tuple<string, object, int, bool>("Order Index must be int at line no: " + (i + 1).ToString(), null, -1, false));
                        }
                    }
                    DateTime ExpDate;
                    // An empty ExpiryDate is allowed; only a filled cell is checked.
                    if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "" && ds.Tables[0].Rows[i]["ExpiryDate"].ToString().Length > 0)
                    {
                        // The format is exact, so the day and month need two digits each and a
                        // value with a time part fails.
                        if (!DateTime.TryParseExact(ds.Tables[0].Rows[i]["ExpiryDate"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ExpDate))
                        {
                            result.Add(new Tuple<string, object, int, bool>("Expiry Date is not in correct format: " + (i + 1).ToString(), null, -1, false));
                        }
                        else if (ExpDate < DateTime.Now.Date)
                        {
                            result.Add(new Tuple<string, object, int, bool>("Expiry Date is in the past: " + (i + 1).ToString(), null, -1, false));
                        }
                    }
                }

                // Every message added in the loop has Item3 of -1 and Item4 of false, so every one
                // of them is gathered below.
                if (result != null && result.Count > 0)
                {
                    string htmlvalidation = string.Empty;
                    foreach (Tuple<string, object, int, bool> dr in result)
                    {
                        if (!dr.Item4 && dr.Item3 < 0)
                        {
                            // Each message gets a leading space and a trailing newline; two errors
                            // produce " Enter Type at line no: 2\n Enter Order Index at line no:
                            // 3\n", with Environment.NewLine as the line end.
                            htmlvalidation += " " + dr.Item1 + Environment.NewLine;
                        }
                    }

                    if (!string.IsNullOrEmpty(htmlvalidation))
                    {
                        // The message tuples are discarded, and only the single combined tuple is
                        // returned.
                        result = null;
                        result = new List<Tuple<string, object, int, bool>>();
                        result.Add(new Tuple<string, object, int, bool>("HtmlValidation", htmlvalidation, -1, false));
                    }
                }
                else
                {
                    // Success is reported only when no row added a message; dt is passed through
                    // as it is, and the edits made to ds are not copied into it.
                    result.Add(new Tuple<string, object, int, bool>("Success", dt, 1, true));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Appended to any tuples already gathered, so callers may see row messages and
                // "Error" in the same list.
                result.Add(new Tuple<string, object, int, bool>("Error", null, -1, false));
            }

            return result;
        }



        /// <summary>
        /// Rewrites &amp;, &gt;, double quote, &lt; and single quote as #amp;, #gt;, #quot;, #lt;
        /// and #39; so they cannot end an attribute value or start a tag in the XML built above;
        /// null is returned unchanged.
        /// </summary>
        internal static string eqz(string str)
        {
            if (str != null)
            {
                // Replacements run in order, so an input like "a<b" becomes "a#lt;b" and "it's"
                // becomes "it#39;s".
                str = str.Replace("&", "#amp;");
                str = str.Replace(">", "#gt;");
                str = str.Replace("\"", "#quot;");
                str = str.Replace("<", "#lt;");
                str = str.Replace("'", "#39;");
                str = str.Replace("#39;'", "\"");
            }
            return str;
        }
    }
}
