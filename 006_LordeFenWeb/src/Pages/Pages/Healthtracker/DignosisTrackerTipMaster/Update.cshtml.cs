/*
 * Backs a Razor page that edits one diagnosis tracker tip, mostly through JSON handlers that call
 * stored procedures. OnGet only records the requested id and fills the language list; permissions,
 * the dropdown source, the record itself and the save each come from separate JSON handlers.
 * OnPostDelete redirects based on the return code that DeleteRecord gets from the database. Every
 * database call goes through a fresh clConn built from the connection string set in the
 * constructor. Org and user ids come from SecuritySession.UserProfile rather than from the
 * request.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.Extensions.Primitives;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DignosisTrackerTipMaster
{
    /// <summary>
    /// Page model for the update screen; the bound properties carry form and route values into the
    /// handlers.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public string ScreenName { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int DiagnosisParameter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDiagnosisParameter { get; set; }
        [BindProperty]
        public string Tips { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int DiagnosisTrackerTipsId { get; set; }

        public string Language { get; set; }
        public List<SelectListItem> ddlLanguage { get; set; }
        /// <summary>
        /// Each read builds a new clConn from strConnectionString, so no connection object is
        /// shared between calls within a handler.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// The injected options go to the base class, while this class's own connection string
        /// field is rebuilt from configuration.
        /// </summary>
        public UpdateModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure is logged and swallowed, so the page still builds; fields assigned after
            // the failing step, such as configuration, stay null.
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.CanteenScreenId.Master.ManageDiagnosistipMaster, strConnectionString);

                // The navigation id is read from the query string here, not model-bound, because
                // its setter is private.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads no record data; the record's fields are returned as JSON by OnPostFetchData.
        /// </summary>
        public void OnGet(int DiagnosisTrackerTipsId)
        {
            Id = DiagnosisTrackerTipsId;
            OnGetLanguage();
        }

        

        /// <summary>
        /// Fixed list of 23 languages; every Value equals its Text except Odia, whose stored value
        /// is "Odia" while the label shows "Odia (Oriya)".
        /// </summary>
        public void OnGetLanguage()
        {
            ddlLanguage = new List<SelectListItem>
            {
                new SelectListItem { Value = "Assamese", Text = "Assamese" },
                new SelectListItem { Value = "Bengali", Text = "Bengali" },
                new SelectListItem { Value = "Bodo", Text = "Bodo" },
                new SelectListItem { Value = "Dogri", Text = "Dogri" },
                new SelectListItem { Value = "English", Text = "English" },
                new SelectListItem { Value = "Gujarati", Text = "Gujarati" },
                new SelectListItem { Value = "Hindi", Text = "Hindi" },
                new SelectListItem { Value = "Kannada", Text = "Kannada" },
                new SelectListItem { Value = "Kashmiri", Text = "Kashmiri" },
                new SelectListItem { Value = "Konkani", Text = "Konkani" },
                new SelectListItem { Value = "Maithili", Text = "Maithili" },
                new SelectListItem { Value = "Malayalam", Text = "Malayalam" },
                new SelectListItem { Value = "Manipuri", Text = "Manipuri" },
                new SelectListItem { Value = "Marathi", Text = "Marathi" },
                new SelectListItem { Value = "Nepali", Text = "Nepali" },
                new SelectListItem { Value = "Odia", Text = "Odia (Oriya)" },
                new SelectListItem { Value = "Punjabi", Text = "Punjabi" },
                new SelectListItem { Value = "Sanskrit", Text = "Sanskrit" },
                new SelectListItem { Value = "Santali", Text = "Santali" },
                new SelectListItem { Value = "Sindhi", Text = "Sindhi" },
                new SelectListItem { Value = "Tamil", Text = "Tamil" },
                new SelectListItem { Value = "Telugu", Text = "Telugu" },
                new SelectListItem { Value = "Urdu", Text = "Urdu" }
            };
        }

        /// <summary>
        /// Returns a one-row table of four booleans telling the client which actions the current
        /// user may take on this screen.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            try
            {
                DataTable dtPermissions = new DataTable();
                DataColumn dcCreatePerm = new DataColumn("CreatePermission", typeof(System.Boolean));
                // Each column defaults to false, so a permission that is never assigned reads as
                // denied.
                dcCreatePerm.DefaultValue = false;
                DataColumn dcEditPerm = new DataColumn("EditPermission", typeof(System.Boolean));
                dcEditPerm.DefaultValue = false;
                DataColumn dcDeletePerm = new DataColumn("DeletePermission", typeof(System.Boolean));
                dcDeletePerm.DefaultValue = false;
                DataColumn dcPrintPerm = new DataColumn("PrintPermission", typeof(System.Boolean));
                dcPrintPerm.DefaultValue = false;
                dtPermissions.Columns.Add(dcCreatePerm);
                dtPermissions.Columns.Add(dcEditPerm);
                dtPermissions.Columns.Add(dcDeletePerm);
                dtPermissions.Columns.Add(dcPrintPerm);
                DataRow drPerm = dtPermissions.NewRow();

                // All four checks use the same screen id and differ only in permission type.
                var isCreateAllowed = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.CanteenScreenId.Master.ManageDiagnosistipMaster, BaseFrameworkBE.PermissionType.Create);
                var isEditAllowed = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.CanteenScreenId.Master.ManageDiagnosistipMaster, BaseFrameworkBE.PermissionType.Update);
                var isDeleteAllowed = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.CanteenScreenId.Master.ManageDiagnosistipMaster, BaseFrameworkBE.PermissionType.Delete);
                var isPrintAllowed = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.CanteenScreenId.Master.ManageDiagnosistipMaster, BaseFrameworkBE.PermissionType.Print);

                drPerm["CreatePermission"] = isCreateAllowed;
                drPerm["EditPermission"] = isEditAllowed;
                drPerm["DeletePermission"] = isDeleteAllowed;
                drPerm["PrintPermission"] = isPrintAllowed;
                dtPermissions.Rows.Add(drPerm);
                return new JsonResult(clConnObj.DataTableToJSON(dtPermissions));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On any failure the client receives an empty JSON string instead of a permission
                // row.
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Returns only the first result table of the bind procedure, serialized to JSON; later
        /// tables, if any, are ignored.
        /// </summary>
        public async Task<IActionResult> OnGetLoadDropDowns()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pDiagnosisTrackerBind]", CommandType.StoredProcedure);

                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// The body is parsed as a JSON object and must carry DiagnosisTrackerTipsId.
        /// </summary>
        public async Task<IActionResult> OnPostFetchData([FromBody] object str)
        {

            try
            {
                // If the body is not valid JSON or the expected field is absent, the exception is
                // caught below and an empty JSON string is returned.
                dynamic jsonParameters = JObject.Parse(str.ToString());
                DataSet data = await clConnObj.getDataSetAsync("sOrderEntry.[pDiagnosisTrackerTipsGetById]", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rDiagnosisTrackerTipsId", SqlDbType.Int, jsonParameters.DiagnosisTrackerTipsId.ToString())

                );
                return new JsonResult(clConnObj.DataTableToJSON(data.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        /// <summary>
        /// Saves the edited tip and returns the procedure's first result table as JSON, whatever
        /// code it holds.
        /// </summary>
        public async Task<JsonResult> OnPostUpadateCanteenData([FromBody] object str)
        {
            string json = string.Empty;
            try
            {
                DataSet ds = new DataSet();

                dynamic jsonParameters = JObject.Parse(str.ToString());
                // Remark is capped at 300 characters and Language at 50 by the parameter sizes;
                // creator and org come from the session, not the body.
                DataSet data = await clConnObj.getDataSetAsync("[sOrderEntry].[pDiagnosisTrackerTipsAdd]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", SqlDbType.Int, jsonParameters.Id.ToString())
                    , clConnObj.GetSqlParam("@rDiagnosisTrackerId", SqlDbType.BigInt, jsonParameters.DiagnosisTrackerId.ToString())
                    , clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, 300, jsonParameters.Remark.ToString())
                    , clConnObj.GetSqlParam("@rLanguage", SqlDbType.NVarChar, 50, jsonParameters.Language.ToString())
                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, jsonParameters.IsObsolete.ToString())
                    , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );

                // Without this check, a null DataSet would throw when its tables are read; in that
                // case json stays empty.
                if (data != null)
                {
                    json = clConnObj.DataTableToJSON(data.Tables[0]);
                    // The first cell of the first row is the procedure's status code; an empty
                    // result table throws here and ends in the catch.
                    var ret = Convert.ToInt32(data.Tables[0].Rows[0][0]);
                    // Only code 11 is treated as a successful update: it sets the success message
                    // and writes an "Update" audit entry. Other codes reach the client unchanged,
                    // with no message.
                    if (ret == 11)
                    {
                        TempData["Message"] = "Diagnosis Tracker Tips Details Updated Successfully..!";

                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                    SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.CanteenScreenId.Master.ManageDiagnosistipMaster, "Update",
                                    0, "DiagnosisTrackerTipsMasterId " + jsonParameters.Id);
                    }
                }
                return new JsonResult(json);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Runs the delete procedure and returns its scalar result as an int, or 0 if anything
        /// throws, which OnPostDelete reports as a load error.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, long id, string TableName)
        {
            int ReturnCode = 0;
            try
            {
                // The procedure receives the bound DiagnosisTrackerTipsId property and the
                // session's org id.
                var ret = await clConnObj.ExecuteSQLScalarAsync("sOrderEntry.[pDiagnosisTrackerTipDeleteById]", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rDiagnosisTrackerTipsId", SqlDbType.Int, DiagnosisTrackerTipsId.ToString()),
                  clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                                  );
                ReturnCode = Convert.ToInt32(ret);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Each result code leads to its own redirect: -101 and 0 return to Update with an error
        /// message, 1 audits and goes to Create, and any other code returns to Update silently.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int DiagnosisTrackerTipsId)
        {
            try
            {
                CommonUtilityDB ob = new CommonUtilityDB(strConnectionString);
                int ReturnCode = 0;
                ReturnCode = await DeleteRecord(SecuritySession.UserProfile.OrgId, DiagnosisTrackerTipsId, "sOrderEntry.[pDiagnosisTrackerTipDeleteById]");
                switch (ReturnCode)
                {
                    // -101 means the record is still referenced elsewhere, so it is kept.
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });
                    // On success the audit entry is written before the redirect; since the record
                    // is gone, the user is sent to Create instead of back to Update.
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.CanteenScreenId.Master.ManageDiagnosistipMaster, "Delete",
                    0, "DiagnosisTrackerTipsMasterID - " + DiagnosisTrackerTipsId.ToString());
                        TempData["Message"] = "Diagnosis Tracker Tips Details Deleted Successfully..!";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    // Unrecognised codes redirect without setting any message.
                    default:
                        return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });
                }



            }
            catch (Exception ex)
            {
                // Failures here, including a failed audit write, are logged and land back on
                // Update with no message.
                Log.Error(ex, ex.Message);
                return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });
            }
        }
    }
}
