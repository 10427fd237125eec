/*
 * Backs the vaccine type search page. A GET fills the vaccine dropdown and lists records with
 * empty filters, and a POST lists records matching the bound Code, Title and VaccineMasterId. The
 * constructor resolves the connection strings, screen title, navigation id and create permission,
 * and each data call uses a new VaccineTypeMasterCommon. The constructor, the permission check and
 * both handlers catch and discard exceptions without logging them.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.VaccinationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using VaccineTypeMasterBE = LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster;

namespace LordeFen.Web.Pages.Pages.Support.Vaccination.VaccineTypeMaster
{
    public class IndexModel : MasterPageModel
    {
        #region Declarations

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int VaccineMasterId { get; set; } = 0;
        [BindProperty]
        public List<SelectListItem> ddlVaccineMaster { get; set; }
        [BindProperty]
        public string IsObsolete { get; set; }

        public List<VaccineTypeMasterBE> VaccineTypeMasterList;

        public VaccineTypeMasterCommon _Common
        {
            get { return new VaccineTypeMasterCommon(strConnectionString); }
        }

        #endregion
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)SupportScreenId.Vaccination.VaccineTypeMaster, strConnectionString);
                // A conversion failure here is discarded without logging, which skips
                // GetPermission and leaves AllowCreate false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch
            {
            }
        }
        private void GetPermission()
        {
            try
            {
                // Create rights come from the Update permission on this task.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.VaccineTypeMaster, PermissionType.Update);
            }
            catch
            {
            }
        }

        public async Task OnGet()
        {
            try
            {
                // The dropdown is filled here and again inside GetVaccineTypeMasterList, so a GET
                // queries it twice.
                ddlVaccineMaster = await _Common.BindVaccineMasterList();

                await GetVaccineTypeMasterList();
            }
            catch
            {
            }
        }
        public async Task OnPost()
        {
            try
            {
                // The list is rebuilt from the posted filter fields, and VaccineTypeMasterList
                // stays null if the query fails.
                await GetVaccineTypeMasterList();
            }
            catch
            {
            }
        }

        #region MyRegion

        private async Task<IActionResult> GetVaccineTypeMasterList()
        {
            VaccineTypeMasterBE objVaccineTypeMaster = new VaccineTypeMasterBE();
            try
            {
                // Null filters become empty strings, and an unselected vaccine stays 0. For
                // example, a GET with no form data searches with Code "", Title "" and
                // VaccineMasterId 0.
                objVaccineTypeMaster.Code = Code??"";
                objVaccineTypeMaster.Title = Title??"";
                objVaccineTypeMaster.VaccineMasterId = VaccineMasterId;

                VaccineTypeMasterList = await _Common.GetVaccineTypeList(objVaccineTypeMaster, false);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // This runs after the catch, so the dropdown is refilled even when the list query
            // fails; an exception here reaches the caller's empty catch.
            ddlVaccineMaster = await _Common.BindVaccineMasterList();

            // Both callers await this method but ignore its result, and the page is rendered by
            // the handler's own Task return.
            return Page();
        }
        #endregion
    }
}
