/*
 * Serves the AJAX handlers and loading helpers of the examination custom search page. Each query
 * reads an SQL text file through SqlFileReader and runs it through clConnObj, usually with the
 * user's OrgId from SecuritySession, and maps the rows to SelectListItem lists that are mostly
 * returned as JSON. LoadDropDown fills the page's lists and their History twins from one batched
 * query, and DatasetTolist maps the Value and Text columns of each result table into items.
 * OnGetViewReport turns a generated DataSet into a tab-separated file download, and
 * OnPostPivotDetail keeps a pivot filter in session. The JSON handlers log errors through Serilog
 * and answer with the number 0, so the client must tell 0 apart from a list.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using Newtonsoft.Json.Linq;
using LordeFen.Web.Controllers;
using static LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch.IndexModel;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{

    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns the companies of the given company groups for the caller's organization, as
        /// Value/Text pairs for a dropdown.
        /// </summary>
        public JsonResult OnGetCompanyGroupChange(string CompanyGroupId)
        {
            try
            {
                // Stripping single quotes turns an id list such as "3,'7'" into "3,7". The value
                // still travels as an SQL parameter. A null id throws here, and the handler then
                // answers 0.
                CompanyGroupId = CompanyGroupId.Replace("'", "");
                string SQL_SelectCompanyByGroupforDDL = SqlFileReader.GetSqlFile(SqlFilePaths.comp_lic_comcd_row_sel_uspComlGroupCmbLoad_SqlFile_Path);
                // .Result blocks the request thread until the query finishes. A failure inside the
                // query surfaces as an AggregateException, which the catch below still logs.
                var CompanyList = clConnObj.ExecuteSQLAsync<SelectListItem>(SQL_SelectCompanyByGroupforDDL, CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, CompanyGroupId.ToString())
                }).Result;
                return new JsonResult(CompanyList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, because the try block returns on success.
            return new JsonResult(0);
        }

        public async Task<JsonResult> OnGetFeildListChange(string ColumnTypeId)
        {
            try
            {
                var FeildListItem = await BindFeildList(ColumnTypeId);
                return new JsonResult(FeildListItem);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Loads the selectable report fields for a column type. It is used both by the JSON
        /// handler above and as a plain list source.
        /// </summary>
        public async Task<List<SelectListItem>> BindFeildList(string ColumnTypeId)
        {
            try
            {
                ColumnTypeId = ColumnTypeId.Replace("'", "");
                List<SelectListItem> FeildListItem = new();
                string SQL_SelectFeildList = SqlFileReader.GetSqlFile(SqlFilePaths.topproject_row_sel_uspCustomReportFieldListLoad_SqlFile_Path);
                var SelectFeildList = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL_SelectFeildList, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar,false.ToString()),
                    clConnObj.GetSqlParam("@rColumnType", SqlDbType.NVarChar,ColumnTypeId.ToString())
                });
                // Select sets Text on the same SelectListItem objects the query returned, so only
                // the display name changes and Value is kept.
                var list = SelectFeildList.Select(item =>
                {
                    if (item.Text == "StoreLocationName")
                    {
                        item.Text = "SubLocation";
                    }
                    return item;
                }).ToList();
                FeildListItem = list.ToList();
                return FeildListItem;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // On failure this falls back to the page's FeildList, which holds whatever
            // LoadDropDown set on this instance and is null if that never ran.
            return FeildList;
        }
        public async Task<IActionResult> OnGetViewReport(long id, string Title, string ColumnIds)
        {
            try
            {
                // An id of zero or less skips the export and just renders the page, as does any
                // exception.
                if (id > 0)
                {
                    DataSet ds = await GenerateReport(id, Title, ColumnIds);
                    var fileName = Title;
                    // This calls ExportToExcelCommon's conversion, not the static method of the
                    // same name at the end of this class.
                    byte[] fileBytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    // The body is tab-separated text served under an .xls name, and Title is used
                    // unchanged as the file name.
                    return File(fileBytes, "application/text", fileName + ".xls");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return Page();
        }

        public async Task<JsonResult> OnPostPivotDetail([FromBody] object str)
        {
            // With no try block, a body that is not a JSON object makes JObject.Parse throw out of
            // the handler. The session keeps the object as Newtonsoft re-serializes it, not the
            // raw request text.
            JObject obj = JObject.Parse(str.ToString());
            HttpContext.Session.SetString("PivotFilter", obj.ToString());

            return new JsonResult(null);
        }
        public JsonResult OnGetOrganizationDepartmentChange(string DepartmentGroupId)
        {
            try
            {
                // Follows the same pattern as OnGetCompanyGroupChange, but @rIsObsolete is passed
                // as Bit here rather than NVarChar.
                DepartmentGroupId = DepartmentGroupId.Replace("'", "");
                string SQL_getOrganizationDepartmentListOrgIdDepartmentGroupId = SqlFileReader.GetSqlFile(SqlFilePaths.org_dept_grp_org_dept_map_row_sel_uspOrgDepartmentListOrgIdDepartmentGroupIdGet_SqlFile_Path);
                var OrganizationDepartmentList = clConnObj.ExecuteSQLAsync<SelectListItem>(SQL_getOrganizationDepartmentListOrgIdDepartmentGroupId, CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, DepartmentGroupId)
                }).Result;
                return new JsonResult(OrganizationDepartmentList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }

        public async Task<JsonResult> OnGetReportList()
        {
            try
            {
                // The call is awaited only for its effect, and the response is whatever
                // _lstReportList holds afterwards.
                await GetExaminationCustomReportList();
                return new JsonResult(_lstReportList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        #region Function
        public List<SelectListItem> BindOrganizationDepartmentCheckBoxList()
        {			
            // Reads the bound DepartmentGroupId property, not a request argument. With no try
            // block, query errors reach the caller.
            string StringFromCheckBoxList = ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId);
            string SQL_getOrganizationDepartmentListOrgIdDepartmentGroupId = SqlFileReader.GetSqlFile(SqlFilePaths.org_dept_grp_org_dept_map_row_sel_uspDepartmentListGet_SqlFile_Path);
            var OrganizationDepartmentList = clConnObj.ExecuteSQLAsync<SelectListItem>(SQL_getOrganizationDepartmentListOrgIdDepartmentGroupId, CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, StringFromCheckBoxList.ToString())
                }).Result;
            return OrganizationDepartmentList.ToList();
        }

        #endregion
        /// <summary>
        /// Uses the same SQL file as OnGetCompanyGroupChange but takes the ids from the bound
        /// CompanyGroupId property, with no quote stripping and no try block.
        /// </summary>
        public List<SelectListItem> BindCompanyCheckBoxList()
        {
            string SQL_SelectCompanyByGroupforDDL = SqlFileReader.GetSqlFile(SqlFilePaths.comp_lic_comcd_row_sel_uspComlGroupCmbLoad_SqlFile_Path);
            var CompanyList = clConnObj.ExecuteSQLAsync<SelectListItem>(SQL_SelectCompanyByGroupforDDL, CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId))
                }).Result;
            return CompanyList.ToList();
        }

        public async Task LoadDropDown()
        {
            try
            {
                bool IsObsolete = false;
                // Passed as-is to ExaminationMainTypeMasterGet. Both examination lists use the
                // same arguments but come from separate calls, so they are separate lists.
                string Item = "0,8";
                ExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                ExaminationTypeListHistory = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);

                // Five SQL files are joined into one batch, so a single round trip returns one
                // result table per file. The table indexes below follow this order, and every file
                // gets the same four parameters.
                string SQL_EmployeeDepartmentList = SqlFileReader.GetSqlFile(SqlFilePaths.org_dept_grp_org_dept_map_row_get_uspEmployeeDepartmentListGet_SqlFile_Path);
                SQL_EmployeeDepartmentList += SqlFileReader.GetSqlFile(SqlFilePaths.MST_TOP_PROJECT_EXAMINATION_STATUS_SEL_UspExaminationStatusGet_SqlFile_Path);
                SQL_EmployeeDepartmentList += SqlFileReader.GetSqlFile(SqlFilePaths.MST_HEALTH_ASSESSMENT_TEMPLATE_MAIN_SEL_UspHealthAssessmentRoundGrpListGet_SqlFile_Path);
                SQL_EmployeeDepartmentList += SqlFileReader.GetSqlFile(SqlFilePaths.mst_store_location_00_base_uspSubLocationListGet_SqlFile_Path);
                SQL_EmployeeDepartmentList += SqlFileReader.GetSqlFile(SqlFilePaths.MST_TOP_PROJECT_02_FIELD_SEL_UspCustomReportFieldListLoad_SqlFile_Path);
                DataSet ds = await clConnObj.getDataSetAsync(SQL_EmployeeDepartmentList, CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))
                });
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Each list and its History twin come from separate DatasetTolist calls, so
                    // they hold separate item objects and can be marked selected independently.
                    EmployeeTypeList = DatasetTolist(ds.Tables[0]);
                    EmployeeTypeListHistory = DatasetTolist(ds.Tables[0]);

                    ExaminationStatus = DatasetTolist(ds.Tables[1]);
                    ExaminationStatusHistory = DatasetTolist(ds.Tables[1]);

                    RoundGroupList = DatasetTolist(ds.Tables[2]);
                    RoundGroupListHistory = DatasetTolist(ds.Tables[2]);

                    SubLocList = DatasetTolist(ds.Tables[3]);
                    SubLocListHistory = DatasetTolist(ds.Tables[3]);

                    // Field names are renamed here the same way BindFeildList renames them, so the
                    // first load and later AJAX reloads show the same text.
                    List<SelectListItem> CommonColumnTypeList = DatasetTolist(ds.Tables[4]);
                    FeildList = CommonColumnTypeList.Select(item =>
                    {
                        if (item.Text == "StoreLocationName")
                        {
                            item.Text = "SubLocation";
                        }
                        return item;
                    }).ToList();
                    // Both Selects run over the same CommonColumnTypeList items, so FeildList and
                    // FeildListHistory share SelectListItem objects, and a change to Selected or
                    // Text on one shows in the other.
                    FeildListHistory = CommonColumnTypeList.Select(item =>
                    {
                        if (item.Text == "StoreLocationName")
                        {
                            item.Text = "SubLocation";
                        }
                        return item;
                    }).ToList();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns null, not an empty list, for a null or empty table. Each row needs columns named
        /// Value and Text; if either is missing, an exception is logged and the result is also
        /// null. DBNull cells become empty strings through ToString.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> ls = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    ls = dt.AsEnumerable().Select(r => new SelectListItem { Value = r["Value"].ToString(), Text = r["Text"].ToString() }).ToList();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ls;
        }


        /// <summary>
        /// Builds tab-separated text from the first table of ds: a header line, then one line per
        /// row, with a tab after every cell and CRLF after every line, encoded as UTF-16. It
        /// rewrites cells in ds itself, so the caller sees the cleaned values. For example, row
        /// cells "=1+1" and "x\ny" become "1+1\tx y\t\r\n".
        /// </summary>
        public static byte[] GetByteData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                string strDataSet = "";
                string sHeader = "";
                byte[] bytes = null;

                for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                {
                    if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                    {
                        sHeader = sHeader.ToString() + Convert.ToString(ds.Tables[0].Columns[j].ColumnName) + "\t";
                    }
                }
                strDataSet = strDataSet + sHeader + "\r\n";
                // A cell starting with one of these characters loses every leading character from
                // the list, so the spreadsheet does not treat the cell as a formula. For example,
                // "=SUM(A1)" becomes "SUM(A1)" and "==x" becomes "x"; a number such as "-5" is kept.
                string[] specialChars = { "=", "-", "@", "%", "|" };
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string StrRow = "";
                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                        {
                            string clmn = ds.Tables[0].Columns[j].ColumnName;
                            // Newlines become spaces so a cell cannot break its line. The cleaned
                            // value is written back unless the cell is DBNull, which stays and
                            // prints as empty.
                            string value = ds.Tables[0].Rows[i][clmn].ToString().Replace("\n", " ");
                            if (ds.Tables[0].Rows[i][clmn] != DBNull.Value)
                                ds.Tables[0].Rows[i][clmn] = value;
                            // Values that parse as double in the current culture skip the check,
                            // which is how "-5" is kept while "-abc" becomes "abc".
                            if (!string.IsNullOrEmpty(value) && !double.TryParse(value, out _))
                            {
                                string Checkfirchar = value.Substring(0, 1);
                                for (int index = 0; index < specialChars.Length; index++)
                                {
                                    if (Checkfirchar == specialChars[index])
                                    {
                                        var value1 = value;
                                        value1 = value1.TrimStart(string.Concat(specialChars).ToCharArray());
                                        ds.Tables[0].Rows[i][clmn] = value1;
                                    }
                                }
                            }
                            // Reads the cell back from the table so it picks up the cleaning
                            // above, and drops any remaining CRLF pairs.
                            StrRow = StrRow.ToString() + Convert.ToString(ds.Tables[0].Rows[i][j].ToString().Replace("\r\n", "")) + "\t";
                        }
                    }
                    // A row is appended only when CheckNullString does not reduce its text to an
                    // empty string.
                    if (LordeFen.Core.Common.Common.CheckNullString(StrRow) != "")
                    {
                        strDataSet = strDataSet + StrRow + "\r\n";
                    }
                }
                if (LordeFen.Core.Common.Common.CheckNullString(strDataSet) != "")
                {
                    // Encoding.Unicode writes UTF-16 little-endian without a byte order mark, and
                    // bytes stays null if the check above fails.
                    bytes = System.Text.Encoding.Unicode.GetBytes(strDataSet);
                }
                return bytes;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            // After an exception, such as a DataSet with no tables, the result is an empty array
            // rather than null.
            return System.Text.Encoding.Unicode.GetBytes("");
        }
    }
}
