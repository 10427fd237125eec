/*
 * Serves a page for setting up extra data-entry fields for one organization. Each set of fields is
 * keyed by source type, examination type and visit purpose. The constructor resolves the
 * connection options, screen title, navigation id and edit permission, and OnGet fills the two
 * dropdowns. The later AJAX handlers answer with JSON: one reads the current rows through a stored
 * procedure, one saves each submitted row through another and merges the per-row results into one
 * status dictionary, and one deletes a single row. The helper properties each build a fresh object
 * on every access, all from the shared strConnectionString options.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Web.Controllers;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using Microsoft.Data.SqlClient;
namespace LordeFen.Web.Pages.Pages.Safety.Incident.AdditionalFieldSetup
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the result of getconnectionstring, and every helper
        /// property below builds its object from this value.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set only by GetPermission, and checked by OnPostSaveDatas before anything is written.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// A new clConn is built on each access, so Details builds several instances within a
        /// single call.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        public LordeFen.Core.Common.ControllHelper _ControllHelper
        {
            get
            {
                return new LordeFen.Core.Common.ControllHelper(strConnectionString);
            }
        }
        private LordeFen.Web.Pages.Pages.Common.CommonFunction _CommonFunction
        {
            get
            {
                return new Common.CommonFunction(strConnectionString, _configuration);
            }
        }
        public LordeFen.Web.Controllers.CommonController _commonController
        {
            get
            {
                return new Controllers.CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
            }
        }


        [BindProperty]
        public string IsSave { get; set; }
        [BindProperty]
        public int RowCount { get; set; }
        [BindProperty]
        public int ddlSourceTypeId { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public int ddlVisitPurposeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCustomVisitPurposeList { get; set; }
        /// <summary>
        /// The setter is private, so the value comes only from the hdnNavId query string read in
        /// the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// All steps share one try block, so a failure at any step skips the steps after it and
        /// leaves AllowEdit false.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                _configuration = configuration;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.AdditionalFieldSetup, strConnectionString);
                // Convert.ToInt32 turns a missing query value (a null string) into 0, but a
                // non-numeric value throws, which also skips GetPermission.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // If the permission check throws, AllowEdit keeps its default of false and saving
                // is refused.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.AdditionalFieldSetup, PermissionType.Update);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Called from the client when the source type changes; an unknown source type makes this
        /// return JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetExaminationType(int SourceTypeId)
        {
            ddlExaminationType = await LoadExaminationType(SourceTypeId);
            return new JsonResult(ddlExaminationType);
        }
        /// <summary>
        /// Source types 1, 2 and 3 each pass their own fixed comma-separated id list to
        /// ExaminationMainTypeMasterGet with All set to false. Any other value, or any exception,
        /// gives null.
        /// </summary>
        public async Task<List<SelectListItem>> LoadExaminationType(int SourceTypeId)
        {
            try
            {
                bool All = false;
                if (LordeFen.Core.Common.Common.CheckNullInt(SourceTypeId) == 1)
                    return await _commonController.ExaminationMainTypeMasterGet(All, "8,17");
                else if (LordeFen.Core.Common.Common.CheckNullInt(SourceTypeId) == 2)
                    return await _commonController.ExaminationMainTypeMasterGet(All, "0,1,2,3,4,5,6,7,9,17");
                else if (LordeFen.Core.Common.Common.CheckNullInt(SourceTypeId) == 3)
                    return await _commonController.ExaminationMainTypeMasterGet(All, "0,1,2,3,4,5,6,7,8,9");
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }
        public async Task OnGet()
        {
            // On first load the list is the one for source type 2.
            ddlExaminationType = await LoadExaminationType(2);
            ddlCustomVisitPurposeList = await _CommonFunction.LoadWellnessVisitPurposeMaster();
        }
        /// <summary>
        /// Only the first table of the result set is turned into a JSON array. On failure the inner
        /// exception's message is logged if there is one, and an empty JSON string is returned.
        /// </summary>
        public async Task<IActionResult> OnGetPageLoadDetails(int SourceTypeId, int ExaminationTypeId, int VisitPurposeId)
        {
            try
            {
                DataSet ds = await Details(SourceTypeId, ExaminationTypeId, VisitPurposeId);
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception e)
            {
                Log.Error(e.InnerException?.Message ?? e.Message);
                return new JsonResult("");
            }
        }
        public async Task<DataSet> Details(int SourceTypeId, int ExaminationTypeId, int VisitPurposeId)
        {
            // The organization id comes from the session and not from the request, so rows are
            // limited to the signed-in user's organization.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pAdditionalFieldSetupGet]", CommandType.StoredProcedure,
                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                                 clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, 4, SourceTypeId.ToString()),
                                                 clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, 4, ExaminationTypeId.ToString()),
                                                 clConnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int, 4, VisitPurposeId.ToString())
                                                );
            return ds;
        }
        /// <summary>
        /// Returns the field type options for the client-side grid.
        /// </summary>
        public async Task<JsonResult> OnPostBindTypeList([FromBody] object Obj)
        {
            try
            {
                return new JsonResult(await BindTypeList());
            }
            catch (Exception e)
            {
                Log.Error(e.InnerException?.Message ?? e.Message);
                return new JsonResult("");
            }
        }
        public async Task<List<SelectListItem>> BindTypeList()
        {
            // The query has no parameters and renames ID and Title to Value and Text.
            string sql = $"SELECT ID as Value,Title as Text from sCommon.tFieldTypeMaster";
            return await _ControllHelper.LoadDropDownList(sql, false);
        }

        public async Task<JsonResult> OnPostSaveDatas([FromBody] object Obj)
        {
            try
            {
                // A refusal returns the same "-11" payload as a failed save, so the client sees
                // both cases as a save error.
                if (!AllowEdit)
                {
                    return new JsonResult(new Dictionary<string, string>() { { "Id", "-11" }, { "Tempvalue", "Error In Saving" } });
                }
                // Expects a JSON array of row objects. If a row lacks one of the property names
                // read below, .Value throws, and the catch returns an empty JSON string.
                dynamic jsonObject = JsonConvert.DeserializeObject(Obj.ToString());
                var dict = new Dictionary<string, string>();
                string referredColumn = string.Empty;
                // One audit entry is written per request, before any row is saved and whatever the
                // outcome.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Security.AdditionalFieldSetup,
                        "Save", 0, "", (int)LogReferenceType.Organization, (int)BaseframeworkModuleId.Security, false);
                // Rows are saved one by one in separate calls, so an exception partway through
                // leaves the earlier rows saved.
                foreach (var item in jsonObject)
                {
                    DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pAdditionalFieldSetupAdd]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, item["Id"].Value.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFieldRemark", SqlDbType.NVarChar, item["FieldRemark"].Value.ToString()),
                    clConnObj.GetSqlParam("@rFieldTypeId", SqlDbType.SmallInt, item["FieldTypeId"].Value.ToString()),
                    clConnObj.GetSqlParam("@rFieldList", SqlDbType.NVarChar, item["FieldList"].Value.ToString()),
                    clConnObj.GetSqlParam("@rIsFieldMandatory", SqlDbType.Bit, item["IsFieldMandatory"].Value.ToString()),
                    clConnObj.GetSqlParam("@rFieldGroup", SqlDbType.NVarChar, item["FieldGroup"].Value.ToString()),
                    clConnObj.GetSqlParam("@rFieldOrder", SqlDbType.SmallInt, item["FieldOrder"].Value.ToString()),
                    clConnObj.GetSqlParam("@rIsShowInReport", SqlDbType.Bit, item["IsShowInReport"].Value.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, item["SourceTypeId"].Value.ToString()),
                    clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, item["ExaminationTypeId"].Value.ToString()),
                    clConnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int, item["VisitPurposeId"].Value.ToString())
                    );
                    // When CheckDsIsNull returns false, this row's outcome leaves dict and
                    // referredColumn unchanged.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    {
                        // The procedure reports its outcome in the Result column of the first row,
                        // and a positive value counts as saved.
                        if (int.Parse(ds.Tables[0].Rows[0]["Result"].ToString()) > 0)
                        {
                            // A success never overwrites an earlier error. For example, results 5,
                            // 0 and 7 give Id 1, then -11, then -11 again.
                            if (!dict.ContainsKey("Id") || dict["Id"] != "-11")
                            {
                                dict = new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Save Successfully" } };
                            }
                        }
                        else if (int.Parse(ds.Tables[0].Rows[0]["Result"].ToString()) == -11)
                        {
                            // Result -11 only adds the row's remark to the message, with an HTML
                            // line break after it, and does not change dict.
                            referredColumn += "referred column Type List and Field List can not updated for - " + item["FieldRemark"].Value + "</br>";
                        }
                        else
                        {
                            // Any other result, such as 0 or another negative value, replaces dict
                            // with the error payload, including after earlier successes.
                            dict = new Dictionary<string, string>() { { "Id", "-11" }, { "Tempvalue", "Error In Saving" } };
                        }
                    }
                }
                // Any -11 row overrides every other outcome with Id 2. For example, results 3 and
                // -11 return Id 2 with a single remark line.
                if (referredColumn != string.Empty)
                {
                    dict = new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", referredColumn } };
                }
                // If there were no rows, or no row passed CheckDsIsNull, dict is empty and the
                // client gets an empty object.
                return new JsonResult(dict);
            }
            catch (Exception e)
            {
                Log.Error(e.InnerException?.Message ?? e.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostDeleteRowData([FromBody] object Obj)
        {
            try
            {
                // Expects an object with a DeletedId property.
                dynamic jsonObject = JObject.Parse(Obj.ToString());
                int Id = Convert.ToInt32(jsonObject.DeletedId.Value);
                string sql = string.Empty;
                // The existence check matches both Id and the session's OrgId. The delete runs
                // only inside that branch, so it can only remove a row the check found for this
                // organization.
                sql = " if exists (select 1 from sExamination.tAdditionalFieldSetup WHERE Id = @rId and OrgId = @rOrgId) ";
                // The batch returns 1 after a delete and -1 when no matching row was found.
                sql += " begin DELETE FROM sExamination.tAdditionalFieldSetup WHERE Id = @rId select 1 as result end";
                sql += " else begin select -1 as result end";
                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                      );
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    // A -1 result, meaning no row for this organization, is reported as
                    // "Referred".
                    if (int.Parse(ds.Tables[0].Rows[0][0].ToString()) < 0)
                    {
                        return new JsonResult("Referred");
                    }
                    else
                    {
                        return new JsonResult("Successfully");
                    }
                }
                else
                {
                    // "Error" is returned when CheckDsIsNull returns false for the result set.
                    return new JsonResult("Error");
                }
            }
            catch (Exception e)
            {
                Log.Error(e.InnerException?.Message ?? e.Message);
                return new JsonResult("");
            }
        }
    }
}
