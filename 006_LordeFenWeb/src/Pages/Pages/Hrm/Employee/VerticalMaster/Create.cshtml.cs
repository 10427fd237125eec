/*
 * Creates a new vertical record for the signed-in user's organisation. The constructor resolves
 * the connection string, the screen title, hdnNavId from the query string and the Create
 * permission before any handler runs. OnGet only fills the sector dropdown. OnPost checks
 * permission and validation, builds a VerticalMaster entity from the bound fields, inserts it,
 * writes an audit entry on success and redirects to a fresh Create page. Every other outcome
 * re-renders the page with a TempData message and a reloaded dropdown.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.VerticalMaster
{
    public class CreateModel : MasterPageModel
    {
        #region ----Common-----
        public string ScreenName { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Each access constructs a new VerticalMasterDB from the resolved connection options, so
        /// no data-access instance is kept between calls.
        /// </summary>
        public VerticalMasterDB _CommonDB { get { return new VerticalMasterDB(strConnectionString); } }
        public VerticalMasterCommon _Common { get { return new VerticalMasterCommon(strConnectionString); } }
        #endregion

        #region ---Constructor---
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection options read from configuration are stored in this field, and the
            // helper properties read it, so it has to be assigned before SetScreenTitle and before
            // any use of _CommonDB or _Common.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.VerticalMaster, strConnectionString);
            // hdnNavId is read here so that both handlers have it and the success redirect can
            // carry it forward.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Permission is evaluated once per request at construction, and OnPost relies on the
            // resulting AllowCreate.
            GetPermission();
        }
        #endregion

        #region ----Binding Properties----
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Required makes ModelState invalid when the field is posted empty, which sends OnPost
        /// down the "Please Fill all the required Fields" path.
        /// </summary>
        [BindProperty]
        [Required]
       
        public string Code { get; set; }

        [BindProperty]
        [Required]
       
        public string Title { get; set; }

        [BindProperty]
        [Required]
        public int SectorSearchId { get; set; }

        /// <summary>
        /// The list is repopulated before every Page() return so the re-rendered view always has
        /// sector options.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlSectorSearch { get; set; }
        #endregion

        #region ----Methods----

        /// <summary>
        /// Any exception from the permission check is rethrown, so it propagates out of the
        /// constructor.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.VerticalMaster, PermissionType.Create);
            }
            catch
            {
                throw;
            }
        }

        public async Task OnGet()
        {
            ddlSectorSearch = await _Common.LoadDropDown();
        }

        public async Task<IActionResult> OnPost()
        {
            // Without Create permission nothing is saved, and the form is re-rendered with the
            // posted values and a reloaded dropdown.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                ddlSectorSearch = await _Common.LoadDropDown();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all the required Fields";
                ddlSectorSearch = await _Common.LoadDropDown();
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    int intResult = 0;
                    Core.Business.Hrm.EmployeeBE.VerticalMaster verticalMaster = new Core.Business.Hrm.EmployeeBE.VerticalMaster();
                    verticalMaster.Code = Code;
                    verticalMaster.Title = Title;
                    verticalMaster.SectorId= SectorSearchId;
                    // The creator comes from the session profile, and OrgId is passed separately
                    // to the insert so the record is scoped to that organisation.
                    verticalMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    var result = await _CommonDB.InsertVerticalMaster(SecuritySession.UserProfile.OrgId, verticalMaster);
                    intResult = result;

                    // A positive result means the insert succeeded. -102 and -103 are mapped to
                    // the duplicate code and duplicate name messages. Any other non-positive
                    // result re-renders with no message set.
                    if (intResult > 0)
                    {
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                        {
                            // The record id is passed as 0. The description joins the fields, for
                            // example Code "V01" and Title "Retail" become "Code-V01
                            // Title-Retail".
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.VerticalMaster,
                                "Create", 0, "Code-" + Code + " Title-" + Title, (int)DeviceType.BrowserApp);
                        }

                        TempData["Message"] = "Created Successfully";

                        // Redirecting after success means a browser refresh does not resubmit the
                        // insert. TempData carries the message across the redirect.
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else if (intResult == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else if (intResult == -103)
                    {
                        TempData["ErrorMessage"] = "Name Already Exists";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and control falls through to re-render the form.
                Log.Error(ex, ex.Message);
            }
            ddlSectorSearch = await _Common.LoadDropDown();
            return Page();
        }

        #endregion
    }
}
