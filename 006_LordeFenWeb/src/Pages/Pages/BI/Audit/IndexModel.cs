/*
 * Razor page model for the audit list screen. The constructor resolves connection options, screen
 * title, navigation id and create permission, and logs any failure. GET fills the audit dropdown
 * and loads every audit; POST reloads the dropdown and narrows the list to the posted AuditId,
 * where 0 still means all. Both queries are SQL text with the session's store location and org
 * bound as parameters, and errors are logged while the page is still returned.
 */
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Data;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BI.Audit
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// GetPermission sets only AllowCreate here, so AllowEdit and AllowDelete stay false.
        /// </summary>
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Posted from the audit dropdown; a value of 0 lists every audit.
        /// </summary>
        [BindProperty]
        public long AuditId { get; set; }

        [BindProperty]
        public List<SelectListItem> Audit { get; set; }

        [BindProperty]
        public List<GetSelectList> AuditList { get; set; }

        private StoreLocationMasterDB StoreLocationDBObject => new(strConnectionString);
        private AuditDA AuditDBObject => new(strConnectionString);

        private CommonAudit _Common => new(strConnectionString);

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Options derived from configuration replace the injected ones for every query on
                // this page.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BIScreenId.Audit, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        private clConn clConnObj => new(strConnectionString);
        void GetPermission()
        {

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Audit, PermissionType.Create);
        }
        public async Task OnGet()
        {
            try
            {
                await FillAuditDropDown();
                // 0 asks GetAuditList for all audits.
                await GetAuditList(0);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // FillAuditDropDown has no catch of its own, so its errors land in the catch
                // below, while GetAuditList logs its own.
                await FillAuditDropDown();
                await GetAuditList(AuditId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();

        }
        public async Task FillAuditDropDown()
        {
            var sql = mr.aurw.s;

            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                 [clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())]);
            // The options come back already shaped as SelectListItem and replace Audit wholesale.
            Audit = result.ToList();
        }

        public async Task GetAuditList(long _Id)
        {
            try
            {
                // The id is appended twice to close an open, bracketed condition. For example, 57
                // yields "57 or 57 = 0)", so only that value matches, while 0 yields "0 or 0 =
                // 0)", which holds for every row. Rows are sorted highest Id first.
                var sql = mr.aume.s + _Id.ToString() + " or " + _Id.ToString() + " = 0) Order By Id DESC ";

                var result = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, CommandType.Text,
                    [clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())]);

                // On error the assignment is skipped and AuditList is left as it was.
                AuditList = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Row shape read from the list query.
        /// </summary>
        public class GetSelectList
        {
            public long AuditId { get; set; }
            public string Number { get; set; }
            public bool IsObsolete { get; set; }

        }

    }
}
