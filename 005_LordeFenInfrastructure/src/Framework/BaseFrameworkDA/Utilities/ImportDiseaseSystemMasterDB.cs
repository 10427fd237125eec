/*
 * Validates spreadsheet rows of codes and titles for sExamination.tDiseaseSystemMaster and
 * bulk-inserts them for the session user's organisation. ImportClickValidate loads the org's
 * non-obsolete codes and titles and the stored id counter from sCommon.tTableRowId. It then walks
 * the rows, giving each the next id, checking blanks, lengths and duplicates, and stamping audit
 * columns. Only when no message has been collected are the rows bulk-copied and the counter reset
 * to the table's highest Id. GetImportField separately lists the field names set up for this
 * import, and errors in each method are logged rather than thrown.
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
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities
{
    public class ImportDiseaseSystemMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each access builds a new clConn from the stored options, so every query below works
        /// through its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// The http context accessor is accepted but not stored; session values are read through
        /// the static SecuritySession instead.
        /// </summary>
        public ImportDiseaseSystemMasterDB(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context)
        {
            this.strConnectionString = strConnectionString;

        }

        /// <summary>
        /// Returns the stored id counter for this org; isnull turns a null CurrentNumber into 0,
        /// but when no counter row exists the table comes back with no rows. On failure the error
        /// is logged and an empty DataSet with no tables is returned.
        /// </summary>
        public async Task<DataSet> GetMaxIdForProvider()
        {
            DataSet SelUom = new DataSet();
            try
            {
                string qrySel = "select isnull(CurrentNumber,0) as 'CurrentNumber' from sCommon.tTableRowId where OrgId=@rOrgId and TableTitle='sExamination.tDiseaseSystemMaster'";
                SelUom = await clConnObj.getDataSetAsync(qrySel, CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,  LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return SelUom;
        }


        /// <summary>
        /// Lists the field names configured for this import, ordered by ColumnIndex; on failure an
        /// empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> GetImportField()
        {
            DataSet dt = new DataSet();
            try
            {
                string strQuery = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName=@rFunctionalityName order by ColumnIndex";
                dt = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[]  {
                                       clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar,"ImportDiseaseSystemMaster")});

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dt;
        }


        /// <summary>
        /// Column 0 of the first table is read as Code and column 1 as Title, and the bulk copy
        /// maps source columns by those names, so the sheet needs both at those positions. Result
        /// keys: 1 imported, -2 no rows, -3 counter update did not return 1, -101 validation
        /// messages; an exception leaves the dictionary empty.
        /// </summary>
        public async Task<Dictionary<string, object>> ImportClickValidate(DataSet dtExcelData, IOptions<ConnectionStrings> ConnectionString)
        {
            string Validate = "";
            DataTable dt = dtExcelData.Tables[0];
            Dictionary<string, object> Result = new Dictionary<string, object>();

            DataTable DiseaseSystemMasterDs;
            try
            {

                // Existing non-obsolete codes and titles for the org are loaded once, then
                // filtered in memory for each row.
                string qrySel = " select Id,Title,Code from sExamination.tDiseaseSystemMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                var SelUom = await clConnObj.getDataSetAsync(qrySel, CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                });


                DiseaseSystemMasterDs = SelUom.Tables[0];

                DataSet ProviderId = await GetMaxIdForProvider();
                // If no counter row exists, Rows[0] throws here and the catch returns an empty
                // result.
                int SaveProviderId = Convert.ToInt32(ProviderId.Tables[0].Rows[0][0]);

                // These columns are added to the caller's own table, so the DataSet passed in is
                // changed; the indexer "Id" used below finds "ID" because DataTable column lookup
                // falls back to a case-insensitive match.
                dt.Columns.Add("ID", typeof(int));
                dt.Columns.Add("CreatedUserId", typeof(long));
                dt.Columns.Add("CreatedDateTime", typeof(DateTime));
                dt.Columns.Add("UpdatedUserId", typeof(long));
                dt.Columns.Add("UpdatedDateTime", typeof(DateTime));
                dt.Columns.Add("IsObsolete", typeof(bool));
                dt.Columns.Add("OrgId", typeof(int));

                if (dt.Rows.Count > 0)
                {

                    // R starts at 1 and is incremented before use, so the first data row is
                    // reported as Line No 2, one line after a header.
                    int R = 1;
                    for (int j = 0; j <= dt.Rows.Count - 1; j++)
                    {
                        R = R + 1;

                        // A row with both Code and Title blank ends the scan: its message is added
                        // and later rows are neither checked nor stamped.
                        if (string.IsNullOrEmpty(dt.Rows[j][0].ToString().Trim()) && string.IsNullOrEmpty(dt.Rows[j][1].ToString().Trim()))
                        {
                            // Messages after the first are joined with <br>, so the combined text
                            // breaks into separate lines when shown as HTML.
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + R.ToString() + " Please Enter Proper Value.";
                                break;
                            }
                            else
                            {
                                Validate = " Line No  " + R.ToString() + " Please Enter Proper Value.";
                                break;
                            }
                        }

                        if (SaveProviderId >= 0)
                        {
                            // Ids continue from the stored counter: with CurrentNumber 40, three
                            // rows get 41, 42 and 43. When the counter is 0 or missing (isnull
                            // gives 0), ids start at 1.
                            dt.Rows[j]["Id"] = SaveProviderId + 1;
                            SaveProviderId = SaveProviderId + 1;
                        }

                        if (dt.Rows[j][0].ToString().Trim() != null && dt.Rows[j][0].ToString().Trim() != "")
                        {
                            // Single quotes are doubled so the value stays a literal inside the
                            // Select filter. A code counts as duplicate if it matches an existing
                            // row or any earlier sheet row; with rows "A1" then " a1 ", only the
                            // second is flagged.
                            if (DiseaseSystemMasterDs.Select("Code = '" + dt.Rows[j][0].ToString().Replace("'", "''") + "'").Length > 0 || IsRepeatedInSheet(dt, j, 0))
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + R.ToString() + " Code is Duplicate.";
                                }
                                else
                                {
                                    Validate = " Line No  " + R.ToString() + " Code is Duplicate.";
                                }
                            }
                            // Length is measured on the untrimmed text, so surrounding spaces
                            // count toward the 50 character limit.
                            if (dt.Rows[j][0].ToString().Length > 50)
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + R.ToString() + " You cannot Enter Code More then 50 character.";
                                }
                                else
                                {
                                    Validate = " Line No  " + R.ToString() + " You cannot Enter Code More then 50 character.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + R.ToString() + " Code Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + R.ToString() + " Code Cannot be blank.";
                            }
                        }
                        // Title gets the same blank, duplicate and length checks as Code, with a
                        // 100 character limit.
                        if (dt.Rows[j][1].ToString().Trim() != null && dt.Rows[j][1].ToString().Trim() != "")
                        {
                            if (DiseaseSystemMasterDs.Select("Title = '" + dt.Rows[j][1].ToString().Replace("'", "''") + "'").Length > 0 || IsRepeatedInSheet(dt, j, 1))
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + R.ToString() + " Title is Duplicate.";
                                }
                                else
                                {
                                    Validate = " Line No  " + R.ToString() + " Title is Duplicate.";
                                }
                            }
                            if (dt.Rows[j][1].ToString().Length > 100)
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + R.ToString() + "You cannot Enter Title More then 100 character.";
                                }
                                else
                                {
                                    Validate = "  Line No  " + R.ToString() + " You cannot Enter Title More then 100 character.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + R.ToString() + " Title Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + R.ToString() + " Title Cannot be blank.";
                            }
                        }

                        // The user id string is converted to the long column type when assigned.
                        dt.Rows[j]["CreatedUserId"] = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString();
                        // The date is written as a DateTime value into a DateTime column; the
                        // time portion is always midnight.
                        dt.Rows[j]["CreatedDateTime"] = System.DateTime.Today;
                        dt.Rows[j]["UpdatedUserId"] = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString();
                        dt.Rows[j]["UpdatedDateTime"] = System.DateTime.Today;
                        dt.Rows[j]["IsObsolete"] = false;
                        dt.Rows[j]["OrgId"] = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    }
                }
                else
                {
                    Result.Add("-2", "No Record Found");
                    return Result;
                }


                // Any collected message blocks the whole import; no row is written unless every
                // row passed.
                if (Validate == null || Validate == "")
                {

                    if (dt.Rows.Count > 0)
                    {

                        // The bulk copy opens its own connection from the ConnectionString
                        // argument, separate from the clConn queries and from the counter update
                        // that follows.
                        using (SqlBulkCopy objbulk = new SqlBulkCopy(ConnectionString.Value.DefaultConnection))
                        {

                            //Assign Destination table name  
                            objbulk.DestinationTableName = "[sExamination].[tDiseaseSystemMaster]";

                            objbulk.ColumnMappings.Add("Id", "Id".Trim());

                            // Trim and Replace act on the literal column name, so the destination
                            // is simply Code; cell values are copied unchanged.
                            objbulk.ColumnMappings.Add("Code", "Code".Trim().Replace("\u00A0", "").Replace("&nbsp", " "));
                            objbulk.ColumnMappings.Add("Title", "Title".Trim().Replace("\u00A0", "").Replace("&nbsp", " "));


                            objbulk.ColumnMappings.Add("CreatedUserId", "CreatedUserId".Trim());
                            objbulk.ColumnMappings.Add("CreatedDateTime", "CreatedDateTime".Trim());
                            objbulk.ColumnMappings.Add("UpdatedUserId", "UpdatedUserId".Trim());
                            objbulk.ColumnMappings.Add("UpdatedDateTime", "UpdatedDateTime".Trim());
                            objbulk.ColumnMappings.Add("IsObsolete", "IsObsolete".Trim());
                            objbulk.ColumnMappings.Add("OrgId", "OrgId".Trim());
                            objbulk.BatchSize = 10000;
                            // WriteToServer is the synchronous call, so this thread waits for the
                            // whole copy to finish.
                            objbulk.WriteToServer(dt);

                        }

                        // The leading select 1 makes 1 the batch's first result, the value checked
                        // below. The counter is set to max(Id) over the whole table, with no OrgId
                        // filter on that subquery.
                        string UpQry = "select 1; update sCommon.tTableRowId set CurrentNumber = (select max(Id) from sExamination.tDiseaseSystemMaster) where OrgId=@rOrgId and TableTitle='sExamination.tDiseaseSystemMaster'";

                        var iReturn = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(UpQry, CommandType.Text, new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    }));
                        // A value other than 1 reports -3, though the rows were already written by
                        // the bulk copy above.
                        if (iReturn == 1)
                        {
                            Result.Add("1", "Data Imported Successfully.");

                        }
                        else
                        {
                            Result.Add("-3", "Data Save Some problem");
                        }
                    }
                }
                else
                {
                    Result.Add("-101", Validate);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            return Result;
        }

        /// <summary>
        /// Returns true when the cell at row and col equals, after trimming and ignoring case, the
        /// same column in any earlier row. Each row is compared with all rows before it, so a sheet
        /// of n rows takes about n²/2 comparisons per column.
        /// </summary>
        private static bool IsRepeatedInSheet(DataTable dt, int row, int col)
        {
            for (int k = 0; k < row; k++)
            {
                if (string.Equals(dt.Rows[k][col].ToString().Trim(), dt.Rows[row][col].ToString().Trim(), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
