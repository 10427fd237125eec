/*
 * Edits and deletes one OPD fitness status master record. OnGet decodes the id from the query,
 * loads the record and works out whether it can be deleted. OnPost and OnPostDelete check
 * permissions again, then redirect back to Update with the encoded id and carry the outcome in
 * TempData. A new page model is built per request, so the constructor recomputes permissions each
 * time and the delete rule for the record is applied again on delete.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster
{
    public class UpdateModel : MasterPageModel

    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Both flags come from the user's task permissions; AllowDelete is also cleared when the
        /// record has a positive FitnessStatusId.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster OPDFitnessStatus { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.OPDFitnessStatusMaster, strConnectionString);
            GetPermission();
        }

        public CommonOPDFitnessStatusMaster CommonOPDFitnessStatus
        {
            get
            {
                return new CommonOPDFitnessStatusMaster(strConnectionString);
            }

        }
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.OPDFitnessStatusMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.OPDFitnessStatusMaster, PermissionType.Delete);
        }
        /// <summary>
        /// The id arrives encoded and is decoded before it is converted to an integer. If no record
        /// matches, the lookup returns null, reading FitnessStatusId throws, and the catch shows
        /// the load error.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {
                id = LordeFen.Core.Common.Common.Decode(id);
                OPDFitnessStatus = await CommonOPDFitnessStatus.GetOPDFitnessStatusMaster(Convert.ToInt32(id));

                // A positive FitnessStatusId blocks deletion, so the view can hide the delete
                // action.
                if (OPDFitnessStatus.FitnessStatusId > 0)
                {
                    AllowDelete = false;
                }
            }
            catch (Exception e) { Log.Error(e, e.Message); TempData["ErrorMessage"] = "Error in Loading Data"; }
        }

        /// <summary>
        /// Edit permission is checked before any input handling; without it nothing is trimmed,
        /// validated or saved.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to modify this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(OPDFitnessStatus.Id.ToString()) });
            }

            // Trimmed before validation so whitespace-only values count as missing.
            OPDFitnessStatus.Code = OPDFitnessStatus.Code?.Trim();
            OPDFitnessStatus.Title = OPDFitnessStatus.Title?.Trim();

            if (string.IsNullOrWhiteSpace(OPDFitnessStatus.Code))
            {
                TempData["ErrorMessage"] = "Please Enter Code";
                ModelState.AddModelError("OPDFitnessStatus.Code", "Please Enter Code");
            }

            // When both fields are empty, TempData keeps only this message, while ModelState
            // records both errors.
            if (string.IsNullOrWhiteSpace(OPDFitnessStatus.Title))
            {
                TempData["ErrorMessage"] = "Please Enter Title";
                ModelState.AddModelError("OPDFitnessStatus.Title", "Please Enter Title");
            }

            if (ModelState.IsValid)
            {
                try
                {
                    Dictionary<string, string> result;
                    result = await CommonOPDFitnessStatus.SaveOPDFitnessStatusMasterDetails(OPDFitnessStatus);

                    if (result != null)
                    {
                        if (result["Id"].ToString() == "1")
                        {
                            TempData["Message"] = result["TempData"].ToString();
                        }
                        else if (result["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = result["TempData"].ToString();
                        }
                    }
                }
                catch (Exception e) { Log.Error(e, e.Message); TempData["ErrorMessage"] = "Error in Updating Data"; }
            }

            // Every path ends in a redirect to GET, including validation failures. The form is
            // therefore reloaded from the database, and only the TempData message carries over to
            // the next request.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(OPDFitnessStatus.Id.ToString()) });
        }

        /// <summary>
        /// The record is read again here because the AllowDelete value cleared in OnGet belonged to
        /// an earlier request; this instance only holds the permission-based value set in its
        /// constructor.
        /// </summary>
        public async Task<ActionResult> OnPostDelete()
        {
            try
            {
                // An Id of 0 skips the delete and falls through to the redirect.
                if (OPDFitnessStatus.Id > 0)
                {
                    var existing = await CommonOPDFitnessStatus.GetOPDFitnessStatusMaster(OPDFitnessStatus.Id);
                    // A null result (no matching row) leaves the permission decision unchanged.
                    if (existing != null && existing.FitnessStatusId > 0)
                    {
                        AllowDelete = false;
                    }
                    if (!AllowDelete)
                    {
                        TempData["ErrorMessage"] = "You do not have permission to delete this record";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(OPDFitnessStatus.Id.ToString()) });
                    }

                    var ReturnCode = 0;
                    ReturnCode = await CommonOPDFitnessStatus.DeleteOPDFitnessStatusMaster(OPDFitnessStatus.Id);

                    // Codes from DeleteOPDFitnessStatusMaster: 1 means deleted, 0 means failed or
                    // threw, and -101 means still referenced; any other value sets no message.
                    if (ReturnCode == 1)
                    {
                        TempData["Message"] = "Deleted Successfully";
                        // After deletion there is no record left to show, so the user is sent to
                        // Create.
                        return RedirectToPage("./Create");

                    }
                    else if (ReturnCode == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (ReturnCode == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception e) { Log.Error(e, e.Message); }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(OPDFitnessStatus.Id.ToString()) });
        }
    }
}
