/*
 * Page model that lists injury-form incidents for the signed-in user's store location, optionally
 * narrowed to one employee code and one participant type. GetAvailableIncidentDetails runs the
 * search and stores the result in SafetySession.InjuryFormList. AvailableIncidentDataBind then
 * copies that session list into lstIncidentListing, filtered by ParticipantTypeId, so the two must
 * always be called in that order. On GET the search covers all employees, using "*", and a
 * one-time TempData flag can further narrow the rows by LogStatusId. On POST the search runs only
 * when an employee code was entered, and failures on either path are logged and reported through
 * TempData["ErrorMessage"].
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Resources.Resourcefiles;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.Safety.IncidentBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm
{
    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Built in the constructor from getconnectionstring(configuration); the injected
        /// connection options are passed only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string ScreenName { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public int ParticipantTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }

        /// <summary>
        /// The list the page renders; it is rebuilt from the session list on every successful GET
        /// or POST.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> lstIncidentListing { get; set; }
        /// <summary>
        /// Read once from the query string when the model is constructed.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public IStringLocalizer<SafetyResource> _localizer { get; set; }

        /// <summary>
        /// Creates a new data-access object on each call, using the connection options built in the
        /// constructor.
        /// </summary>
        private InjuryFormDB InjuryFormListServiceClient()
        {
            return new InjuryFormDB(strConnectionString);
        }
        public IConfiguration Configuration { get; }
        public IndexModel(IStringLocalizer<SafetyResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must be assigned before SetScreenTitle, which is given these connection options to
            // look up the page title.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.InjuryForm, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }
        public void OnGet()
        {
            try
            {
                // GET never binds an employee code, so "*" is sent to the search here, whereas
                // OnPost refuses to search without a code.
                if (EmployeeCode == null)
                {
                    EmployeeCode = "*";
                }
                GetAvailableIncidentDetails();
                AvailableIncidentDataBind();
                // The flag is written to TempData before redirecting here; it is removed once read
                // so that later loads show the unfiltered list.
                if (TempData.ContainsKey("IsInjuryFormPending"))
                {
                    bool IsInjuryFormPending = Convert.ToBoolean(TempData["IsInjuryFormPending"]);
                    if (IsInjuryFormPending)
                    {
                        // Applied after the participant-type filter, keeping only rows whose
                        // LogStatusId is 1 or 3.
                        lstIncidentListing = lstIncidentListing.Where(item => item.LogStatusId == 1 || item.LogStatusId == 3).ToList();
                    }
                    TempData.Remove("IsInjuryFormPending");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The list keeps whatever value it had before the exception, so the page may
                // render partial or empty results.
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
        public IActionResult OnPost()
        {
            try
            {
                // A code made only of whitespace counts as empty, so no search runs and only the
                // error message is set.
                if (EmployeeCode != null && !string.IsNullOrEmpty(EmployeeCode.Trim()))
                {
                    GetAvailableIncidentDetails();
                    AvailableIncidentDataBind();
                }
                else
                {
                    TempData["ErrorMessage"] = "Enter Employee Code to Search";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            // Always redisplays the same page, whether the search ran, was skipped or failed.
            return Page();
        }

        /// <summary>
        /// Each call overwrites the session list with a fresh search by employee code and the
        /// user's StoreLocationId taken from SecuritySession.
        /// </summary>
        private void GetAvailableIncidentDetails()
        {
            var data = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            data.EmployeeCode = EmployeeCode;
            data.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            SafetySession.InjuryFormList = InjuryFormListServiceClient().GetInjuryFormList(data);
        }

        private void AvailableIncidentDataBind()
        {
            #region RiskRegisterDataBinding
            // The session list is null only when the search returned null; the code then reloads
            // using an empty filter object instead of the user's criteria.
            if (SafetySession.InjuryFormList == null)
            {
                var InjuryFormListReloadList = (InjuryFormListServiceClient().GetInjuryFormList(new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing()));
                // For example, ParticipantTypeId 2 keeps only rows whose ParticipantSourceTypeId
                // is 2, and 0 means no filtering.
                if (InjuryFormListReloadList != null && ParticipantTypeId > 0)
                {
                    lstIncidentListing = InjuryFormListReloadList.Where(s => s.ParticipantSourceTypeId == ParticipantTypeId).ToList();
                }
                else if (ParticipantTypeId == 0)
                {
                    lstIncidentListing = InjuryFormListReloadList;
                }
                else
                {
                    // Reached when the reload returned null while a positive type was chosen, or
                    // when ParticipantTypeId is negative.
                    TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0130");
                }
            }
            else
            {
                // Same rule as the reload branch: a positive type filters the rows, and any other
                // value, including negatives, shows the full session list.
                if (ParticipantTypeId > 0)
                {
                    lstIncidentListing = SafetySession.InjuryFormList.Where(s => s.ParticipantSourceTypeId == ParticipantTypeId).ToList();
                }
                else
                {
                    lstIncidentListing = SafetySession.InjuryFormList;
                }
            }
            #endregion
        }

    }
}
