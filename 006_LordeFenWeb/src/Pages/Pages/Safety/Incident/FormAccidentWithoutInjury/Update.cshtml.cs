/*
 * Edits, deletes and prints one accident-without-injury record. The record id travels encoded in
 * the InjId value. OnGet decodes it, loads the record for the session's organisation and copies it
 * into the bound fields. OnPost copies the fields back and asks FormAccidentWithoutInjuryDB to
 * update; OnPostDelete checks the delete permission and an organisation-scoped lookup before
 * deleting. Each post handler ends in a redirect, to Create on success or back to Update with the
 * id re-encoded, so the record always reloads through OnGet. OnGetProcessRequest builds a
 * ReportDetail with GetReportDetail and GetParameters and returns the result as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithoutInjury
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring; every helper property below uses it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        /// <summary>
        /// All three flags come from GetPermission in the constructor and stay false if their
        /// lookup throws.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public bool AllowPrint { get; set; }





        /// <summary>
        /// Required on both time and date makes OnPost redirect back without saving when either is
        /// missing.
        /// </summary>
        [Required]
        [BindProperty]
        public string AccidentTime { get; set; }

        [Required]
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? AccidentDate { get; set; }

        [BindProperty]
        public int ShiftId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlShift { get; set; }

        [BindProperty]
        public int PlaceofAccidentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPlaceofAccident { get; set; }

        [BindProperty]
        public string? PlaceofAccident { get; set; }

        [BindProperty]
        public string? AccidentRemark { get; set; }

        [BindProperty]
        public string? ActivityWhileAccident { get; set; }

        [BindProperty]
        public bool IsExplosion { get; set; }

        [BindProperty]
        public bool IsFire { get; set; }

        [BindProperty]
        public bool IsChemical { get; set; }

        /// <summary>
        /// Holds the numeric record id as text. OnGet fills it from the loaded row, and OnPost
        /// parses it with Int64.Parse and uses it for its redirects.
        /// </summary>
        [BindProperty]
        public string? Id { get; set; }

        /// <summary>
        /// Assigned in the constructor after the dropdowns are loaded. commonFunctionObj reads it
        /// each time it builds a CommonFunction.
        /// </summary>
        public IConfiguration Configuration { get; }
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        public CommonFunction commonFunctionObj
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public FormAccidentWithoutInjuryCommon _common { get { return new FormAccidentWithoutInjuryCommon(strConnectionString); } }

        public FormAccidentWithoutInjuryDB DataAccessObject
        {
            get { return new FormAccidentWithoutInjuryDB(strConnectionString); }
        }

        public UpdateModel(IHttpContextAccessor _httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
       : base(_httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come first, because the screen title and both dropdown queries read this
                // connection setting.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SafetyScreenId.Incident.FormAccidentWithoutInjury, strConnectionString);
                GetPermission();
                // The lists are loaded on every request, because the constructor runs each time.
                ddlShift = _common.BindShiftDropDownList();
                ddlPlaceofAccident = _common.BindPlaceOfAccidentDropDownList();
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // Each permission is looked up separately. An exception stops at the failing
                // lookup and leaves that flag and the ones after it false.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.FormAccidentWithoutInjury, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.FormAccidentWithoutInjury, PermissionType.Delete);
                AllowPrint = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.FormAccidentWithoutInjury, PermissionType.Print);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet(string InjId)
        {
            try
            {
                // InjId arrives encoded, and after decoding it must parse as a 64-bit integer.
                // Otherwise Int64.Parse throws, and the catch below shows the loading error with
                // the form left empty.
                InjId = LordeFen.Core.Common.Common.Decode(InjId);
                Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury formAccidentWithoutInjury = new Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury();
                formAccidentWithoutInjury.Id = Int64.Parse(InjId);
                formAccidentWithoutInjury.OrgId = SecuritySession.UserProfile.OrgId;

                // Only the id and organisation are set on the filter object. The date range and
                // store location passed are the new object's unset values.
                var FormAccidentWithoutInjuryDataList = await DataAccessObject.GetFormAccidentWithoutInjuryRecords(formAccidentWithoutInjury.Id, formAccidentWithoutInjury.AccidentFromDate, formAccidentWithoutInjury.AccidentToDate, SecuritySession.UserProfile.OrgId, formAccidentWithoutInjury.StoreLocationId);

                // When no row matches, the bound fields stay empty and no error is shown. When
                // several rows match, only the first is used.
                if (FormAccidentWithoutInjuryDataList.Count >= 1)
                {
                    this.Id = FormAccidentWithoutInjuryDataList[0].Id.ToString();
                    this.AccidentTime = FormAccidentWithoutInjuryDataList[0].AccidentTime.ToString();
                    this.AccidentDate = FormAccidentWithoutInjuryDataList[0].AccidentDate;
                    this.PlaceofAccident = FormAccidentWithoutInjuryDataList[0].PlaceofIncident;
                    this.AccidentRemark= FormAccidentWithoutInjuryDataList[0].AccidentRemark;
                    this.IsChemical = FormAccidentWithoutInjuryDataList[0].IsChemical;
                    this.IsExplosion= FormAccidentWithoutInjuryDataList[0].IsExplostion;
                    this.IsFire = FormAccidentWithoutInjuryDataList[0].IsFire;
                    this.ActivityWhileAccident= FormAccidentWithoutInjuryDataList[0].ActivityWAccident;
                    // A shift of 0 or less is not copied, which leaves ShiftId at 0.
                    if (FormAccidentWithoutInjuryDataList[0].ShiftId > 0)
                    {
                        this.ShiftId = FormAccidentWithoutInjuryDataList[0].ShiftId;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public async Task<IActionResult> OnPostDelete(string InjId)
        {
            try
            {
                // Decoded before the permission check so that the redirects below can re-encode
                // the plain id.
                InjId = LordeFen.Core.Common.Common.Decode(InjId);
                // Without delete permission the user is sent back to the same record with an
                // error, not a status code.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                    return RedirectToPage("./Update", "", new { InjId = LordeFen.Core.Common.Common.Encode(InjId) });
                }
                Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury deleteFilter = new Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury();
                // The record is looked up by id together with the session's organisation before
                // deleting. A null or empty result refuses the delete, so a row the
                // organisation-scoped lookup does not return is never removed.
                var ownedRecords = await DataAccessObject.GetFormAccidentWithoutInjuryRecords(Int64.Parse(InjId), deleteFilter.AccidentFromDate, deleteFilter.AccidentToDate, SecuritySession.UserProfile.OrgId, deleteFilter.StoreLocationId);
                if (ownedRecords == null || ownedRecords.Count < 1)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                    return RedirectToPage("./Update", "", new { InjId = LordeFen.Core.Common.Common.Encode(InjId) });
                }
                long result = 0;
                result = await DataAccessObject.DeleteRecord(Int64.Parse(InjId));

                // DeleteRecord results are handled as follows. -101 shows the referred-record
                // message, and 1 audits, reports success and goes to Create. 0 shows the error,
                // and any other value returns to the record with no message.
                if (result == -101)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                }
                else if (result != 0)
                {
                    if (result == 1)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Incident.FormAccidentWithoutInjury, "Delete", 0, "ID -" + InjId, 3);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create");

                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }

            }
            catch (Exception ex)
            {
                // Exceptions, such as an id that fails to parse, are only logged. The user is
                // redirected back without a message.
                Log.Error(ex, ex.Message);
            }


            ddlShift = _common.BindShiftDropDownList();
            ddlPlaceofAccident = _common.BindPlaceOfAccidentDropDownList();
            // InjId is the decoded id here unless decoding itself failed; it is encoded again for
            // the redirect.
            return RedirectToPage("./Update", "", new { InjId = LordeFen.Core.Common.Common.Encode(InjId) });
        }



        public async Task<IActionResult> OnPost()
        {
            // Invalid input redirects rather than redisplaying. The page therefore reloads the
            // stored record through OnGet, and the user's edits are not kept.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlShift = _common.BindShiftDropDownList();
                ddlPlaceofAccident = _common.BindPlaceOfAccidentDropDownList();
                return RedirectToPage("./Update", "", new { InjId = LordeFen.Core.Common.Common.Encode(this.Id.ToString()) });

            }
            else
            {
                try
                {
                    if (ModelState.IsValid)
                    {
                        
                        Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury FormAccidentWithoutInjuryItem = new Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury();
                        FormAccidentWithoutInjuryItem.AccidentTime = this.AccidentTime.ToString().Trim();
                        FormAccidentWithoutInjuryItem.AccidentDate = Convert.ToDateTime(this.AccidentDate);
                        FormAccidentWithoutInjuryItem.AccidentRemark = this.AccidentRemark != null ? this.AccidentRemark.ToString().Trim() : this.AccidentRemark;
                        FormAccidentWithoutInjuryItem.ActivityWAccident = this.ActivityWhileAccident != null ? this.ActivityWhileAccident.Trim() : this.ActivityWhileAccident;
                        FormAccidentWithoutInjuryItem.PlaceofIncident = this.PlaceofAccident!;
                        FormAccidentWithoutInjuryItem.IsChemical = this.IsChemical;
                        FormAccidentWithoutInjuryItem.IsFire = this.IsFire;
                        FormAccidentWithoutInjuryItem.IsExplostion = this.IsExplosion;
                        FormAccidentWithoutInjuryItem.CreatedUserId = SecuritySession.UserProfile.UserId;
                        FormAccidentWithoutInjuryItem.UpdatedUserId = SecuritySession.UserProfile.UserId;
                        FormAccidentWithoutInjuryItem.ShiftId = ShiftId;
                        FormAccidentWithoutInjuryItem.OrgId = SecuritySession.UserProfile.OrgId;
                        FormAccidentWithoutInjuryItem.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        // The bound Id is parsed back to a number. Only a positive id triggers the
                        // update; otherwise result stays 0 and the error message is set.
                        FormAccidentWithoutInjuryItem.Id = Int64.Parse(this.Id); 

                        long result = 0;
                        if (FormAccidentWithoutInjuryItem.Id > 0)
                        {
                            result = await DataAccessObject.UpdateFormAccidentWithoutInjury(FormAccidentWithoutInjuryItem);
                        }

                        // As on Create, success means a result above 1. For example, a result of 1
                        // lands on the error message.
                        if (result > 1)
                        {
                            TempData["Message"] = "Updated Successfully";

                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.Incident.FormAccidentWithoutInjury, "Update", 0, "Accident Time-" + this.AccidentTime+",Accident Date-"+ this.AccidentDate, 3);
                            }
                            // After a successful update the user is sent to the Create page, not
                            // back to this record.
                            return RedirectToPage("./Create");

                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error on updation";

                        }

                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error On updation";
                }
            }

            ddlShift = _common.BindShiftDropDownList();
            ddlPlaceofAccident = _common.BindPlaceOfAccidentDropDownList();

            // Failure paths return to the same record, so OnGet reloads it and the TempData
            // message shows.
            return RedirectToPage("./Update", "", new { InjId = LordeFen.Core.Common.Common.Encode(this.Id.ToString()) }); 
        }

        
        /// <summary>
        ///  This function is used to Get Report Data
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="ReportId"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnGetProcessRequest(long Id, int ReportId)
        {
            try
            {
                ReportDetail reportDetailData = new ReportDetail();
                // Fills the report definition first; ViewMode is added afterwards.
                GetReportDetail(reportDetailData, Id);

                // The user configuration value sCommon.IsShowReportInPDF chooses PDF or on-screen
                // output. If it cannot be converted to a boolean, the exception lands in the catch
                // and the caller gets null.
                bool IsReportInPdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsReportInPdf)
                {
                    reportDetailData.ViewMode = "PDF";
                }
                else
                {
                    reportDetailData.ViewMode = "Screen";
                }
                // CommonFunction builds the report from the definition and the report id. Its
                // string result is returned as JSON after the view is audited.
                string Result = await commonFunctionObj.GetReportDetail(reportDetailData, ReportId);

                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Incident.FormAccidentWithoutInjury, "View Report", 0, "View Report", 3);

                return new JsonResult(Result);

            }
            catch
            {
                // Any failure, including one in the audit call, gives the caller a JSON null
                // instead of an error page.
                return new JsonResult(null);
            }

        }

        /// <summary>
        /// This method used to set ReportDetail
        /// </summary>
        /// <param name="reportDetailData"></param>
        private void GetReportDetail(ReportDetail reportDetailData, long Id)
        {
            try
            {

                // This report id must match the @rReportId value that GetParameters sends.
                reportDetailData.Id = 10022;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();


                reportDetailData.DataSetName = "AccidentWithoutInjuryForm";
                // The procedure, table and dataset names are fixed for this one report; only the
                // parameters vary with the record id.
                sProc.Name = "[sExamination].[pRptAccidentWithoutInjuryForm]";
                sProc.TableName = "pRptAccidentWithoutInjuryForm";


                // If GetParameters fails it returns null, and the procedure is added with no
                // parameter list.
                sProc.Parameters = GetParameters(Id);
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.AccidentWithoutInjuryForm);


                reportDetailData.ReportType = ReportType.RDLC;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;



            }
            catch (Exception ex)
            {

                // An exception part way through leaves the definition partly filled, and
                // OnGetProcessRequest still goes on to request the report.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds three procedure parameters: the report id, the session's store location and the
        /// record id. All three are declared as DbType.String, including the numeric report and
        /// record ids.
        /// </summary>
        private List<ReportParameter>? GetParameters(long Id)
        {
            try
            {
                List<ReportParameter> ParameterList = new List<ReportParameter>();
                ReportParameter Parameter = null;

                Parameter = new ReportParameter();
                Parameter.Name = "@rReportId";
                Parameter.Value = 10022;
                Parameter.Type = DbType.String;
                ParameterList.Add(Parameter);

                Parameter = new ReportParameter();
                Parameter.Name = "@rStoreLocationId";
                Parameter.Value = SecuritySession.UserProfile.StoreLocationId.ToString();
                Parameter.Type = DbType.String;
                ParameterList.Add(Parameter);

                Parameter = new ReportParameter();
                Parameter.Name = "@rId";
                Parameter.Value = Id;
                Parameter.Type = DbType.String;
                ParameterList.Add(Parameter);

                return ParameterList;
            }
            catch
            {
                // Returns null on any exception, and the caller stores that as the parameter list.
                return null;
            }
        }
    }
}
