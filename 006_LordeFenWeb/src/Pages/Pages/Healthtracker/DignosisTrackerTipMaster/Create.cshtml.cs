/*
 * Razor page model for creating a diagnosis tracker tip. The constructor resolves the connection
 * settings and screen title and reads hdnNavId from the query string. OnGet converts the incoming
 * tip id and fills the language list for the form. The page script calls the JSON handlers to get
 * permission flags and the diagnosis dropdown data, and posts the form to OnPostInsertCanteenData,
 * which runs the add stored procedure. Every database handler logs its exceptions and returns an
 * empty JSON string instead of failing the request.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DignosisTrackerTipMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, and used by clConnObj and SetScreenTitle.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int DiagnosisParameter { get; set; }

        public string Language { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDiagnosisParameter { get; set; }
        public List<SelectListItem> ddlLanguage { get; set; }
        [BindProperty]
        public string Tips { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public int DiagnosisTrackerTipsId { get; set; }

        /// <summary>
        /// Each read builds a new clConn from the stored settings, so a handler that reads
        /// clConnObj several times, such as the insert handler, works with several separate
        /// instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                clConn clConnObj = new(strConnectionString);
                return clConnObj;
            }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
        IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is logged and swallowed, so the page is still built but ScreenName
            // or hdnNavId may be left unset.
            try
            {
                this.strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((int)BaseFrameworkBE.CanteenScreenId.Master.DiagnosisTrackerTipsMaster, strConnectionString);
                this.hdnNavId = Convert.ToInt32(this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// The id arrives as a string from the route or query; Convert.ToInt32 turns null into 0,
        /// but a non-numeric value throws here, outside any try block.
        /// </summary>
        public void OnGet(string DiagnosisTrackerTipsId)
        {
            Id = Convert.ToInt32(DiagnosisTrackerTipsId);
            // The language dropdown has to be filled on GET so the page can render it.
            OnGetLanguage();
        }

        public JsonResult OnGetLoadPermissions()
        {
            try
            {
                // Builds a single row with one boolean column per permission so the client gets
                // the same JSON shape that DataTableToJSON gives for database results; the false
                // defaults apply to any column left unset.
                DataTable dtTable = new DataTable();
                DataColumn tCreatePermissionColumn = new DataColumn("CreatePermission", typeof(bool));
                tCreatePermissionColumn.DefaultValue = false;
                DataColumn tEditPermissionColumn = new DataColumn("EditPermission", typeof(bool));
                tEditPermissionColumn.DefaultValue = false;
                DataColumn tDeletePermissionColumn = new DataColumn("DeletePermission", typeof(bool));
                tDeletePermissionColumn.DefaultValue = false;
                DataColumn tPrintPermissionColumn = new DataColumn("PrintPermission", typeof(bool));
                tPrintPermissionColumn.DefaultValue = false;

                dtTable.Columns.Add(tCreatePermissionColumn);
                dtTable.Columns.Add(tEditPermissionColumn);
                dtTable.Columns.Add(tDeletePermissionColumn);
                dtTable.Columns.Add(tPrintPermissionColumn);

                DataRow row = dtTable.NewRow();



                // All four checks use the same screen id and differ only in the permission type.
                bool createPermit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.CanteenScreenId.Master.DiagnosisTrackerTipsMaster, BaseFrameworkBE.PermissionType.Create);
                bool editPermit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.CanteenScreenId.Master.DiagnosisTrackerTipsMaster, BaseFrameworkBE.PermissionType.Update);
                bool deletePermit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.CanteenScreenId.Master.DiagnosisTrackerTipsMaster, BaseFrameworkBE.PermissionType.Delete);
                bool printPermit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.CanteenScreenId.Master.DiagnosisTrackerTipsMaster, BaseFrameworkBE.PermissionType.Print);

                row["CreatePermission"] = createPermit;
                row["EditPermission"] = editPermit;
                row["DeletePermission"] = deletePermit;
                row["PrintPermission"] = printPermit;

                dtTable.Rows.Add(row);

                return new JsonResult(this.clConnObj.DataTableToJSON(dtTable));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets an empty JSON string on failure and has to treat it as no
                // permissions.
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnGetLoadDropDowns()
        {
            try
            {
                // The procedure takes no parameters, and only the first result table reaches the
                // client; any further tables are dropped.
                var dataSet = await clConnObj.getDataSetAsync("[sOrderEntry].[pDiagnosisTrackerBind]",
                                                                CommandType.StoredProcedure
                                                             );

                return new JsonResult(this.clConnObj.DataTableToJSON(dataSet.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public void OnGetLanguage()
        {

            // English is preselected, and the Value is what gets posted; Value and Text match
            // except for Odia, whose Text adds "(Oriya)".
            ddlLanguage = new List<SelectListItem>
            {
                new() {Value="Assamese", Text="Assamese"},
                new() {Value="Bengali", Text="Bengali"},
                new() {Value="Bodo", Text="Bodo"},
                new() {Value="Dogri", Text="Dogri"},
                new() {Value="English", Text="English", Selected=true},
                new() {Value="Gujarati", Text="Gujarati"},
                new() {Value="Hindi", Text="Hindi"},
                new() {Value="Kannada", Text="Kannada"},
                new() {Value="Kashmiri", Text="Kashmiri"},
                new() {Value="Konkani", Text="Konkani"},
                new() {Value="Maithili", Text="Maithili"},
                new() {Value="Malayalam", Text="Malayalam"},
                new() {Value="Manipuri", Text="Manipuri"},
                new() {Value="Marathi", Text="Marathi"},
                new() {Value="Nepali", Text="Nepali"},
                new() {Value="Odia", Text="Odia (Oriya)"},
                new() {Value="Punjabi", Text="Punjabi"},
                new() {Value="Sanskrit", Text="Sanskrit"},
                new() {Value="Santali", Text="Santali"},
                new() {Value="Sindhi", Text="Sindhi"},
                new() {Value="Tamil", Text="Tamil"},
                new() {Value="Telugu", Text="Telugu"},
                new() {Value="Urdu", Text="Urdu"}
            };
        }

        /// <summary>
        /// The body is bound as a plain object and parsed as JSON through its string form. If a key
        /// such as "Remark" is missing, data["Remark"] is null and ToString throws, so the catch
        /// below returns "".
        /// </summary>
        public async Task<JsonResult> OnPostInsertCanteenData([FromBody] object str)
        {
            string retVal = string.Empty;
            DataSet? dSet = new DataSet();
            try
            {
                string jsonString = str.ToString();
                var data = JObject.Parse(jsonString);
                // The user and organisation ids come from the session, not the request body, so
                // the client cannot set them.
                dSet = await clConnObj.getDataSetAsync("[sOrderEntry].[pDiagnosisTrackerTipsAdd]",
                                                           CommandType.StoredProcedure,
                                                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, data["Id"].ToString()),
                                                           clConnObj.GetSqlParam("@rDiagnosisTrackerId", SqlDbType.BigInt, data["DiagnosisTrackerId"].ToString()),
                                                           clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, 300, data["Remark"].ToString()),
                                                           clConnObj.GetSqlParam("@rLanguage", SqlDbType.NVarChar, 50, data["Language"].ToString()),
                                                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, data["IsObsolete"].ToString()),
                                                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                if (dSet != null)
                {
                    retVal = this.clConnObj.DataTableToJSON(dSet.Tables[0]);

                    // The first column of the first row is read as a status code. For example, a
                    // returned 1 counts as created, and any other value skips the message and
                    // audit. An empty result table throws here and ends up in the catch.
                    var retValue = Convert.ToInt32(dSet.Tables[0].Rows[0][0]);

                    if (retValue == 1)
                    {
                        TempData["Message"] = "Diagnosis Tracker Tips Details Created Successfully..!";
                        // The audit entry is written only on success and records the Id sent by
                        // the client, which may be 0 for a new record.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.CanteenScreenId.Master.DiagnosisTrackerTipsMaster, "Create", 0, "DiagnosisTrackerTipsMasterId " + data["Id"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            // The whole first result table is returned whatever the status, so the client has to
            // check the code itself to tell success from failure.
            return new JsonResult(retVal);
        }
    }
}
