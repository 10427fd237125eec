/*
 * Backs the asset audit list page, searching audits by audit number and exposing the results as a
 * bound list. The constructor resolves the connection strings, sets the screen title and works out
 * whether the user may create audits. GET and POST both run the same search. A failed search is
 * logged and a message is put in TempData, so the page still renders.
 */
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using Serilog;
using PROJ=LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAudit;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAudit
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;

        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }

        [BindProperty()]
        public int Id { get; set; }

        [BindProperty()]
        public string AssetAuditNo { get; set; }

        [BindProperty()]
        public List<Core.Business.FinancialManagementBE.AssetAudit> _AssetMaintenanceList { get; set; }
        /// <summary>
        /// Builds a new CommonAssetAudit on every access, using the connection strings resolved in
        /// the constructor.
        /// </summary>
        private CommonAssetAudit CommonAssetAuditObject
        {
            get
            {
                return new CommonAssetAudit(strConnectionString, configuration);
            }
        }
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The field takes what getconnectionstring returns, while the base constructor
            // receives the injected options directly.
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            // Runs after the connection strings are assigned because the title lookup uses them.
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetAudit, strConnectionString);
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAudit, PermissionType.Create);
        }


        public async Task OnGet()
        {
            try
            {
                await SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Same as OnGet, but explicitly returns the page so the posted search number and results
        /// are shown.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        private async Task SearchGridViewDataBind()
        {
            // A blank search box binds as null, so it is turned into an empty string before the
            // query.
            AssetAuditNo ??= "";

            // If the result is not a list, such as null, the previous or bound value of
            // _AssetMaintenanceList is left as it is.
            if (await CommonAssetAuditObject.GetAssetAuditNoList(AssetAuditNo) is List<Core.Business.FinancialManagementBE.AssetAudit> obj)
                _AssetMaintenanceList = obj;

        }
    }
}
