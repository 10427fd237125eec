/*
 * Backs the entity master list page: it fills the filter drop-downs, searches employee assignments
 * to entities and serves two JSON lookups for the client script. The constructor resolves the
 * connection settings first, then reads the screen title, the nav id from the query string and the
 * create, edit and delete permissions, and fills the type and designation lists with -All-
 * placeholders. A post rebuilds those lists and runs OnSearchClick to fill EntryScreenList from
 * EntityMasterDB. It then reloads EntityList for the posted type so the entity drop-down keeps its
 * options.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;
using System.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryScreen
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor rather than from the injected options. All
        /// three data-access properties read it, so they only work after that assignment.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<SelectListItem> EntityList { get; set; }

        [BindProperty]
        public List<SelectListItem> DesignationList { get; set; }

        [BindProperty]
        public List<SelectListItem> EntityTypeList { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }

        [BindProperty]
        public long EntityId { get; set; }

        [BindProperty]
        public short DesignationId { get; set; }

        [BindProperty]
        public int LocationId { get; set; }

        /// <summary>
        /// The selected entity type for the search; the form must post it under this underscored
        /// name, and OnGetEntityType overwrites it with its argument.
        /// </summary>
        [BindProperty]
        public long _EntityTypeId { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public long EmpDepartmentId { get; set; }

        [BindProperty]
        public List<GetSelectList> EntryScreenList { get; set; }

        #region CONSTRUCTOR
        /// <summary>
        /// Setup errors are logged and swallowed, so the page still renders with whatever was set
        /// before the failure; if the title lookup throws, for example, all three Allow flags stay
        /// false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {

            try
            {

                // Must run first, because _EntryScreenCommon and the other data-access properties
                // build their objects from this field.
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle(CommonScreenId.Master.EntityMaster, strConnectionString);

                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
                EntityTypeList = _EntryScreenCommon.GetEntityTypeList(1);
                DesignationList = _EntryScreenCommon.GetDesignationList(1);
                LocationId = SecuritySession.UserProfile.LocationId;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Dependency  Injection

        /// <summary>
        /// Each read creates a new EntityMasterDB; nothing is cached between calls.
        /// </summary>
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

        private LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeDetailsDB EmployeeDetailsDBObject
        {
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }



        #endregion

        /// <summary>
        /// Checks the three EntityMaster task permissions for the current user; the flags stay at
        /// their default of false if this call is never reached.
        /// </summary>
        private void GetPermission()
        {

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.EntityMaster, PermissionType.InsertValue);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.EntityMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.EntityMaster, PermissionType.Delete);

        }

        /// <summary>
        /// Handles the search post. The drop-down lists are rebuilt from code rather than taken
        /// from the post. The entity list is reloaded after the try block, so the entity drop-down
        /// is refilled for the posted _EntityTypeId even when the search failed.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {

            try
            {
                EntityTypeList = _EntryScreenCommon.GetEntityTypeList(1);
                DesignationList = _EntryScreenCommon.GetDesignationList(1);
                await OnSearchClick();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Called only for its side effect of setting EntityList; the JsonResult it returns is
            // discarded.
            await OnGetEntityType(_EntityTypeId);
            return Page();
        }

        /// <summary>
        /// Serves the client's type change as JSON under the EntityType handler name and is also
        /// reused by OnPost. On failure it logs the error, sets an error message and returns the
        /// number 0 instead of a list, so the client must tell the two apart.
        /// </summary>
        public async Task<ActionResult> OnGetEntityType(long EntityTypeId)
        {
            try
            {
                _EntityTypeId = EntityTypeId;
                EntityList = await _EntryScreenCommon.LoadEntity(EntityTypeId);

                return new JsonResult(EntityList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Copies the bound filters into an EntityMaster query object and maps each returned row
        /// into a GetSelectList for the grid. Null code and name filters become empty strings
        /// before CheckNullString, and unselected ids stay 0; for example, a post with only type
        /// 2012 chosen sends EntityTypeId 2012 with EntityId, DesignationId and EmployeeId all 0.
        /// </summary>
        private async Task OnSearchClick()
        {

            if (EmployeeName == null)
            {
                EmployeeName = "";
            }
            if (EmployeeCode == null)
            {
                EmployeeCode = "";
            }
            List<EntityMaster> lstdata;
            EntityMaster objEntryScreen = new EntityMaster();
            objEntryScreen.EmployeeCode = LordeFen.Core.Common.Common.CheckNullString(EmployeeCode);
            objEntryScreen.EmployeeName = LordeFen.Core.Common.Common.CheckNullString(EmployeeName);
            objEntryScreen.EntityTypeId = _EntityTypeId;
            objEntryScreen.EntityId = EntityId;
            objEntryScreen.DesignationId = DesignationId;
            objEntryScreen.EmployeeId = EmployeeId;
            lstdata = await this.EntityDBObject.GetAllEntitys(objEntryScreen);

            //Retrieve Employee List for the page
            this.EntryScreenList = lstdata.Select(m => new GetSelectList
            {
                EntityType = LordeFen.Core.Common.Common.CheckNullString(m.EntityType),
                EntityTypeId = Convert.ToInt64(m.EntityTypeId),
                Entity = LordeFen.Core.Common.Common.CheckNullString(m.Entity),
                EntityId = Convert.ToInt64(m.EntityId),
                DesignationId = Convert.ToInt16(m.DesignationId),
                DesignationName = LordeFen.Core.Common.Common.CheckNullString(m.DesignationName),
                EmpDepartment = LordeFen.Core.Common.Common.CheckNullString(m.Department),
                EmployeeCode = LordeFen.Core.Common.Common.CheckNullString(m.EmployeeCode),
                EmployeeId = Convert.ToInt64(m.EmployeeId),
                EmployeeName = LordeFen.Core.Common.Common.CheckNullString(m.EmployeeName)
            }).ToList();
        }

        /// <summary>
        /// Row shape for the result grid, flattened from EntityMaster, with each string field
        /// passed through CheckNullString.
        /// </summary>
        public class GetSelectList
        {
            public string EntityType { get; set; }

            public long EntityTypeId { get; set; }
            public string Entity { get; set; }

            public long EntityId { get; set; }
            public string EmployeeCode { get; set; }
            public string DesignationName { get; set; }
            public short DesignationId { get; set; }
            public string EmployeeName { get; set; }

            public long EmployeeId { get; set; }
            public string EmpDepartment { get; set; }
        }
        /// <summary>
        /// Returns employee details for a typed code as JSON under the EmpCodeChange handler name,
        /// scoped to the user's organisation and location. A null code or any error returns 0
        /// instead.
        /// </summary>
        public async Task<JsonResult> OnGetEmpCodeChange(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    var employeedtls = await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, EmpCode, SecuritySession.UserProfile.LocationId);


                    return new JsonResult(employeedtls);
                }
                else
                {
                    return new JsonResult(0);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
    }
}
