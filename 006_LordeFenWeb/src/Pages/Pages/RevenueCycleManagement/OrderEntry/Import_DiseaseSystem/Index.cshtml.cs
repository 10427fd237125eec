/*
 * Serves the page for importing disease systems and editing their diseases, with AJAX handlers
 * that return JSON. Each handler reads the organisation and user from SecuritySession.UserProfile
 * and passes them to a new DiseaseMasterDB. clConn turns the resulting DataTables into JSON
 * strings. The save handlers call the data layer first, then write an audit entry only when the
 * profile has a non-empty SessionId.
 */
using LordeFen.Core.Common;
using System.Data;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Quartz;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Hosting;
using Quartz.Impl;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Configuration;

using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.Import_DiseaseSystem
{

    /// <summary>
    /// Builds the data objects from the connection strings held in its fields, not from the options
    /// passed to the base class.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public readonly IHttpContextAccessor _ContextAccessor;

        public string ScreenName { get; set; }

        [BindProperty]
        public int SubLocation { get; set; }
        [BindProperty]
        public List<SelectListItem> _SubLocation { get; set; }



        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);
        }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Serilog.Log.Error("dieseasecall");
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;

            // The field is set from configuration, so every clConn, DiseaseMasterDB and
            // ExaminationDB made later uses this value rather than the injected
            // _strConnectionString.
            strConnectionString = getconnectionstring(configuration);


            // Called after strConnectionString is assigned, so the title lookup uses the
            // connection string taken from configuration.
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.ImportDiseaseSystem, strConnectionString);
        }

        /// <summary>
        /// Each access builds a new clConn, so nothing is cached or shared between calls.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Like clConnObj, this returns a new DiseaseMasterDB on every access, so two uses in one
        /// handler get two separate instances.
        /// </summary>
        private DiseaseMasterDB DiseaseService
        {
            get { return new DiseaseMasterDB(strConnectionString); }
        }
        /// <summary>
        /// Returns the organisation id as a string, or "0" when no user profile is in the session.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                string UserID;

                UserID = SecuritySession.UserProfile.OrgId.ToString();
                return new JsonResult(UserID);

            }
            else
            {
                return new JsonResult("0");
            }
        }


        /// <summary>
        /// Builds a one-row table with four boolean columns, so the client gets a single permission
        /// record for this screen's task.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            DataTable dt = new DataTable();
            DataColumn CreatePermission = new DataColumn("CreatePermission", typeof(Boolean));
            // A false default leaves a permission denied if its column is never set.
            CreatePermission.DefaultValue = false;
            DataColumn EditPermission = new DataColumn("EditPermission", typeof(Boolean));
            EditPermission.DefaultValue = false;
            DataColumn DeletePermission = new DataColumn("DeletePermission", typeof(Boolean));
            DeletePermission.DefaultValue = false;
            DataColumn PrintPermission = new DataColumn("PrintPermission", typeof(Boolean));
            PrintPermission.DefaultValue = false;
            dt.Columns.Add(CreatePermission);
            dt.Columns.Add(EditPermission);
            dt.Columns.Add(DeletePermission);
            dt.Columns.Add(PrintPermission);

            DataRow dr = dt.NewRow();

            bool _bCreatePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Create);
            bool _bEditPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Update);
            bool _bDeletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Delete);
            bool _bPrintPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Print);

            dr["CreatePermission"] = _bCreatePermission;
            dr["EditPermission"] = _bEditPermission;
            dr["DeletePermission"] = _bDeletePermission;
            dr["PrintPermission"] = _bPrintPermission;
            dt.Rows.Add(dr);

            return new JsonResult(clConnObj.DataTableToJSON(dt));
        }

        //Griddata

        public async Task<JsonResult> OnPostBindDiseaseSystemGrid()
        {
            DataSet ds = new DataSet();
            try
            {

                // If this throws, the exception is only logged and ds stays the empty DataSet
                // created above.
                ds = await DiseaseService.BindDiseaseSystemGrid(SecuritySession.UserProfile.OrgId);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
        }

        public async Task<JsonResult> OnPostSelectDisease([FromBody] object str)
        {
            DataSet ds = new DataSet();
            // The body must be a JSON object with a DiseaseSystemId property; this parse runs
            // outside the try, so malformed JSON propagates to the caller.
            dynamic modelData = JObject.Parse(str.ToString());
            try
            {
                // A body of {"DiseaseSystemId":"12"} gives Value "12", which int.Parse turns into
                // 12; a non-numeric value throws inside the try and is only logged.
                ds = await DiseaseService.BindDiseaseGridGet(
                    int.Parse(modelData.DiseaseSystemId.Value.ToString()),
                    SecuritySession.UserProfile.OrgId);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        public async Task<JsonResult> OnPostImportDiseaseSystem([FromBody] object str)
        {
            dynamic modelData = JObject.Parse(str.ToString());
            // DiseaseStr is passed through as raw text, and nothing here catches exceptions, so a
            // missing property or a data-layer failure reaches the caller.
            await DiseaseService.ImportDiseaseSystem(SecuritySession.UserProfile.OrgId, modelData.DiseaseStr.Value.ToString(), SecuritySession.UserProfile.UserId);
            // The audit entry is skipped when the session id is null or empty, but the import has
            // already run by then.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.OrderEntry.ImportDiseaseSystem, "Save", 0, "", 3, 2023, false);
            return new JsonResult("");
        }
        public async Task<JsonResult> OnPostSaveDisease([FromBody] object str)
        {
            dynamic modelData = JObject.Parse(str.ToString());
            // Unlike the import, this call also takes DiseaseSystemId, so the body needs both
            // DiseaseStr and a numeric DiseaseSystemId.
            await DiseaseService.SaveDisease(SecuritySession.UserProfile.OrgId, modelData.DiseaseStr.Value.ToString(), int.Parse(modelData.DiseaseSystemId.Value.ToString()), SecuritySession.UserProfile.UserId);
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.OrderEntry.ImportDiseaseSystem, "Save", 0, "", 3, 2023, false);
            return new JsonResult("");

        }
        public async Task<JsonResult> OnPostSaveDiseaseN([FromBody] object str)
        {
            dynamic modelData = JObject.Parse(str.ToString());
            // Only the organisation and DiseaseSystemId are sent; any DiseaseStr in the body is
            // ignored, and no user id is passed.
            await DiseaseService.SaveDiseaseN(SecuritySession.UserProfile.OrgId, int.Parse(modelData.DiseaseSystemId.Value.ToString()));
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.OrderEntry.ImportDiseaseSystem, "Save", 0, "", 3, 2023, false);

            // An empty string is returned on success; failures show up as exceptions, not as a
            // value in the response.
            return new JsonResult("");
        }




    }
}
