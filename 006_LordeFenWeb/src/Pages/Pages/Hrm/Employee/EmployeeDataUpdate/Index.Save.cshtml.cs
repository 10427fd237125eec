/*
 * Runs the employee data update page: a single chosen field (the sub category) is changed in bulk
 * across a list of employees. The page keeps its state on the model: CategoryId, SubCategoryText
 * and the filter IDs select what to load, and _lstEmployeeDetails holds the rows being edited.
 * Saves go through either the JSON handler or the form Save button. Each one fills that state,
 * runs ValidateForSave, builds a payload with GetXMLData and passes it to the update service. A
 * successful save reloads the grid through GetEmployeeUpdateData and writes an audit entry. OnPost
 * also handles Excel import, Excel export and the filter search.
 */
#nullable enable

using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Hosting;
using System.IO;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeDataUpdate
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Reorders a slash-separated value into dash-separated form by reversing its three parts,
        /// so "A/B/C" becomes "C-B-A". Input with fewer than three parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string ConvertYYYYMMDD(string _date)
        {
            var _dateParts = _date.Split('/');
            return _dateParts[2] + "-" + _dateParts[1] + "-" + _dateParts[0];

        }
        /// <summary>
        /// JSON save endpoint. The body must carry DataList (rows with Id, EmployeeId, Code,
        /// SubCategory), SubCategoryText, and CategoryId as a string that int.Parse can read. The
        /// reply is an object whose statusCode is 1 on success and 0 on any failure, with Message
        /// holding the text.
        /// </summary>
        public async Task<JsonResult?> OnPostSaveEmployeeData([FromBody] object? str)
        {
            dynamic _objJson = JObject.Parse(str.ToString());
            List<EmployeeData>? _lstTemp = new List<EmployeeData>();
            foreach (dynamic item in _objJson.DataList)
            {
                EmployeeData? _employeeData = new EmployeeData();
                _employeeData.Id = item.Id;
                _employeeData.EmployeeId = item.EmployeeId;
                _employeeData.Code = item.Code;
                _employeeData.SubCategory = item.SubCategory;
                _lstTemp.Add(_employeeData);
            }
            // These assignments must come before ValidateForSave and GetXMLData, because both read
            // SubCategoryText and _lstEmployeeDetails from the model rather than taking
            // parameters.
            SubCategoryText = _objJson.SubCategoryText.Value;
            _lstEmployeeDetails = _lstTemp;
            CategoryId = int.Parse(_objJson.CategoryId.Value);

            // Validation runs before the permission check. A user without update rights who sends
            // invalid rows therefore gets the validation message instead of the permission
            // message.
            if (!ValidateForSave())
            {
                return new JsonResult(
                      new
                      {
                          statusCode = 0,
                          Message = TempData["ErrorMessage"]
                      });
            }
            if (!AllowUpdate)
            {
                return new JsonResult(new { statusCode = 0, Message = "You do not have permission to update" });
            }
            // An empty result means there is nothing to update, and the request ends with status
            // 0.
            string? strmsg = GetXMLData();
            if (strmsg == "")
            {
                TempData["ErrorMessage"] = "Select Employee Data";
                return new JsonResult(
                      new
                      {
                          statusCode = 0,
                          Message = TempData["ErrorMessage"]
                      });
            }
            // The rename happens after validation and payload building, so both of those still see
            // the name as the client sent it. Only the service calls below receive the name ending
            // in "Id".
            if (SubCategoryText == "ReportingMangerEmployee")
            {
                SubCategoryText = "ReportingMangerEmployeeId";
            }

            long? _count;
            string? ValidationMessage = "";
            // Only two sub categories get a server-side check before the update. The temporarycode
            // comparison ignores case, while "EmployeePrefix" must match exactly. For every other
            // field ValidationMessage stays "" and the update runs directly.
            if (SubCategoryText.ToLower() == "temporarycode")
            {
                ValidationMessage = await EmployeeDataUpdateService().ValidateEmployeeDataUpdateList(strmsg, CategoryId, SubCategoryText, SecuritySession.UserProfile.OrgId);
            }
            if (SubCategoryText == "EmployeePrefix")
            {
                ValidationMessage = await EmployeeDataUpdateService().ValidateEmployeeDataUpdateListForPrefix(strmsg, CategoryId, SubCategoryText, SecuritySession.UserProfile.OrgId);
            }
            // Any non-empty text from the service is treated as a rejection and sent back to the
            // client as the error message.
            if (ValidationMessage == "")
            {
                _count = await EmployeeDataUpdateService().ModifyEmployeeDataUpdateList(strmsg, CategoryId, SubCategoryText);
            }
            else
            {
                TempData["ErrorMessage"] = ValidationMessage;
                return new JsonResult(
                      new
                      {
                          statusCode = 0,
                          Message = TempData["ErrorMessage"]
                      });
            }
            // Only a positive affected count counts as success. Zero or a negative count falls
            // through to the "Error on Loading" reply.
            if (_count > 0)
            {
                // Reloads _lstEmployeeDetails with the current filters, so the model reflects the
                // saved values.
                await GetEmployeeUpdateData();
                TempData["Message"] = "Update Successfully";

                // The audit entry is written only when a session id exists. 9084 and "Save" are
                // passed through to AuditHelper unchanged.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 9084, "Save");
                }
                return new JsonResult(
                    new
                    {
                        statusCode = 1,
                        Message = TempData["Message"]
                    });

            }

            return new JsonResult(
                new
                {
                    statusCode = 0,
                    Message = "Error on Loading"
                });
        }
        /// <summary>
        /// Looks up employees by code for the caller's organisation and location through a stored
        /// procedure. The reply is either the rows as a JSON array or the number 0. A null code and
        /// any exception both give 0, and the exception is logged through Serilog first.
        /// </summary>
        public async Task<IActionResult?> OnGetEmployeeId(string Code)
        {
            try
            {
                if (Code == null)
                {
                    return new JsonResult(0);
                }


                IEnumerable<object> _ienum = await clConnObj.ExecuteSQLAsync<object>("sHrm.pEmployeeDetailListGet", CommandType.StoredProcedure,

                                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                                        clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId));

                return new JsonResult(_ienum);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Refills _lstEmployeeDetails from the service using the page's filter and paging
        /// properties. Without a selected sub category (SubCategoryId of 0 or less) the list is set
        /// to empty instead of being queried.
        /// </summary>
        public async Task GetEmployeeUpdateData()
        {
            if (SubCategoryId > 0)
            {



                // A null or empty Code becomes string.Empty, so the filter always sends a non-null
                // code.
                string _code = string.Empty;
                if (!string.IsNullOrEmpty(Code))
                {
                    _code = Code;
                }

                EmployeeData _employeeUpdateData = new EmployeeData();
                _employeeUpdateData.CategoryId = CategoryId;
                _employeeUpdateData.SubCategory = SubCategoryText;
                // Convert.ToInt16 throws OverflowException for an OrgId outside the Int16 range
                // (-32768 to 32767).
                _employeeUpdateData.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                _employeeUpdateData.IsBlank = IsBlankEmployeeData;
                _employeeUpdateData.LocationId = LocationId;
                // Optional filters are copied only when positive. Otherwise the property keeps the
                // default value of a new EmployeeData.
                if (StatusId > 0)
                {
                    _employeeUpdateData.StatusId = StatusId;
                }
                if (DepartmentId > 0)
                {
                    _employeeUpdateData.DepartmentId = DepartmentId;
                }
                if (CompanyId > 0)
                {
                    _employeeUpdateData.CompanyId = CompanyId;
                }
                _employeeUpdateData.Code = _code;
                if (TypeId > 0)
                {
                    _employeeUpdateData.EmployeeTypeId = TypeId;
                }
                // FromValue and ToValue are converted to long with Convert.ToInt64. PageNumber and
                // DisplayRecord are passed as they are.
                List<EmployeeData> _models = await EmployeeDataUpdateService().GetEmployeeDataUpdateList(_employeeUpdateData, PageNumber, Convert.ToInt64(FromValue), Convert.ToInt64(ToValue), DisplayRecord);
                _lstEmployeeDetails = _models;
            }
            else
            {
                List<EmployeeData> _models = new List<EmployeeData>();
                _lstEmployeeDetails = _models;
            }
        }

        /// <summary>
        /// Checks every row against the rule for the column named by SubCategoryText. At the first
        /// failure it stores the message in TempData["ErrorMessage"] and returns false. Column
        /// names with no branch below pass unchecked, and an empty list returns true.
        /// </summary>
        private bool ValidateForSave()
        {
            foreach (EmployeeData _employeeData in _lstEmployeeDetails)
            {
                // The column name is the same for every row. It is read inside the loop only so
                // each branch can compare it.
                string? _columnName = SubCategoryText;
                string? _data = _employeeData.SubCategory;
                string? _code = _employeeData.Code;

                if (_columnName == "FirstName")
                {
                    if (string.IsNullOrEmpty(_employeeData.SubCategory))
                    {
                        TempData["ErrorMessage"] = "Enter First Name";
                        return false;
                    }
                }
                else if (_columnName == "LastName")
                {
                    if (string.IsNullOrEmpty(_employeeData.SubCategory))
                    {
                        TempData["ErrorMessage"] = "Enter Last Name";
                        return false;
                    }
                }

                else if (_columnName == "EmployeeType")
                {
                    // The lookup-type columns hold an ID as text, and an ID of 0 or less counts as
                    // not selected. Non-numeric text makes int.Parse throw FormatException instead
                    // of returning false. OnPost's catch turns that into a message, but the JSON
                    // handler has no catch.
                    if (string.IsNullOrEmpty(_employeeData.SubCategory) || int.Parse(_employeeData.SubCategory) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Employee Type";
                        return false;
                    }
                }
                else if (_columnName == "EmployeeGroup")
                {
                    if (string.IsNullOrEmpty(_employeeData.SubCategory) || int.Parse(_employeeData.SubCategory) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Employee Group";
                        return false;
                    }
                }

                else if (_columnName == "EmployeeGrade")
                {
                    if (string.IsNullOrEmpty(_employeeData.SubCategory) || int.Parse(_employeeData.SubCategory) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Employee Grade";
                        return false;
                    }
                }
                else if (_columnName == "OrganizationDepartment")
                {
                    if (string.IsNullOrEmpty(_employeeData.SubCategory) || int.Parse(_employeeData.SubCategory) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Organization Department";
                        return false;
                    }
                }

                else if (_columnName == "Gender")
                {
                    if (string.IsNullOrEmpty(_employeeData.SubCategory) || int.Parse(_employeeData.SubCategory) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Gender";
                        return false;
                    }
                }
                else if (_columnName == "MobileNumber")
                {
                    // An empty mobile number is accepted. A non-empty one must pass IsNumeric and
                    // be at most 10 characters long, so an 11-digit value fails with the "10
                    // Digit" message and the row's employee code.
                    if (!string.IsNullOrEmpty(_employeeData.SubCategory))
                    {
                        if (!IsNumeric(_employeeData.SubCategory))
                        {
                            TempData["ErrorMessage"] = "Enter Numeric Data In MobileNo" + " For EmployeeCode" + ": " + _code;
                            return false;
                        }

                        else if (_employeeData.SubCategory.Length > 10)
                        {
                            TempData["ErrorMessage"] = "Enter 10 Digit MobileNo" + " For EmployeeCode" + ": " + _code;
                            return false;
                        }
                    }

                }
                else if (_columnName == "UIDNumber")
                {
                    // Allows at most 20 characters. An empty value passes.
                    if (!string.IsNullOrEmpty(_employeeData.SubCategory) && _employeeData.SubCategory.Length > 20)
                    {
                        TempData["ErrorMessage"] = "Enter Less Than 20 Digit UIDNumber" + " For EmployeeCode" + ": " + _code;
                        return false;
                    }
                }


            }
            return true;
        }

        /// <summary>
        /// Form handler that picks a branch by which submit button's name appears in Request.Form:
        /// ImportFromExcel, Save, Export, or otherwise a filter search. Only a successful export
        /// returns a file. Every other path ends at the shared tail below and re-renders the page.
        /// </summary>
        public async Task<IActionResult?> OnPost()
        {
            if (Request.Form["ImportFromExcel"].Count > 0)
            {
                // The import needs a category, a sub category and a loaded employee list before
                // GetEmployeeDataUpdateFromExcel is called.
                if (CategoryId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Category";
                    return Page();
                }
                if (SubCategoryId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Sub Category";
                    return Page();
                }
                if (_lstEmployeeDetails.Count <= 0)
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return Page();
                }
                await GetEmployeeDataUpdateFromExcel();
            }
            else if (Request.Form["Save"].Count > 0)
            {
                if (!AllowUpdate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    BindDropDownList();
                    return Page();
                }
                // Any exception in the save path, including a FormatException from
                // ValidateForSave, is logged. The user then sees a generic message naming the sub
                // category.
                try
                {
                    if (CategoryId <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Employee Data";
                        BindDropDownList();
                        return Page();
                    }
                    if (!ValidateForSave())
                    {
                        BindDropDownList();
                        return Page();
                    }
                    string? strmsg = GetXMLData();

                    long _count;
                    // _count is set to -1 so the success block below is skipped, while the error
                    // message still reaches the page.
                    if (strmsg == "")
                    {
                        _count = -1;
                        TempData["ErrorMessage"] = "Select Employee Data";
                    }
                    else
                    {
                        string? ValidationMessage = "";
                        // This path pre-validates only temporarycode. Unlike the JSON handler, it
                        // does not check EmployeePrefix or rename the reporting manager field.
                        if (SubCategoryText.ToLower() == "temporarycode")
                        {
                            ValidationMessage = await EmployeeDataUpdateService().ValidateEmployeeDataUpdateList(strmsg, CategoryId, SubCategoryText, SecuritySession.UserProfile.OrgId);
                        }
                        if (ValidationMessage == "")
                        {
                            _count = await EmployeeDataUpdateService().ModifyEmployeeDataUpdateList(strmsg, CategoryId, SubCategoryText);
                        }
                        else
                        {
                            TempData["ErrorMessage"] = ValidationMessage;
                            return Page();
                        }
                    }

                    if (_count > 0)
                    {
                        await GetEmployeeUpdateData();
                        TempData["Message"] = "Update Successfully";

                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 9084, "Save");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Please enter proper data For : " + SubCategoryText;
                }
            }
            else if (Request.Form["Export"].Count > 0)
            {
                #region Export To Excel
                // The conditions are checked in order, and only the first unmet one is reported.
                // When any of them fails, no file is produced and the page is shown again.
                if (CategoryId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Category";
                }
                else if (SubCategoryId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Sub Category";
                }
                else if (StatusId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Status";
                }
                else if (LocationId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Location";
                }
                else if (_lstEmployeeDetails.Count <= 0)
                {
                    TempData["ErrorMessage"] = "Atleast one record should be there";
                }
                else
                {
                    // Builds one row per loaded employee: code, name and department, plus the
                    // current value of the chosen field in the EmployeeData column.
                    DataTable _dt = new DataTable();
                    _dt.Columns.Add("IDNo", typeof(string));
                    _dt.Columns.Add("Name", typeof(string));
                    _dt.Columns.Add("EmployeeDepartment", typeof(string));
                    _dt.Columns.Add("EmployeeData", typeof(string));
                    foreach (EmployeeData _employeeData in _lstEmployeeDetails)
                    {

                        string _column = string.Empty;
                        string? _code = _employeeData.Code;
                        string? _name = _employeeData.EmployeeName;
                        string? _departmentName = _employeeData.DepartmentName;
                        _column = _employeeData.SubCategory;
                        _dt.Rows.Add(_code, _name, _departmentName, _column);
                    }
                    DataSet _dataSet = new DataSet();
                    _dataSet.Tables.Add(_dt);
                    byte[] _outputfile = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(_dataSet);
                   // The bytes come from ExportToExcelCommon and are sent as the download
                   // EmployeeList.xls with the content type "application/text".
                   return File(_outputfile, "application/text", "EmployeeList.xls");
                }
                #endregion
            }
            else
            {
                // The search runs the same sequential checks as export, without the record-count
                // check. It loads the grid only when category, sub category, status and location
                // are all selected.
                if (CategoryId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Category";
                }
                else if (SubCategoryId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Sub Category";
                }
                else if (StatusId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Status";
                }
                else if (LocationId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Location";
                }
                else
                {
                    BindDropDownList();
                    await GetEmployeeUpdateData();
                }
            }

            // Every non-file path reaches this tail, so the drop-downs are bound again here even
            // when a branch has already bound them.
            BindDropDownList();
            IAppCache _moduleWisecache = new CachingService();
            // Removes the cached entry whose key joins the organisation id, the store location id
            // and "LoadDoctorDropDownListsNg" with underscores. Any later lookup under that key
            // will not find the old value.
            _moduleWisecache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
            return Page();
        }
    }
}
