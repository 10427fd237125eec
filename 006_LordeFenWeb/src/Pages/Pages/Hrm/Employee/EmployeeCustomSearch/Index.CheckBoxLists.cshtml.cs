/*
 * Handles the custom employee search page's form posts and loads the option lists for its filter
 * check boxes and drop-downs. OnPost uses the name of the submit button in the form to choose one
 * of three exports. Each export gets one string from a service or a stored procedure, writes an
 * audit entry, and returns that string as an .xls download, or shows "No Record Found" on the page
 * instead. BindDropDownList and SearchReportList are called on every branch that can re-render the
 * page. SearchReportList keeps the user's saved reports in session under "ReportListSession", and
 * BindReportList reads them back. The Bind...CheckBoxList methods run parameterized SQL that maps
 * columns named _value and _text onto SelectListItem. The department and company lists depend on
 * the group check boxes currently selected on the model.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    using EmployeeCustomSearch = LordeFen.Core.Business.Hrm.EmployeeBE.EmployeeCustomSearch;

    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// A browser posts only the name of the submit button that was clicked, so at most one of
        /// the three Request.Form checks is normally non-empty. The checks run in order and the
        /// first match wins. A post with none of these names falls through to a plain re-render at
        /// the end.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {

            string result;

            if (Request.Form["GenerateReport"].Count > 0)
            {

                string FileName = "";
                // The download name comes from the user's ReportName and falls back to a fixed
                // name. For example, an empty ReportName gives "Employee Report.xls", and "Staff"
                // gives "Staff.xls".
                if (!string.IsNullOrEmpty(ReportName))
                {
                    FileName = ReportName;
                }
                else
                {
                    FileName = "Employee Report";
                }
                EmployeeCustomSearch data;
                List<EmployeeCustomSearch> list = new List<EmployeeCustomSearch>();
                // The filter object built from the bound search properties is sent to the service,
                // which returns the whole report as a single string rather than rows.
                data = GetSearchParameter();
                result = await EmployeeCustomSearchServiceClient().GetEmployeeGenerateReportList(data);
                // The shared null-or-empty check decides whether the result is downloaded or the
                // "No Record Found" message is shown.
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(result))
                {

                    // The audit entry uses the same 10117 identifier and Insert/HRM codes as the
                    // other two exports. Only the activity label differs, so the label is what
                    // tells the three exports apart in the log.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 10117, "GenerateReport", 0, "", (int)ValueFromAuditAction.Insert, (int)ValueFromModule.HRM);
                    // ExportToExcelCommon turns the returned string into the bytes of the
                    // spreadsheet. The same conversion is used by all three branches.
                    Byte[] excelBytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(result);
                    BindDropDownList();
                    await SearchReportList();
                    // The legacy Excel MIME type is paired with the .xls extension so the browser
                    // offers the file to a spreadsheet program.
                    return File(excelBytes, "application/vnd.ms-excel", FileName + ".xls");
                }
                else
                {
                    BindDropDownList();
                    await SearchReportList();
                    // A TempData value lasts until it is read, so the message is still there when
                    // the page view displays it.
                    TempData["ErrorMessage"] = "No Record Found";
                    return Page();
                }

            }

            else if (Request.Form["ExportContractorDetail"].Count > 0)
            {
                // Lists are bound before the query so that both outcomes, file or re-rendered
                // page, have them filled.
                BindDropDownList();
                await SearchReportList();
                string StoreLocationId;
                // This configuration value decides whether the export is limited to the session
                // user's store location. Any other value than true sends "0" to the procedure.
                // Convert.ToBoolean throws if the value is a string other than true/false.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString();
                }
                else
                {
                    StoreLocationId = "0";
                }
                // The stored procedure returns its whole result as one scalar value, which is why
                // ExecuteSQLScalarAsync is used and not a row query.
                string commandText = @"[sHrm].[pExportContractFormateGet_Export]";
                // Empty text filters are sent as "*". Check box selections are flattened into
                // strings by ControllHelper.GetStringFromCheckBoxList. Dates are sent as NVarChar
                // text. LocationId is sent as a single value. TargetGroupId is clamped so anything
                // at or below zero becomes 0; for example, -1 is sent as 0 and 7 is sent as 7.
                result = await clConnObj.ExecuteSQLScalarAsync(commandText, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.SmallInt, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(IDNo) ? IDNo : "*"),
                    clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, !string.IsNullOrEmpty(FirstName) ? FirstName : "*"),
                    clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, !string.IsNullOrEmpty(LastName) ? LastName : "*"),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(ContractorId)),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(EmployeeTypeId)),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(StatusId)),
                    clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.NVarChar, LocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentId)),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyId)),
                    clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(JobTitleid)),
                    clConnObj.GetSqlParam("@rReligionId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(ReligionId)),
                    clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(MaritalStatusId)),
                    clConnObj.GetSqlParam("@rQualificationId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(QualificationId)),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(GenderId)),
                    clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DesignationId)),
                    clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(BloodGroupId)),
                    clConnObj.GetSqlParam("@rMedicalCoverageId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(MedicalCoverageId)),
                    clConnObj.GetSqlParam("@rDOBFromDate", SqlDbType.NVarChar, DOBFromDate),
                    clConnObj.GetSqlParam("@rDOBToDate", SqlDbType.NVarChar, DOBToDate),
                    clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.NVarChar, DOJFromDate),
                    clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.NVarChar, DOJToDate),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, TargetGroupId > 0 ? TargetGroupId : 0),
                    clConnObj.GetSqlParam("@rEmployeeCompanyGroupId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId))
                   );

                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(result))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 10117, "contractFormate", 0, "", (int)ValueFromAuditAction.Insert, (int)ValueFromModule.HRM);
                    Byte[] excelBytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(result);
                    // The contractor export always uses a fixed file name and ignores ReportName.
                    return File(excelBytes, "application/vnd.ms-excel", "ExportContractorDetail.xls");
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                    return Page();
                }
            }

            else if (Request.Form["ExportEmployeeDetail"].Count > 0)
            {
                // The employee export follows the same steps as the contractor export, with
                // different parameters and a different file name.
                BindDropDownList();
                await SearchReportList();
                string StoreLocationId;
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString();
                }
                else
                {
                    StoreLocationId = "0";
                }
                // Compared with the contractor procedure, this call also passes
                // @rDepartmentGroupId and the session @rUserId, so the two parameter lists must
                // not be copied between branches without checking.
                string commandText = @"[sHrm].[pExportEmployeeFormateGet_Export]";
                result = await clConnObj.ExecuteSQLScalarAsync(commandText, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.SmallInt, StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(IDNo) ? IDNo : "*"),
                   clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, !string.IsNullOrEmpty(FirstName) ? FirstName : "*"),
                   clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, !string.IsNullOrEmpty(LastName) ? LastName : "*"),
                   clConnObj.GetSqlParam("@rContractorId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(ContractorId)),
                   clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(EmployeeTypeId)),
                   clConnObj.GetSqlParam("@rStatusId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(StatusId)),
                   clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.NVarChar, LocationId.ToString()),
                   clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentId)),
                   clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId)),
                   clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyId)),
                   clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(JobTitleid)),
                   clConnObj.GetSqlParam("@rReligionId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(ReligionId)),
                   clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(MaritalStatusId)),
                   clConnObj.GetSqlParam("@rQualificationId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(QualificationId)),
                   clConnObj.GetSqlParam("@rGenderId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(GenderId)),
                   clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DesignationId)),
                   clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(BloodGroupId)),
                   clConnObj.GetSqlParam("@rMedicalCoverageId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(MedicalCoverageId)),
                   clConnObj.GetSqlParam("@rDOBFromDate", SqlDbType.NVarChar, DOBFromDate),
                   clConnObj.GetSqlParam("@rDOBToDate", SqlDbType.NVarChar, DOBToDate),
                   clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.NVarChar, DOJFromDate),
                   clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.NVarChar, DOJToDate),
                   clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, TargetGroupId > 0 ? TargetGroupId : 0),
                   clConnObj.GetSqlParam("@rEmployeeCompanyGroupId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId)),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(result))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 10117, "Export Employee", 0, "", (int)ValueFromAuditAction.Insert, (int)ValueFromModule.HRM);
                    Byte[] excelBytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(result);
                    // The file name is fixed and does not use ReportName.
                    return File(excelBytes, "application/vnd.ms-excel", "ExportEmployeeDetail.xls");
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                    return Page();
                }
            }

            // This is reached only when the post contains none of the three export buttons.
            BindDropDownList();
            await SearchReportList();
            return Page();
        }
        /// <summary>
        /// Returns the target groups of the user's organisation that are not obsolete and whose
        /// StatusTypeId is 4, sorted by name. The query blocks on .Result, so the method stays
        /// synchronous.
        /// </summary>
        public List<SelectListItem> BindTargetGroupDropDownList()
        {
            bool isObsolete = false;
            var commandText = @"SELECT [TargetGroupId] [_value]
            , [TargetGroup] [_text] 
        FROM [sHrm].[vTargetGroode]
        WHERE [IsObsolete] = @rIsObsolete
        AND OrgId = @rOrgId
        AND StatusTypeId = @rStatusTypeId
        ORDER BY TargetGroup";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result;
            return result.ToList();
        }
        /// <summary>
        /// Loads the saved custom reports for the current user and organisation and caches them in
        /// session. When there are none, null is written explicitly so that a list from an earlier
        /// request cannot linger. BindReportList then copies the cached value into _lstReportList,
        /// so the field always reflects the session value just written.
        /// </summary>
        private async Task SearchReportList()
        {
            EmployeeCustomSearch data = new EmployeeCustomSearch();
            data.CreatedUserId = SecuritySession.UserProfile.UserId;
            data.OrgId= SecuritySession.UserProfile.OrgId;
            List<EmployeeCustomSearch> list = new List<EmployeeCustomSearch>();
            var existingList = await EmployeeCustomSearchServiceClient().GetEmployeeCustomReportList(data);
            if (existingList != null && existingList.Count > 0)
            {
                HttpContext.Session.SetObject("ReportListSession", existingList);
            }
            else
            {
                HttpContext.Session.SetObject("ReportListSession", null);
            }
            BindReportList();
        }
        /// <summary>
        /// Reads "ReportListSession" as it was last written by SearchReportList and exposes it to
        /// the page through _lstReportList.
        /// </summary>
        private void BindReportList()
        {
            var ReportListData = HttpContext.Session.GetObject<List<EmployeeCustomSearch>>("ReportListSession");
            _lstReportList = ReportListData;

        }
        /// <summary>
        /// Copies the list stored under "EmployeeCustomSearchSession" into
        /// _lstEmployeeMasterSearchDataList. Nothing in these methods writes that key.
        /// </summary>
        private void BindEmployeeMasterSearchResult()
        {
            var EMPDATA = HttpContext.Session.GetObject<List<EmployeeCustomSearch>>("EmployeeCustomSearchSession");
            _lstEmployeeMasterSearchDataList = EMPDATA;
        }
        /// <summary>
        /// Lists the columns of the view sHrm.vEmployeeColumnName through Util.fGetTableColumnName
        /// and shows each name with underscores turned into spaces. For example, a column named
        /// Date_Of_Birth appears as "Date Of Birth".
        /// </summary>
        private List<SelectListItem> GetEmployeeColumnName()
        {
            string commandText = @"SELECT Value AS [_value], REPLACE(Name, '_', ' ')[_text] FROM Util.fGetTableColumnName(@TableScheme, @TableName)";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
           clConnObj.GetSqlParam("@TableScheme", SqlDbType.VarChar, "sHrm"),
           clConnObj.GetSqlParam("@TableName", SqlDbType.VarChar, "vEmployeeColumnName")).Result;
            // The filter compares the display text, after underscores have been replaced. This
            // still matches CountryId and StateId because those names contain no underscores, so
            // both are left out of the list.
            var finalSelectItem = result.Where(x => x.Text != "CountryId" && x.Text != "StateId").ToList();

            return finalSelectItem;
        }

        /// <summary>
        /// bool.Parse accepts only "True" or "False" in any letter case and throws on any other
        /// value. When the setting is true, a fixed SQL fragment is appended that limits groups to
        /// the user's LocationId. Only constant text is concatenated; the location itself stays a
        /// parameter.
        /// </summary>
        public List<SelectListItem> BindDepartmentGroupCheckBoxList()
        {
            bool IsDepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
            // COALESCE(@rIsObsolete, [IsObsolete]) would drop the obsolete filter if the parameter
            // were null. Here false is always passed, so only non-obsolete groups are returned.
            var commandText = @"SELECT [DepartmentGroupId] [_value]
            , [OrganizationDepartmentGroup] [_text]
        FROM sHrm.vOrganizationDepartmentGroup
        WHERE OrgId = @OrgId
        AND [IsObsolete] = COALESCE(@rIsObsolete, [IsObsolete])
        " + (IsDepartmentGroupLocationWise ? "AND LocationId in(SELECT Value FROM Util.fStringSplitter(@rLocationId,','))" : "")
                  + " ORDER BY OrganizationDepartmentGroup";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.LocationId.ToString())).Result;
            return result.ToList();
        }
        /// <summary>
        /// Departments are limited to the department groups currently ticked in DepartmentGroupId.
        /// The comma-joined string is split in SQL by Util.fStringSplitter, so the department list
        /// depends on the group selection made before this call.
        /// </summary>
        public List<SelectListItem> BindDepartmentCheckBoxList()
        {

            var commandText = @"SELECT
           OD.[OrganizationDepartmentId] AS [_value]
            , OD.[OrganizationDepartment] AS [_text]
            FROM [sHrm].[vOrganizationDepartment] AS OD
            WHERE OD.[IsObsolete] = COALESCE(@rIsObsolete, OD.[IsObsolete])
            AND OD.[OrgId] = @rOrgId
            AND DepartmentGroupId in (SELECT Value FROM Util.fStringSplitter(@rDepartmentGroupIds , ','))
            ORDER BY OD.[OrganizationDepartment]";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))).Result;
            return result.ToList();
        }
        public List<SelectListItem> BindNationalityCheckBoxList()
        {
            var commandText = @"SELECT [NationalityId] AS [_value],
            [Nationality] AS [_text]
            FROM [sHrm].[vNationality]
            WHERE [IsObsolete] = COALESCE(@rIsObsolete, [IsObsolete])
            AND OrgId = @rOrgId
            ORDER BY Nationality";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return result.ToList();
        }
        /// <summary>
        /// Runs the same query as BindDepartmentCheckBoxList and builds the group string first. The
        /// two methods have to be changed together if the department filter changes.
        /// </summary>
        public List<SelectListItem> BindOrganizationDepartmentCheckBoxList()
        {
            var DeptgroupId = ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId);
            var commandText = @"SELECT
           OD.[OrganizationDepartmentId] AS [_value]
            , OD.[OrganizationDepartment] AS [_text]
            FROM [sHrm].[vOrganizationDepartment] AS OD
            WHERE OD.[IsObsolete] = COALESCE(@rIsObsolete, OD.[IsObsolete])
            AND OD.[OrgId] = @rOrgId
            AND DepartmentGroupId in (SELECT Value FROM Util.fStringSplitter(@rDepartmentGroupIds , ','))
            ORDER BY OD.[OrganizationDepartment]";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, DeptgroupId.ToString())).Result;
            return result.ToList();
        }
        /// <summary>
        /// IsObsolete is sent as the NVarChar text "False". SQL Server converts the strings 'True'
        /// and 'False' to bit values when comparing them with a bit column.
        /// </summary>
        public List<SelectListItem> BindCompanyGroupCheckBoxList()
        {
            var commandText = @"SELECT [CompanyGroupId] AS [_value],
            [CompanyGroup] AS [_text]
            FROM [sHrm].[vCompanyGroup]
            WHERE [IsObsolete] = @rIsObsolete           
            AND OrgId = @rOrgId
            order by CompanyGroup";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return result.ToList();
        }
        public List<SelectListItem> BindJobTitleCheckBoxList()
        {
            var commandText = @"SELECT [JobTitleId] AS [_value],
                [JobTitle] AS [_text]
            FROM [sHrm].[vJobTitle]
            WHERE [IsObsolete] = @rIsObsolete
            AND OrgId = @rOrgId
            ORDER BY JobTitle";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return result.ToList();
        }
        /// <summary>
        /// Companies are limited to the company groups currently ticked in CompanyGroupId, so this
        /// list narrows as the group selection changes.
        /// </summary>
        public List<SelectListItem> BindCompanyCheckBoxList()
        {
            var commandText = @"SELECT 
                [CompanyId] AS [_value],
                [Company] AS [_text]
            FROM [sHrm].[vCompany]
            WHERE [IsObsolete] = @rIsObsolete
            AND OrgId = @rOrgId
            AND CompanyGroupId in (SELECT Value FROM Util.fStringSplitter(@rCompanyGroupIds , ','))
            ORDER BY Company";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId))).Result;
            return result.ToList();
        }
        /// <summary>
        /// The statuses come from the shared sCommon schema and are selected by StatusTypeId 4 with
        /// no organisation filter, so every organisation sees the same list.
        /// </summary>
        public List<SelectListItem> BindStatusCheckBoxList()
        {
            var commandText = @"SELECT 
            [StatusId] AS [_value],
            [Status] AS [_text]
            FROM [sCommon].[vStatus]
            WHERE [IsObsolete] = @rIsObsolete
           AND  [StatusTypeId] = @rStatusTypeId
            ORDER BY Status";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result;
            return result.ToList();
        }
        public List<SelectListItem> BindReligionCheckBoxList()
        {
            var commandText = @"SELECT [ReligionId] AS [_value]
                ,[Religion] AS [_text]
            FROM [sHrm].[vReligion]
            WHERE [IsObsolete] = @rIsObsolete
            AND [OrgId] = @rOrgId
            ORDER BY Religion";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return result.ToList();
        }
        /// <summary>
        /// Marital statuses are filtered only by IsObsolete, with no OrgId condition.
        /// </summary>
        public List<SelectListItem> BindMaritalStatusCheckBoxList()
        {
            var commandText = @"SELECT [MaritalStatusId] AS [_value]
                ,[MaritalStatus] AS [_text]
            FROM [sHrm].[vMaritalStatus]
            WHERE [IsObsolete] = @rIsObsolete
            ORDER BY MaritalStatus";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString())).Result;
            return result.ToList();
        }
        public List<SelectListItem> BindQualificationCheckBoxList()
        {
            var commandText = @"SELECT [QualificationId]  AS [_value]
                ,[Qualification] AS [_text]
            FROM [sHrm].[vQualification]
            WHERE [IsObsolete] = @rIsObsolete
            AND OrgId = @rOrgId
            ORDER BY Qualification";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return result.ToList();
        }
        public List<SelectListItem> BindGenderCheckBoxList()
        {
            // Genders come from the shared sCommon schema but, unlike statuses, are filtered by
            // the user's OrgId.
            var commandText = @"SELECT [GenderId] AS [_value]
                ,[Gender] AS [_text]
            FROM [sCommon].[vGender]
            WHERE [IsObsolete] = @rIsObsolete
            AND OrgId = @rOrgId
            ORDER BY Gender";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return result.ToList();
        }
        public List<SelectListItem> BindContractorCheckBoxList()
        {
            var commandText = @"SELECT c.ContractorId AS [_value]
                ,c.Contractor AS [_text]
            FROM [sHrm].[vContractor] c
            WHERE [IsObsolete] = @rIsObsolete
            AND  (@rLocationId IS NULL OR EXISTS (SELECT 1 FROM sCommon.vLocation STYP WHERE STYP.LocationId IN (SELECT value FROM Util.fStringSplitter(@rLocationId,',') WHERE value <>'') AND STYP.IsObsolete=0 ))
            ORDER BY c.Contractor";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
               clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())).Result;
            return result.ToList();
        }
    }

}
