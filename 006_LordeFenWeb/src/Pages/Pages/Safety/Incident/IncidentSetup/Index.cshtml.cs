/*
 * Runs a Razor page that maintains incident setup field definitions for an organization, cause and
 * cause type. The constructor resolves the connection string, screen title, edit permission and a
 * configuration flag. OnGet fills the two dropdown lists, and the client then calls the JSON
 * handlers to fetch rows, load field types, save a batch of rows or delete one row. Each database
 * call goes through a new clConn built from the same connection string, and every organization id
 * sent to SQL comes from the session profile. The JSON handlers log exceptions and return an empty
 * JSON string instead of throwing.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentSetup
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration); the injected options are
        /// only handed to the base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string? IsSave { get; set; }
        [BindProperty]
        public int RowCount { get; set; }
        [BindProperty]
        public int ddlVisitPurposeId { get; set; }
        [BindProperty]
        public int ddlVisitPurposeTypeId { get; set; }
        [BindProperty]
        public bool OnOpdSave { get; set; }
        [BindProperty]
        public bool InInjuryForm { get; set; }
        public bool IsIncidentSetupBasedOnVisitPurposeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCustomVisitPurposeList { get; set; }
        public List<SelectListItem> ddlVisitPurposeTypeList { get; set; }
        /// <summary>
        /// Each access builds a new clConn, as the two helper properties below do for their
        /// helpers, so no instance or state is shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }
        public ControllHelper _ControllHelper
        {
            get
            {
                return new ControllHelper(this.strConnectionString);
            }
        }
        private CommonFunction _CommonFunction
        {
            get
            {
                return new CommonFunction(this.strConnectionString, this.configuration);
            }
        }
        /// <summary>
        /// Any exception here is logged and swallowed, so later steps are skipped and their
        /// properties keep defaults; for example, AllowEdit stays false if the title lookup throws.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                this.configuration = configuration;
                ScreenName = base.SetScreenTitle(SafetyScreenId.Incident.IncidentSetup, strConnectionString);
                GetPermission();
                // Convert.ToBoolean on the string throws unless it parses as "True" or "False",
                // and that exception lands in the catch below.
                IsIncidentSetupBasedOnVisitPurposeType = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("OPD.IsIncidentSetupBasedOnVisitPurposeType").ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Only AllowEdit is derived from the Update permission; if the check throws, it stays
        /// false and every save is refused.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentSetup, PermissionType.Update);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet()
        {
            ddlCustomVisitPurposeList = await _CommonFunction.LoadCustomLogCauseMaster();
            ddlVisitPurposeTypeList = await _CommonFunction.LoadCauseTypeMaster();
        }

        /// <summary>
        /// Returns the first result table as a JSON array for the grid; a missing type id defaults
        /// to 0.
        /// </summary>
        public async Task<IActionResult> OnGetPageLoadDetails(int VisitPurposeId, int VisitPurposeTypeId = 0)
        {
            try
            {
                DataSet TDts = await Details(VisitPurposeId, VisitPurposeTypeId);

                // Only Tables[0] is sent, so any further result sets from the procedure are
                // ignored.
                return new JsonResult(clConnObj.DataTableToJSONArray(TDts.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex.InnerException?.Message ?? ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// The visit purpose and its type are passed to the procedure as the cause id and cause
        /// type id, scoped to the session user's organization.
        /// </summary>
        public async Task<DataSet> Details(int VisitPurposeId, int VisitPurposeTypeId = 0)
        {
            DataSet VDts = await clConnObj.getDataSetAsync("[sSafety].[pIncidentSetupGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, 4, VisitPurposeId.ToString()),
                 clConnObj.GetSqlParam("@rCauseTypeId", SqlDbType.Int, 4, VisitPurposeTypeId.ToString())
                 );
            return VDts;
        }
        public async Task<JsonResult> OnPostBindTypeList([FromBody] object Obj)
        {
            try
            {
                List<SelectListItem> TypeModelList = await BindTypeList();
               
                return new JsonResult(TypeModelList);
            }
            catch (Exception ex)
            {
                Log.Error(ex.InnerException?.Message ?? ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<List<SelectListItem>> BindTypeList()
        {
            // The ID and Title columns are aliased to Value and Text to match the SelectListItem
            // properties.
            string SqlCommand = "SELECT ID as Value,Title as Text from sCommon.tFieldTypeMaster";
            return await _ControllHelper.LoadDropDownList(SqlCommand, false);
        }
        public async Task<JsonResult> OnPostSaveDatas([FromBody] object Obj)
        {
            try
            {
                // The permission is checked before the body is parsed, so a user without Update
                // rights gets the same -11 reply as a failed save.
                if (!AllowEdit)
                {
                    return new JsonResult(new Dictionary<string, string>() { { "Id", "-11" }, { "Tempvalue", "Error In Saving" } });
                }
                // The body must be a JSON array of row objects. A missing property makes its
                // .Value call throw, and any rows saved before it stay saved.
                dynamic jsonResult = JsonConvert.DeserializeObject(Obj.ToString());
                Dictionary<string, string> TempData = new Dictionary<string, string>();
                string Msg = string.Empty;
                // One audit entry is written per request, before any row is saved.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.IncidentSetup, ActionType.Save.ToString(), 0,
                    string.Empty,
                    (int)ActivityModuleType.Safety, (int)ActionsId.Incident_Setup, false);

                // The outcome is folded across rows. Result values from the procedure: 5, -11, 0
                // give Id 1, then a remark in Msg, then Id -11, and Msg then overrides everything
                // with Id 2.
                foreach (var item in jsonResult)
                {
                    DataSet ds = await clConnObj.getDataSetAsync("sSafety.pIncidentSetupAdd", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, item.Id.Value.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rFieldRemark", SqlDbType.NVarChar, item.FieldRemark.Value.ToString()),
                    clConnObj.GetSqlParam("@rFieldTypeId", SqlDbType.SmallInt, item.FieldTypeId.Value.ToString()),
                    clConnObj.GetSqlParam("@rFieldList", SqlDbType.NVarChar, item.FieldList.Value.ToString()),
                    clConnObj.GetSqlParam("@rIsFieldMandatory", SqlDbType.Bit, item.IsFieldMandatory.Value.ToString()),
                     clConnObj.GetSqlParam("@rFieldGroup", SqlDbType.NVarChar, item.FieldGroup.Value.ToString()),
                    clConnObj.GetSqlParam("@rFieldOrder", SqlDbType.SmallInt, item.FieldOrder.Value.ToString()),
                    clConnObj.GetSqlParam("@rIsShowInReport", SqlDbType.Bit, item.IsShowInReport.Value.ToString()),
                    clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, item.CauseId.Value.ToString()),
                    clConnObj.GetSqlParam("@rCauseTypeId", SqlDbType.Int, item.CauseTypeId.Value.ToString()),
                    clConnObj.GetSqlParam("@rOnOpdSave", SqlDbType.Bit, item.OnOpdSave.Value.ToString()),
                    clConnObj.GetSqlParam("@rInInjuryForm", SqlDbType.Bit, item.InInjuryForm.Value.ToString())
                    );
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    {
                        // The Result column is read only when CheckDsIsNull returns true; rows for
                        // which it returns false leave TempData unchanged, and if every row does,
                        // an empty object is returned.
                        if (int.Parse(ds.Tables[0].Rows[0]["Result"].ToString()) > 0)
                        {
                            // Once any row has failed with -11, a later successful row cannot
                            // reset the reply to success.
                            if (!TempData.ContainsKey("Id") || TempData["Id"] != "-11")
                            {
                                TempData = new Dictionary<string, string>();
                                TempData.Add("Id", "1");
                                TempData.Add("Tempvalue", "Save Successfully");
                            }
                        }
                        else if (int.Parse(ds.Tables[0].Rows[0]["Result"].ToString()) == -11)
                        {
                            // Rows whose result is -11 are collected as HTML bullet lines naming
                            // their FieldRemark.
                            Msg += string.Format("• {0}<br/>", item.FieldRemark.Value);
                        }
                        else
                        {
                            // Any other result, such as 0, marks the whole batch as failed.
                            TempData = new Dictionary<string, string>();
                            TempData.Add("Id", "-11");
                            TempData.Add("Tempvalue", "Error In Saving");
                        }
                    }
                }
                // Duplicates take priority over both the success and failure replies, so the
                // client sees Id 2 with the list of rejected remarks.
                if (Msg != string.Empty)
                {
                    TempData = new Dictionary<string, string>();
                    TempData.Add("Id", "2");
                    TempData.Add("Tempvalue", MessageHelper.CONFIG_ALREADY_EXIST + Msg);
                }
                return new JsonResult(TempData);
            }
            catch (Exception ex)
            {
                Log.Error(ex.InnerException?.Message ?? ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostDeleteRowData([FromBody] object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                // The body must carry a DeletedId property; a missing one throws and the handler
                // returns an empty string.
                int DeleteId = Convert.ToInt32(data.DeletedId.Value);
                string sqlcoomand = string.Empty;

                sqlcoomand = mr.aqjx.s;
                // The appended text adds the delete branch, which selects 1, and an else branch,
                // which selects -1; only the first cell of the first table is read below.
                sqlcoomand += " begin DELETE FROM sSafety.tIncidentSetup WHERE Id = @rId select 1 as result end";
                sqlcoomand += " else begin select -1 as result end";
                DataSet DelDs = await clConnObj.getDataSetAsync(sqlcoomand, CommandType.Text, clConnObj.GetSqlParam("@rId", SqlDbType.Int, DeleteId.ToString()));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(DelDs))
                {
                    // A negative value is reported as "Referred", meaning the row was not deleted;
                    // zero or above counts as success.
                    if (int.Parse(DelDs.Tables[0].Rows[0][0].ToString()) < 0)
                    {
                        return new JsonResult("Referred");
                    }
                    else
                    {
                        return new JsonResult("Successfully");
                    }
                }
                // Reached only when CheckDsIsNull returns false for the result set, which the
                // client sees as a generic error.
                return new JsonResult("Error");
            }
            catch (Exception ex)
            {
                Log.Error(ex.InnerException?.Message ?? ex.Message);
                return new JsonResult("");
            }
        }

    }
}
