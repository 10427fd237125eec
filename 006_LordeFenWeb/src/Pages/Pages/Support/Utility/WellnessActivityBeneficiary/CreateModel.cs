/*
 * Razor page that creates a wellness activity together with how many beneficiaries of each
 * wellness type it reached. GET loads the organisation's wellness types into WellnessTypeList.
 * POST binds the form, checks create permission, saves the activity master and then one
 * beneficiary row per type through CommonWellnessActivityBeneficiary, and reloads the type list
 * before the page is shown again. Outcome messages are carried in TempData.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Support.Utility.WellnessActivityBeneficiary;
using Serilog;
using System;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Task = System.Threading.Tasks.Task;

namespace LordeFen.Web.Pages.Pages.Support.Utility.WellnessActivityBeneficiary
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A fresh helper is built on every access, using the connection options that the
        /// constructor resolves from configuration.
        /// </summary>
        public CommonWellnessActivityBeneficiary _WellnessCommon => new CommonWellnessActivityBeneficiary(strConnectionString);
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public int ActivityId { get; set; }

        [BindProperty]
        public string ActivityName { get; set; }
        [BindProperty]
        public string Description { get; set; }
        [BindProperty]

        public string TragetGroup { get; set; }
        [BindProperty]
        public string InitiativeBy { get; set; }
        [BindProperty]
        public string Duration { get; set; }
        [BindProperty]
        public string FromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }

        /// <summary>
        /// On POST this holds the counts entered per type. It is replaced by a fresh database read
        /// at the end of both OnGet and OnPost.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> WellnessTypeList { get; set; }

        public CreateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // The screen title is looked up with the injected options, while later database work
            // uses the options read from configuration on the next line.
            ScreenName = SetScreenTitle((int)SupportScreenId.Other.WellnessActivityBeneficiary, _strConnectionString);
            strConnectionString = getconnectionstring(configuration);
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Permissions are resolved once per request here, before any handler runs.
            GetPermission();
        }
        private clConn clConnObj => new(strConnectionString);
        private void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.WellnessActivityBeneficiary, PermissionType.Update);
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.WellnessActivityBeneficiary, PermissionType.Create);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.WellnessActivityBeneficiary, PermissionType.Delete);
        }

        public async Task OnGet()
        {
            await GetWellnessTypeList();
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Without create permission nothing is saved and only an error message is set.
                if (AllowCreate)
                    await CreateWellnessActivityBeneficiary();
                else
                    TempData["ErrorMessage"] = "You do not have permission to create";

            }
            catch (Exception ex)
            {
                // Any failure in the save, including date or number conversion errors, is logged
                // and reported with a generic message instead of propagating.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            // This runs after the save so that the save still sees the posted counts. The reload
            // then overwrites WellnessTypeList, so the page shows the list as read from the
            // database.
            await GetWellnessTypeList();

            return Page();
        }
        public async Task GetWellnessTypeList()
        {
            // The embedded query is filtered by the signed-in user's organisation id.
            string sSql = GetSqlEmbeded.sWellnessTypeGetListNoParam;
            var result = await clConnObj.ExecuteSQLAsync<GetSelectList>(
                sSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            );
            WellnessTypeList = result.ToList();
        }

        public async Task CreateWellnessActivityBeneficiary()
        {

            WellnessActivity Obj = new WellnessActivity();
            Obj.Title = this.ActivityName;
            Obj.ActivityDescription = this.Description;
            Obj.InitiativeBy = this.InitiativeBy;
            Obj.TragetGroup = this.TragetGroup;
            // Convert.ToDateTime parses with the server's current culture. A null string gives
            // DateTime.MinValue, and unparseable text throws FormatException, which OnPost
            // catches.
            Obj.FromDate = Convert.ToDateTime(this.FromDate);
            Obj.Todate = Convert.ToDateTime(this.ToDate);
            // A null duration becomes 0, and non-numeric text throws FormatException.
            Obj.Duration = Convert.ToDecimal(this.Duration);
            Obj.CreatedUserId = SecuritySession.UserProfile.UserId;
            Obj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            Obj.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            int result = _WellnessCommon.CreateWellnessActivityMaster(Obj);

            // When the master insert returns -104, the activity is treated as already existing and
            // no beneficiary rows are written.
            if (result == -104)
            {
                TempData["ErrorMessage"] = "Activity Already Exists";
            }
            else
            {
                // The page's GetSelectList and the helper's nested GetSelectList are distinct
                // types with the same shape, so each item is copied field by field. A null
                // WellnessTypeList would throw here and be caught by OnPost.
                var WellnessList = WellnessTypeList.Select(m => new CommonWellnessActivityBeneficiary.GetSelectList
                {
                    Id = m.Id,
                    Title = m.Title,
                    Count = m.Count
                }).ToList();

                // The master insert's result becomes the activity id that every beneficiary row
                // points to.
                var Idd = await _WellnessCommon.CreateWellnessActivityBeneficiary(WellnessList, result);
                result = Idd;
                if (result == -104)
                {
                    TempData["ErrorMessage"] = "Activity Already Exists";
                }
                else
                {
                    TempData["Message"] = "Save Successfully";
                    // The audit entry is written only when both inserts succeed, and it records
                    // the activity name.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.WellnessActivityBeneficiary, "Create", 0, ActivityName, (int)CrudOperations.Createscreen, (int)ApplicationLogDetailid.OHServices);
                }

            }
        }
        /// <summary>
        /// Shape of one wellness type row: Id and Title identify the type, and Count carries the
        /// beneficiary number posted back from the form.
        /// </summary>
        public class GetSelectList
        {
            public int Id { get; set; }
            public string? Title { get; set; }
            public int Count { get; set; }
        }


    }
}
