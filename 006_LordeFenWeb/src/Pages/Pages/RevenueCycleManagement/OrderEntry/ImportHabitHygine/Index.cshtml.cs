/*
 * Serves the AJAX handlers behind the habit and hygiene import page. One handler returns the
 * signed-in user's organisation id and one returns the order entry permissions. Another returns
 * the current grid rows, and the last passes a submitted list to the disease service and may write
 * an audit entry. The grid and import handlers work on the organisation in the session profile,
 * and every reply is JSON. Services are built fresh from the connection strings that the
 * constructor reads from configuration.
 */
using System.Data;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;

using Newtonsoft.Json.Linq;

using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ImportHabitHygine
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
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
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The injected connection strings go only to the base class, while this class and
            // every service it creates use the ones read from configuration here.
            strConnectionString = getconnectionstring(configuration);
            // The title lookup uses the configuration-derived connection strings, so it has to
            // come after the assignment above.
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.ImportHabitHygine, strConnectionString);
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;
        }
        /// <summary>
        /// Both properties are expression-bodied, so each access builds a new instance and no state
        /// carries over between calls.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);
        private DiseaseMasterDB DiseaseService => new(strConnectionString);

        /// <summary>
        /// When no user profile is in session the reply is the string "0" instead of an
        /// organisation id.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)

                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            else
                return new JsonResult("0");
        }

        /// <summary>
        /// Builds a one-row table with one boolean column per permission, all checked against the
        /// order entry task. Every column is assigned below, so the false defaults never reach the
        /// reply.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            DataTable dtPermission = new();

            DataColumn Create = new("CreatePermission", typeof(bool));
            Create.DefaultValue = false;
            DataColumn Edit = new("EditPermission", typeof(bool));
            Edit.DefaultValue = false;
            DataColumn Delete = new("DeletePermission", typeof(bool));
            Delete.DefaultValue = false;
            DataColumn Print = new("PrintPermission", typeof(bool));
            Print.DefaultValue = false;

            dtPermission.Columns.Add(Create);
            dtPermission.Columns.Add(Edit);
            dtPermission.Columns.Add(Delete);
            dtPermission.Columns.Add(Print);

            DataRow dr = dtPermission.NewRow();

            bool Create_P = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Create);
            bool Edit_P = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Update);
            bool Delete_P = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Delete);
            bool Print_P = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Print);

            dr["CreatePermission"] = Create_P;
            dr["EditPermission"] = Edit_P;
            dr["DeletePermission"] = Delete_P;
            dr["PrintPermission"] = Print_P;

            dtPermission.Rows.Add(dr);

            // The one-row table is serialised to JSON text by the connection helper before it is
            // wrapped in the result.
            return new JsonResult(clConnObj.DataTableToJSON(dtPermission));
        }
        public async Task<JsonResult> OnPostBindHabithygineGrid()
        {
            // Starts as an empty set so the variable is not null when the service call throws.
            DataSet objData = new();
            try
            {
                objData = await DiseaseService.BindHabithygineGrid(SecuritySession.UserProfile.OrgId);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            // Only the first table of the returned set is sent to the client.
            return new JsonResult(clConnObj.DataTableToJSONArray(objData.Tables[0],false));

        }
        /// <summary>
        /// Imports the submitted list for the signed-in user's organisation. Any failure is logged,
        /// and the reply carries a server error status.
        /// </summary>
        public async Task<JsonResult> OnPostImportHabitHygine([FromBody] object str)
        {
            try
            {
                // The body is bound as a plain object and parsed again as JSON. It must carry a
                // HabitStr property, or the dynamic access throws and the catch below turns it
                // into a server error reply.
                dynamic JObj = JObject.Parse(str.ToString());
                await DiseaseService.ImportHabitHygine(SecuritySession.UserProfile.OrgId, JObj.HabitStr.Value.ToString(), SecuritySession.UserProfile.UserId);
                // The audit entry is written only when the profile has a session id, and the
                // import has already run either way.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.OrderEntry.OrderEntry, "Save", 0, "", 3, 2023, false, false);
                }
                // On success the reply is an empty string with the default status.
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            return new JsonResult("") { StatusCode = StatusCodes.Status500InternalServerError };
        }
    }
}
