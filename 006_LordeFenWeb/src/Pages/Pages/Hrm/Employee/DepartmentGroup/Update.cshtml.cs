/*
 * Backs the edit page for a single department group. OnGet loads the record by id into the form
 * fields, OnPost saves changes through CommonDepartmentGroup, and OnPostDelete removes the record
 * through DepartmentGroupDB. Both write handlers check permissions set in the constructor, and on
 * success they write an audit entry, clear the org's cached department lists and redirect to the
 * Create page with a TempData message. documentId carries the record id from the GET render back
 * into the post. The page has its own BindDropDownList, which runs the same query as
 * CommonDepartmentGroup's, to fill the function list before every render.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DepartmentGroup
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new clConn is built on every access from the configuration-derived settings.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public CommonDepartmentGroup CommonDepartmentGroupObj
        {
            get
            {
                return new CommonDepartmentGroup(strConnectionString);
            }
        }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public string Message { get; private set; } = "";

        [Required]
        [BindProperty]
        public string SearchCodeDescription { get; set; }

        [Required]
        [BindProperty]
        public string SearchDescriptionValue { get; set; }

        [Required]
        [BindProperty]
        public int ddlFunctionId { get; set; }

        public List<SelectListItem> ddlfunctionName { get; set; }

        /// <summary>
        /// Record id. OnGet fills it and the form posts it back; OnPost uses it as
        /// departmentGroup.Id and as the row id for the reference check.
        /// </summary>
        [BindProperty]
        public int documentId { get; set; }


        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int IsUpdate { get; set; }
        /// <summary>
        /// AllowEdit and AllowDelete are both decided here through GetPermissions. AllowCreate is
        /// never assigned in this class.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.DepartmentGroupMaster, strConnectionString);
            GetPermissions();
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

        }

        private void GetPermissions()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.DepartmentGroupMaster, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.DepartmentGroupMaster, PermissionType.Delete);
        }
        /// <summary>
        /// Uses the same query text and parameters as CommonDepartmentGroup.BindDropDownList. On
        /// failure it logs the exception and returns null.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownList()
        {
            try
            {
                string strSQL = DynamicSQL.Common.Employee.DepartmentGroup.BindFunction;
                IEnumerable<SelectListItem> ilstEmployee = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                    new SqlParameter[]{
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
    });

                return ilstEmployee.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// An id of zero or less loads nothing and leaves the form empty with no message.
        /// </summary>
        public async Task OnGet(int id)
        {
            if (id > 0)
            {
                ddlfunctionName = await this.BindDropDownList();
                DepartmentGroupDB departmentGroupDB = new DepartmentGroupDB(strConnectionString);
                LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup departmentGroup = new LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup();
                // On a GET the bound search fields are still empty, so the query below fetches the
                // org's records with a null code and title and function 0. The record whose Id
                // matches is then picked from that result.
                departmentGroup.Code = this.SearchCodeDescription;
                departmentGroup.Title = this.SearchDescriptionValue;
                departmentGroup.OrgId = SecuritySession.UserProfile.OrgId;
                if (ddlFunctionId > 0)
                {
                    departmentGroup.FunctionId = ddlFunctionId;
                }
                else
                {
                    departmentGroup.FunctionId = 0;
                }
                departmentGroup = (await departmentGroupDB.GetDepartmentGroupRecords(departmentGroup.Code, departmentGroup.Title, departmentGroup.FunctionId, departmentGroup.OrgId)).ToList().FirstOrDefault(m => m.Id == id);
                // An id that is not in the fetched result produces "Record not found", and the
                // fields stay empty.
                if (departmentGroup == null)
                {
                    this.ErrorMessage = "Record not found";
                    return;
                }
                // The session profile's OrgId is overwritten with the record's OrgId before the
                // record's fields are copied into the form properties.
                SecuritySession.UserProfile.OrgId = departmentGroup.OrgId;
                SearchCodeDescription = departmentGroup.Code;
                SearchDescriptionValue = departmentGroup.Title;
                ddlFunctionId = departmentGroup.FunctionId;
                IsObsolete = departmentGroup.IsObsolete;
                // Stored so the edit and delete forms can post the record id back.
                documentId = id;

            }
        }




        /// <summary>
        /// DeleteRecord result codes: -101 means the record is referenced, 1 means it was deleted,
        /// and 0 means an error. Any other value leaves ErrorMessage unchanged and redisplays the
        /// page.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int id)
        {
            LazyCache.IAppCache cache = new LazyCache.CachingService();
            // The check uses the permission decided in the constructor. A denied delete still
            // rebinds the drop-down, because ddlfunctionName is null on a post.
            if (!AllowDelete)
            {
                this.ErrorMessage = "You do not have permission to delete this record";
                ddlfunctionName = await this.BindDropDownList();
                return Page();
            }
            try
            {
                int Result = 0;
                DepartmentGroupDB departmentGroupDB = new DepartmentGroupDB(strConnectionString);
                Result = await departmentGroupDB.DeleteRecord(id, SecuritySession.UserProfile.OrgId);
                if (Result == -101)
                {
                    this.ErrorMessage = "Record referred can not be deleted";
                }
                else
                {
                    switch (Result)
                    {
                        case 1:
                            // The audit name comes from the posted SearchDescriptionValue, so it
                            // carries the title only if the delete form sends that field.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.Hrm.DepartmentGroupMaster), "Delete", 0, "DepartmentGroupName-" + SearchDescriptionValue, Convert.ToInt32(AuditValueType.Update), Convert.ToInt32(HRScreenId.EmployeeManagement.DepartmentGroupMaster));
                            TempData["Message"] = "Record Deleted";
                            // Cache keys are prefixed with the org id. For org 7 this clears
                            // "7_DepartmentDropDownList" and the two group-list keys, which are
                            // the same three keys the save handlers clear.
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_DepartmentDropDownList");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsNg");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsLocationWiseNg");
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });

                        case 0:
                            this.ErrorMessage = "Error in loading data";
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any exception from the delete or the audit call is logged and reported through
                // this message instead of propagating.
                this.ErrorMessage = "Error on loading data";
            }
            ddlfunctionName = await this.BindDropDownList();
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            LazyCache.IAppCache cache = new LazyCache.CachingService();
            // A denied edit re-renders the form with the error message and a rebuilt drop-down;
            // nothing is saved.
            if (!AllowEdit)
            {
                ErrorMessage = "You do not have permission to update this record";
                ddlfunctionName = await this.BindDropDownList();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                ErrorMessage = "Please Fill all Required Field";
                ddlfunctionName = await this.BindDropDownList();
                return Page();
            }
            try
            {
                LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup departmentGroup = new LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup();
                if (ModelState.IsValid)
                {
                    if (!string.IsNullOrEmpty(documentId.ToString()))
                    {
                        departmentGroup.Id = documentId;
                    }
                    else
                    {
                        departmentGroup.Id = 0;
                    }
                    departmentGroup.Code = this.SearchCodeDescription;
                    departmentGroup.Title = this.SearchDescriptionValue;
                    departmentGroup.OrgId = SecuritySession.UserProfile.OrgId;
                    departmentGroup.IsObsolete = IsObsolete;
                    departmentGroup.FunctionId = ddlFunctionId;

                    bool flag = false;
                    // Only a record that is being marked obsolete is checked for references, using
                    // the posted documentId; a referenced record is refused before any save.
                    if (IsObsolete)
                    {
                        flag = await CommonDepartmentGroupObj.IsReferedInTransaction(documentId);
                        if (flag)
                        {
                            this.ErrorMessage = "Referred record can not be InActive";
                            ddlfunctionName = await this.BindDropDownList();
                            return Page();
                        }
                    }
                    // A result greater than zero counts as success. Anything else falls through to
                    // the message mapping below.
                    int Result = await CommonDepartmentGroupObj.CreateUpdate(departmentGroup);
                    if (Result > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.Hrm.DepartmentGroupMaster), "Update", 0, "DepartmentGroupName-" + SearchDescriptionValue, Convert.ToInt32(AuditValueType.Update), Convert.ToInt32(HRScreenId.EmployeeManagement.DepartmentGroupMaster));

                        // An Id of 0 selects the "created" message and any other Id the "updated"
                        // one. Both branches clear the same three org-scoped cache keys and
                        // redirect to Create, where the message is displayed.
                        if (departmentGroup.Id == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_DepartmentDropDownList");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsNg");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsLocationWiseNg");
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_DepartmentDropDownList");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsNg");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsLocationWiseNg");
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });

                        }
                    }
                    else
                    {
                        // -103 maps to a duplicate name and -102 to a duplicate code. Other
                        // non-positive results report a creation or update failure depending on
                        // whether Id is 0.
                        if (Result == -103)
                        {
                            this.ErrorMessage = "Name already exist";
                        }
                        else if (Result == -102)
                        {
                            this.ErrorMessage = "Code Already Exists";
                        }
                        else if (departmentGroup.Id == 0)
                        {
                            this.ErrorMessage = "Error On Creation";
                        }
                        else
                        {
                            this.ErrorMessage = "Error On Updation";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. The form is redisplayed with ErrorMessage unchanged.
                Serilog.Log.Error(ex, ex.Message);

            }
            // The drop-down is rebuilt for every path that ends on this page, because it is not
            // posted back.
            ddlfunctionName = await this.BindDropDownList();
            return Page();
        }
    }
}
