/*
 * Drives the body-part search page, returning a paged grid filtered by code and title. OnGet and
 * OnPost both start at page 1, turn null search terms into empty strings and call
 * GetSearchChangeLogs, which delegates to BodyPartMasterCommon.SearchData. OnPost also writes an
 * audit entry for the search. OnGetChangesLogs serves any requested page as JSON for client-side
 * paging. Failures are logged and reported through TempData["ErrorMessage"].
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.BodyPartMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;

        [BindProperty]
        public string? SearchCode { get; set; }
        [BindProperty]
        public string? SearchTitle { get; set; }
        /// <summary>
        /// Holds the Grid value from the latest search result.
        /// </summary>
        [BindProperty]
        public string? KnowledgeHub { get; set; }
        /// <summary>
        /// OnGet and OnPost reset this to 1, while OnGetChangesLogs receives the page number as a
        /// parameter instead.
        /// </summary>
        [BindProperty]
        public int PageIndex { get; set; }
        /// <summary>
        /// Holds the Paging value from the latest search result.
        /// </summary>
        public string? Paging { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration,  Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString) 
        {
            try
            {
                // strConnectionString must be set before SetScreenTitle and _Common are used. If a
                // step throws, the later steps are skipped and the permission flags keep their
                // false defaults.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.BodyPart, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (System.Exception ex) { Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Each access creates a fresh helper bound to strConnectionString.
        /// </summary>
        public BodyPartMasterCommon _Common
        {
            get { return new(strConnectionString); }
        }

        /// <summary>
        /// Called from the constructor. Only AllowCreate is set; AllowEdit keeps its false default.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.BodyPart, PermissionType.Create);
            }
            catch (System.Exception ex) { Log.Error(ex, ex.Message); }
        }

        public async Task OnGet()
        {
            try
            {
                PageIndex = 1;
                // Null terms become empty strings, so SearchData always receives non-null values;
                // for example, an empty search box yields "".
                string Code = (SearchCode == null) ? "" : SearchCode.ToString();
                string Name = (SearchTitle == null) ? "" : SearchTitle.ToString();
                // A plain GET performs the search without writing an audit entry.
                var details = await GetSearchChangeLogs(PageIndex, Code,Name);
                Paging = details.Paging;
                KnowledgeHub = details.Grid;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }
        public async Task OnPost()
        {
            try
            {
                PageIndex = 1;
                string Code = (SearchCode == null) ? "" : SearchCode.ToString();
                string Name = (SearchTitle == null) ? "" : SearchTitle.ToString();
                var details = await GetSearchChangeLogs(PageIndex, Code, Name);
                // The audit entry is written after the search succeeds but before the results are
                // assigned. If auditing throws, Paging and KnowledgeHub stay unset and the error
                // message is shown.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.BodyPart, "Search", 0, "", 3, 2023, false, false);
                Paging = details.Paging;
                KnowledgeHub = details.Grid;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }
        /// <summary>
        /// A thin wrapper, so all three handlers share one call path into SearchData.
        /// </summary>
        private async Task<BodyPartMasterCommon.KnowledgeHubList> GetSearchChangeLogs(int PageIndex, string Code, string Name)
        {
            var bd = await _Common.SearchData(PageIndex,Code,Name);
            return bd;
        }
        public async Task<JsonResult> OnGetChangesLogs(int PageIndex, string Code, string Name)
        {
            // Created up front, so a search failure still returns a serialisable,
            // default-constructed list.
            BodyPartMasterCommon.KnowledgeHubList objDetails = new();

            try
            {
                // Same null-to-empty normalisation as OnGet, applied to the query parameters.
                Code = (Code == null) ? "" : Code.ToString();
                Name = (Name == null) ? "" : Name.ToString();

                objDetails = await GetSearchChangeLogs(PageIndex, Code,Name);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
            return new JsonResult(objDetails);
        }
    }
}
