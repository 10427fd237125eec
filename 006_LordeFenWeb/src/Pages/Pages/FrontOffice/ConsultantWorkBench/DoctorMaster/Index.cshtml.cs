/*
 * Razor page model that lists the doctors of the signed-in user's organisation, optionally
 * filtered by the FirstName value bound from the request. The constructor resolves the connection
 * string, screen title, create permission and a navigation id from the query string. GET and POST
 * then run the same search to fill doctorsList for the view. Failures in every step are logged
 * through Serilog and swallowed, so the page still renders with whatever state was set before the
 * error.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.FrontOffice.ConsultantWorkBench.DoctorMaster
{
    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Doctor List Properties
        /// </summary>
        public List<Doctor> doctorsList;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Set only in the constructor from the query string; if that throws, the assignment is
        /// skipped and it stays null.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public string? FirstName { get; set; }

        /// <summary>
        /// Builds a new DoctorMasterDB on each access, so it must not be read before the
        /// constructor has assigned strConnectionString.
        /// </summary>
        private DoctorMasterDB doctorMasterDB
        {
            get
            {
                 return new DoctorMasterDB(strConnectionString);
            }
        }

        /// <summary>
        /// To initlilaize all the property of to page
        /// </summary>
        /// <param name="_strConnectionString"></param>
        /// <param name="configuration"></param>
        /// <param name="httpContextAccessor"></param>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration,
                    IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The field is filled from configuration, while the base class receives the
                // injected options.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)FrontOfficeScreenId.ConsultantWorkBench.DoctorMaster, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Used to get the screen permission
        /// </summary>
        private void GetPermission()
        {
            try
            {
                // Only the create flag is derived, from the Use permission on the task; AllowEdit
                // and AllowDelete keep their default false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ConsultantWorkBench.DoctorMaster, PermissionType.Use);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// To Get the page load for first time
        /// </summary>
        /// <returns></returns>
        public async Task OnGet()
        {
            try
            {
                await GetAvailableDoctorMaster();

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }
        //To Get the available List on post
        public async Task OnPost()
        {
            try
            {
                await GetAvailableDoctorMaster();

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// To Get the data from db to grid
        /// </summary>
        /// <returns></returns>
        private async Task<IActionResult> GetAvailableDoctorMaster()
        {
            try
            {
                var DoctorToSearch = new Doctor();
                DoctorToSearch.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                // A null name is sent as an empty string, and the registration number is always
                // empty.
                DoctorToSearch.DoctorName=FirstName??"";
                DoctorToSearch.MedicalregistrationNo="";
                
                doctorsList = await doctorMasterDB.GetDoctorDetailsBySearch(DoctorToSearch);

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

            // Both handlers ignore this result and return Task, so the page renders through the
            // implicit handler result.
            return Page();

        }

    }
}
