/*
 * Backs a Razor page for importing disease systems and saving diseases, with each AJAX handler
 * working on the signed-in user's organisation taken from SecuritySession. The constructor
 * resolves one connection string that feeds the per-call database helpers. Grid handlers query
 * DiseaseMasterDB and turn the first returned table into JSON through clConn. Save and import
 * handlers parse a JSON body, call the matching DiseaseMasterDB method, then write an audit entry
 * when the session has an id. Every handler reads SecuritySession.UserProfile; only
 * OnPostGetSession checks it for null.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ImportDiseaseSystem
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _ContextAccessor;
        public string ScreenName { get; set; } = "";
        [BindProperty]
        public int SubLocation { get; set; } = 0;
        [BindProperty]
        public List<SelectListItem> _SubLocation { get; set; } = new List<SelectListItem>();
        /// <summary>
        /// Builds a fresh ExaminationDB on each call from the same connection string and app
        /// settings the class holds.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            ExaminationDB objDb = new(strConnectionString, appSetting);
            return objDb;
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Log.Error("dieseasecall");
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;
            // The base class receives the injected connection string, but this class's own fields
            // use the one read from configuration, so the screen title and every DiseaseMasterDB
            // or clConn helper use that value.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Diagnostic.ImportDiseaseSystem, strConnectionString);
        }
        /// <summary>
        /// Each access makes a new clConn, so no helper instance is shared between handlers or
        /// calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        private DiseaseMasterDB DiseaseService
        {
            get { return new DiseaseMasterDB(strConnectionString); }
        }
        /// <summary>
        /// Returns the organisation id as a string, or "0" when no user profile is in session.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            else
                return new JsonResult("0");
        }
        /// <summary>
        /// Packs the four permission flags into a one-row DataTable so the client gets the same
        /// JSON shape as the grid calls. Each column defaults to false before the row is filled.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            DataTable dtt = new DataTable();
            DataColumn dc1 = new DataColumn("CreatePermission", typeof(bool));
            dc1.DefaultValue = false;
            DataColumn dc2 = new DataColumn("EditPermission", typeof(bool));
            dc2.DefaultValue = false;
            DataColumn dc3 = new DataColumn("DeletePermission", typeof(bool));
            dc3.DefaultValue = false;
            DataColumn dc4 = new DataColumn("PrintPermission", typeof(bool));
            dc4.DefaultValue = false;
            dtt.Columns.Add(dc1);
            dtt.Columns.Add(dc2);
            dtt.Columns.Add(dc3);
            dtt.Columns.Add(dc4);

            DataRow dr = dtt.NewRow();
            // All four checks use the same task id and differ only in the PermissionType asked
            // for.
            bool isCreatePermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Create);
            bool isEditPermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Update);
            bool isDeletePermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Delete);
            bool isPrintPermission = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.OrderEntry.ImportDiseaseSystem, PermissionType.Print);
            dr["CreatePermission"] = isCreatePermission;
            dr["EditPermission"] = isEditPermission;
            dr["DeletePermission"] = isDeletePermission;
            dr["PrintPermission"] = isPrintPermission;
            dtt.Rows.Add(dr);
            return new JsonResult(clConnObj.DataTableToJSON(dtt));
        }
        public async Task<JsonResult> OnPostBindDiseaseSystemGrid()
        {
            DataSet ds = new DataSet();
            // Exceptions from the query are logged and not rethrown, so the handler still goes on
            // to serialise ds.Tables[0].
            try
            {
                ds = await DiseaseService.BindDiseaseSystemGrid(SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
        }

       
        /// <summary>
        /// The body must nest the id under Value, for example {"Value":{"DiseaseSystemId":"5"}},
        /// which gives Int32.Parse("5") = 5. Parsing happens before the try, so a malformed body or
        /// a non-numeric id throws instead of being logged.
        /// </summary>
        public async Task<JsonResult> OnPostSelectDisease([FromBody] object? str)
        {
            DataSet ds = new DataSet();
            dynamic jsonObj = JObject.Parse(str.ToString());
            try
            {
                 ds = await DiseaseService.BindDiseaseGridGet(Int32.Parse(jsonObj.Value.DiseaseSystemId.ToString()), SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            
        }
        /// <summary>
        /// Passes DiseaseStr through as one string, leaving its contents to be read by
        /// DiseaseMasterDB. The handler always returns an empty JSON string; errors from the parse
        /// or the save are not caught here.
        /// </summary>
        public async Task<JsonResult> OnPostImportDiseaseSystem([FromBody] object? str)
        {

            dynamic jsonObj = JObject.Parse(str.ToString());
            await DiseaseService.ImportDiseaseSystem(SecuritySession.UserProfile.OrgId, jsonObj.Value.DiseaseStr.ToString(), SecuritySession.UserProfile.UserId);
            // The audit entry is written only after the import finishes and only when the session
            // carries a non-empty SessionId.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.ImportDiseaseSystem, "Save", 0, "", 3, 2023);
            }
            return new JsonResult("");
        }
        /// <summary>
        /// Like the import, but also sends the parsed DiseaseSystemId, so the body needs both
        /// Value.DiseaseStr and Value.DiseaseSystemId.
        /// </summary>
        public async Task<JsonResult> OnPostSaveDisease([FromBody] object? str)
        {
            dynamic jsonObj = JObject.Parse(str.ToString());
            await DiseaseService.SaveDisease(SecuritySession.UserProfile.OrgId, jsonObj.Value.DiseaseStr.ToString(), Int32.Parse(jsonObj.Value.DiseaseSystemId.ToString()), SecuritySession.UserProfile.UserId);
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.ImportDiseaseSystem, "Save", 0, "", 3, 2023);
            }
            return new JsonResult("");
        }

        /// <summary>
        /// Sends only the organisation and DiseaseSystemId, without a user id or disease string,
        /// yet still writes the same audit entry as the other save handlers.
        /// </summary>
        public async Task<JsonResult> OnPostSaveDiseaseN([FromBody] object? str)
        {
            dynamic jsonObj = JObject.Parse(str.ToString());
            await DiseaseService.SaveDiseaseN(SecuritySession.UserProfile.OrgId, Int32.Parse(jsonObj.Value.DiseaseSystemId.ToString()));
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.ImportDiseaseSystem, "Save", 0, "", 3, 2023);
            }
            return new JsonResult("");
        }
    }

}
