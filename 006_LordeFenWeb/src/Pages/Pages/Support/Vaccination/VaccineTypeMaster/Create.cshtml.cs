/*
 * Backs the page for adding a vaccine type record. The constructor resolves the connection
 * settings, the screen title, a navigation id from the query string and the create permission. The
 * Ajax handlers then do one of three things: return the vaccine dropdown as JSON, save a posted
 * record with its detail rows, or re-render the page with a blank detail row added. Every data
 * call goes through a new VaccineTypeMasterCommon built from the resolved connection strings.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.VaccinationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using VaccineTypeMasterBE = LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster;

namespace LordeFen.Web.Pages.Pages.Support.Vaccination.VaccineTypeMaster
{
    public class CreateModel : MasterPageModel
    {
        #region Declaration
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public int VaccineMasterId { get; set; } = 0;
        [BindProperty]
        public List<SelectListItem> ddlVaccineMaster { get; set; }

        public List<VaccineTypeMasterDetailList> VaccineTypeDetailList { get; set; } = new List<VaccineTypeMasterDetailList>();
        /// <summary>
        /// Holds the save result that is returned as JSON. It starts as an empty dictionary, so a
        /// save that fails before the data call still answers with an empty object.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        public VaccineTypeMasterCommon _Common
        {
            // Each read builds a new helper over strConnectionString, so nothing is shared between
            // calls, and the constructor must have set strConnectionString before any handler uses
            // this.
            get { return new VaccineTypeMasterCommon(strConnectionString); }
        }
        #endregion
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
        try
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)SupportScreenId.Vaccination.VaccineTypeMaster, strConnectionString);
            // A query value that cannot be converted throws here. The catch logs it, and
            // GetPermission is skipped, which leaves AllowCreate false so OnPostSaveOrUpdate
            // answers Forbid.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
        try
        {
            // Create rights come from the Update permission on this task, and AllowCreate is the
            // only flag that gates OnPostSaveOrUpdate.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.VaccineTypeMaster, PermissionType.Update);
        }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #region Ajax Request
        public async Task<IActionResult> OnGetLoadVaccineMaster()
        {
            List<SelectListItem> ddlVaccineMaster = new List<SelectListItem>();
            try
            {
                ddlVaccineMaster = await _Common.BindVaccineMasterList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // On failure the empty list is still returned, so the client receives an empty JSON
            // array rather than an error.
            return new JsonResult(ddlVaccineMaster);
        }
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object DataList)
        {
            if (!AllowCreate)
            {
                return Forbid();
            }
            VaccineTypeMasterBE objVaccineTypeMaster = new VaccineTypeMasterBE();

            try
            {
                // The body is parsed untyped. A missing Code, Title, VaccineMasterId or
                // VaccineTypeMasterDetailList property, or a VaccineMasterId that is not numeric,
                // throws and falls to the catch.
                dynamic formData = JsonConvert.DeserializeObject(DataList.ToString());

                objVaccineTypeMaster.Code = formData.Code.ToString();
                objVaccineTypeMaster.Title = formData.Title.ToString();
                objVaccineTypeMaster.VaccineMasterId = Convert.ToInt32(formData.VaccineMasterId.ToString());
                // New records are always sent as not obsolete.
                objVaccineTypeMaster.IsObsolete = false;
                objVaccineTypeMaster.VaccineTypeMasterDetailList = JsonConvert.DeserializeObject<List<VaccineTypeMasterDetailList>>(formData.VaccineTypeMasterDetailList.ToString());

                keyValuePairs = await _Common.CreateOrUpdateVaccineTypeMaster(objVaccineTypeMaster);

                if (keyValuePairs != null)
                {
                    // An Id of "1" marks success. For example, a result of Id "1" and Tempvalue
                    // "Saved" puts "Saved" into TempData for the next request and adds this
                    // request's hdnNavId to the response; any other Id is returned as received.
                    if (keyValuePairs["Id"].ToString() == "1")
                    {
                        TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                        keyValuePairs.Add("hdnNavId", hdnNavId.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // The error text goes to TempData, while the JSON response carries whatever
                // keyValuePairs held when the exception occurred.
                TempData["ErrorMessage"] = "Error on loading page";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(keyValuePairs);
        }
        public async Task<IActionResult> OnPostDeleteRow()
        {
            // VaccineTypeDetailList is not form-bound, so it starts empty on each request and
            // holds exactly one blank row when the page renders.
            VaccineTypeDetailList.Add(new VaccineTypeMasterDetailList());

            // The dropdown is refilled before rendering, and an exception from this call is not
            // caught.
            ddlVaccineMaster = await _Common.BindVaccineMasterList();

            return Page();
        }

        #endregion
    }
}
