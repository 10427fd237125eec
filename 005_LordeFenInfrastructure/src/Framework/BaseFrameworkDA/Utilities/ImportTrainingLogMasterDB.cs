/*
 * Validates the rows of an import table against the organisation's employees, training types and
 * existing training-log entries, and bulk-inserts them into sHrm.tTrainingLogMaster only when
 * every row passes. ImportClickValidate drives the work. It loads the three reference tables in
 * one batch and reads the per-organisation row counter through GetMaxIdForProvider to number the
 * new rows. It then adds typed columns to the caller's first table and fills them row by row while
 * collecting messages. Only an empty message list leads to SqlBulkCopy and then to setting the
 * counter to the table's highest Id, and organisation, location and user values all come from
 * SessionHelper's current profile.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities
{
    public class ImportTrainingLogMasterDB
    {
        /// <summary>
        /// Kept so that each read of clConnObj can build its own clConn from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Expression-bodied, so every read creates a new clConn instance; separate calls within
        /// one method do not share an instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        public ImportTrainingLogMasterDB(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Reads the stored Id counter in sCommon.tTableRowId for the session's organisation and
        /// this table, giving 0 when the stored value is null. On an error it logs and returns an
        /// empty DataSet, so a caller that indexes Tables[0] then gets an exception.
        /// </summary>
        public async System.Threading.Tasks.Task<DataSet> GetMaxIdForProvider()
        {
            DataSet dsExcel = new DataSet();
            try
            {
                string strSql = "select isnull(CurrentNumber,0) as 'CurrentNumber' from sCommon.tTableRowId where OrgId=@rOrgId and TableTitle='sHrm.tTrainingLogMaster'";
                dsExcel = await clConnObj.getDataSetAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return dsExcel;
        }

        /// <summary>
        /// Returns the FieldName column for the ImportTrainingLogMaster functionality in
        /// ColumnIndex order; on an error it logs and returns an empty DataSet.
        /// </summary>
        public async System.Threading.Tasks.Task<DataSet> GetImportField()
        {
            DataSet dsExcel = new DataSet();
            try
            {
                string strSql = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName=@rFunctionalityName order by ColumnIndex";
                dsExcel = await clConnObj.getDataSetAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportTrainingLogMaster"));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return dsExcel;
        }

        /// <summary>
        /// Returns a dictionary with one code/message entry: -2 when the first table has no rows,
        /// -101 with all collected messages, 1 after the insert and counter update, -3 when the
        /// counter step does not report 1, and no entry when an exception is caught. The caller's
        /// first table is changed in place, with thirteen columns added and filled even when
        /// validation fails. The ConnectionString argument is used only for the bulk copy, and all
        /// reads go through clConnObj.
        /// </summary>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> ImportClickValidate(DataSet dtExcelData, IOptions<ConnectionStrings> ConnectionString)
        {
            string Validate = "";
            // Cells are read by position: 0 is the employee code, 1 the training type title, 2 the
            // training date text and 3 the due date.
            DataTable dt = dtExcelData.Tables[0];
            Dictionary<string, object> Dic = new Dictionary<string, object>();
            DataTable TrainingTypeMasterDs;
            DataTable EmployeeMasterDs;
            DataTable TrainingLogMasterDs;
            try
            {
                // Three statements in one command come back as three tables in this order:
                // training types, employees and existing log entries, each limited to non-obsolete
                // rows of the session's organisation.
                string strSqlLocation = "select Id,Title from sHrm.tTrainingTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                strSqlLocation = strSqlLocation + " select Id,Code from sHrm.tEmployeeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                strSqlLocation = strSqlLocation + " select Id,EmployeeId,TrainingTypeId,TrainingDate,TrainingDueDate from sHrm.tTrainingLogMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                DataSet dsLocationdetails = await clConnObj.getDataSetAsync(strSqlLocation, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                TrainingTypeMasterDs = dsLocationdetails.Tables[0];
                EmployeeMasterDs = dsLocationdetails.Tables[1];
                TrainingLogMasterDs = dsLocationdetails.Tables[2];
                // The counter query's first cell; new Ids are counted on from this value.
                int maxIdcnt = Convert.ToInt32((await GetMaxIdForProvider()).Tables[0].Rows[0][0]);
                // These columns hold the resolved keys and audit values and carry the same names
                // as the destination columns mapped for the bulk copy; Add throws if the table
                // already has a column with one of these names.
                dt.Columns.Add("Id", typeof(int));
                dt.Columns.Add("EmployeeId", typeof(long));
                dt.Columns.Add("TrainingDate", typeof(DateTime));
                dt.Columns.Add("TrainingDueDate", typeof(DateTime));
                dt.Columns.Add("TrainingTypeId", typeof(int));
                dt.Columns.Add("StoreLocationId", typeof(int));
                dt.Columns.Add("LocationId", typeof(int));
                dt.Columns.Add("CreatedUserId", typeof(long));
                dt.Columns.Add("CreatedDateTime", typeof(DateTime));
                dt.Columns.Add("UpdatedUserId", typeof(long));
                dt.Columns.Add("UpdatedDateTime", typeof(DateTime));
                dt.Columns.Add("IsObsolete", typeof(bool));
                dt.Columns.Add("OrgId", typeof(int));
                if (dt.Rows.Count > 0)
                {
                    // The counter is raised before each use, so reported line numbers start at 2:
                    // row index 0 is Line No 2 and index 4 is Line No 6.
                    int excelrows = 1;
                    for (int index = 0; index <= dt.Rows.Count - 1; index++)
                    {
                        excelrows = excelrows + 1;
                        // A row whose first three cells are all blank ends the loop with a
                        // message, so the rows after it are neither checked nor filled, and the
                        // import is refused.
                        if (string.IsNullOrEmpty(dt.Rows[index][0].ToString().Trim()) && string.IsNullOrEmpty(dt.Rows[index][1].ToString().Trim()) && string.IsNullOrEmpty(dt.Rows[index][2].ToString().Trim()))
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + excelrows.ToString() + " Please Enter Proper Value.";
                                break;
                            }
                            else
                            {
                                Validate = " Line No  " + excelrows.ToString() + " Please Enter Proper Value.";
                                break;
                            }
                        }
                        // Ids continue from the counter, for example counter 40 gives rows 41, 42
                        // and so on. When the counter is 0, ids start at 1.
                        if (maxIdcnt >= 0)
                        {
                            dt.Rows[index]["Id"] = maxIdcnt + 1;
                            maxIdcnt = maxIdcnt + 1;
                        }
                        if (dt.Rows[index][0].ToString().Trim() != null && dt.Rows[index][0].ToString().Trim() != "")
                        {
                            // The code is decoded from HTML entities and non-breaking spaces
                            // become plain spaces. Single quotes are then doubled so the value
                            // stays one literal inside the quoted filter; for example A'1 becomes
                            // 'A''1'.
                            var EmployeeCheck = EmployeeMasterDs.Select("Code = '" + ReplaceReverseSpecialChar(dt.Rows[index][0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                            if (EmployeeCheck.Length != 0)
                            {
                                // The first match is compared again as upper-case decoded text. A
                                // match that differs here is reported like no match, and only an
                                // equal one writes its Id into EmployeeId.
                                if (ReplaceReverseSpecialChar(dt.Rows[index][0].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(EmployeeCheck[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + excelrows.ToString() + " Employee Code Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + excelrows.ToString() + " Employee Code Cannot be found.";
                                    }
                                }
                                else
                                {
                                    dt.Rows[index]["EmployeeId"] = EmployeeCheck[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + excelrows.ToString() + " Employee Code Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + excelrows.ToString() + " Employee Code Cannot be found.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + excelrows.ToString() + "Employee Code Cannot be blank.";
                            }
                            else
                            {
                                Validate = "  Line No  " + excelrows.ToString() + "Employee Code Cannot be blank.";
                            }
                        }
                        // The training type goes through the same decode, Select, recheck and
                        // report steps against Title, and a match writes the type's Id into
                        // TrainingTypeId.
                        if (dt.Rows[index][1].ToString().Trim() != null && dt.Rows[index][1].ToString().Trim() != "")
                        {
                            var TrainingTypeCheck = TrainingTypeMasterDs.Select("Title = '" + ReplaceReverseSpecialChar(dt.Rows[index][1].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")).Replace("'", "''") + "'");
                            if (TrainingTypeCheck.Length != 0)
                            {
                                if (ReplaceReverseSpecialChar(dt.Rows[index][1].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar(TrainingTypeCheck[0].ItemArray[1].ToString().Trim()).ToUpper())
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + excelrows.ToString() + " Training Type Cannot be found.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + excelrows.ToString() + " Training Type Cannot be found.";
                                    }
                                }
                                else
                                {
                                    dt.Rows[index]["TrainingTypeId"] = TrainingTypeCheck[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line  No  " + excelrows.ToString() + " Training Type Cannot be found.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + excelrows.ToString() + " Training Type Cannot be found.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + excelrows.ToString() + "Training Type Cannot be blank.";
                            }
                            else
                            {
                                Validate = "  Line No  " + excelrows.ToString() + "Training Type Cannot be blank.";
                            }
                        }
                        if (dt.Rows[index][2].ToString().Trim() != null && dt.Rows[index][2].ToString().Trim() != "")
                        {
                            // The date is parsed and checked only when both EmployeeId and
                            // TrainingTypeId were resolved, and a DBNull cell gives an empty
                            // string here. When either lookup failed, the date text stays in the
                            // cell and is still converted further down.
                            if (dt.Rows[index]["EmployeeId"].ToString()!="" && dt.Rows[index]["TrainingTypeId"].ToString() != "")
                            {
                                // The untrimmed text must match dd/MM/yyyy exactly, and on failure
                                // the cell becomes DBNull so the later checks skip it. A parsed
                                // date is then looked up among existing entries for the same
                                // employee and type, written as #MM/dd/yyyy# because DataTable
                                // filter expressions read date literals in that order.
                                DateTime dateValueTrainingDate;
                                if (!DateTime.TryParseExact(dt.Rows[index][2].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateValueTrainingDate))
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br/> Line No  " + excelrows.ToString() + " Training Date is not proper.";
                                    }
                                    else
                                    {
                                        Validate = " Line No  " + excelrows.ToString() + " Training Date is not proper.";
                                    }
                                    dt.Rows[index][2] = DBNull.Value;
                                }
                                else if (TrainingLogMasterDs .Select("TrainingDate = #" + dateValueTrainingDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "# and EmployeeId = " + dt.Rows[index]["EmployeeId"].ToString() + "and TrainingTypeId = " + dt.Rows[index]["TrainingTypeId"].ToString()).Length != 0)
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate =Validate + "<br> Line  No  " + excelrows.ToString() + " Data is already exists.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + excelrows.ToString() + " Data is already exists.";
                                    }
                                }
                                // A date later than the current local time is refused, and a cell
                                // cleared above is skipped. A duplicate and a future date can both
                                // be reported for the same row.
                                if (dt.Rows[index][2] != DBNull.Value && dateValueTrainingDate > Convert.ToDateTime(DateTime.Now))
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line  No  " + excelrows.ToString() + " Training Date should not be in Future Date.";
                                    }
                                    else
                                    {
                                        Validate = "  Line No  " + excelrows.ToString() + " Training Date should not be in Future Date.";
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + excelrows.ToString() + " Training Date Cannot be blank.";
                            }
                            else
                            {
                                Validate = "  Line No  " + excelrows.ToString() + " Training Date Cannot be blank.";
                            }
                            // Clearing the cell lets the due-date comparison and the TrainingDate
                            // conversion below treat the row as having no date.
                            dt.Rows[index][2] = DBNull.Value;

                        }
                        // ParseTrainingDateText returns null for text it cannot read, and a
                        // comparison with null is false. Only a readable training date on or after
                        // the due date adds this message, so equal dates are refused too.
                        if (dt.Rows[index][3] != DBNull.Value && dt.Rows[index][2] != DBNull.Value && ParseTrainingDateText(dt.Rows[index][2]) >= Convert.ToDateTime(dt.Rows[index][3]))
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line  No  " + excelrows.ToString() + " Training Due Date have to be greater than Training Date.";
                            }
                            else
                            {
                                Validate = "  Line No  " + excelrows.ToString() + " Training Due Date have to be greater than Training Date";
                            }
                        }
                        // The trimmed text is read as dd/MM/yyyy and stored as a DateTime; text
                        // that does not match is stored as null.
                        dt.Rows[index]["TrainingDate"] = dt.Rows[index][2] == DBNull.Value ? DBNull.Value : (object)ParseTrainingDateText(dt.Rows[index][2]) ?? DBNull.Value;
                        // The due date goes through Convert.ToDateTime, not the fixed dd/MM/yyyy
                        // parse used for the training date, and an empty due date stays null.
                        dt.Rows[index]["TrainingDueDate"] = dt.Rows[index][3] != DBNull.Value ? Convert.ToDateTime(dt.Rows[index][3]) : DBNull.Value;
                        // Location, store location, both user ids and organisation come from the
                        // current session profile and are the same for every row; string values
                        // are converted by the DataTable to the column types.
                        dt.Rows[index]["LocationId"] = SessionHelper.SecuritySession.UserProfile.LocationId.ToString();
                        dt.Rows[index]["StoreLocationId"] = SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString();
                        dt.Rows[index]["CreatedUserId"] = SessionHelper.SecuritySession.UserProfile.UserId.ToString();
                        // The timestamp is written directly as a DateTime value.
                        dt.Rows[index]["CreatedDateTime"] = DateTime.Now;
                        dt.Rows[index]["UpdatedUserId"] = SessionHelper.SecuritySession.UserProfile.UserId.ToString();
                        dt.Rows[index]["UpdatedDateTime"] = DateTime.Now;
                        dt.Rows[index]["IsObsolete"] = false;
                        dt.Rows[index]["OrgId"] = SessionHelper.SecuritySession.UserProfile.OrgId;
                    }
                }
                else
                {
                    // With no rows the method returns at once, before any validation or insert,
                    // but after the columns above were already added.
                    Dic.Add("-2", "No Record Found");
                    return Dic;
                }
                // A single message blocks the insert for every row.
                if (string.IsNullOrEmpty(Validate))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // The bulk copy opens its own connection from the passed ConnectionString,
                        // not through clConnObj. Only the mapped columns are sent, so the table's
                        // own text columns are left out.
                        using (SqlBulkCopy objbulk = new SqlBulkCopy(ConnectionString.Value.DefaultConnection))
                        {
                            objbulk.DestinationTableName = "[sHrm].[tTrainingLogMaster]";
                            objbulk.ColumnMappings.Add("Id", "Id".Trim());
                            objbulk.ColumnMappings.Add("EmployeeId", "EmployeeId".Trim());
                            objbulk.ColumnMappings.Add("TrainingTypeId", "TrainingTypeId".Trim());
                            objbulk.ColumnMappings.Add("TrainingDate", "TrainingDate".Trim());
                            objbulk.ColumnMappings.Add("TrainingDueDate", "TrainingDueDate".Trim());
                            objbulk.ColumnMappings.Add("LocationId", "LocationId".Trim());
                            objbulk.ColumnMappings.Add("StoreLocationId", "StoreLocationId".Trim());
                            objbulk.ColumnMappings.Add("CreatedUserId", "CreatedUserId".Trim());
                            objbulk.ColumnMappings.Add("CreatedDateTime", "CreatedDateTime".Trim());
                            objbulk.ColumnMappings.Add("UpdatedUserId", "UpdatedUserId".Trim());
                            objbulk.ColumnMappings.Add("UpdatedDateTime", "UpdatedDateTime".Trim());
                            objbulk.ColumnMappings.Add("IsObsolete", "IsObsolete".Trim());
                            objbulk.ColumnMappings.Add("OrgId", "OrgId".Trim());
                            // Rows are sent to the server in batches of up to 10000.
                            objbulk.BatchSize = 10000;
                            objbulk.WriteToServer(dt);
                        }
                        // After the insert, the counter is set to the highest Id in
                        // sHrm.tTrainingLogMaster so that the next import numbers on from there.
                        // The leading select 1 gives the batch a first result of 1, and that value
                        // is what the check below compares.
                        string updateData = "select 1; update sCommon.tTableRowId set CurrentNumber = (select max(Id) from sHrm.tTrainingLogMaster) where OrgId=@rOrgId and TableTitle='sHrm.tTrainingLogMaster'";
                        if (Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(updateData, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()))) == 1)
                        {
                            Dic.Add("1", "Imported Successfully.");
                        }
                        else
                        {
                            Dic.Add("-3", "Save Some problem");
                        }
                    }
                }
                else
                {
                    // Holds the joined messages; every message after the first is preceded by a
                    // <br> tag.
                    Dic.Add("-101", Validate);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and the dictionary is returned without an entry, also
                // when it happens after WriteToServer has sent the rows.
                Log.Error(e, e.Message);
            }
            return Dic;
        }

        /// <summary>
        /// Turns a fixed set of HTML entities back into characters. &amp;amp; is replaced first, so
        /// a twice-escaped entity is decoded twice: &amp;amp;lt; becomes &amp;lt; and then &lt;.
        /// </summary>
        private string ReplaceReverseSpecialChar(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", @"""");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // Removes any amp; still left after the first step; for example &amp;amp; becomes
            // &amp; at the first replace and & here.
            str = str.Replace("amp;", "");
            str = str.Replace("&#176;", "°");
            str = str.Replace("&#39;", @"'");
            return str;
        }

        /// <summary>
        /// Trims the value and reads it as dd/MM/yyyy with the invariant culture. DBNull, text with
        /// a time part or any other layout gives null instead of an exception.
        /// </summary>
        private static DateTime? ParseTrainingDateText(object value)
        {
            DateTime parsed;
            if (value != DBNull.Value && DateTime.TryParseExact(value.ToString().Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
            {
                return parsed;
            }
            return null;
        }
    }
}
