/*
 * Razor page model that creates one location sub group record. The constructor gets the connection
 * options, the screen title, the Create permission and the hdnNavId query value. OnGet only fills
 * the main group dropdown. OnPost builds the entity from the bound form fields and passes it to
 * CreateLocationSubGroupMaster. A non-negative result writes an audit entry, stores a success
 * message in TempData and redirects back to this page with hdnNavId. A negative result or an
 * exception sets an error message and re-renders the page after reloading the dropdown.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using LordeFen.Infrastructure.Helper;
using System.Collections.Generic;
using LordeFen.Infrastructure.Application.MasterBL;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.LocationSubGroupMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region Variable Sections
        public String ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        public bool AllowCreate { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationMainGroupNameList { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int LocationMainGroupId { get; set; }
        [BindProperty]
        public string LocationMainGroupName { get; set; }
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public LocationMainGroupMasterDB LocationsubgroupDBObject
        {
            // Each read of this property builds a new DB object from the current options.
            get { return new LocationMainGroupMasterDB(strConnectionString); }
        }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        #endregion
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The page's own options come from getconnectionstring on the configuration; the
            // injected options are only passed to the base constructor.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommonScreenId.Master.LocationSubGroupMaster, strConnectionString);
            GetPermission();
            // The query value converts through its string form, so a missing hdnNavId gives 0
            // rather than null, while non-numeric text throws here.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }
        private CommonLocationSubGroupMaster CommonObj { get { return new CommonLocationSubGroupMaster(strConnectionString); } }
        #region Method Section
        private void GetPermission()
        {
            // Only the Create flag is evaluated on this page, so AllowEdit and AllowDelete stay
            // false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationSubGroupMaster, PermissionType.Create);
        }
        #endregion

        #region PageExecutionSection

        public async Task OnGet()
        {
            await LoadLocationMainGroup();
        }
        #endregion

        #region Button Click Event Section

        public async Task<ActionResult> OnPost()
        {
            try
            {
                LordeFen.Core.Application.MasterBE.LocationSubGroupMaster oMasterItemSubGroup = new LordeFen.Core.Application.MasterBE.LocationSubGroupMaster();

                oMasterItemSubGroup.Code = Code;
                oMasterItemSubGroup.Title = Title;
                oMasterItemSubGroup.LocationMainGroupId = LocationMainGroupId;
                // A new record always starts as not obsolete, whatever the bound IsObsolete value
                // is.
                oMasterItemSubGroup.IsObsolete = false;
                // OrgId is converted through its string form into Int16, so an org id above 32767
                // throws OverflowException, which the catch below handles.
                oMasterItemSubGroup.OrgId = Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                oMasterItemSubGroup.CreatedUserId = SecuritySession.UserProfile.UserId;

                var GroupsubGroup = await LocationsubgroupDBObject.CreateLocationSubGroupMaster(oMasterItemSubGroup);
                Int64 Result = GroupsubGroup;

                // Zero counts as success; only negative values are treated as failure codes.
                if (Result >= 0)
                {
                    // Records a Create action for this screen against the session user; the other
                    // literal arguments are passed as they stand.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.LocationSubGroupMaster, "Create", 0, "", 3, 2023, false, false, null);
                    TempData["Message"] = "Location SubGroup Successfully Created";
                    // Redirecting after the post lets the TempData message show on the next GET
                    // and keeps hdnNavId in the URL; this path skips the dropdown reload below.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else
                {
                    // The store reports a duplicate name as -103 and a duplicate code as -102; any
                    // other negative value gets the generic message.
                    if(Result == -103)
                    {
                        TempData["ErrorMessage"] = "Name Already Exists";
                    }
                    else if (Result == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Creation";
                    }
                  
                }
            }
            catch (Exception exception)
            {
                // The exception goes to the log, and the user sees only a generic message.
                Serilog.Log.Error(exception, exception.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // The error paths re-render the form, so the dropdown list must be filled again before
            // Page() is returned.
            await LoadLocationMainGroup();
            return Page();
            }
        #endregion


        private async Task LoadLocationMainGroup()
        {
            LocationMainGroupNameList = await CommonObj.LoadLocationMainGroup();
        }
    }
}
