/*
 * Razor page that lists wellness activities for the signed-in user's organisation and store
 * location. GET and POST run the same search, so the first load and each filtered submit share one
 * code path. The optional activity name and date range bound from the form become stored procedure
 * parameters, and the returned rows fill ActivityList.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Support.Utility.WellnessActivityBeneficiary;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Task = System.Threading.Tasks.Task;

namespace LordeFen.Web.Pages.Pages.Support.Utility.WellnessActivityBeneficiary
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string ActivityName { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public string? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public string? ToDate { get; set; }
        [BindProperty]
        public List<GetSelectList> ActivityList { get; set; }
        /// <summary>
        /// Same setup as the create page: screen title, configured connection options, navigation
        /// id from the query string, then permissions.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle((int)SupportScreenId.Other.WellnessActivityBeneficiary, _strConnectionString);
            strConnectionString = getconnectionstring(configuration);
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        /// <summary>
        /// Like the other helper properties here, each access builds a new object from the
        /// configured connection options.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        public WellnessDB WellnessDBObject => new WellnessDB(strConnectionString);

        public CommonWellnessActivityBeneficiary _WellnessCommon => new CommonWellnessActivityBeneficiary(strConnectionString);
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.WellnessActivityBeneficiary, PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.WellnessActivityBeneficiary, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.WellnessActivityBeneficiary, PermissionType.Delete);

        }

        public async Task OnGet()
        {
            await OnSearchClick();
        }

        /// <summary>
        /// POST lets the search form resubmit its filters and does no saving.
        /// </summary>
        public async Task OnPost()
        {
            await OnSearchClick();
        }

        public async Task OnSearchClick()
        {
            // A missing name is sent as an empty string rather than null.
            if (ActivityName == null)
            {
                ActivityName = "";
            }

            Dictionary<string, string> mapProperties = new Dictionary<string, string>()
                {
                    { "Id", "ActivityId" },
                };
            // Registers Id paired with ActivityId for GetSelectList before the query runs, so that
            // the mapping applies to this result set.
            clConnObj.customMapper<GetSelectList>(mapProperties);

            string sSql = "sSupport.pWellnessActivityBeneficiaryTypeGet";

            // Dates arrive as day/month/year text and are rewritten as year-month-day using the
            // invariant culture. A null date is passed through as null. Text in any other format
            // throws FormatException, which this method does not catch.
            var result = await clConnObj.ExecuteSQLAsync<GetSelectList>(sSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rActivityTitle", SqlDbType.Int, this.ActivityName),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, FromDate == null ? FromDate  : DateTime.ParseExact(FromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ToDate == null ? ToDate : DateTime.ParseExact(ToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"))
            );
           
            // ToList materialises the rows and replaces any ActivityList posted with the form.
            ActivityList = result.ToList();
        }

        /// <summary>
        /// One row of the search result. Duration is kept as text here.
        /// </summary>
        public class GetSelectList
        {
            public string ActivityTitle { get; set; }
            public int ActivityId { get; set; }
            public string InitiativeBy { get; set; }
            public string TragetGroup { get; set; }
            public string Duration { get; set; }
        }
    }
}
