/*
 * Serves the post-backs and AJAX calls of the examination custom search page, which has three
 * actions: search, generate a saved-column report, and export examination details. OnPost first
 * rebuilds every dropdown and cascading checkbox list from the posted values so the page can
 * re-render with the user's choices. It then picks a branch from which submit button is present in
 * the form. The search and export both call the same stored procedure with the same filter
 * parameters, while GenerateReport calls a separate report procedure. Each of the three actions
 * writes an audit activity entry, and OnGetDelete answers the list's delete requests with a JSON
 * status.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System;
using System.Collections.Generic;
using System.Data;
using static LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch.IndexModel;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        #region  Events
        /// <summary>
        /// Every path ends in a file download or the rendered page. Any exception is caught, logged
        /// and turned into a plain page render, so a failed step leaves the lists filled only as
        /// far as they got.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The lists are rebuilt before any branch runs because a returned Page() needs
                // them. The file branches also return early, so nothing after them would refill
                // the lists.
                await LoadDropDown();

                DepartmentList = BindOrganizationDepartmentCheckBoxList();

                // Business and vertical selections are turned into strings first because the
                // dependent lists below are filtered by them. Verticals are filtered by the chosen
                // businesses, and company groups by the chosen verticals.
                string bussinessIds = ControllHelper.GetStringFromCheckBoxList(BussinessId);
                string verticalids = ControllHelper.GetStringFromCheckBoxList(VericalId);

                this.VerticalList = await GetVerticalList(bussinessIds);
                this.CompanyGroupList = await GetCompanyGroup(verticalids);
                this.CompanyList = BindCompanyCheckBoxList();
                // Rounds depend on the examination type, round group and sub-location. The three
                // ids are passed as strings, so an unset id goes through as its ToString form,
                // such as "0".
                var rounLst = await BindRound(ExaminationTypeId.ToString(), RoundGroupId.ToString(), SubLocId.ToString());
                this.RoundList = rounLst;
                // The field list is rebuilt from the posted ColumnId selection so the chosen
                // report columns stay ticked.
                FeildList = await BindFeildList(ControllHelper.GetStringFromCheckBoxList(ColumnId));
                // A code-like value replaces the exact employee code. EmpId and EmpFName are
                // cleared so the procedures filter on the code alone rather than on an earlier
                // picked employee. For example, EmpCodeLike "A12" sets EmpCode to "A12", EmpId to
                // 0 and EmpFName to "".
                if (!string.IsNullOrEmpty(EmpCodeLike))
                {
                    EmpCode = EmpCodeLike;
                    EmpId = 0;
                    EmpFName = "";
                }

                // A form carries only the name of the submit button that was clicked, so a
                // non-zero count means the Generate Report button sent this post. This check runs
                // before the export check and returns, so it wins if both keys are somehow
                // present.
                if (this.Request.Form["GenerateReport"].Count > 0)
                {
                    string FileName = "";
                    // An empty ReportName is normalised to "" and the download falls back to the
                    // name "Examination Report.xls". Otherwise the user's report name becomes both
                    // the title passed to the procedure and the file name.
                    if (!string.IsNullOrEmpty(ReportName))
                    {
                        FileName = ReportName;
                    }
                    else
                    {
                        ReportName = "";
                        FileName = "Examination Report";
                    }
                    // Id 0 is passed as the report id.
                    var ds = await GenerateReport(0, FileName, ColumnIds);

                    if (ds.Tables.Count > 0)
                    {
                        var cnt = ds.Tables[0].Rows.Count;
                        var columns = ds.Tables[0].Columns;

                        // Line breaks inside diagnosis remarks are flattened so each record stays
                        // on one spreadsheet row. "\n" becomes a space first and then "\r" becomes
                        // a comma. So a Windows break "a\r\nb" turns into "a\r b" and then "a, b".
                        if (columns.Contains("DiagnosisRemark"))
                        {
                            for (int i = 0; i < cnt; i++)
                            {
                                var str = ds.Tables[0].Rows[i]["DiagnosisRemark"].ToString();
                                str = str.Replace("\n", " ").Replace("\r", ",");

                                ds.Tables[0].Rows[i]["DiagnosisRemark"] = str;
                            }
                        }
                    }

                    // The audit entry is written before the export bytes are built, so the report
                    // request is logged even if building the file throws.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.MRO.ExaminationCustomSearch, "GenerateReport");

                    // This calls the page's own export helper, while the detail export below calls
                    // the static one on ExportToExcelCommon.
                    var formatedbytearray = GetByteData_FromDataSet_ForExport(ds);
                    await GetExaminationCustomReportList();
                    return File(formatedbytearray, "application/text", FileName + ".xls");
                }

                // The detail export runs the search procedure again with the current filters and
                // streams its raw first result set as a spreadsheet. Nothing is bound to the page
                // in this branch.
                if (this.Request.Form["ExportExamDetail"].Count > 0)
                {
                    var ds = await clConnObj.getDataSetAsync("[sMro].[pExaminationCustomSearch]", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SubLocId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                      clConnObj.GetSqlParam("@rParticipantCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpCode) ? EmpCode : ""),
                      clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpFName) ? EmpFName : ""),
                      clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, RoundId.ToString()),
                      clConnObj.GetSqlParam("@rNationalId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(NationalId)),
                      clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, RoundGroupId.ToString()),
                      clConnObj.GetSqlParam("@rEmployeeCompanyIds", SqlDbType.Int, ControllHelper.GetStringFromCheckBoxList(CompanyId)),
                      clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, EmpId.ToString()),
                      clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, FromDate != null ? Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd") : null),
                      clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate != null ? Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd") : null),
                      clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, ExaminationStatusId.ToString()),
                      clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationTypeId.ToString()),
                      clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeTypeId.ToString()),
                      clConnObj.GetSqlParam("@rTargetGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(TargetGroupId)),
                      clConnObj.GetSqlParam("@rDepartmentIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentId)),
                      clConnObj.GetSqlParam("@rDesignationIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DesignationId)),
                      clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId)),
                      clConnObj.GetSqlParam("@rBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(BussinessId)),
                      clConnObj.GetSqlParam("@rSubBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(VericalId)),
                      clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit, IsBussinessWise.ToString()),
                      clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId)));
                    // When no result set comes back, none of these inner branches returns. Control
                    // falls through to return Page(), which skips the search, so the results grid
                    // comes back empty.
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            if (null != ds.Tables[0])
                            {
                                DataTable dataTable = ds.Tables[0];

                                // Only a non-empty export is audited. An empty one just sets the
                                // "No Record Found" message.
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.MRO.ExaminationCustomSearch, "Export Examination Details");

                                var fArray = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                return File(fArray, "application/text", "Export_Examination_Details.xls");
                            }
                        }
                        else
                        {
                            // TempData survives to the next request as well as this render, so the
                            // message reaches the page either way.
                            TempData["ErrorMessage"] = "No Record Found";
                            return Page();
                        }

                    }
                }
                else
                {
                    // Any post that is not one of the two buttons counts as a search. The saved
                    // report list is then reloaded so both grids show after the post-back.
                    await OnSearchClick();
                    await GetExaminationCustomReportList();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Enforces that a search is narrowed by a round or an employee code. It fails only when
        /// RoundId is 0 and EmpCode is null or empty: RoundId 0 with EmpCode "A12" passes, and so
        /// does RoundId 5 with no code. On failure it sets the error message and returns false.
        /// </summary>
        public bool ValidateForPost()
        {
            if (RoundId == 0 && string.IsNullOrEmpty(EmpCode))
            {
                TempData["ErrorMessage"] = "Please Select any of these Fields - Round Or EmployeeCode or CodeLike";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs the report procedure on the long-command timeout from app settings, since reports
        /// can take longer than the default. Besides the search filters, it sends the title, the
        /// saved column name and ids, and the code-like value. Dates are sent as yyyy-MM-dd
        /// strings, and an empty or null date is sent as null.
        /// </summary>
        public async Task<DataSet> GenerateReport(long Id, string Title, string ColumnIds)
        {
            var report = await clConnObj.getLongDataSetAsync("[sMRO].[pExaminationGenerateReport]", CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                   clConnObj.GetSqlParam("@rColumnName", SqlDbType.NVarChar, this.ColumnName),
                   clConnObj.GetSqlParam("@rColumnIds", SqlDbType.NVarChar, ColumnIds),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, this.SubLocId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpCode) ? EmpCode : ""),
                   clConnObj.GetSqlParam("@rCodeLike", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpCodeLike) ? EmpCodeLike : ""),
                   clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpFName) ? EmpFName : ""),
                   clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, this.RoundId.ToString()),
                   clConnObj.GetSqlParam("@rNationalId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(NationalId)),
                   clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundGroupId.ToString()),
                   clConnObj.GetSqlParam("@rCompanyIds", SqlDbType.Int, ControllHelper.GetStringFromCheckBoxList(this.CompanyId)),
                   clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmpId.ToString()),
                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, !string.IsNullOrEmpty(this.FromDate) ? Convert.ToDateTime(this.FromDate).ToString("yyyy-MM-dd") : null),
                   clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, !string.IsNullOrEmpty(this.ToDate) ? Convert.ToDateTime(this.ToDate).ToString("yyyy-MM-dd") : null),
                   clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, ExaminationStatusId.ToString()),
                   clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationTypeId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeTypeId.ToString()),
                   clConnObj.GetSqlParam("@rTargetGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(TargetGroupId)),
                   clConnObj.GetSqlParam("@rDepartmentIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentId)),
                   clConnObj.GetSqlParam("@rDesignationIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DesignationId)),
                   clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId)),
                   clConnObj.GetSqlParam("@rBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(BussinessId)),
                   clConnObj.GetSqlParam("@rSubBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(VericalId)),
                   clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit, IsBussinessWise.ToString()),
                   clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId)));
            // Tables[0] is read without a count check. If the procedure returns no result set this
            // throws, and in OnPost the catch logs the error and renders the page.
            if (report.Tables[0].Columns.Contains("StoreLocationName"))
            {
                // Renames the column in place so the exported header reads SubLocation instead of
                // the database column name.
                report.Tables[0].Columns["StoreLocationName"].ColumnName = "SubLocation";
            }
            return report;
        }
        /// <summary>
        /// Loads the report definitions saved by the current user in the current organisation into
        /// _lstReportList. A failure is logged and leaves the previous list value unchanged.
        /// </summary>
        public async Task GetExaminationCustomReportList()
        {
            var lst = new List<LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.Examination> { };
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<Reportlist>("sMRO.pExaminationCustomReportListGet", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                  );
                _lstReportList = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns 1 only when the delete helper reports status 1, and 0 in every other case,
        /// including exceptions. When id is not positive, no delete call is made and the StatusId
        /// of a freshly constructed DeleteInfo decides the branch.
        /// </summary>
        public async Task<JsonResult> OnGetDelete(long id)
        {
            int _Result = 0;
            try
            {
                // The helper is built from the connection string rather than the shared clConnObj.
                // The record is deleted from the table named below, scoped to the user's
                // organisation.
                DeleteHelper _delete = new DeleteHelper(strConnectionString);
                DeleteInfo deleteInfo = new DeleteInfo();
                if (id > 0)
                {
                    deleteInfo = await _delete.DeleteRecord(SecuritySession.UserProfile.OrgId, id, "sHrm.tExaminationCustomSearch");
                }

                // Status -101 shows the helper's own text, 0 shows the COM_0108 resource message
                // and 1 shows the COM_0103 success message. Any other status sets no message and
                // returns 0.
                switch (deleteInfo.StatusId)
                {
                    case -101:
                        TempData["ErrorMessage"] = deleteInfo.StatusText;
                        break;

                    case 0:
                        TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0108");
                        break;

                    case 1:
                        TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0103");
                        _Result = 1;
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
            }

            return new JsonResult(_Result);
        }
        /// <summary>
        /// Sends the filter set to the search procedure and maps each row to an Examination for the
        /// results grid. It then audits a "Search" activity. The location, organisation and user
        /// come from the session, not the form, so results stay within the signed-in user's scope.
        /// </summary>
        public async Task OnSearchClick()
        {
            // Multi-select filters such as departments, designations and target groups are each
            // sent as one string built by ControllHelper. IsBussinessWise goes through as its
            // ToString text into a Bit parameter.
            var result = (await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.Examination>("[sMro].[pExaminationCustomSearch]", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SubLocId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                      clConnObj.GetSqlParam("@rParticipantCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpCode) ? EmpCode : ""),
                      clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpFName) ? EmpFName : ""),
                      clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, RoundId.ToString()),
                      clConnObj.GetSqlParam("@rNationalId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(NationalId)),
                      clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, RoundGroupId.ToString()),
                      clConnObj.GetSqlParam("@rEmployeeCompanyIds", SqlDbType.Int, ControllHelper.GetStringFromCheckBoxList(CompanyId)),
                      clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, EmpId.ToString()),
                      clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, FromDate != null ? Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd") : null),
                      clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate != null ? Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd") : null),
                      clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, ExaminationStatusId.ToString()),
                      clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationTypeId.ToString()),
                      clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeTypeId.ToString()),
                      clConnObj.GetSqlParam("@rTargetGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(TargetGroupId)),
                      clConnObj.GetSqlParam("@rDepartmentIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentId)),
                      clConnObj.GetSqlParam("@rDesignationIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DesignationId)),
                      clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId)),
                      clConnObj.GetSqlParam("@rBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(BussinessId)),
                      clConnObj.GetSqlParam("@rSubBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(VericalId)),
                      clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit, IsBussinessWise.ToString()),
                      clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))
                      ));


            // The list is replaced, not appended to, so each search shows only its own rows.
            _lstExamMasterSearchDataList = result.ToList();

            // The audit is written only after the query succeeds. If the query throws, no search
            // activity is logged.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.MRO.ExaminationCustomSearch, "Search");
        }
        /// <summary>
        /// Arrays of reference types match IEnumerable&lt;object&gt; through covariance and are
        /// comma-joined: string[] {"a","b"} becomes "a,b". Arrays of value types such as int[] do
        /// not match, so they fall through to ToString, which returns the type name. null becomes
        /// an empty string.
        /// </summary>
        private string ConvertArrayToString(object array)
        {
            if (array is IEnumerable<object> enumerable)
            {
                return string.Join(",", enumerable);
            }

            return array?.ToString() ?? string.Empty;
        }
        /// <summary>
        /// Sets AllowExecute from the Execute permission on this page's task, so the view can gate
        /// its actions on it.
        /// </summary>
        private async Task GetPermission()
        {
            AllowExecute = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.MRO.ExaminationCustomSearch, PermissionType.Execute);
        }

        #endregion Events
    }
}
