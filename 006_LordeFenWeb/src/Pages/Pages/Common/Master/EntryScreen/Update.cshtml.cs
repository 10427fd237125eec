/*
 * Backs the edit page for one employee-to-entity assignment. OnGet receives the identifying values
 * encoded in the query string, decodes them with Common.Decode, and fills the drop-downs and bound
 * fields, reloading the entity list for the decoded type. OnPostDelete checks the delete
 * permission computed in the constructor and removes the assignment through EntityMasterDB. It
 * then either writes an audit entry and moves to the Create page, or returns to this page with the
 * values encoded again. As on the list page, the connection settings must be resolved before any
 * data-access property is read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryScreen
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from configuration in the constructor and read by EntityDBObject and
        /// _EntryScreenCommon each time they build a new object.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public List<SelectListItem> EntityTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> EntityList { get; set; }
        [BindProperty]
        public List<SelectListItem> DesignationList { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public long EntityId { get; set; }
        [BindProperty]
        public long EntityTypeId { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public long EmpDepartmentId { get; set; }
        /// <summary>
        /// Held as an int but filled through Convert.ToInt16, so a decoded value outside the short
        /// range throws and OnGet redirects to Index.
        /// </summary>
        [BindProperty]
        public int DesignationId { get; set; }
        [BindProperty]
        public List<GetSelectList> EntryScreenList { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        #region Dependency  Injection

        public LordeFen.Infrastructure.Application.MasterBL.EntityMasterDB EntityDBObject
        {
            get
            {
                return new EntityMasterDB(strConnectionString);
            }
        }



        public EntryScreenCommon _EntryScreenCommon
        {
            get
            {
                return new EntryScreenCommon(strConnectionString);
            }
        }

        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// Errors here are only logged, so a failure before GetPermission finishes leaves
        /// AllowDelete false and OnPostDelete then refuses the request.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.EntityMaster, strConnectionString);
                GetPermission();
                // Flag 0 makes the first entry read -Select-, since this page edits one record
                // instead of filtering.
                EntityTypeList = _EntryScreenCommon.GetEntityTypeList(0);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.EntityMaster, PermissionType.InsertValue);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.EntityMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.EntityMaster, PermissionType.Delete);
        }

        /// <summary>
        /// Every id arrives encoded and is decoded before conversion; if decoding yields null,
        /// Convert.ToInt64 gives 0 rather than throwing. Any decode or conversion failure logs the
        /// error and sends the user back to Index with Record Not Found, keeping hdnNavId.
        /// </summary>
        public async Task<IActionResult> OnGet(string entitytype_id, string entity_id, string emp_id, string emp_code, string designation_id)
        {
            try
            {
                entitytype_id = LordeFen.Core.Common.Common.Decode(entitytype_id); entity_id = LordeFen.Core.Common.Common.Decode(entity_id);
                emp_id = LordeFen.Core.Common.Common.Decode(emp_id); emp_code = LordeFen.Core.Common.Common.Decode(emp_code);


                EntityTypeId = Convert.ToInt64(entitytype_id);
                // Loads EntityList for the decoded type before the view renders; a type that
                // LoadEntity has no branch for leaves the list null.
                await OnGetEntityType(EntityTypeId);
                DesignationList = _EntryScreenCommon.GetDesignationList(0);

                // designation_id is decoded inline here rather than alongside the other four
                // values.
                DesignationId = Convert.ToInt16(LordeFen.Core.Common.Common.Decode(designation_id));
                EntityId = Convert.ToInt64(entity_id);
                EmployeeId = Convert.ToInt64(emp_id);
                EmployeeCode = LordeFen.Core.Common.Common.CheckNullString(emp_code);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new
                {
                    hdnNavId = hdnNavId
                });
            }
            return Page();
        }

        /// <summary>
        /// The permission check runs before any decoding or database work. Only a result of 1
        /// counts as a deletion, which writes an audit entry and redirects to Create. Results 0 and
        /// -101 set an error message and other values set none; all non-1 results, and any
        /// exception, end in the redirect back to Update.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string entitytype_id, string entity_id, string emp_id, string emp_code)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Access Denied";
                return RedirectToPage("./Index", new
                {
                    hdnNavId = hdnNavId
                });
            }
            try
            {
                entitytype_id = LordeFen.Core.Common.Common.Decode(entitytype_id); entity_id = LordeFen.Core.Common.Common.Decode(entity_id);
                emp_id = LordeFen.Core.Common.Common.Decode(emp_id); emp_code = LordeFen.Core.Common.Common.Decode(emp_code);


                EntityTypeList = _EntryScreenCommon.GetEntityTypeList(0);
                EntityTypeId = Convert.ToInt64(entitytype_id);
                int result = 0;
                // Only the employee, type and entity ids are sent; emp_code is kept just for the
                // redirect.
                EntityMaster objEntryScreen = new EntityMaster();

                objEntryScreen.EmployeeId = Convert.ToInt64(emp_id);
                objEntryScreen.EntityTypeId = Convert.ToInt64(entitytype_id);
                objEntryScreen.EntityId = Convert.ToInt64(entity_id);
                result = await EntityDBObject.DeleteEntity(objEntryScreen);
                switch (result)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        // The audit entry is recorded against the EntityMaster screen with the
                        // user's organisation, user and session ids.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.EntityMaster, "Delete", 0, "", 3, 2023);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new
                        {
                            hdnNavId = hdnNavId
                        });
                    case -101:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Rebuilds the Update URL by encoding the decoded values again. designation_id comes
            // from the bound DesignationId, because this handler receives no designation argument.
            return RedirectToPage("./Update", new
            {
                entitytype_id = LordeFen.Core.Common.Common.Encode(entitytype_id),
                entity_id = LordeFen.Core.Common.Common.Encode(entity_id),
                emp_id = LordeFen.Core.Common.Common.Encode(emp_id),
                emp_code = LordeFen.Core.Common.Common.Encode(emp_code),
                designation_id = LordeFen.Core.Common.Common.Encode(DesignationId),
                hdnNavId = hdnNavId
            });

        }

        /// <summary>
        /// Unlike the list page's version, this handler only sets EntityList and returns nothing,
        /// so a request routed to it renders the page instead of returning JSON.
        /// </summary>
        public async Task OnGetEntityType(long EntityTypeId)
        {
            EntityList = await _EntryScreenCommon.LoadEntity(EntityTypeId);
        }

        /// <summary>
        /// Row shape for EntryScreenList; unlike the list page's version, it has no designation
        /// fields.
        /// </summary>
        public class GetSelectList
        {
            public string EntityType { get; set; }

            public long EntityTypeId { get; set; }
            public string Entity { get; set; }

            public long EntityId { get; set; }
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
            public long EmployeeId { get; set; }
            public string EmpDepartment { get; set; }

        }
    }
}
