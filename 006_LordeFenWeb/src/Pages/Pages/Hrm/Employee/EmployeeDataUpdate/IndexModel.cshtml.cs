/*
 * Serves an employee data update page that takes values from an uploaded spreadsheet, matches them
 * to employee grid rows by code and turns them into an XML batch for a data update.
 * OnPostImportExcelFile reads a sheet already stored under the organisation's Content folder and
 * named in session. It pairs each posted grid row with its sheet row and stores the result, with
 * the chosen category and sub-category, in the page's _lstEmployeeDetails, CategoryId and
 * SubCategoryText. GetXMLData later reads those same three members to shape each employee's value.
 * GetEmployeeDataUpdateFromExcel instead reads the file straight from the form upload, then
 * deletes its temporary copy.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using System.Text;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using Microsoft.Extensions.Options;
using static LordeFen.Core.Common.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeDataUpdate
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Cleans a code read from the sheet the same way the import handler cleans posted codes,
        /// so both sides can be compared; for example "-=EMP001" loses its leading dash, then its
        /// "=", and becomes "EMP001".
        /// </summary>
        private static string NormalizeSheetCode(string code)
        {
            // Only one leading dash is removed; any later dashes stay part of the code.
            if (code.StartsWith("-"))
            {
                code = code.Substring(1);
            }
            // Also strips a " 00:00:00" time suffix, which appears when a cell holds a date and is
            // read back as text.
            return code.Replace("\"", "").Replace("=", "").Replace("+", "").Replace("@", "").Replace("%", "").Replace("|", "").Replace(" 00:00:00", "");
        }
        /// <summary>
        /// Builds one XML string with an &lt;Employees&gt; root and one nested &lt;Employees&gt;
        /// element per row in _lstEmployeeDetails, each holding EmployeeId, the update value and
        /// the current user's id.
        /// </summary>
        private string GetXMLData()
        {
            StringBuilder str = new StringBuilder();
            string strvariable = string.Empty;
            long updatedusr = SecuritySession.UserProfile.UserId;
            str.Append("<Employees>");
            foreach (var item in _lstEmployeeDetails)
            {
                long id = item.Id;
                long employeeId = item.EmployeeId;
                str.Append("<Employees>");
                str.Append("<EmployeeId>" + employeeId.ToString() + "</EmployeeId>");

                // CategoryId picks the group of fields, and SubCategoryText names the field within
                // it. That name decides whether the value is a lookup id, a date or free text.
                switch (CategoryId)
                {
                    case 2:
                        strvariable = SubCategoryText;
                        if (strvariable == "WorkLocation")
                        {
                            // Lookup fields carry a numeric id: "12" is kept as "12", while "0" or
                            // a negative id becomes null. A non-numeric value makes int.Parse
                            // throw.
                            if (int.Parse(item.SubCategory) > 0)
                            {
                                strvariable = item.SubCategory;
                            }
                            else
                            {
                                strvariable = null;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.SubCategory))
                            {
                                strvariable = item.SubCategory;
                            }
                            else
                            {
                                strvariable = string.Empty;
                            }
                        }
                        break;
                    case 3:
                        strvariable = SubCategoryText;
                        if (strvariable == "Religion" || strvariable == "BloodGroup" || strvariable == "MaritalStatus" || strvariable == "Gender" || strvariable == "CasteCategory" || strvariable == "Qualification")
                        {
                            if (int.Parse(item.SubCategory) > 0)
                            {
                                strvariable = item.SubCategory;
                            }
                            else
                            {
                                strvariable = null;
                            }
                        }
                        else if (strvariable == "DateOfBirth" || strvariable == "FirstAidTrainingDate" || strvariable == "RandomFirstAidTrainingDate" || strvariable == "FirstAidTrainingDueDate")
                        {
                            if (!string.IsNullOrEmpty(item.SubCategory))
                            {
                                // Date fields are parsed with the current culture and rewritten as
                                // yyyy-MM-dd, so "2000-01-05 00:00:00" becomes "2000-01-05"; an
                                // empty cell becomes null.
                                strvariable = Convert.ToDateTime(item.SubCategory).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                strvariable = null;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.SubCategory))
                            {
                                strvariable = item.SubCategory;
                            }
                            else
                            {
                                strvariable = string.Empty;
                            }
                        }
                        break;
                    case 4:
                        strvariable = SubCategoryText;
                        if (strvariable == "OrganizationDepartment" || strvariable == "EmployeeDesignation" || strvariable == "ReportingMangerEmployee" || strvariable == "EmployeeType" || strvariable == "EmployeeGroup" || strvariable == "EmployeeGrade" || strvariable == "JobTitle" || strvariable == "MedicalCoverage" || strvariable == "Skill" || strvariable == "ProcessType" || strvariable == "EmployeeGroup" || strvariable == "Grade" || strvariable == "EmployeeSubType" || strvariable == "EmployeeCompany" || strvariable == "LegalEntity" || strvariable == "DesignatedPosition")
                        {
                            if (int.Parse(item.SubCategory) > 0)
                            {
                                strvariable = item.SubCategory;
                            }
                            else
                            {
                                strvariable = null;
                            }
                        }
                        else if (strvariable == "DateOfleaving" || strvariable == "DateOfJoining" || strvariable == "ActiveUpto")
                        {
                            if (!string.IsNullOrEmpty(item.SubCategory))
                            {
                                strvariable = Convert.ToDateTime(item.SubCategory).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                strvariable = null;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.SubCategory))
                            {
                                strvariable = item.SubCategory;
                            }
                            else
                            {
                                strvariable = string.Empty;
                            }
                        }
                        break;
                    // Category 1 has no lookup or date fields, so every value is passed through as
                    // text, and an empty cell becomes an empty string.
                    case 1:
                        if (!string.IsNullOrEmpty(item.SubCategory))
                        {
                            strvariable = item.SubCategory;
                        }
                        else
                        {
                            strvariable = string.Empty;
                        }
                        break;
                }
                // Escaping turns characters such as < and & into entities, so free-text values
                // cannot break the XML structure.
                str.Append("<SubCategory>" + System.Security.SecurityElement.Escape(strvariable) + "</SubCategory>");
                str.Append("<UpdatedUserId>" + updatedusr.ToString() + "</UpdatedUserId>");
                str.Append("</Employees>");
            }

            str.Append("</Employees>");
            return str.ToString();
        }
        /// <summary>
        /// Reads the first file posted in the form. It works only when the extension check passes,
        /// and it reports problems through TempData["ErrorMessage"].
        /// </summary>
        public async Task GetEmployeeDataUpdateFromExcel()
        {
            if (Request.Form.Files.Count > 0)
            {
                DataSet ds;
                var ExcelResponceData = Request.Form.Files[0];
                var strfilename = ExcelResponceData.FileName;
                // If the extension check fails, nothing is saved and the else branch sets "File is
                // not valid".
                bool ds2 = LordeFen.Core.Common.Common.ValidateDefaultExtension(ExcelResponceData.FileName);

                if (ds2 == true)
                {
                    String? strstudentpicture = "";
                    string FolderPath = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/";
                    LordeFen.Core.Common.Common objCommon = new LordeFen.Core.Common.Common(strConnectionString, null);
                    // The stored name is "Asset_" plus a timestamp down to ten-millionths of a
                    // second with an AM/PM marker, plus the original extension, so repeated
                    // uploads get distinct names.
                    strstudentpicture = "Asset_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(strfilename);
                    await objCommon.UploadImage(strstudentpicture, ExcelResponceData, FolderPath);
                    string filePath = FolderPath + strstudentpicture;
                    bool ds5 = System.IO.File.Exists(filePath);
                    if (ds5 == false)
                    {
                        TempData["ErrorMessage"] = "File not exists, Please import file again";
                        return;

                    }
                    // The finally block deletes the saved copy even when reading the workbook
                    // throws.
                    try
                    {
                        ds = ExportToExcelCommon.ReadExcelDataSet(filePath);
                    }
                    finally
                    {
                        System.IO.File.Delete(filePath);
                    }
                    var strErrorText = "";
                    // Validation runs only when a first table with at least one row exists;
                    // otherwise the error text stays empty and processing continues.
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        var dataTable = ds.Tables[0];
                        strErrorText = ExportToExcelCommon.ValidateImportFile(dataTable);
                    }
                    // Any validation message stops processing silently, without setting TempData.
                    if (strErrorText != "")
                    {
                        return;
                    }
                    foreach (var item in _lstEmployeeDetails)
                    {
                    }

                }
                else
                {
                    TempData["ErrorMessage"] = "File is not valid";
                }
            }
        }
        /// <summary>
        /// Matches each posted grid row to a sheet row by employee code. It returns JSON 0 when the
        /// session file is missing or fails validation, JSON 1 when any code has no sheet row, and
        /// otherwise the matched rows plus the grid drop-down lists.
        /// </summary>
        public async Task<JsonResult> OnPostImportExcelFile([FromBody] Object str)
        {
            JsonResult json;
            try
            {
                var strErrorText = string.Empty;
                // The sheet must already be saved, with its name in the "FileName" session key;
                // this handler reads that file but never uploads or deletes it.
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    string filePath = Env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + HttpContext.Session.GetString("FileName");
                    bool ds5 = System.IO.File.Exists(filePath);
                    if (ds5 == false)
                    {
                        TempData["ErrorMessage"] = "File not exists, Please import file again";
                        return new JsonResult(0);
                    }
                    DataSet ds = ExportToExcelCommon.ReadExcelDataSet(filePath);
                    var strErrorTextcc = "";
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        var dataTable = ds.Tables[0];
                        strErrorTextcc = ExportToExcelCommon.ValidateImportFile(dataTable);
                    }
                    if (strErrorTextcc != "")
                    {
                        return new JsonResult(0);
                    }
                    // The body must be JSON with DataList[0] holding grid rows (Code, Id,
                    // EmployeeId, EmployeeName, DepartmentName) and DataList[1] holding entries
                    // with SubCategoryText and CategoryId.
                    dynamic argument = JObject.Parse(str.ToString());
                    List<EmployeeData> lstEmployeeDetails = new List<EmployeeData>();
                    foreach (var x in argument.DataList[0])
                    {
                        string z = x.Code;
                        string firstcharcheck;
                        // Substring(0, 1) needs a non-empty Code; an empty one throws, and the
                        // catch below handles it.
                        firstcharcheck = z.Substring(0, 1);
                        if (firstcharcheck == "-")
                        {
                            z = z.Substring(1);
                        }

                        // This uses the same removals as NormalizeSheetCode, so posted and sheet
                        // codes match after cleaning.
                        z = z.Replace("\"", "").Replace("=", "").Replace("+", "").Replace("@", "").Replace("%", "").Replace("|", "").Replace(" 00:00:00", "");
                        DataRow[] foundRows;
                        // Takes the first sheet row whose Code, read as text and cleaned the same
                        // way, equals the cleaned code, ignoring case (as the filter does) and
                        // surrounding spaces. Single quotes are doubled so the code stays a literal
                        // inside the DataTable filter expression.
                        foundRows = ds.Tables[0].Select("Convert(Code, 'System.String') like '%" + z.Replace("'", "''") + "%'");
                        foundRows = foundRows.Where(r => string.Equals(NormalizeSheetCode(r["Code"].ToString() ?? "").Trim(), z.Trim(), StringComparison.OrdinalIgnoreCase)).ToArray();
                        // One unmatched code ends the whole request with 1, and rows matched so
                        // far are not returned.
                        if (foundRows == null || foundRows.Length == 0)
                        {
                            return new JsonResult(1);
                        }
                        // The sheet's "Employee Data" column supplies the new value, and "Sr.No"
                        // supplies the row number kept with it.
                        string SubCategory = foundRows[0]["Employee Data"].ToString();
                        int rownum = Convert.ToInt32(foundRows[0]["Sr.No"]);
                        EmployeeData item = new EmployeeData();
                        item.Id = x.Id;
                        item.EmployeeId = x.EmployeeId;
                        item.EmployeeName = x.EmployeeName;
                        item.DepartmentName = x.DepartmentName;
                        item.Code = x.Code;
                        item.SubCategory = SubCategory;
                        item.ROWNUMBER = rownum;
                        lstEmployeeDetails.Add(item);
                    }
                    // _lstEmployeeDetails is replaced only after every row has matched, so an
                    // exception inside the loop leaves its earlier contents.
                    this._lstEmployeeDetails = lstEmployeeDetails;
                    // If DataList[1] holds several entries, the last one sets SubCategoryText and
                    // CategoryId; a non-numeric CategoryId throws here.
                    foreach (var x in argument.DataList[1])
                    {
                        SubCategoryText = x.SubCategoryText;
                        string CategoryIdText = x.CategoryId;
                        CategoryId = int.Parse(CategoryIdText);
                    }
                }
                else
                {
                    return new JsonResult(0);
                }

            }
            catch (Exception ex)
            {
                // After logging, execution falls through to the normal response, so the client
                // gets whatever _lstEmployeeDetails holds at that point.
                Log.Error(ex, ex.Message);
            }

            // The drop-down lists are returned with the rows so the grid can show the choices for
            // each lookup value.
            List<SelectListItem> ddlList = await LoadGridDropDownList();
            json = new JsonResult(new { Datalist = _lstEmployeeDetails, ddlList = ddlList });
            return json;
        }
    }

}
