/*
 * Edits or deletes a single vertical record. OnGet decodes the encoded Id, loads that record into
 * the bound properties and fills the sector list. OnPost and OnPostDelete both re-query the record
 * within the user's organisation and run the CheckVerticalMaster count. That count blocks marking
 * a referenced record obsolete and blocks deleting it. On success they audit and redirect to
 * Create. Every other outcome redirects back to Update with the id re-encoded, so OnGet reloads
 * the values from the database and TempData carries the message. VerticalMasterCommon, used by all
 * three pages, loads the sector dropdown.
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
using System.Data;
using System.Threading.Tasks;
using System.Linq;



namespace LordeFen.Web.Pages.Pages.Hrm.Employee.VerticalMaster
{
    public class UpdateModel : MasterPageModel
    {
        #region ----Constructors----
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) :
            base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Any exception during construction is logged, and the page still builds, with
                // AllowEdit and AllowDelete left false.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.VerticalMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region ----Common-----
        public string ScreenName { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public VerticalMasterCommon _Common { get { return new VerticalMasterCommon(strConnectionString); } }
        /// <summary>
        /// Each access creates a new clConn, so the two CheckVerticalMaster calls below each get
        /// their own instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public VerticalMasterDB _CommonDB { get { return new VerticalMasterDB(strConnectionString); } }
       
        #endregion

        #region ----Binding Properties----
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
       
        public string Code { get; set; }

        [BindProperty]
        [Required]
        
        public string Title { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// The id is posted back from the form and used by both post handlers and every redirect.
        /// </summary>
        [BindProperty]
        public int VerticalMasterId { get; set; }

        [BindProperty]
        [Required]
        public int SectorId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSector { get; set; }

        
       
        #endregion
        #region ----Methods----

        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.VerticalMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.VerticalMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Id arrives encoded. A Decode or Convert.ToInt32 failure lands in the catch and redirects
        /// to Index with "Record Not Found". AssignValuesToControls catches its own errors, so a
        /// failed lookup there still renders the page with default values.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {  
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }


            return Page();
        }

        public async Task AssignValuesToControls(int verticalmasterid)
        {
            try
            {


                // The query uses the id with empty code and title filters and sector 0. Each
                // returned row overwrites the properties, so with several rows the last one wins,
                // and with none VerticalMasterId stays 0.
                var benefitProgramMasters = await _CommonDB.GetVerticalMasterMasterDetails(SecuritySession.UserProfile.OrgId, verticalmasterid,"","",0);
                foreach (var verticalMasters in benefitProgramMasters)
                {
                    VerticalMasterId = verticalMasters.Id;
                    Code = verticalMasters.Code;
                    Title = verticalMasters.Title;
                    SectorId = verticalMasters.SectorId;
                    
                }
                ddlSector = await _Common.LoadDropDown();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // Failures redirect rather than return Page(), so unsaved edits are discarded and the
            // form is reloaded from stored values.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                // Encode is applied to the id so that OnGet's Decode can reverse it on the
                // redirected request.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VerticalMasterId.ToString()), hdnNavId });
            }

           


            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VerticalMasterId.ToString()), hdnNavId });

            }
            try
            {
                // When VerticalMasterId is 0, the whole block is skipped and the request ends at
                // the final redirect with no message.
                if (ModelState.IsValid && VerticalMasterId>0)
                {
                    Core.Business.Hrm.EmployeeBE.VerticalMaster verticalMaster = new Core.Business.Hrm.EmployeeBE.VerticalMaster();
                    verticalMaster.Id = VerticalMasterId;
                    verticalMaster.Code = Code;
                    verticalMaster.Title = Title;
                    verticalMaster.SectorId = SectorId;
                    verticalMaster.IsObsolete = IsObsolete;
                    verticalMaster.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    int intResult = 0;
                    // The record is re-read under the session OrgId, so an id not found for this
                    // organisation is sent back to Index before anything is changed.
                    var ownedRecords = await _CommonDB.GetVerticalMasterMasterDetails(SecuritySession.UserProfile.OrgId, VerticalMasterId, "", "", 0);
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record Not Found";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                    var countresult = 0;
                    countresult = Convert.ToInt32(clConnObj.ExecuteSQLScalar("CheckVerticalMaster", new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.Int, VerticalMasterId) }));
                    // Only the combination of being referenced and being marked obsolete is
                    // blocked. For example, a count of 3 with IsObsolete false still updates,
                    // while a count of 3 with IsObsolete true redirects with the inactive message.
                    if (countresult > 0 && IsObsolete == true)
                    {
                        TempData["ErrorMessage"] = "Reference Record Cannot Be InActive";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VerticalMasterId.ToString()), hdnNavId });
                    }


                    var result = await _CommonDB.UpdateVerticalMaster(verticalMaster);

                    intResult = result;

                    // Here zero also counts as success, unlike Create and Delete, which require a
                    // positive result. -102 and -103 map to the duplicate messages, and anything
                    // else gets the generic error.
                    if (intResult >=0)
                    {
                        TempData["Message"] = "Updated Successfully";

                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.VerticalMaster,
                                "Update", VerticalMasterId, "Id-" + VerticalMasterId.ToString() + " Code-" + Code + " Title-" + Title, (int)DeviceType.BrowserApp);
                        }

                        // A successful update goes to the Create page, not back to Update or
                        // Index.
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
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Updating Data";
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VerticalMasterId.ToString()), hdnNavId });
        }

        /// <summary>
        /// Deletion follows the update path: a permission check, an ownership re-query, a reference
        /// count, then the delete.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VerticalMasterId.ToString()), hdnNavId });
            }
            try
            {
                int intResult = 0;
                if (VerticalMasterId > 0)
                {
                    var ownedRecords = await _CommonDB.GetVerticalMasterMasterDetails(SecuritySession.UserProfile.OrgId, VerticalMasterId, "", "", 0);
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record Not Found";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                    string countresult;
                    // This async variant runs CheckVerticalMaster explicitly as a stored
                    // procedure, passing the id as a string. The scalar comes back as a string,
                    // and Convert.ToInt32 turns a null string into 0, which allows the delete.
                    countresult = await clConnObj.ExecuteSQLScalarAsync("CheckVerticalMaster",CommandType.StoredProcedure  
                         ,new SqlParameter[]{ clConnObj.GetSqlParam("@rId", SqlDbType.Int, VerticalMasterId.ToString()) });

                    if (Convert.ToInt32(countresult) > 0)
                    {
                        TempData["ErrorMessage"] = "Reffered Record Cannot be Deleted.";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VerticalMasterId.ToString()), hdnNavId });
                    }

                    var result = await _CommonDB.DeleteVerticalMaster(VerticalMasterId);
                    intResult = result;
                    // Only a positive result is a success. Zero or negative is reported with the
                    // same referenced-record message as the pre-check.
                    if (intResult > 0)
                    {
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.VerticalMaster,
                                "Delete", VerticalMasterId, "VerticalMasterId-" + VerticalMasterId.ToString(), (int)DeviceType.BrowserApp);
                        }

                        TempData["Message"] = "Deleted Successfully";

                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Reffered Record Cannot Be Deleted";
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VerticalMasterId.ToString()), hdnNavId });
        }
        #endregion
    }

    public class VerticalMasterCommon
    {
        /// <summary>
        /// Each access creates a new connection helper from the stored options.
        /// </summary>
        private clConn clConnObj { get { return new clConn(_strConnectionString); } }
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public VerticalMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            this._strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// All three pages call this to build the sector dropdown for the session's organisation.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDown()
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                string sqlCommandText = Resource_en.VerticalMaster;
                // The SQL text comes from a resource and runs as CommandType.Text with bound
                // parameters: @rIsObsolete is false and @rOrgId is the session OrgId. Each row is
                // mapped to a SelectListItem.
                var selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCommandText, CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,false.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()) });
                result = selectList.ToList();
            }
            catch (Exception ex)
            {
                // On error an empty list is returned, so the view shows an empty dropdown instead
                // of failing.
                Log.Error(ex, ex.Message);
            }
            return result;
        }
    }
}
