/*
 * Lists change-log entries with code and title filters. Full page loads through OnGet and OnPost
 * always restart at page 1. OnGetChangesLogs returns other pages as JSON for paging without a
 * reload. Grid and Paging are strings produced by the search procedure and shown as they are.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ChangesLogs
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        [BindProperty]
        public string SearchCode { get; set; }

        [BindProperty]

        public string SearchTitle { get; set; }

        [BindProperty]
        public int PageIndex { get; set; }

        public string Paging { get; set; }
        public string ChangesLogs { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.ChangesLogs, strConnectionString);
            // Permission is read once per request while the model is built. AllowCreate reflects
            // Save permission on the change-log task.
            GetPermission();
        }

        public CommonChangesLogsMaster CommonChangesLogs
        {
            get { return new CommonChangesLogsMaster(strConnectionString); }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.ChangesLogs_Task, PermissionType.Save);
        }

        public async Task OnGet()
        {
            try
            {
                // On a GET, [BindProperty] does not bind without SupportsGet, so both filters are
                // null here. They are replaced with "" because the data method calls ToString on
                // them, which makes the first load an unfiltered page 1.
                PageIndex = 1;
                var z_Code = SearchCode == null ? "" : SearchCode.ToString();
                var z_Title = SearchTitle == null ? "" : SearchTitle.ToString();

                var detail = await GetSearchChangeLogs(z_Code, z_Title, PageIndex);
                // If the search returned null, reading Paging throws, and the catch sets the error
                // message, leaving Grid and Paging null.
                Paging = detail.Paging;
                ChangesLogs = detail.Grid;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }

        /// <summary>
        /// The initial new() is overwritten, so a null from the data class passes straight through
        /// to the callers.
        /// </summary>
        private async Task<CommonChangesLogsMaster.ChangesLogsList> GetSearchChangeLogs(string code, string title, int PageIndex)
        {
            CommonChangesLogsMaster.ChangesLogsList details = new();

            details = await CommonChangesLogs.GetSearchChangeLogs(code, title, PageIndex);

            return details;
        }
        /// <summary>
        /// Search post: same steps as OnGet but with the posted filters. Any posted PageIndex is
        /// overwritten with 1.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                PageIndex = 1;
                var z_Code = SearchCode == null ? "" : SearchCode.ToString();
                var z_Title = SearchTitle == null ? "" : SearchTitle.ToString();

                var detail = await GetSearchChangeLogs(z_Code, z_Title, PageIndex);
                Paging = detail.Paging;
                ChangesLogs = detail.Grid;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }
        /// <summary>
        /// Named handler reached with handler=ChangesLogs, returning Grid and Paging for the
        /// requested page. If no row is found, details becomes null and the JSON body is null. A
        /// throw leaves the empty object, whose fields are null.
        /// </summary>
        public async Task<JsonResult> OnGetChangesLogs(int pageIndex, string code, string title)
        {
            CommonChangesLogsMaster.ChangesLogsList details = new();
            try
            {
                code = code == null ? "" : code.ToString();
                title = title == null ? "" : title.ToString();
                details = await GetSearchChangeLogs(code, title, pageIndex);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
            return new JsonResult(details);
        }
    }
}
