/*
 * Handles an employee custom-search page: the page's bound filter properties are gathered by
 * GetSearchParameter into one search object, which feeds a session-cached search, a paged grid
 * endpoint and a report export. Around that sit JSON lookups for cascading dropdowns, deletion and
 * viewing of saved reports, and two stored-procedure exports that take the same filters as
 * individual SQL parameters. Filter values come from the page model's bound properties and the
 * signed-in user's session profile, so each handler works on the current request's binding and
 * user. Searches and reports go through a service client, while raw SQL and stored procedures go
 * through the shared connection object. Every file returned here is built from a result string by
 * the same ExportToExcelCommon helper and named with an .xls extension.
 */
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        #region Custom Methods
        /// <summary>
        /// Turns the page's bound filter properties into one EmployeeCustomSearch. It is shared by
        /// the session search, the paged grid and the GenerateReport export, so a change here
        /// reaches all three. Blank text filters and blank dates are replaced with sentinel values
        /// rather than left null.
        /// </summary>
        private Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch GetSearchParameter()
        {
            LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch objSearch = new LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch();

            // Id is always 0 here. Title is never null: a missing ReportName becomes an empty
            // string.
            objSearch.Id = 0;
            objSearch.Title = ReportName == null ? "" : ReportName;
            objSearch.IsCommon = IsCommon;
            // The creator and organisation come from the session profile, not from posted data, so
            // a search is always scoped to the signed-in user's organisation.
            objSearch.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            objSearch.ColumnName = ColumnName;
            objSearch.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            objSearch.EmployeeLocationId = LocationId;
            // Each multi-select filter is flattened to a single string by
            // GetStringFromCheckBoxList. The same conversion is repeated for the stored-procedure
            // exports further down, so both paths get the same shape of value.
            objSearch.EmployeeJobTitleId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(JobTitleid);
            objSearch.EmployeeCompanyId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyId);
            objSearch.EmployeeCompanyGroupId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyGroupId);
            objSearch.StatusId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(StatusId);
            objSearch.ReligionId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(ReligionId);
            objSearch.MaritalStatusId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(MaritalStatusId);
            objSearch.QualificationId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(QualificationId);
            objSearch.GenderId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(GenderId);
            objSearch.ContractorId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(ContractorId);
            objSearch.EmployeeDesignationId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DesignationId);
            objSearch.EmployeeTypeId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(EmployeeTypeId);

            objSearch.BloodGroupId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(BloodGroupId);
            objSearch.OrganizationDepartmentId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DepartmentId);

            objSearch.DepartmentGroupId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId);
            objSearch.NationalityId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(NationalityId);
            objSearch.MedicalCoverageId = LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(MedicalCoverageId);
            // A negative TargetGroupId is clamped to 0, so -5 is sent as 0 and 12 is sent as 12.
            objSearch.TargetGroupId = TargetGroupId > 0 ? TargetGroupId : 0;
            // A blank Code, FirstName or LastName is sent as "*". The contractor and employee
            // exports apply the same "*" fallback inline.
            if (!string.IsNullOrEmpty(IDNo))
            {
                objSearch.Code = IDNo;
            }
            else
            {
                objSearch.Code = "*";
            }

            if (!string.IsNullOrEmpty(FirstName))
            {
                objSearch.FirstName = FirstName;
            }
            else
            {
                objSearch.FirstName = "*";
            }

            if (!string.IsNullOrEmpty(LastName))
            {
                objSearch.LastName = LastName;
            }
            else
            {
                objSearch.LastName = "*";
            }

            // A blank date bound widens the range to DateTime.MinValue or DateTime.MaxValue. For
            // example, an empty DOBFromDate with DOBToDate "2000-12-31" searches from MinValue up
            // to 31 Dec 2000. Convert.ToDateTime parses with the current culture and throws
            // FormatException on text it cannot read, and nothing in this method catches that.
            if (!string.IsNullOrEmpty(DOBFromDate))
            {
                objSearch.DOBFromDate = Convert.ToDateTime(DOBFromDate);
            }
            else
            {
                objSearch.DOBFromDate = DateTime.MinValue;
            }

            if (!string.IsNullOrEmpty(DOBToDate))
            {
                objSearch.DOBToDate = Convert.ToDateTime(DOBToDate);
            }
            else
            {
                objSearch.DOBToDate = DateTime.MaxValue;
            }

            if (!string.IsNullOrEmpty(DOJFromDate))
            {
                objSearch.DOJFromDate = Convert.ToDateTime(DOJFromDate);
            }
            else
            {
                objSearch.DOJFromDate = DateTime.MinValue;
            }

            if (!string.IsNullOrEmpty(DOJToDate))
            {
                objSearch.DOJToDate = Convert.ToDateTime(DOJToDate);
            }
            else
            {
                objSearch.DOJToDate = DateTime.MaxValue;
            }





            // Convert.ToBoolean yields false for a null setting and throws on text other than true
            // or false. When the flag is off, EmployeeStoreLocationId is not assigned and keeps
            // the object's default.
            if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
            {
                objSearch.EmployeeStoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            }


            // UIDNumber is copied only when this configuration flag is on; otherwise it keeps the
            // object's default.
            if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sExamination.IsMROMergeUIDNumberWise")))
            {
                objSearch.UIDNumber = UIDNumber;
            }

            return objSearch;
        }
        /// <summary>
        /// Builds the Alertlist filter from the alert-specific properties. It uses the same "*"
        /// fallback for code and names as GetSearchParameter and 0 as the fallback for each id.
        /// </summary>
        private Core.Business.Hrm.EmployeeBE.Alertlist GetSearchParameterAlert()
        {
            LordeFen.Core.Business.Hrm.EmployeeBE.Alertlist objSearch = new LordeFen.Core.Business.Hrm.EmployeeBE.Alertlist();

            if (!string.IsNullOrEmpty(EmpCode))
            {
                objSearch.Code = EmpCode;
            }
            else
            {
                objSearch.Code = "*";
            }

            if (!string.IsNullOrEmpty(EmpFName))
            {
                objSearch.FName = EmpFName;
            }
            else
            {
                objSearch.FName = "*";
            }

            if (!string.IsNullOrEmpty(EmpLName))
            {
                objSearch.LName = EmpLName;
            }
            else
            {
                objSearch.LName = "*";
            }

            // Each id is replaced by 0 only when its string form is null or empty. Otherwise the
            // bound value is copied unchanged.
            if (!string.IsNullOrEmpty(BussinessId.ToString()))
            {
                objSearch.BussinessId = BussinessId;
            }
            else
            {
                objSearch.BussinessId = 0;
            }
            if (!string.IsNullOrEmpty(CompanyGroupIdAlert.ToString()))
            {
                objSearch.CompanyGroupId = CompanyGroupIdAlert;
            }
            else
            {
                objSearch.CompanyGroupId = 0;
            }
            if (!string.IsNullOrEmpty(CompanyIdAlert.ToString()))
            {
                objSearch.CompanyId = CompanyIdAlert;
            }
            else
            {
                objSearch.CompanyId = 0;
            }
            // Unlike the other ids in this method, the location comes from the shared LocationId
            // property used by the main search, not from an alert-specific property.
            if (!string.IsNullOrEmpty(LocationId.ToString()))
            {
                objSearch.LocationId = LocationId;
            }
            else
            {
                objSearch.LocationId = 0;
            }
            if (!string.IsNullOrEmpty(DepartmentIdAlert.ToString()))
            {
                objSearch.DepartmentId = DepartmentIdAlert;
            }
            else
            {
                objSearch.DepartmentId = 0;
            }
            if (!string.IsNullOrEmpty(DepartmentGroupIdAlert.ToString()))
            {
                objSearch.DepartmentGroupId = DepartmentGroupIdAlert;
            }
            else
            {
                objSearch.DepartmentGroupId = 0;
            }


            return objSearch;
        }
        /// <summary>
        /// Runs a full (unpaged) search with the current filters and keeps the result list in
        /// session under "EmployeeCustomSearchSession".
        /// </summary>
        private async Task SearchEmployeeMaster()
        {
            Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch _Search = GetSearchParameter();

            List<Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch> _Results;

            List<Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch> _List = await EmployeeCustomSearchServiceClient().GetEmployeeCustomSearchList(_Search);
            _Results = _List;

            // An empty or null result stores null under the session key, so a previous search's
            // rows do not survive a search that finds nothing.
            if (_Results != null && _Results.Count > 0)
                this.HttpContext.Session.SetObject("EmployeeCustomSearchSession", _Results);
            else
                this.HttpContext.Session.SetObject("EmployeeCustomSearchSession", null);

            // Runs only after the session entry has been written, so any read of
            // "EmployeeCustomSearchSession" inside it sees this search's results.
            BindEmployeeMasterSearchResult();
        }
        #endregion


        #region OnPostMethods

        #region JsonSearch

        /// <summary>
        /// Cascading-dropdown lookup: given a comma-separated list of company group ids, returns
        /// those groups as Value/Text pairs for the caller's organisation, sorted by text. On any
        /// failure it logs and returns the number 0 instead of a list, so the client must handle
        /// both shapes.
        /// </summary>
        public JsonResult OnGetCompanyGroupChange(string CompanyGroupId)
        {
            try
            {
                // Single quotes are removed, so "'3','7'" becomes "3,7". A null argument throws
                // here, and the catch below turns that into the 0 response.
                CompanyGroupId = CompanyGroupId.Replace("'", "");
                // The whole id list travels as one parameter and is split on commas inside SQL.
                // Text is built as ShortName-Name, for example "HQ-Head Office".
                string Query = @"select CompanyGroupID as [Value], ShortName + '-' + [Name] as [Text]
	                                from [hClm].[muTortazaACompanyGroup] where 0 = @rIsObsolete and (OrgId = @rOrgId) and CompanyGroupID in  (select * from LordeFen.split(@rCompanyGroupIds,',')) order by [Text]";


                // The organisation filter comes from the session profile, so ids belonging to
                // another organisation return no rows.
                var result = clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString())
                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                , clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, CompanyGroupId.ToString()) }).Result;



                return new JsonResult(result);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return new JsonResult(0);
        }

        /// <summary>
        /// Same pattern as the company group lookup: a comma-separated department group list
        /// becomes department Value/Text pairs for the user's organisation. Failures are logged and
        /// answered with 0.
        /// </summary>
        public JsonResult OnGetOrganizationDepartmentChange(string DepartmentGroupId)
        {
            try
            {
                // Quotes are stripped the same way as for company groups before the list is sent
                // as one NVarChar parameter.
                DepartmentGroupId = DepartmentGroupId.Replace("'", "");
                string Query = @"select OrganizationDepartmentId as [Value], [Name] as [Text]
	                                from hClm.muOrganizationDepartment where 0 = @rIsObsolete and (OrgId = @rOrgId) and DepartmentGroupId in  (select * from LordeFen.split(@rDepartmentGroupIds,',')) order by [Text]";


                var result = clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                            , clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, DepartmentGroupId) }).Result;



                return new JsonResult(result);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return new JsonResult(0);
        }
        #endregion

        #region Delete Change Violation

        /// <summary>
        /// Deletes a saved custom search by id and answers 1 on success or 0 otherwise. The
        /// user-facing outcome is placed in TempData, where it shows on the next page request
        /// rather than in this JSON reply.
        /// </summary>
        public async Task<JsonResult> OnGetDelete(long id)
        {

            int _Result = 0;
            try
            {
                DeleteHelper objDAL = new DeleteHelper(strConnectionString);
                LordeFen.Core.Framework.BaseFrameworkBE.DeleteInfo objSaveResult = new LordeFen.Core.Framework.BaseFrameworkBE.DeleteInfo();

                // For id 0 or below no delete call is made, and the switch below runs on the
                // freshly constructed DeleteInfo as-is.
                if (id > 0)
                {
                    objSaveResult = await objDAL.DeleteRecord(SecuritySession.UserProfile.OrgId, id, "sHrm.tEmployeeCustomSearch");
                }

                // Status 1 is success, 0 and -101 set error messages, and any other status sets no
                // message and still returns 0.
                switch (objSaveResult.StatusId)
                {
                    case 0:
                        TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0108");
                        break;

                    case 1:
                        // The audit entry is written only for a confirmed delete, using the
                        // GenerateReport action with the label "Report Delete".
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Common.AuditAction.GenerateReport, "Report Delete", 0 /*Scheudule EventID*/, "", (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.Hrm, (int)LordeFen.Core.Common.Library.Employee);

                        TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0103");
                        _Result = 1;
                        break;

                    // For this status the text comes from the delete result itself, not from the
                    // resource file.
                    case -101:
                        TempData["ErrorMessage"] = objSaveResult.StatusText;
                        break;
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                // An exception replaces any message with a generic error, and _Result stays 0.
                TempData["ErrorMessage"] = "Error on loading page";
            }
            return new JsonResult(_Result);
        }

        /// <summary>
        /// Streams a saved report as a download: the report for the given id and title is fetched
        /// as a string and converted to bytes. A non-positive id, or any exception, falls through
        /// to re-rendering the page.
        /// </summary>
        public async Task<IActionResult> OnGetViewReport(long id, string Title)
        {
            try
            {
                LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch _Search = new LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch();


                if (id > 0)
                {
                    _Search.Id = id;
                    _Search.Title = Title;

                    string result = await EmployeeCustomSearchServiceClient().GetEmployeeGenerateReportList(_Search);
                    string strvalue = result;
                    // The title becomes the download name, so "Staff" gives "Staff.xls". A null
                    // title gives just ".xls".
                    string FileName = Title;
                    var content = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(strvalue);
                    return File(content, "application/text", FileName + ".xls");



                }


            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return Page();
        }

        #endregion

        /// <summary>
        /// Grid endpoint for server-side paging. The filters are rebuilt from the page's bound
        /// properties by GetSearchParameter, and the grid request adds only sorting, paging and the
        /// global search text.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddSearchEmployeeMaster([Bind] LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch EmployeeCustomSearchData, DataTableAjaxPostModel AjaxPostModel)
        {

            EmployeeCustomSearchData = GetSearchParameter();
            List<Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch> _Results;
            long ss = 0;
            if (AjaxPostModel != null)
            {
                // Only the first sort entry is used, and its column index selects the column name.
                string sortDirection = AjaxPostModel.order[0].dir;
                string sortColumnName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;
                if (sortDirection != null && sortColumnName != null)
                {
                    EmployeeCustomSearchData.SortColumnName = Convert.ToString(sortColumnName);
                }
                // Only "asc" sets ascending order. Any other value leaves IsAscendingOrder as
                // GetSearchParameter produced it.
                if (sortDirection == "asc")
                {
                    EmployeeCustomSearchData.IsAscendingOrder = true;
                }
                EmployeeCustomSearchData.PageSize = Convert.ToInt32(AjaxPostModel.length);
                if (AjaxPostModel.start == 0)
                {
                    EmployeeCustomSearchData.PageNumber = 1;
                }
                else
                {
                    // Converts the row offset to a 1-based page number. With start 20 and length
                    // 10, 20/10+1 gives page 3. Start 0 is handled separately as page 1.
                    EmployeeCustomSearchData.PageNumber = Convert.ToInt32(AjaxPostModel.start / AjaxPostModel.length + 1);
                }
                EmployeeCustomSearchData.GlobalSearch = AjaxPostModel.search.value;
            }
            List<Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch> _List = await EmployeeCustomSearchServiceClient().GetEmployeeCustomSearchList(EmployeeCustomSearchData);
            _Results = _List;
            // The total count is read from the first row's RecordCount, so an empty result reports
            // 0.
            ss = _Results.FirstOrDefault() != null ? _Results.FirstOrDefault().RecordCount : 0;

            // The draw counter is echoed back unchanged so the grid can match this reply to its
            // request. Filtered and total counts are both set to the same value.
            var jsonData = new
            {
                draw = AjaxPostModel.draw,
                recordsFiltered = ss,
                recordsTotal = ss,
                data = _Results
            };
            return new JsonResult(jsonData);
        }

        /// <summary>
        /// Dispatches on ButtonType to one of three exports. Each export returns a .xls download
        /// when its result string is non-empty and a JSON Tuple of (false, "No Record Found")
        /// otherwise; the Tuple serialises as Item1/Item2.
        /// </summary>
        public async Task<IActionResult> OnPostExportExcel()
        {
            string result;
            if (ButtonType == "GenerateReport")
            {
                // The download name falls back to "Employee Report" when no ReportName was given.
                string FileName = "";
                // bind excel file
                if (!string.IsNullOrEmpty(ReportName))
                {
                    FileName = ReportName;
                }
                else
                {
                    FileName = "Employee Report";
                }


                List<Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch> _Results = new List<Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch>();
                LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch _Search;

                _Search = GetSearchParameter();

                // Uses the same filter object as the grid and session search, so the report
                // matches what the grid shows for the same inputs.
                result = await EmployeeCustomSearchServiceClient().GetEmployeeGenerateReportList(_Search);

                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(result))
                {
                    // The audit entry is written before the bytes are built, so it is recorded
                    // even if the conversion fails afterwards.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Common.AuditAction.GenerateReport, "GenerateReport", 0 /*Scheudule EventID*/, "", (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.Hrm, (int)LordeFen.Core.Common.Library.Employee);

                    var content = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(result);
                    return File(content, "application/vnd.ms-excel", FileName + ".xls");
                }
                else
                {
                    return new JsonResult(new Tuple<bool, string>(false, "No Record Found"));
                }
            }


            else if (ButtonType == "ExportContractorDetail")
            {
                string EmployeeStoreLocationId;

                // The store location is sent only when sub-location filtering is enabled.
                // Otherwise "0" is sent, as a SmallInt parameter.
                if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    EmployeeStoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString();
                }
                else
                {
                    EmployeeStoreLocationId = "0";
                }

                string Query = "[sHrm].[pExportContractFormateGet_Export]";

                // Unlike GetSearchParameter, the date bounds are passed as the raw bound strings,
                // so blanks reach the procedure as they are instead of as MinValue or MaxValue.
                // This export sends no department group and no user id.
                result = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.SmallInt, EmployeeStoreLocationId)
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) 
                        , clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(IDNo) ? IDNo : "*") 
                        , clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, !string.IsNullOrEmpty(FirstName) ? FirstName : "*") 
                        , clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, !string.IsNullOrEmpty(LastName) ? LastName : "*") 
                        , clConnObj.GetSqlParam("@rContractorId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(ContractorId)) 
                        , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(EmployeeTypeId)) 
                        , clConnObj.GetSqlParam("@rStatusId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(StatusId)) 
                        , clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.NVarChar, LocationId.ToString()) 
                        , clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DepartmentId)) 
                        , clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyId)) 
                        , clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(JobTitleid)) 
                        , clConnObj.GetSqlParam("@rReligionId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(ReligionId)) 
                        , clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(MaritalStatusId)) 
                        , clConnObj.GetSqlParam("@rQualificationId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(QualificationId)) 
                        , clConnObj.GetSqlParam("@rGenderId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(GenderId)) 
                        , clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DesignationId)) 
                        , clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(BloodGroupId)) 
                        , clConnObj.GetSqlParam("@rMedicalCoverageId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(MedicalCoverageId)) 
                        , clConnObj.GetSqlParam("@rDOBFromDate", SqlDbType.NVarChar, DOBFromDate)
                        , clConnObj.GetSqlParam("@rDOBToDate", SqlDbType.NVarChar, DOBToDate)
                        , clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.NVarChar, DOJFromDate)
                        , clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.NVarChar, DOJToDate)
                        , clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, TargetGroupId > 0 ? TargetGroupId : 0)
                        , clConnObj.GetSqlParam("@rEmployeeCompanyGroupId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyGroupId))
                        , clConnObj.GetSqlParam("@rNationalityId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(NationalityId)) });
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(result))
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Common.AuditAction.GenerateReport, "contractFormate", 0 /*Scheudule EventID*/, "", (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.Hrm, (int)LordeFen.Core.Common.Library.Employee);

                    var content = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(result);
                    // The download name is fixed here and does not use ReportName.
                    return File(content, "application/vnd.ms-excel", "ExportContractorDetail.xls");
                }
                else
                {
                    return new JsonResult(new Tuple<bool, string>(false, "No Record Found"));
                }
            }
            else if (ButtonType == "ExportEmployeeDetail")
            {
                string EmployeeStoreLocationId;

                if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    EmployeeStoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString();
                }
                else
                {
                    EmployeeStoreLocationId = "0";
                }

                // Takes the same parameters as the contractor export plus @rDepartmentGroupId and
                // @rUserId. Parameters for a new filter must be added to both procedure calls if
                // both exports should honour it.
                string Query = "[sHrm].[pExportEmployeeFormateGet_Export]";

                result = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.SmallInt, EmployeeStoreLocationId)
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) 
                        , clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(IDNo) ? IDNo : "*") 
                        , clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, !string.IsNullOrEmpty(FirstName) ? FirstName : "*") 
                        , clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, !string.IsNullOrEmpty(LastName) ? LastName : "*") 
                        , clConnObj.GetSqlParam("@rContractorId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(ContractorId)) 
                        , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(EmployeeTypeId)) 
                        , clConnObj.GetSqlParam("@rStatusId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(StatusId)) 
                        , clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.NVarChar, LocationId.ToString()) 
                        , clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DepartmentId)) 
                        , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId)) 
                        , clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyId)) 
                        , clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(JobTitleid)) 
                        , clConnObj.GetSqlParam("@rReligionId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(ReligionId)) 
                        , clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(MaritalStatusId)) 
                        , clConnObj.GetSqlParam("@rQualificationId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(QualificationId)) 
                        , clConnObj.GetSqlParam("@rGenderId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(GenderId)) 
                        , clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DesignationId)) 
                        , clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(BloodGroupId)) 
                        , clConnObj.GetSqlParam("@rMedicalCoverageId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(MedicalCoverageId)) 
                        , clConnObj.GetSqlParam("@rDOBFromDate", SqlDbType.NVarChar, DOBFromDate)
                        , clConnObj.GetSqlParam("@rDOBToDate", SqlDbType.NVarChar, DOBToDate)
                        , clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.NVarChar, DOJFromDate)
                        , clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.NVarChar, DOJToDate)
                        , clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, TargetGroupId > 0 ? TargetGroupId : 0)
                        , clConnObj.GetSqlParam("@rEmployeeCompanyGroupId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyGroupId))
                        , clConnObj.GetSqlParam("@rNationalityId", SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(NationalityId))
                        , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())});
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(result))
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Common.AuditAction.GenerateReport, "Export Employee", 0 /*Scheudule EventID*/, "", (int)LordeFen.Core.Framework.BaseFrameworkBE.ModuleId.Hrm, (int)LordeFen.Core.Common.Library.Employee);

                    var content = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(result);
                    // The download name is fixed and does not use ReportName.
                    return File(content, "application/vnd.ms-excel", "ExportEmployeeDetail.xls");
                }
                else
                {
                    return new JsonResult(new Tuple<bool, string>(false, "No Record Found"));
                }
            }
            // An unrecognised or missing ButtonType gets the same "No Record Found" reply as an
            // empty export.
            return new JsonResult(new Tuple<bool, string>(false, "No Record Found"));
        }
        #endregion
    }
}
