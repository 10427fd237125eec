/*
 * Backs the page that edits or deletes one company group record. OnGet decodes the Id argument,
 * loads the record for the session's organization and copies its fields into the bound properties,
 * which the form posts back to OnPost or OnPostDelete. Both post handlers check a permission
 * computed in the constructor and run the CheckCompanyGroupMaster scalar query. A positive count
 * from that query blocks deleting the record or marking it obsolete. Saves go through
 * CommonCompanyGroupMaster.InsertOrUpdate, and every post ends in a redirect, with TempData
 * carrying any message.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using System.Data;
using System;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.Extensions.Logging;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompnyGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from configuration in the constructor and used by clConnObj,
        /// CompanyGroupMasterDb and _Common.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        /// <summary>
        /// Property for Edit persmission
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Property for Delete persmission
        /// </summary>
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Carried from the query string into every redirect target.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }


        /// <summary>
        /// Property for CompanyGroupMaster Id
        /// </summary>
        [BindProperty]
        public int CompanyGroupMasterId { get; set; }

        /// <summary>
        /// Property for CompanyGroupMaster Code
        /// </summary>
        [BindProperty,Required]
        public string Code { get; set; }

        /// <summary>
        /// Property for CompanyGroupMaster Title
        /// </summary>
        [BindProperty, Required]
        public string Title { get; set; } = default!;

        /// <summary>
        /// VerticalId is bound on posts. On GET it is still 0 when OnGet passes it to the lookup.
        /// </summary>
        [BindProperty, Required]
        public int VerticalId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }

        [BindProperty]
        public List<CompanyGroupMaster> companyGroupMasters { get; set; }

        /// <summary>
        /// Result of InsertOrUpdate; both keys are present on every return.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();


  

        public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Connection options come first because the title lookup uses them. A failure
                // skips the remaining steps, leaving AllowEdit and AllowDelete false, so both post
                // handlers refuse.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CompanyGroupMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }


   

        private clConn clConnObj
        {
            get
            {
                // Built fresh on each access, so each ExecuteSQLScalar call and its parameter come
                // from separate instances.
                return new clConn(strConnectionString);
            }
        }



        private void GetPermission()
        {
            try
            {
                // Update and Delete permissions are checked separately, so a user may be allowed
                // one post handler and not the other.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyGroupMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyGroupMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public CompanyGroupMasterDB CompanyGroupMasterDb
        {
            get
            {
                return new CompanyGroupMasterDB(strConnectionString);
            }
        }


        

        public CommonCompanyGroupMaster _Common
        {
            get
            {
                return new CommonCompanyGroupMaster(strConnectionString);
            }
        }


        /// <summary>
        /// It will support to load default value in Update page.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The incoming Id is decoded before parsing. A value that does not parse throws,
                // and the catch turns that into "Record Not Found" and a redirect to Index.
                Id = LordeFen.Core.Common.Common.Decode(Id);

                // An Id of 0 or below skips the lookup and the drop-down, so the page renders with
                // empty fields.
                if (Int32.Parse(Id) > 0)
                {
                    // The Code and Title filters are empty and VerticalId is unbound on GET, so
                    // the record is looked up by Id within the session's organization.
                    var result = await CompanyGroupMasterDb.GetCompanyGroupMasterMasterDetails(SecuritySession.UserProfile.OrgId, 
                        Convert.ToInt32(Id),
                        "","",
                       VerticalId > 0 ? VerticalId : 0
                        );
                    companyGroupMasters = result;
                    // Each row overwrites the properties, so if several come back the last one
                    // wins. With no rows, the fields keep their defaults and the page still
                    // renders.
                    foreach (var CompanyGroupMasterBE in companyGroupMasters)
                    {
                        CompanyGroupMasterId = CompanyGroupMasterBE.Id;
                        Code = CompanyGroupMasterBE.Code;
                        Title = CompanyGroupMasterBE.Title;
                        IsObsolete = CompanyGroupMasterBE.IsObsolete;
                        VerticalId = CompanyGroupMasterBE.VerticalId;
                    }
                   
                    ddlVertical = await _Common.DropDownComapnyGroupMaster();
                   

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// It will support to Save or Update Values into CompanyGroupMaster
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation. Unlike Create, failures here redirect
            // instead of re-rendering, so the form reloads from the database and the posted values
            // are not shown.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You Do Not Have Permission To Edit";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }

            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyGroupMasterId.ToString()), hdnNavId = hdnNavId });
            }

            try
            {
                if (ModelState.IsValid)
                {
                    CompanyGroupMaster companyGroupMasterBE = new CompanyGroupMaster();
                    companyGroupMasterBE.Id = CompanyGroupMasterId;
                    companyGroupMasterBE.Code = Code;
                    companyGroupMasterBE.Title = Title;
                    companyGroupMasterBE.IsObsolete = IsObsolete;
                    companyGroupMasterBE.VerticalId = VerticalId;
                    companyGroupMasterBE.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    // Both user ids are set to the current user before the entity reaches
                    // InsertOrUpdate.
                    companyGroupMasterBE.CreatedUserId = SecuritySession.UserProfile.UserId;

                    int Result = 0;

                    // CheckCompanyGroupMaster returns a number for this Id, and the messages below
                    // treat a positive value as the record being referenced.
                    Result = Convert.ToInt32(clConnObj.ExecuteSQLScalar("CheckCompanyGroupMaster", new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CompanyGroupMasterId)

                    }));

                    if (Result > 0)
                    {
                        // A referenced record can still be edited, just not marked obsolete. For
                        // example, Result 3 with IsObsolete false goes on to the save.
                        if (IsObsolete)
                        {
                            TempData["ErrorMessage"] = "Reference Record Cannot Be InActive";
                            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyGroupMasterId.ToString()), hdnNavId = hdnNavId });
                        }
                    }
                    // A non-zero CompanyGroupMasterId makes InsertOrUpdate take the update path,
                    // where success needs a result of exactly 1.
                    keyValuePairs = await _Common.InsertOrUpdate(SecuritySession.UserProfile.OrgId, companyGroupMasterBE);

                    if (keyValuePairs["Id"] == "1")
                    {
                        TempData["Message"] = keyValuePairs["TempData"];
                        // A successful update redirects to the Create page, not back here.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (keyValuePairs["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }


                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Failures and caught exceptions return to this record's Update page, with the Id
            // encoded again for the URL.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyGroupMasterId.ToString()), hdnNavId = hdnNavId });

        }


        /// <summary>
        /// It will Delete the CompanyGroupMaster from Database using CompanyGroupMasterID
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            // Delete has its own permission, and a refusal goes to Index.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You Do Not Have Permission To Delete";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }

            try
            {
                // An Id of 0 or below skips everything and lands on the final redirect with no
                // message.
                if (CompanyGroupMasterId > 0)
                {
                    // The record must come back for the session's organization before anything is
                    // deleted; no rows gives "Record Not Found".
                    var ownedRecords = await CompanyGroupMasterDb.GetCompanyGroupMasterMasterDetails(SecuritySession.UserProfile.OrgId, CompanyGroupMasterId, "", "", 0);
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record Not Found";
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }

                    int Result = 0;

                    // Same reference check as OnPost, but here any positive count blocks the
                    // delete outright.
                    Result = Convert.ToInt32(clConnObj.ExecuteSQLScalar("CheckCompanyGroupMaster", new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CompanyGroupMasterId)

                    }));

                    if (Result > 0)
                    {
                        TempData["ErrorMessage"] = "Reference Record Cannot Be Deleted";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyGroupMasterId.ToString()), hdnNavId = hdnNavId });
                    }

                    int DeleteId = 0;

                    // DeleteCompanyGroupMaster returns an int. Only a value above 0 counts as
                    // deleted; anything else falls through to the final redirect without a
                    // message.
                    var Result1 = await CompanyGroupMasterDb.DeleteCompanyGroupMaster(Convert.ToInt32(CompanyGroupMasterId));

                    DeleteId = Result1;

                    if (DeleteId > 0)
                    {
                        TempData["Message"] = "Deleted Successfully";
                       
                        // As with saves, the audit entry is written only when the session has a
                        // session id, and only after the success message is set.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.CompanyGroupMaster, "Delete", CompanyGroupMasterId, "Id-" + CompanyGroupMasterId, 3, 2023);

                        // Like a successful update, a successful delete redirects to Create.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyGroupMasterId.ToString()), hdnNavId = hdnNavId });
        }
    }
}
