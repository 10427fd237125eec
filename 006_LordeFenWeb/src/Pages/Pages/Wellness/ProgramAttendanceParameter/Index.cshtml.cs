/*
 * Razor page model for attaching attendance parameters to a program and listing the ones already
 * attached. A GET fills the program and parameter-type dropdowns. A plain POST also loads the
 * parameter rows for the posted ProgramId. OnGetMasterList and OnGetParameterList return JSON
 * lists for cascading dropdowns, with the chosen type (Test or General) deciding which data-access
 * call supplies them. OnPostAdd builds a ProgramParameter from the bound fields and the session
 * profile, saves it, audits and redirects, while OnPostDeleteRow deletes by id and returns JSON.
 * Most failures are logged with Serilog and swallowed, so handlers fall back to empty or default
 * results.
 */
#nullable enable
namespace LordeFen.Web.Pages.Pages.Wellness.ProgramAttendanceParameter
{
    using System.Data;
    using Microsoft.AspNetCore.Mvc;
    using ConnectionStringsOptions = Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings>;
    //================================================================
    public class IndexModel : MasterPageModel
    {
        Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Taken from getconnectionstring(configuration) rather than from the injected options
        /// passed to the base; every data-access object and SQL call below uses it.
        /// </summary>
        private readonly ConnectionStringsOptions _strConnectionString;

        /// <summary>
        /// Bound from the form, but the posted form does not rebuild the item list, so every path
        /// that renders the page calls ProgramMasterList to refill it.
        /// </summary>
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ProgramList { get; set; } = [];

        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> AttendanceDropdownList { get; set; } = [];

        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>? AttendanceParameterList { get; set; }

        private Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor;

        /// <summary>
        /// Selected program; OnPost uses it to load existing rows and OnPostAdd saves against it.
        /// </summary>
        [BindProperty]
        public int ProgramId { get; set; }

        [BindProperty]
        public int OrderIndex { get; set; }

        [BindProperty]
        public int MasterId { get; set; }

        [BindProperty]
        public int ParameterId { get; set; }

        /// <summary>
        /// Posted parameter type id; OnPostAdd narrows it to short as ParameterTypeId.
        /// </summary>
        [BindProperty]
        public int AttendanceDropdownId { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramParameterViewModel> ProgramParameterAllList { get; set; } = [];
        //--------------------------------------------------------
        public IndexModel(
            ConnectionStringsOptions strConnectionString,
            Microsoft.Extensions.Configuration.IConfiguration configuration,
            Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessors,
            Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment) : base(
                httpContextAccessors,
                strConnectionString)
        {
            // If any step throws, the error is only logged and the page is still built, and fields
            // assigned after the failing line stay unset.
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                // Depends on the connection string from the previous line, so the two must stay in
                // this order.
                ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.ProgramAttendance, _strConnectionString);
                httpContextAccessor = httpContextAccessors;

                Environment = _environment;
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

        }
        //--------------------------------------------------------
        private LordeFen.Core.Common.clConn clConnObj { get { return new LordeFen.Core.Common.clConn(_strConnectionString); } }

        /// <summary>
        /// Each access creates a new data-access instance on the current connection string, so no
        /// state is shared between calls, even within one method.
        /// </summary>
        private LordeFen.Infrastructure.Business.Wellness.ProgramAttendanceParameterDA _programAttendanceParameterDA { get { return new LordeFen.Infrastructure.Business.Wellness.ProgramAttendanceParameterDA(_strConnectionString); } }

        //--------------------------------------------------------
        public async Task OnGet()
        {
            try
            {
                await ProgramMasterList();
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }
        }
        //--------------------------------------------------------
        public async Task<IActionResult> OnPost()
        {
             // Has no try of its own, but both helpers catch and log, so the page is still
             // rendered with whatever lists were loaded.
             ProgramParameterAllList = await GetProgramParameterDetailList(ProgramId);
            await ProgramMasterList();
            return Page();
        }
        //--------------------------------------------------------
        private void GetPermission()
        {
            try
            {
                // Create and update rights are each checked separately against the
                // program-attendance task.
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Wellness.ProgramAttendance,
                    LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create);

                AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Wellness.ProgramAttendance,
                   LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update);
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }
        }
        //--------------------------------------------------------
        public async Task<JsonResult> OnPostDeleteRow(int Id)
        {
            // Starts empty, so when the id is not positive or the delete throws, both JSON fields
            // come back null.
            IDictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            try
            {
                // Zero and negative ids skip the delete entirely.
                if (Convert.ToInt64(Id) > 0)
                {
                    keyValuePairs = await _programAttendanceParameterDA.DeleteProgramParameterData(Id);

                    // A value of "1" under "Id" is treated as a successful delete. A missing key
                    // throws and is caught below.
                    if (keyValuePairs["Id"].ToString() == "1")
                    {
                        // This condition is true exactly when SessionId is not null.
                        if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) || LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId != null)
                        {
                            // The audit entry keeps the deleted id as its reference and text such
                            // as "Id-42" for Id 42.
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.ProgramAttendance, "Delete", Convert.ToInt64(Id), "Id-" + Id.ToString(), (int)LordeFen.Core.Framework.BaseFrameworkBE.AuditReferenceType.Wellness);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }
            // The client receives {result, Tempvalue} taken from the data-access dictionary, with
            // null for any key it did not return.
            return new JsonResult(new
            {
                result = keyValuePairs.TryGetValue("Id", out var resultValue) ? resultValue : null,
                Tempvalue = keyValuePairs.TryGetValue("Tempvalue", out var tempValue) ? tempValue : null

            });
        }
        //--------------------------------------------------------
        public async Task<IActionResult> OnPostAdd()
        {
            // On invalid input the message is set, the save block below is skipped and execution
            // falls through to re-render the page.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
            }

            try
            {
                if (ModelState.IsValid)
                {

                    LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramParameter Obj = new LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramParameter();
                    Obj.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    Obj.ProgramId = ProgramId;
                    // ParameterSourceId is the chosen test or general parameter, and OrderIndex
                    // sets its position.
                    Obj.ParameterTypeId = (short)AttendanceDropdownId;
                    Obj.ParameterSourceId = ParameterId;
                    Obj.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    Obj.OrderIndex = OrderIndex;
                    // The result code decides the outcome: above 0 means saved, 0 means a
                    // duplicate, and below 0 means a failure.
                    int result = _programAttendanceParameterDA.CreateProgramAttendanceParameter(Obj);

                    if (result > 0)
                    {
                        TempData["Message"] = "Saved Successfully";
                        // The save is audited with reference id 0 and the text "Saved".
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.ProgramAttendance, "Save", 0, "Saved", (int)LordeFen.Core.Framework.BaseFrameworkBE.AuditReferenceType.Wellness);

                        ProgramParameterAllList = await GetProgramParameterDetailList(ProgramId);
                        await ProgramMasterList();

                        // The redirect makes the browser issue a fresh GET, and TempData carries
                        // the message across it.
                        return RedirectToPage("./Index");

                    }
                    else if (result == 0)
                    {
                        // A duplicate also redirects, so the form is cleared and the error shows
                        // on the next GET.
                        TempData["ErrorMessage"] = "Record Already Exist.";
                        return RedirectToPage("./Index");
                    }
                    else
                    {
                        // A negative result stays on this request and falls through so the posted
                        // values are shown again.
                        TempData["ErrorMessage"] = "Error in Saving Data";
                    }

                }
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }
            // Reached on invalid input, on a negative result or after an exception, and refills
            // the dropdowns before rendering the same page.
            await ProgramMasterList();
            return Page();

        }
        //--------------------------------------------------------
        public async Task ProgramMasterList()
        {
            try
            {
                // The program list loads asynchronously, while the attendance type list loads
                // synchronously.
                ProgramList = await _programAttendanceParameterDA.GetProgramMasterList();
                AttendanceDropdownList =  _programAttendanceParameterDA.LoadAttendanceDropdown();
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }

        }
        //--------------------------------------------------------
        public async Task<List<LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramParameterViewModel>> GetProgramParameterDetailList(int ProgramId)
        {
            // The query input carries both the program id and the current user's org id.
            LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramParameterViewModel objProgramParameter = new LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramParameterViewModel();
            try
            {
                 objProgramParameter.ProgramId = ProgramId;
                 objProgramParameter.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;

                // Sets the bound property as well as returning it, so after a failure the method
                // returns whatever the property already held.
                ProgramParameterAllList = await _programAttendanceParameterDA.GetProgramParameterAllList(objProgramParameter);
            }
            catch (Exception err)
            {
                Serilog.Log.Error(err, err.Message);
            }
            return ProgramParameterAllList;
        }

        //--------------------------------------------------------
        public async Task<IActionResult> OnGetMasterList(string AttendanceDropdownId, int ProgramId)
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> MasterList = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();

            // Compares the posted string with the enum's numeric value as text. Any other value,
            // including null, yields an empty list, and errors here are not caught.
            if (AttendanceDropdownId == ((int)LordeFen.Core.Business.WellnessBE.Enums.ProgramParameterType.Test).ToString())
            {

                var data = await _programAttendanceParameterDA.GetTestMasterList();
                MasterList = data;
            }
            else if (AttendanceDropdownId == ((int)LordeFen.Core.Business.WellnessBE.Enums.ProgramParameterType.General).ToString())
            {
                var data = await _programAttendanceParameterDA.GetGeneralMasterList();
                MasterList = data;
            }

            return new JsonResult(MasterList);
        }
        //--------------------------------------------------------
        public async Task<IActionResult> OnGetParameterList(string AttendanceDropdownId, int MasterId)
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ParameterList = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();

            if (AttendanceDropdownId == ((int)LordeFen.Core.Business.WellnessBE.Enums.ProgramParameterType.Test).ToString())
            {

                // For Test, the details of the chosen master come from a synchronous call.
                var data = _programAttendanceParameterDA.GetTestDetail(MasterId);
                ParameterList = data;
            }
            else if (AttendanceDropdownId == ((int)LordeFen.Core.Business.WellnessBE.Enums.ProgramParameterType.General).ToString())
            {
                // For General, the parameters of the chosen master come from an asynchronous call.
                var data = await _programAttendanceParameterDA.GetTestParameterList(MasterId);
                ParameterList = data;
            }

            return new JsonResult(ParameterList);
        }
        //--------------------------------------------------------

         public async Task<IActionResult> OnGetAttendanceParameterList(int ProgramId)
        {
            string Result = string.Empty;

            try
            {
                // ProgramId is passed as a typed SQL parameter, and rows flagged as deleted are
                // excluded.
                string sqlCommand = @"SELECT AttendanceParameterId  FROM ProgramAttandanceParameter WHERE IsDeleted = 0 AND ProgramId = @rProgramId";


                // A scalar call yields a single value, so even when several rows match, only one
                // id is returned as a string.
                Result = await clConnObj.ExecuteSQLScalarAsync(sqlCommand, CommandType.Text,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, ProgramId));

            }
            catch (Exception err)
            {
                Serilog.Log.Error(err.Message, err);
            }
            // Result stays an empty string if the query throws.
            return new JsonResult(Result);
        }
    }
}
