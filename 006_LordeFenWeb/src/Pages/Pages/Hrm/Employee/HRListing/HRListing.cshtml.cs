/*
 * Backs the HR listing search page: it loads the filter dropdowns, runs the filtered employee
 * search and exports the results to an Excel file. OnGet and OnPost fill five dropdowns, each
 * through a fresh CommonHRListing instance. OnPost first runs SearchClick, which turns the bound
 * filter fields into an HRListing object with default values and stores the result in
 * HrListingList. OnPostExport requires the AllowExecute permission set in the constructor, reruns
 * the same search and writes six text columns to a DataTable for export. GetHRListingSearchList
 * calls a stored procedure directly and returns a DataSet or null.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using CommonUtility = LordeFen.Core.Common.Common;
using HRScreenId = LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId;
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.HRListing
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from IConfiguration through getconnectionstring; the
        /// injected options only go to the base constructor.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        public bool AllowExecute { get; set; }
        public string ScreenName { get; set; }


        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public string ParticipantCode { get; set; }
        [BindProperty]
        public string ParticipantName { get; set; }
        [BindProperty]
        public int DesignationId { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public int FitUnfitId { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? CurrentDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? UpdatedDateTime { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        /// <summary>
        /// OnGet sets this to true for the first render; on POST the value comes from the form.
        /// </summary>
        [BindProperty]
        public bool TemporaryRegistration { get; set; }
        public List<SelectListItem> ddlEmployeeDepartment { get; set; }
        public List<SelectListItem> ddlEmployeeDesignation { get; set; }
        public List<SelectListItem> ddlEmployeeStatus { get; set; }
        public List<SelectListItem> ddlEmployeeFitUnfit { get; set; }
        public List<SelectListItem> ddlEmployeeCompany { get; set; }
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.HRListing>? hrEntityList { get; set; }
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.HRListing>? HrListingList { get; set; }
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.HRListing>? hRListinagObject { get; set; }
        public IndexModel(
            IOptions<Core.ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run first, because SetScreenTitle and every helper property below read this
            // field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = (string)this.SetScreenTitle(HRScreenId.EmployeeManagement.HRListing, strConnectionString);
            // Runs on each construction, so AllowExecute is already set when OnPostExport checks
            // it.
            GetPermissions();
        }
        private void GetPermissions()
        {
            AllowExecute = SecurityHelper.CheckTaskAndHippaCompliancePermission(9154);
        }
        /// <summary>
        /// Each read constructs a new CommonHRListing, so OnGet and OnPost each build five separate
        /// instances, one per dropdown.
        /// </summary>
        public CommonHRListing _CommonHRListing { get { return new CommonHRListing(strConnectionString); } }
        public HRListingDB hRListingDB { get { return new HRListingDB(strConnectionString); } }
        /// <summary>
        /// Each read constructs a new clConn. In GetHRListingSearchList, customMapper,
        /// getDataSetAsync and every GetSqlParam call each run on a different instance.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        public async Task OnGet()
        {
            try
            {
                TemporaryRegistration = true;
                ddlEmployeeDepartment = await _CommonHRListing.FillEmployeeDepartmentMaster();
                ddlEmployeeDesignation = await _CommonHRListing.FillEmployeeDesignationMaster();
                ddlEmployeeStatus = await _CommonHRListing.FillEmployeeStatusMaster();
                ddlEmployeeFitUnfit = await _CommonHRListing.FillEmployeeFitUnfitMaster();
                ddlEmployeeCompany = await _CommonHRListing.FillEmployeeCompanyMaster();
            }
            catch
            {
                throw;
            }
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                // The search runs first, then the dropdowns are refilled. These list properties
                // are not bound from the form and would otherwise be null on the returned page.
                await SearchClick();
                ddlEmployeeDepartment = await _CommonHRListing.FillEmployeeDepartmentMaster();
                ddlEmployeeDesignation = await _CommonHRListing.FillEmployeeDesignationMaster();
                ddlEmployeeStatus = await _CommonHRListing.FillEmployeeStatusMaster();
                ddlEmployeeFitUnfit = await _CommonHRListing.FillEmployeeFitUnfitMaster();
                ddlEmployeeCompany = await _CommonHRListing.FillEmployeeCompanyMaster();
            }
            catch
            {
                throw;
            }
            return Page();
        }

        #region SearchClick
        /// <summary>
        /// Builds the search object from the bound fields and the user profile, then stores the
        /// result in HrListingList. Both OnPost and OnPostExport depend on this step.
        /// </summary>
        private async Task SearchClick()
        {
            try
            {
                LordeFen.Core.Business.Hrm.EmployeeBE.HRListing hRListingObject = new LordeFen.Core.Business.Hrm.EmployeeBE.HRListing();
                hRListingObject.OrgId = SecuritySession.UserProfile.OrgId;
                // When the Hrm.IsFilterEmployeeSubLocationWise setting converts to true, the
                // user's StoreLocationId is sent; otherwise 0 is sent.
                hRListingObject.EmployeeStoreLocationId = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")) == true ? SecuritySession.UserProfile.StoreLocationId : 0;
                hRListingObject.CreatedUserId = SecuritySession.UserProfile.UserId;
                hRListingObject.LocationId = SecuritySession.UserProfile.LocationId;
                // Null text filters become empty strings, so the ToString calls in the parameter
                // list of GetHRListingSearchList never see null.
                hRListingObject.ParticipantCode = ParticipantCode != null ? ParticipantCode : "";
                hRListingObject.ParticipantName = ParticipantName != null ? ParticipantName : "";
                // Ids of zero or below are sent as 0, e.g. DepartmentId -3 becomes 0. CompanyId
                // alone maps that case to -1, so CompanyId 0 is sent as -1.
                hRListingObject.DepartmentId = DepartmentId > 0 ? DepartmentId : 0;
                hRListingObject.DesignationId = DesignationId > 0 ? DesignationId : 0;
                hRListingObject.StatusId = StatusId > 0 ? StatusId : 0;
                hRListingObject.FitUnfitId = FitUnfitId > 0 ? FitUnfitId : 0;
                hRListingObject.MainTypeId = 2;
                // A missing date becomes 01/01/1900, parsed by Convert.ToDateTime under the
                // current culture's rules.
                hRListingObject.CurrentDate = CurrentDate == null ? Convert.ToDateTime("01/01/1900") : CurrentDate.Value;
                hRListingObject.UpdatedDateTime = UpdatedDateTime == null ? Convert.ToDateTime("01/01/1900") : UpdatedDateTime.Value;
                hRListingObject.IsTemporaryRegistration = TemporaryRegistration;
                hRListingObject.CompanyId = CompanyId > 0 ? CompanyId : -1;
                // If this call or any step above throws, the error is logged and HrListingList
                // keeps the value it had before.
                HrListingList = await hRListingDB.GetHRListingSearchList(hRListingObject);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion


        #region OnPostExport

        public async Task<IActionResult> OnPostExport()
        {
            // Without the permission, the user is redirected to the index page before any query
            // runs.
            if (!AllowExecute)
            {
                return RedirectToPage("./Index");
            }
            try
            {
                await SearchClick();
                DataTable dt = new DataTable();
                dt.Columns.Add("TemporaryCode", typeof(string));
                dt.Columns.Add("ParticipantCode", typeof(string));
                dt.Columns.Add("ParticipantName", typeof(string));
                dt.Columns.Add("Status", typeof(string));
                dt.Columns.Add("Fitness", typeof(string));
                dt.Columns.Add("Reason", typeof(string));

                // If HrListingList is null, or any row has a null field, ToString throws here. The
                // outer catch then logs the error and the method ends in the redirect.
                for (int i = 0; i < HrListingList.Count; i++)
                {
                    string? TemporaryCode = HrListingList[i].TemporaryCode.ToString();
                    string? ParticipantCode = HrListingList[i].ParticipantCode.ToString();
                    string? ParticipantName = HrListingList[i].ParticipantName.ToString();
                    string? Status = HrListingList[i].Status.ToString();
                    string? Fitness = HrListingList[i].Fitness.ToString();
                    string? reason = HrListingList[i].Reason.ToString();
                    dt.Rows.Add(TemporaryCode, ParticipantCode, ParticipantName, Status, Fitness, reason);
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                // Only a non-empty result produces a file. With zero rows, no export or audit
                // entry is made and the method falls through to the redirect.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        byte[] content = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);

                        //Menu id
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.HRListing, "Export", 0, "Export", 3, 2023);

                        // Both branches return the same bytes with the same content type; only the
                        // letter case of the file name differs.
                        if (CommonUtility.CheckNullString((object)content)!= "" && content.Length > 0)
                        {
                            return File(content, "application/text", "HRlisting.xls");
                        }
                        else
                        {
                            return File(content, "application/text", "HrListing.xls");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in the export or the audit call is logged, and the method then
                        // ends in the redirect below.
                        Log.Error(ex, ex.Message);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }
        #endregion

        #region GetHRListingSearchList
        /// <summary>
        /// Calls the stored procedure with sixteen parameters built from the search object, passing
        /// every value as text through GetSqlParam. On POST, SearchClick fills the text filters
        /// with empty strings when they are null; any caller of this method must supply non-null
        /// ParticipantCode and ParticipantName.
        /// </summary>
        public async Task<DataSet> GetHRListingSearchList(Core.Business.Hrm.EmployeeBE.HRListing HRListingSearchObject)
        {
            string SQ = "[sHrm].[pHRListingGet]";
            DataSet ds = new DataSet();
            try
            {
                // Pairs each left-hand name with an HRListing property name, e.g. EmployeeCode
                // with ParticipantCode, and registers the pairs through customMapper.
                var map = new Dictionary<string, string>();
                map.Add("EmployeeId", "ParticipantSourceId");
                map.Add("EmployeeCode", "ParticipantCode");
                map.Add("EmployeeName", "ParticipantName");
                map.Add("StatusName", "Status");
                map.Add("OrganizationDepartmentId", "DepartmentId");
                map.Add("OrganizationDepartment", "Department");
                map.Add("EmployeeDesignationId", "DesignationId");
                map.Add("EmployeeDesignation", "Designation");
                map.Add("ProcessTypeId", "ProcessId");
                clConnObj.customMapper<Core.Business.Hrm.EmployeeBE.HRListing>(map);

                // The two dates are turned into text by ConvertDateToString for the Date
                // parameters. The other values are passed through ToString.
                ds = await clConnObj.getDataSetAsync(SQ, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HRListingSearchObject.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, HRListingSearchObject.DepartmentId.ToString()),
                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HRListingSearchObject.ParticipantCode.ToString()),
                     clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, HRListingSearchObject.ParticipantName.ToString()),
                     clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, HRListingSearchObject.DesignationId.ToString()),
                     clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, HRListingSearchObject.MainTypeId.ToString()),
                     clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, HRListingSearchObject.StatusId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, HRListingSearchObject.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rIsWildcardSearch", SqlDbType.Bit, HRListingSearchObject.IsWildcardSearch.ToString()),
                     clConnObj.GetSqlParam("@rIsTemporary", SqlDbType.Bit, HRListingSearchObject.IsTemporaryRegistration.ToString()),
                     clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, HRListingSearchObject.EmployeeStoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, HRListingSearchObject.FitUnfitId.ToString()),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, HRListingSearchObject.CreatedUserId.ToString()),
                     clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.Date, CommonUtility.ConvertDateToString(HRListingSearchObject.CurrentDate)),
                     clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.Date, CommonUtility.ConvertDateToString(HRListingSearchObject.UpdatedDateTime)),
                     clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, HRListingSearchObject.CompanyId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // A failed call leaves ds as the empty DataSet, so Tables.Count is 0 and null is
            // returned. A first table with no rows also returns null; only a populated result
            // returns the DataSet.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count <= 0) { return null; }
            return ds;
        }

        #endregion
    }
}
