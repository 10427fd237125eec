/*
 * Backs a Razor page that lists examination records matching a set of participant and organisation
 * filters and lets a permitted user move selected records to a different visit purpose. A GET
 * fills the filter dropdowns, defaults both dates to now and runs the search straight away. Later
 * searches post the bound filter fields back, which are turned into an Examination filter object
 * for the examination data layer. Saving arrives as a JSON body, runs one SQL update through the
 * connection helper and writes an audit entry. Two GET handlers return dependent dropdown items as
 * JSON for the function and department group dropdowns.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using System.Data;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Serilog;
using System.Collections.Generic;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ChangeVisitPurpose
{
    /// <summary>
    /// Permissions and the screen title are resolved in the constructor, so they are in place
    /// before any handler runs.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Comes from getconnectionstring(configuration) rather than the injected options, which go
        /// only to the base class; every helper below is built from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Each read builds a new clConn, so separate uses within one handler work on separate
        /// instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Like clConnObj, a new helper is built on every access; LoadAllDropDowns therefore
        /// creates one per list it loads.
        /// </summary>
        private CommonFunction _CommonFunction
        {
            get { return new CommonFunction(strConnectionString, configuration); }
        }
        private ExaminationDB _ExaminationDB
        {
            get { return new ExaminationDB(strConnectionString, options); }
        }

        /// <summary>
        /// The dropdown Id properties are the selected filter values posted back by the search
        /// form; the matching List properties hold the options and are refilled on every request by
        /// LoadAllDropDowns.
        /// </summary>
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public long hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string txtEmployeeCode { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string Doctor { get; set; }
        [BindProperty]
        public string Address { get; set; }
        [BindProperty]
        public string ApprovedRemark { get; set; }
        /// <summary>
        /// Posted dates may be missing; the search substitutes 1900-01-01 for a null date.
        /// </summary>
        [BindProperty]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        [DataType(DataType.DateTime)]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        [DataType(DataType.DateTime)]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public string OPDNumber { get; set; }
        [BindProperty]
        public int ddlPatientId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPatientList { get; set; }
        [BindProperty]
        public int ddlVisitPurposeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVisitPurposeList { get; set; }
        [BindProperty]
        public int ddlFunctionId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFunctionList { get; set; }
        [BindProperty]
        public int ddlDepartmentGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroupList { get; set; }
        [BindProperty]
        public int ddlDepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentList { get; set; }
        [BindProperty]
        public int ddlDesignationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignationList { get; set; }
        [BindProperty]
        public int ddlGradeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGradeList { get; set; }
        [BindProperty]
        public int ddlJobTitleId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlJobTitleList { get; set; }
        [BindProperty]
        public int ddlEmployeeTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeList { get; set; }
        [BindProperty]
        public int ddlCompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompanyList { get; set; }
        [BindProperty]
        public int ddlContractorId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlContractorList { get; set; }
        [BindProperty]
        public int ddlGenderId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGenderList { get; set; }
        [BindProperty]
        public int ddlStatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatusList { get; set; }
        /// <summary>
        /// Target visit purpose offered for the change; it uses the same option source as
        /// ddlVisitPurposeList.
        /// </summary>
        [BindProperty]
        public int ddlNewVisitPurposeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlNewVisitPurposeList { get; set; }
        /// <summary>
        /// Search result shown on the page; it is set only when the search runs and the data layer
        /// returns a list.
        /// </summary>
        public List<LordeFen.Core.Business.ClinicalInformationBE.Examination> OPDSearchHistorylist { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> options, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Both the screen title and the permission lookup below depend on the fields set here,
            // so these assignments must come first.
            strConnectionString = getconnectionstring(configuration);
            this.options = options;
            this.configuration = configuration;
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ChangeVisitPurpose, strConnectionString);
            GetPermission();
        }

        /// <summary>
        /// Only AllowEdit is set here; AllowDelete and AllowCreate keep their default false.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.ChangeVisitPurpose, PermissionType.EditPermission);
        }

        /// <summary>
        /// Dropdowns are loaded before the search, and the search reloads them before returning, so
        /// the page always has option lists even if the search yields nothing.
        /// </summary>
        public async Task OnGet()
        {
            FromDate = DateTime.Now;
            ToDate = DateTime.Now;
            await LoadAllDropDowns();

            await OnPostSearchDatasAsync();
        }

        /// <summary>
        /// Expects a JSON array shaped like [[{"XmlString":"..."}],[{"ddlNewVisitPurpose":"5"}]]:
        /// element 0 carries the examination record ids as one string and element 1 the new visit
        /// purpose id.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] object formData)
        {
            // AllowEdit is fixed when the model is constructed, so a user without edit permission
            // gets a forbidden result before the body is read.
            if (!AllowEdit)
            {
                return Forbid();
            }
            string Result = string.Empty;
            try
            {
                // A body that does not match the expected shape throws here or on the indexing
                // below and ends in the catch, which returns an empty JSON string.
                dynamic Obj = JsonConvert.DeserializeObject(formData.ToString());
                int NewVisitId = Convert.ToInt32(Obj[1][0].ddlNewVisitPurpose);
                string examRIDs = string.Empty;
                examRIDs = Convert.ToString(Obj[0][0].XmlString);
                string sSQL = Altatra.ChangeProgramVisitPurpose.ExamChangeVisitPurpose;
                // With an empty id string or a new purpose of zero or below nothing is updated or
                // audited, and the handler returns an empty string, the same as on failure; the
                // caller can tell success only by the message text.
                if (!string.IsNullOrEmpty(examRIDs) && NewVisitId > 0)
                {
                    // The id string goes in one NVarChar parameter of length 2000, so all selected
                    // records are changed by a single statement.
                    clConnObj.ExecuteQuerySQL(sSQL,
                        clConnObj.GetSqlParam("@rid", SqlDbType.NVarChar, 2000, examRIDs.ToString()),
                        clConnObj.GetSqlParam("@rCauseid", SqlDbType.Int, NewVisitId.ToString()));
                    Result = "New Visit Purpose Change Successfully";

                    // The audit entry is written only after the update call returns; if the update
                    // throws, no audit row is created.
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ChangeVisitPurpose, "Update", 0, "", 3, 2023);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Also reached from OnGet, where only the default dates are set and all other filters are
        /// empty or zero, so the first page shows every record for today.
        /// </summary>
        public async Task<IActionResult> OnPostSearchDatasAsync()
        {
            string sParticipantCode = string.Empty;
            string sParticipantName = string.Empty;
            string sDoctorName = string.Empty;
            string sExaminationNumber = string.Empty;
            string sApprovedRemark = string.Empty;
            int iParticipantSourceTypeId = 0;
            int iDepartmentId = 0;
            int iDesignationId = 0;

            // Empty text filters stay as empty strings rather than null before being passed to the
            // data layer.
            if (!string.IsNullOrEmpty(txtEmployeeCode))
            {
                sParticipantCode = txtEmployeeCode;
            }
            if (!string.IsNullOrEmpty(Name))
            {
                sParticipantName = Name;
            }
            if (!string.IsNullOrEmpty(Doctor))
            {
                sDoctorName = Doctor;
            }
            if (!string.IsNullOrEmpty(OPDNumber))
            {
                sExaminationNumber = OPDNumber;
            }
            
            // Unselected department and designation stay 0, unlike the other dropdown filters
            // below, which use -1 for none.
            if (ddlDepartmentId > 0)
            {
                iDepartmentId = ddlDepartmentId;
            }
            if (ddlDesignationId > 0)
            {
                iDesignationId = ddlDesignationId;
            }
            // A selection of 0 means all participant types and leaves the type at 0; any positive
            // value other than Employee or Dependant is sent as Other.
            if (ddlPatientId > 0)
            {
                if (ddlPatientId == (int)ParticipantSourceType.Employee)
                {
                    iParticipantSourceTypeId = (int)ParticipantSourceType.Employee;
                }
                else if (ddlPatientId == (int)ParticipantSourceType.Dependant)
                {
                    iParticipantSourceTypeId = (int)ParticipantSourceType.Dependant;
                }
                else
                {
                    iParticipantSourceTypeId = (int)ParticipantSourceType.Other;
                }
            }
           
            LordeFen.Core.Business.ClinicalInformationBE.Examination ex = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            ex.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            ex.ParticipantCode = sParticipantCode;
            ex.ParticipantName = sParticipantName;
            ex.DoctorName = sDoctorName;
            ex.DepartmentId = iDepartmentId;
            ex.DesignationId = iDesignationId;
            ex.ParticipantSourceTypeId = iParticipantSourceTypeId;
            // A null date becomes 1900-01-01; a value is passed through, so the range sent is
            // whatever the user entered.
            ex.FromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
            ex.ToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);
            ex.MainTypeId = (int)FilterMainType.Participant;
            ex.LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
            ex.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            // Any dropdown value below 1, including the default 0 when nothing is posted, becomes
            // -1 for the data layer; for example ddlGradeId 0 gives GradeId -1 and ddlGradeId 4
            // stays 4.
            ex.CauseId = ddlVisitPurposeId < 1 ? -1 : ddlVisitPurposeId;
            ex.FunctionId = ddlFunctionId < 1 ? -1 : ddlFunctionId;
            ex.DepartmentGroupId = ddlDepartmentGroupId < 1 ? -1 : ddlDepartmentGroupId;
            ex.GradeId = ddlGradeId < 1 ? -1 : ddlGradeId;
            ex.JobTitleId = ddlJobTitleId < 1 ? -1 : ddlJobTitleId;
            ex.EmployeeTypeId = ddlEmployeeTypeId < 1 ? -1 : ddlEmployeeTypeId;
            ex.CompanyId = ddlCompanyId < 1 ? -1 : ddlCompanyId;
            ex.ContractorId = ddlContractorId < 1 ? -1 : ddlContractorId;
            ex.GenderId = ddlGenderId < 1 ? -1 : ddlGenderId;
            ex.StatusId = ddlStatusId < 1 ? -1 : ddlStatusId;
            // The age range is always 0 to 100 on this screen; there is no form field for it.
            ex.AgeFrom = 0;
            ex.AgeTo = 100;
            ex.ExaminationNumber = sExaminationNumber;
            // The participant's sub-location is restricted to the user's store location only when
            // this user configuration value is true.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
            {
                ex.EmployeeStoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            }
            // When dependants are requested but the configuration does not allow showing them, the
            // result is an empty list and the data layer is not called.
            if ((iParticipantSourceTypeId == (int)ParticipantSourceType.Dependant) && !(Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent"))))
            {
                OPDSearchHistorylist = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            }
            else
            {
                // SetupId is set only on the branch that actually queries, right before the call.
                ex.SetupId = IdHelper.GetIntIdForOrg(SessionHelper.SecuritySession.UserProfile.OrgId, (int)IdType.Examination);

                List<LordeFen.Core.Business.ClinicalInformationBE.Examination> mylist = await _ExaminationDB.GetOPDSearchHistoryList(ex);
                // A null result leaves OPDSearchHistorylist unchanged, which on a fresh request
                // means it stays null.
                if (mylist != null)
                {
                    OPDSearchHistorylist = mylist;
                }
            }

            // Dropdown lists are not kept between requests, so they must be reloaded before the
            // page is rendered again.
            await LoadAllDropDowns();
            return Page();
        }

        private async Task LoadAllDropDowns()
        {
            // Both visit purpose dropdowns are loaded by separate calls to the same source, so
            // they offer the same options.
            ddlVisitPurposeList = await _CommonFunction.LoadDropDownsCauseMaster();
            ddlNewVisitPurposeList = await _CommonFunction.LoadDropDownsCauseMaster();
            ddlContractorList = await _CommonFunction.LoadDropDownsVendorMaster();
            ddlStatusList = await _CommonFunction.LoadDropDownsStatusMaster();
            ddlGenderList = await _CommonFunction.LoadDropDownsGenderMaster();
            ddlCompanyList = await _CommonFunction.LoadDropDownsEmployeeCompanyMaster();
            ddlEmployeeTypeList = await _CommonFunction.LoadDropDownsEmployeeTypeMaster();
            ddlDepartmentGroupList = await _CommonFunction.LoadDropDownsDepartmentGroupMaster();
            ddlGradeList = await _CommonFunction.LoadDropDownsGradeMaster();
            ddlJobTitleList = await _CommonFunction.LoadDropDownsEmployeeJobTitleMaster();
            ddlFunctionList = await _CommonFunction.LoadDropDownsFunction();
            ddlDesignationList = await _CommonFunction.LoadDropDownsEmployeeDesignationMaster();
            ddlPatientList = LoadPatientDropdown();
            ddlDepartmentList = await _CommonFunction.LoadDropDownsDepartmentMaster();
        }

        /// <summary>
        /// Built in code rather than from the database; the first option has value 0, which the
        /// search treats as no participant type filter.
        /// </summary>
        private List<SelectListItem> LoadPatientDropdown()
        {
            List<SelectListItem> li = new List<SelectListItem>();
            SelectListItem Option = new SelectListItem();
            Option.Value = "0";
            Option.Text = "---All---";
            li.Add(Option);
            Option = new SelectListItem();
            Option.Value = ((int)ParticipantSourceType.Employee).ToString();
            Option.Text = "Employee";
            li.Add(Option);
            Option = new SelectListItem();
            Option.Value = ((int)ParticipantSourceType.Dependant).ToString();
            Option.Text = "Dependent";
            li.Add(Option);
            Option = new SelectListItem();
            Option.Value = ((int)ParticipantSourceType.Other).ToString();
            Option.Text = "Other";
            li.Add(Option);
            return li;
        }

        /// <summary>
        /// Returns the dependent option list for a chosen function as JSON; the IsObsolete
        /// parameter is passed as false. Any error is logged and an empty JSON string is returned
        /// instead of a list, so the caller must handle both shapes.
        /// </summary>
        public async Task<IActionResult> OnGetFunctionChanged(int FunctionId)
        {
            try
            {
                string sSQL = Altatra.FunctionMaster.FunctionMasterListByFunctionId;
                var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text,
                                                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                                                            clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, FunctionId.ToString()));

                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Works like OnGetFunctionChanged, but for the department group: it returns the matching
        /// department options as JSON, or an empty JSON string after logging an error.
        /// </summary>
        public async Task<IActionResult> OnGetDepartmentGroupChanged(int DepartmentGroupId)
        {
            try
            {
                string sSQL = Altatra.DepartmentMaster.DepartmentMasterListByDepartmentGroup;
                var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text,
                                                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                                                            clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, DepartmentGroupId.ToString()));

                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
