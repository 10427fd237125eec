/*
 * Razor page model for editing or deleting one vehicle maintenance record identified by an encoded
 * id. OnGet decodes the id, loads the header fields and the expense rows through
 * VehicleMaintenanceDB, and fills the vehicle drop-down. OnPostSave rebuilds the header and detail
 * XML the same way the Create page does and sends them to CreateVehicleMaintenance.
 * OnPostDeleteAsync removes the record through DeleteHelper. Apart from one delete outcome, both
 * post handlers redirect: to Create on success, or back to Update with the id re-encoded, so OnGet
 * reloads the record. Create, update and delete permissions are fixed in the constructor.
 */
using Joonasw.AspNetCore.SecurityHeaders;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaintenance
{
    using LordeFen.Core.Business.Support.OtherBE;

    [SecurityHeaders(ContentSecurityPolicy = ContentSecurityPolicy.AspNetCoreDefault)]
    public class UpdateModel : MasterPageModel
    {
        #region Declaration
        readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        #endregion

        #region Constructor
        /// <summary>
        /// Resolves the connection options from configuration, reads hdnNavId from the query
        /// string, sets the screen title and computes all three permissions. Because this happens
        /// before any handler runs, the handlers can test AllowEdit and AllowDelete straight away.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle((int)TaskId.Support.VehicleMaintenance, strConnectionString);
            GetPermission();
        }
        #endregion

        #region Properties

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }
        //------ Tbl Vehicle Maintenance
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? MaintenanceDate { get; set; }

        [BindProperty]
        public List<VehicleMaintenance> VehicleMaintenanceList { get; set; }


        [BindProperty]
        public VehicleMaintenance VehicleMaintenance { get; set; }

        //---- DropDown

        /// <summary>
        /// Last Selected Item
        /// </summary>
        [BindProperty]
        public int ddlVehicleId { get; set; }

        [BindProperty]
        public IEnumerable<SelectListItem> ddlVehicleList { get; set; }

        #endregion

        #region Common Function

        VehicleMaintenanceDB _VehicleMasterDB => new(strConnectionString);
        private CommonVehicleMaintenance _CommonVehicleMaintenance => new(strConnectionString, this.configuration);

        #endregion

        #region Methods
        [BindProperty]
        public int KMReading { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public float VehicleMaintenanceAmount { get; set; }

        [BindProperty]
        public string VehicleMaintenanceRemark { get; set; }

        /// <summary>
        /// Carries the record id between requests. It is set from the decoded id in OnGet, posted
        /// back by the form, and re-encoded into every redirect back to this page.
        /// </summary>
        [BindProperty]
        public int hdnDetailHiddenField { get; set; }

        //----Date Control
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromMaintenanceDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToMaintenanceDate { get; set; }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaintenance, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaintenance, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaintenance, PermissionType.Delete);
        }

        /// <summary>
        /// Decode turns the incoming id string back into the record id. An empty result skips all
        /// loading and renders an empty form. A non-numeric result makes Convert.ToInt32 throw,
        /// which the catch turns into "No Record Found" and a redirect to Index.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);

                if (Id != "")
                {
                    ddlVehicleList = await _CommonVehicleMaintenance.LoadDropDownList();

                    VehicleMaintenance VehicleMaintenanceH = new VehicleMaintenance();
                    // The header lookup is scoped by the session user's OrgId as well as by the
                    // record id.
                    VehicleMaintenanceH.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                    VehicleMaintenanceH.VehicleMaintenanceId = Convert.ToInt32(Id);

                    // Set from the requested id first, then replaced by the id of the row that
                    // comes back.
                    hdnDetailHiddenField = Convert.ToInt32(Id);


                    // The first returned row supplies the header fields. The same query, with only
                    // the id set, runs again below to fetch the expense rows.
                    var getVLType = await _VehicleMasterDB.GetVehicleMaintenanceDetailList(VehicleMaintenanceH);
                    VehicleMaintenanceH = getVLType.FirstOrDefault();
                    if (getVLType != null)
                    {
                        hdnDetailHiddenField = VehicleMaintenanceH.VehicleMaintenanceId;
                        ddlVehicleId = VehicleMaintenanceH.VehicleId;
                        MaintenanceDate = VehicleMaintenanceH.MaintenanceDate;
                        KMReading = VehicleMaintenanceH.KmReading;
                        Remark = VehicleMaintenanceH.VMRemark;
                    }

                    VehicleMaintenance VehicleMaintenanceD = new VehicleMaintenance();

                    if (hdnDetailHiddenField <= 0)
                    {
                        VehicleMaintenanceD.VehicleMaintenanceId = 0;
                    }
                    else
                    {
                        VehicleMaintenanceD.VehicleMaintenanceId = hdnDetailHiddenField;
                    }
                    // This second call fills the editable expense table that OnPostSave later
                    // reads back from the form.
                    VehicleMaintenanceList = await _VehicleMasterDB.GetVehicleMaintenanceDetailList(VehicleMaintenanceD);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// A positive hdnDetailHiddenField means an edit. Without update permission the handler
        /// stops before any work and redirects back with the id re-encoded.
        /// </summary>
        public async Task<IActionResult> OnPostSave(string Id)
        {
            if (hdnDetailHiddenField > 0 && !AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(hdnDetailHiddenField.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                // Validate and the header and detail building below follow the same rules as on
                // the Create page. The vehicle, date and VehicleMaintenanceAmount must pass, only
                // rows with Amount above zero enter the XML, and remarks are escaped for
                // single-quoted attributes.
                if (Validate())
                {
                    if (ModelState.IsValid)
                    {
                        //table header
                        VehicleMaintenance VehicleMaintenanceH = new VehicleMaintenance();

                        if (hdnDetailHiddenField <= 0)
                        {
                            VehicleMaintenanceH.VehicleMaintenanceId = 0;
                        }
                        else
                        {
                            // A positive hdnDetailHiddenField puts the existing id into the
                            // header, so CreateVehicleMaintenance receives the record being edited
                            // instead of id 0.
                            VehicleMaintenanceH.VehicleMaintenanceId = hdnDetailHiddenField;
                        }
                        if (ddlVehicleId > 0)
                        {
                            VehicleMaintenanceH.VehicleId = ddlVehicleId;
                        }
                        VehicleMaintenanceH.MaintenanceDate = MaintenanceDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(MaintenanceDate);
                        VehicleMaintenanceH.VMRemark = Remark;
                        VehicleMaintenanceH.KmReading = KMReading;
                        VehicleMaintenanceH.CreatedUserId = SecuritySession.UserProfile.UserId;
                        VehicleMaintenanceH.OrgId = SecuritySession.UserProfile.OrgId;
                        VehicleMaintenanceH.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                        //table Detail
                        List<VehicleMaintenance> VehicleMaintenanceD = new List<VehicleMaintenance>();
                        StringBuilder sb = new StringBuilder();
                        sb.Append("<Table>\r\n");

                        VehicleMaintenance VehicleMaintenanceDetails = new VehicleMaintenance();

                        foreach (VehicleMaintenance VehicleMaintenance in this.VehicleMaintenanceList)
                        {
                            if ((VehicleMaintenance.Amount > 0))
                            {
                                string tblName = "VehicleMaintenanceDetail";
                                sb.Append("<" + tblName + " ");

                                sb.Append("ExpenseTypeId = '" + VehicleMaintenance.ExpenseTypeId.ToString() + "' ");
                                sb.Append("Amount='" + VehicleMaintenance.Amount.ToString() + "' ");
                                sb.Append("Remark = '" + System.Security.SecurityElement.Escape(VehicleMaintenance.VMDRemark) + "' ");
                                sb.Append("/>" + "\r\n");
                            }
                        }
                        sb.Append("</Table>");
                        if (hdnDetailHiddenField <= 0)
                        {
                            VehicleMaintenanceDetails.VehicleMaintenanceId = hdnDetailHiddenField;
                        }
                        else
                        {
                            VehicleMaintenanceDetails.VehicleMaintenanceId = 0;
                        }

                        VehicleMaintenanceDetails.VehicleMaintenanceDetailImpXml = sb.ToString();
                        VehicleMaintenanceD.Add(VehicleMaintenanceDetails);

                        // The edit is saved through the same CreateVehicleMaintenance call used
                        // for a new record, and a positive return counts as success.
                        int iRetValue = await _VehicleMasterDB.CreateVehicleMaintenance(VehicleMaintenanceH, VehicleMaintenanceD);

                        if (iRetValue > 0)
                        {
                            TempData["Message"] = "Updated Successfully";
                            // The audit text names hdnDetailHiddenField, the edited id, rather
                            // than the return value that the Create page logs.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                    SecuritySession.UserProfile.UserId,
                                    SecuritySession.UserProfile.SessionId,
                                   20304,
                                    CRUDEnum.Update.ToString(),
                                    0,
                                    "VehicleMaintenanceId =" + hdnDetailHiddenField.ToString(),
                                    3,
                                     (int)ReferenceModuleEnum.Support,
                                    false, false, null);

                            // After a successful update the user lands on the Create page, not
                            // back on this record.
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Updation Data";
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Please Fill all Required Field";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }

            // Reached after a validation failure, a failed save or an exception. Redirecting
            // instead of returning Page() makes OnGet reload the stored record, so values typed in
            // this post are not redisplayed and only the TempData message carries over.
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(hdnDetailHiddenField.ToString()), hdnNavId = hdnNavId });

        }

        /// <summary>
        /// Here Id arrives as an int, unlike the encoded string that OnGet takes. It is encoded
        /// again for every redirect back to Update.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteAsync(int Id)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                // DeleteHelper is given the organisation, the id, the table name and the delete
                // procedure name, and the StatusId it returns decides where the user goes.
                DeleteHelper deleteHelper = new DeleteHelper(strConnectionString);
                hdnDetailHiddenField = Convert.ToInt32(Id);

                if (hdnDetailHiddenField > 0)
                {
                    DeleteInfo deleteInfo = await deleteHelper.DeleteRecord(SecuritySession.UserProfile.OrgId, hdnDetailHiddenField, "sSupport.tVehicleMaintenance", "sSupport.pVehicleMaintenanceDelete");
                    // Status -101 shows the helper's StatusText and returns to Create. Status 1
                    // writes the delete audit and returns to Create. Status 0 returns Page()
                    // directly, so the view is drawn without OnGet's loading of the drop-down and
                    // tables. Any other status leaves the switch and reaches the final redirect to
                    // Update.
                    switch (deleteInfo.StatusId)
                    {
                        case -101:
                            TempData["ErrorMessage"] = deleteInfo.StatusText;
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        case 0:
                            TempData["ErrorMessage"] = "Error on deleteing data";
                            return Page();
                        case 1:
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                20304,
                                 CRUDEnum.Delete.ToString(),
                                 0,
                                "VehicleMaintenanceId - " + hdnDetailHiddenField.ToString(),
                                3,
                                 (int)ReferenceModuleEnum.Support,
                                false, false, null);
                            TempData["Message"] = "Record Deleted";
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                }
                else
                {
                    // An id of 0 or less is never sent to the helper; only the message is set
                    // before the final redirect.
                    TempData["ErrorMessage"] = "Error on deleteing Data";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            // Shared exit for a non-positive id, an unlisted status and any exception, all of
            // which return the user to this record's Update page.
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }

        #endregion
        #region Validation
        /// <summary>
        /// Runs the same ordered checks as the Create page: the first one that fails sets TempData
        /// and returns false, and OnPostSave then redirects back to Update.
        /// </summary>
        public bool Validate()
        {
            if (ddlVehicleId <= 0)
            {
                TempData["ErrorMessage"] = "Select Vehicle";
                return false;
            }
            else if (MaintenanceDate == null)
            {
                TempData["ErrorMessage"] = "Enter Maintenance Date";
                return false;
            }
            else if ((this.VehicleMaintenanceAmount <= 0))
            {
                TempData["ErrorMessage"] = "Please Enter at least one amount";
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }
}
