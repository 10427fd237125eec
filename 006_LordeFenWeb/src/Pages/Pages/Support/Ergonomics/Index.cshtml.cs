/*
 * Backs the ergonomics entry listing and search page. The constructor resolves the connection
 * strings, the screen title, a hdnNavId query value and the create permission, and OnGet loads the
 * sector dropdown. Three JSON handlers serve a cascade of dropdowns: sector to vertical, vertical
 * to company group, and company group to companies. Each passes the selected ids to the data layer
 * as a string. OnPost builds an ErgonomicsEntryFilter from the bound search fields and the source
 * type, loads the matching rows into _ErgonomicsEntryPagination, and re-renders the page with the
 * sector list reloaded.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ErgonomicsBE;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.ErgonomicsDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Support.Ergonomics
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }


        [BindProperty]
        public string SearchCodeDescription { get; set; }

        [BindProperty]
        public string SearchDescriptionValue { get; set; }

        /// <summary>
        /// Read from the hdnNavId query value in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Only OTHER, compared case-insensitively, switches OnPost to source type 1009 and zeroes
        /// the organisation filters; a null value makes ToUpper throw, which OnPost logs as a load
        /// error.
        /// </summary>
        [BindProperty]
        public string SourceTypeCheckBoxListIndex { get; set; }

        [BindProperty]
        public int CompanyId { get; set; }


        [BindProperty]
        public int CompanyGroupId { get; set; }


        [BindProperty]
        public int SectorId { get; set; }



        [BindProperty]
        public int VerticalId { get; set; }


        /// <summary>
        /// Expected as day/month/four-digit-year text; see OnPost for how other input is treated.
        /// </summary>
        [BindProperty]
        public string SearchFromDate { get; set; }

        [BindProperty]
        public string SearchToDate { get; set; }


        [BindProperty]
        public List<SelectListItem> BusinessList { get; set; }

        [BindProperty]
        public List<SelectListItem> VerticalList { get; set; }

        [BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }

        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }


        /// <summary>
        /// Null until OnPost runs a search, and it stays null if that search throws.
        /// </summary>
        [BindProperty]
        public List<ErgonomicsEntryPagination> _ErgonomicsEntryPagination { get; set; }

        /// <summary>
        /// Each read builds a new ErgonomicsEntryDB, so OnPost works with two separate instances.
        /// </summary>
        public ErgonomicsEntryDB _ergonomicsEntryDB
        {
            get
            {
                return new ErgonomicsEntryDB(strConnectionString);
            }
        }
        /// <summary>
        /// Convert.ToInt32 turns a missing query value into 0. A non-numeric value throws; that is
        /// logged and also skips GetPermission, leaving AllowCreate false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((int)SupportScreenId.Ergonomics.ErgonomicsEntry, strConnectionString);

                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Ergonomics.ErgonomicsEntry, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }




        /// <summary>
        /// On failure the error is logged and TempData carries a message for the view, leaving
        /// BusinessList null.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                BusinessList= await _ergonomicsEntryDB.GetSectorDropdown();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }



        /// <summary>
        /// Receives the selected sector ids as one string and returns their verticals; on error the
        /// client receives a null JSON body.
        /// </summary>
        public async Task<JsonResult> OnGetBusinessId(string sectorids)
        {
            try
            {
                var VerticalList = await _ergonomicsEntryDB.GetVerticalList(sectorids);
                return new JsonResult(VerticalList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Same pattern one level down: vertical ids in, company groups out, null on error.
        /// </summary>
        public async Task<JsonResult> OnGetVerticalChange(string verticalids)
        {
            try
            {
                var CompanyList = await _ergonomicsEntryDB.GetCompanyGroup(verticalids);
                return new JsonResult(CompanyList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        /// <summary>
        /// Last level of the cascade: a company group id in, its companies out, null on error.
        /// </summary>
        public async Task<JsonResult> OnGetCompanyGroupChange(string CompanyGroupId)
        {
            try
            {
                var CompanyList = await _ergonomicsEntryDB.GetCompanyGroupChange(CompanyGroupId);
                return new JsonResult(CompanyList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        
        public async Task<IActionResult> OnPost()
        {
            try
            {
                ErgonomicsEntryFilter ergonomicsEntryFilter = new ErgonomicsEntryFilter();
                ergonomicsEntryFilter.Code = SearchCodeDescription;
                // For OTHER, the company, group, sector and vertical filters are zeroed regardless
                // of what was posted. Otherwise the posted ids are used, with 0 for any field that
                // was not sent.
                if (SourceTypeCheckBoxListIndex.ToUpper() == "OTHER")
                {
                    ergonomicsEntryFilter.SourceTypeId = 1009;
                    ergonomicsEntryFilter.CompanyId = 0;
                    ergonomicsEntryFilter.CompanyGroupId = 0;
                    ergonomicsEntryFilter.SectorId = 0;
                    ergonomicsEntryFilter.VerticalId = 0;
                }
                else
                {
                    ergonomicsEntryFilter.SourceTypeId = 95;
                    ergonomicsEntryFilter.CompanyId = CompanyId;
                    ergonomicsEntryFilter.CompanyGroupId = CompanyGroupId;
                    ergonomicsEntryFilter.SectorId = SectorId;
                    ergonomicsEntryFilter.VerticalId = VerticalId;
                }
                ergonomicsEntryFilter.IsObsolete = false;
                // The organisation id is converted through its text form into a short; a value
                // outside the short range throws OverflowException, which is caught below.
                ergonomicsEntryFilter.OrgId =short.Parse(SecuritySession.UserProfile.OrgId.ToString());

                // Both dates must match dd/MM/yyyy exactly, with a two-digit day and month and a
                // four-digit year. A single-digit day or a dash separator fails the match, and
                // that bound becomes null, the same as a blank field.
                if (!string.IsNullOrWhiteSpace(SearchFromDate))
                {
                    if (DateTime.TryParseExact(SearchFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedDate))
                    {
                        ergonomicsEntryFilter.FromDate = parsedDate;
                    }
                    else
                    {
                        ergonomicsEntryFilter.FromDate = null;
                    }
                }
                else
                {
                    ergonomicsEntryFilter.FromDate = null;
                }
                if (!string.IsNullOrWhiteSpace(SearchToDate))
                {
                    if (DateTime.TryParseExact(SearchToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedDate))
                    {
                        ergonomicsEntryFilter.ToDate = parsedDate;
                    }
                    else
                    {
                        ergonomicsEntryFilter.ToDate = null;
                    }
                }
                else
                {
                    ergonomicsEntryFilter.ToDate = null;
                }

                _ErgonomicsEntryPagination = await _ergonomicsEntryDB.GetErgonomicsEntryPagination(ergonomicsEntryFilter);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
            // Reloaded after the try whether or not the search succeeded, so the sector options
            // are present when the page re-renders; a failure in this call is not caught.
            BusinessList = await _ergonomicsEntryDB.GetSectorDropdown();
            return Page();
        }
    }
}
