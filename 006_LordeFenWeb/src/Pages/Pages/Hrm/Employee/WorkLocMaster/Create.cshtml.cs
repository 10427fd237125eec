/*
 * Handles the page that adds a work location record for the signed-in user's organisation. The
 * constructor works out the connection settings, the screen title, the navigation id from the
 * query string and the create permission, so all of these are ready before OnPost runs. OnPost
 * checks the permission and the required fields, then builds a WorkLocation entity from the bound
 * Code and Title and passes it to WorkLocationDB. A positive result is audited and redirected back
 * to this page, while known negative codes become error messages. Messages are stored in TempData
 * so they survive the redirect.
 */
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Core.Common.Common;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.WorkLocMaster
{
    public class CreateModel : MasterPageModel
    {

        /// <summary>
        /// Built from configuration in the constructor instead of from the injected options, and
        /// used by every WorkLocationDB that _Common creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Properties
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        #endregion

        #region Control Properties
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string? Code { get; set; }

        [BindProperty]
        [Required]
        public string? Title { get; set; }
        #endregion

        #region ReferenceMethods
        /// <summary>
        /// Returns a new WorkLocationDB on each read, built on strConnectionString.
        /// </summary>
        public WorkLocationDB _Common
        {
            get { return new WorkLocationDB(strConnectionString); }
        }
        #endregion

        #region Constructors

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration , IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.WorkLocMaster, strConnectionString);
            // Convert.ToInt32 turns a missing query value (null) into 0, while a non-numeric value
            // throws out of the constructor. The id is passed along on redirects so the page keeps
            // its navigation context.
            hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        private void GetPermission()
        {
            try
            {
                // If the lookup throws, the error is logged and AllowCreate stays false, so OnPost
                // refuses to create.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.WorkLocMaster, PermissionType.Create);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Methods

        public async Task<IActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                // Returns Page() instead of redirecting, so the values the user typed stay in the
                // form.
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Enter all the required Fields";
                return Page();
            }
            try
            {
                int returnResult = 0;
                if (ModelState.IsValid)
                {
                    Core.Business.Hrm.EmployeeBE.WorkLocation _workLocation = new Core.Business.Hrm.EmployeeBE.WorkLocation();

                    _workLocation.Code = Code;
                    _workLocation.Title = Title;
                    _workLocation.IsObsolete = false;
                    _workLocation.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // The result code decides the branch below: a positive value means the record
                    // was inserted, and -102 or -103 mean the code or the title is already taken.
                    var result = await _Common.InsertEmployeeDesignationMaster(SecuritySession.UserProfile.OrgId, _workLocation);
                    returnResult = result;

                    if (returnResult > 0)
                    {
                        if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                        {
                            // For Code "NY01" and Title "North Yard" the audit text reads
                            // "Code-NY01 Title-North Yard", logged against row id 0.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.WorkLocMaster,
                            AuditActivityType.Create, 0,"Code-"+Code+ " Title-" + Title.ToString());
                        }

                        TempData["Message"] = "Created Successfully";
                        // Redirecting after success makes the browser issue a GET, so refreshing
                        // the page does not post the insert again.
                        return RedirectToPage("./Create",new{ hdnNavId });
                    }
                    else if (returnResult == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exsists";
                    }
                    else if (returnResult == -103)
                    {
                        TempData["ErrorMessage"] = "Name Already Exsists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Creating Data";
                    }
                }
            }
            catch (Exception ex)
            {
                // Sets no TempData message, so the page re-renders without error text.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        
        #endregion
    }
}
