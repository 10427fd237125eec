/*
 * Serves a Razor Page that drives an examination group-status screen through AJAX post handlers.
 * The handlers list examination main types for the signed-in organisation, then the round groups
 * for a chosen type, then the status rows for a chosen group, and finally submit status changes as
 * an XML string. After a submit, a configuration switch can trigger a bulk MHI score update for
 * the setups marked as published. A separate handler recomputes MHI scores row by row. Every query
 * takes the organisation and user from the session profile. Failures are logged and come back as
 * an empty string, or as 0 from the MHI handler.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using static LordeFen.Core.Business.WellnessBE.ProgramBE.MHIScore;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.SetupGroupStatus
{
    /// <summary>
    /// Built per request, so the constructor's permission lookups, title lookup and dropdown query
    /// run before every handler, including AJAX posts.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the connection string the constructor reads from configuration; the injected
        /// options value reaches only the base class, and all data access here uses this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowRead { get; set; }
        /// <summary>
        /// Checked against the separate MHI score update task rather than this screen's task, and
        /// it gates OnPostUpdateMHIScore.
        /// </summary>
        public bool AllowMHIScoreUpdate { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Read from the query string while the page model is being constructed, so it reflects the
        /// request URL and not any posted body.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        /// <summary>
        /// Builds a new helper on every access and caches nothing; the only state carried over is
        /// the connection string and configuration.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        public ProgramMHIScoreDA _programMHIScoreDA
        {
            get
            {
                return new ProgramMHIScoreDA(strConnectionString);
            }
        }
        /// <summary>
        /// Every reference creates a fresh connection helper, so handlers that call clConnObj
        /// several times work with separate instances that share only the connection string.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// The connection string is assigned first because the screen title and the dropdown load
        /// both depend on it. The dropdown list is fetched synchronously by blocking on the task's
        /// Result.
        /// </summary>
        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(TaskId.ExaminationSetup.SetupGroupStatus, strConnectionString);
            GetPermission();
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }
        /// <summary>
        /// Runs five independent permission checks: four use this screen's task id and one uses the
        /// MHI score update task.
        /// </summary>
        public void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.SetupGroupStatus, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.SetupGroupStatus, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.SetupGroupStatus, PermissionType.Delete);
            AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.SetupGroupStatus, PermissionType.Read);
            AllowMHIScoreUpdate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.MHIScoreUpdate, PermissionType.Update);
        }
        /// <summary>
        /// Returns the session organisation id as a JSON string, or "0" when there is no user
        /// profile.
        /// </summary>
        public JsonResult OnPostFetchOrgId()
        {
            try
            {
                string OrgId = SecuritySession.UserProfile == null ? "0" : (SecuritySession.UserProfile.OrgId.ToString() ?? "0");
                return new JsonResult(OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Loads examination main types for the user's organisation and passes 0 instead of the
        /// current user id; the response holds only the first result table, as a JSON array.
        /// </summary>
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            try
            {
                DataSet ds;
                ds = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, "0")
               });
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostBindRoundsGroup([FromBody] object Obj)
        {
            DataSet ds;
            try
            {
                dynamic op = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", CommandType.StoredProcedure, new SqlParameter[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, Convert.ToInt32(op.ddlExaminationTypeId.Value).ToString())
                });
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Needs both ddlExaminationTypeId and SetupGroupId in the body; each is converted to int
        /// and then back to a string for the parameter.
        /// </summary>
        public async Task<IActionResult> OnPostSetupGroupStatusGet([FromBody] object Obj)
        {
            DataSet ds;
            try
            {
                dynamic op = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                ds = await clConnObj.getDataSetAsync("[sExamination].[pSetupGroupStatusGet]", CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@MainTypeId", SqlDbType.Int, Convert.ToInt32(op.ddlExaminationTypeId.Value).ToString()),
                    clConnObj.GetSqlParam("@SetupGroupId", SqlDbType.Int, Convert.ToInt32(op.SetupGroupId.Value).ToString())
                });
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// The body supplies the status XML (str) and ddlExaminationTypeId. MainTypeId and
        /// SetupGroupId are bound separately from the request rather than from the body. When
        /// either is left at its default of 0, the status change still runs, but the MHI bulk
        /// update is skipped.
        /// </summary>
        public async Task<IActionResult> OnPostSubmitSetupGroupStatus([FromBody] object Obj, int MainTypeId = 0, int SetupGroupId = 0)
        {
            try
            {

                dynamic op = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                DataSet data;

                // The status change is submitted first and on its own. If a later step throws, the
                // handler returns an empty string even though this procedure has already run.
                data = await clConnObj.getDataSetAsync("[sExamination].[pSetupGroupStatusChange_new]", CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                  clConnObj.GetSqlParam("@rSetupGroupStatusStringOne", SqlDbType.NVarChar, Convert.ToString(op.str.Value)),
               });
                // The audit entry is written only when the session has a non-empty session id.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.ExaminationSetup.SetupGroupStatus, "Update", 0, "Examination Type - " + Convert.ToString(op.ddlExaminationTypeId.Value));
                }

                bool enabled = false;
                // A missing or unparsable setting leaves enabled false, which turns the MHI step
                // off. bool.TryParse accepts "true" or "True" but not "1".
                bool.TryParse(
            ConfigurationHelper.GetUserConfigurationValue("Examination.UpdateMHICategoryAndScoreWIthPublish"),
            out enabled
            );

                if (enabled)
                {
                    bool HasPublishSetup;

                    // Parses the same XML string that was sent to the status procedure, so str
                    // must be well-formed XML when the switch is on.
                    var xmlDoc = XDocument.Parse((string)op.str);

                    //  Collect published SetupIds (comma separated)
                    var setupIds = xmlDoc.Descendants("Setup")
                        .Where(x => (string)x.Attribute("isPublish") == "1")
                        .Select(x => (string)x.Attribute("SetupId"))
                        .ToList();

                    HasPublishSetup = setupIds.Any();
                    // For example, Setup elements with SetupId 4 and isPublish "1", 7 and
                    // isPublish "0", and 9 and isPublish "1" produce "4,9". Only an isPublish
                    // value of exactly "1" counts.
                    string setupIdString = string.Join(",", setupIds);

                    // The bulk update needs positive MainTypeId and SetupGroupId and at least one
                    // published setup; without all three, only the status change takes effect.
                    if ((MainTypeId > 0 && SetupGroupId > 0) && HasPublishSetup == true && !string.IsNullOrWhiteSpace(setupIdString))
                    {

                        // The organisation id is narrowed to short for this request type, and
                        // InsertType is fixed at 10.
                        var req = new BulkMHIFromRoundGroupIn()
                        {
                            MainTypeId = MainTypeId,
                            SetupGroupId = SetupGroupId,
                            SetupIds = setupIdString,
                            UserId = SecuritySession.UserProfile.UserId,
                            OrgId = (short)SecuritySession.UserProfile.OrgId,
                            LocationId = SecuritySession.UserProfile.LocationId,
                            InsertType = 10
                        };

                        var result = await _programMHIScoreDA.UpdatMHIScoreFromRoundGroup(req);

                        // A second audit entry records the MHI update, but only when the bulk call
                        // reports at least one processed record.
                        if (result.TotalProcessed > 0)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.ExaminationSetup.SetupGroupStatus, "Update", 0, "MHI score update for examination type - " + Convert.ToString(op.ddlExaminationTypeId.Value));
                        }
                    }


                }




                // The response is always the first table from the status procedure, whatever the
                // MHI step did.
                return new JsonResult(clConnObj.DataTableToJSONArray(data.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Reads MaINTypeId, SetupGroupId, SetupId, StoreLocationId and ColumnName from the body
        /// and passes their raw JSON values without conversion. It returns the first table through
        /// DataTableToJSON rather than the array form the other handlers use.
        /// </summary>
        public async Task<JsonResult> OnPostBindEmployeeDataOnStatusSelect([FromBody] object _str)
        {
            DataSet ds;
            try
            {

                dynamic op = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeDataOnStatusSelect]", CommandType.StoredProcedure, new SqlParameter[] {
                    
                    clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, op.MaINTypeId.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, op.SetupGroupId.Value),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, op.SetupId.Value),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, op.StoreLocationId.Value),
                    clConnObj.GetSqlParam("@rColumnName", SqlDbType.VarChar, op.ColumnName.Value),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    
                });
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }


        /// <summary>
        /// Returns a status code: 1 when every collected row saved, 3 on a partial save, 2 when no
        /// rows were collected, and 0 on failure. It also returns 0 when the user lacks MHI update
        /// permission, and in that case it queries nothing.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateMHIScore([FromBody] UpdateMHIScoreRequest request)
        {
            if (!AllowMHIScoreUpdate)
            {
                return new JsonResult(0);
            }
            try
            {
                var resultTable = new DataTable();
                int totalSaved = 0;
                int StatusId = 0;

                // Each request item is queried separately, so n items mean n round trips. An empty
                // Items list leads straight to status 2, and a null list throws and yields 0.
                foreach (var item in request.Items)
                {
                    var ds = await clConnObj.getDataSetAsync(
                        "[sWellness].[pUpdateMHIScoreRoundLocationWise]",
                        CommandType.StoredProcedure,
                        new SqlParameter[]
                        {
                clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, item.MaINTypeId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, item.SetupGroupId),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, item.SetupId),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, item.StoreLocationId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                        });

                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // Merge appends each item's rows into one table; on the first merge the
                        // empty table takes its columns from the source.
                        resultTable.Merge(ds.Tables[0]);
                    }
                }

                if (resultTable != null && resultTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in resultTable.Rows)
                    {
                        // A DBNull id becomes 0, while each reading below becomes null, so a
                        // missing value stays distinct from a real zero.
                        Int64 EmpId = GetInt64(dr["EmpId"]);
                        int EmptypeId = GetInt32(dr["EmpTypeId"]);

                        decimal? BMI = GetDecimal(dr["BMI"]);
                        decimal? SystolicBP = GetDecimal(dr["BloodPressureSystolic"]);
                        decimal? DiastolicBP = GetDecimal(dr["BloodPressureDiastolic"]);
                        decimal? HBA1C = GetDecimal(dr["HBA1C"]);
                        decimal? LDL = GetDecimal(dr["LDL"]);
                        decimal? Stress = GetDecimal(dr["Stress"]);
                        decimal? LifeStyle = GetDecimal(dr["LifeStyle"]);

                        int resultOut;
                        // Runs once per collected row. Its scalar result is added to totalSaved,
                        // which the final status compares with the row count.
                        var result = await clConnObj.ExecuteSQLScalarAsync(
                            "[sWellness].[pAddOrUpdateProgramMHIScoreNew]",
                            CommandType.StoredProcedure,
                            new SqlParameter[]
                            {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,EmpId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeSourceTypeId",SqlDbType.Int,EmptypeId),
                        clConnObj.GetSqlParam("@rSubmitFrom",SqlDbType.SmallInt,0),
                        clConnObj.GetSqlParam("@rBMI",SqlDbType.Decimal,BMI.HasValue ? BMI.Value.ToString() : null),
                        clConnObj.GetSqlParam("@rSystolicBP",SqlDbType.Decimal,SystolicBP.HasValue ? SystolicBP.Value.ToString() : null),
                        clConnObj.GetSqlParam("@rDiastolicBP",SqlDbType.Decimal,DiastolicBP.HasValue ? DiastolicBP.Value.ToString() : null),
                        clConnObj.GetSqlParam("@rHBA1C",SqlDbType.Decimal,HBA1C.HasValue ? HBA1C.Value.ToString() : null),
                        clConnObj.GetSqlParam("@rLDL",SqlDbType.Decimal,LDL.HasValue ? LDL.Value.ToString() : null),
                        clConnObj.GetSqlParam("@rStress",SqlDbType.Decimal,Stress.HasValue ? Stress.Value.ToString() : null),
                        clConnObj.GetSqlParam("@rLifeStyle",SqlDbType.Decimal,LifeStyle.HasValue ? LifeStyle.Value.ToString() : null),
                        clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,"0"),
                        clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,"0"),
                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                            });

                        resultOut = Convert.ToInt32(result);
                        totalSaved += resultOut;
                    }
                }
                // For example, 5 collected rows with scalar results 1, 1, 1, 1 and 0 give
                // totalSaved 4, which is below 5, so the status is 3. Status 0 is returned here
                // only when totalSaved exceeds the row count.
                if(resultTable.Rows.Count <= 0)
                {
                    StatusId = 2; //No record found
                }
                else if(resultTable.Rows.Count > totalSaved)
                {
                    StatusId = 3; //Partial save
                }
                else if(resultTable.Rows.Count == totalSaved)
                {
                    StatusId = 1; //Success
                }
                else
                {
                    StatusId = 0; //Failure
                }
                // One audit entry is written per call whatever the outcome, including when no rows
                // were found.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.ExaminationSetup.SetupGroupStatus, "Update MHI Score", 0, "", 3,(int)ReportId.ExaminationSetup_SetupGroupStatus_UpdateMHIScore, false);
                return new JsonResult(StatusId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Treats a database null as 0 so that ids always convert.
        /// </summary>
        private static Int64 GetInt64(object value) => value == DBNull.Value ? 0 : Convert.ToInt64(value);
        private static Int32 GetInt32(object value) => value == DBNull.Value ? 0 : Convert.ToInt32(value);
        /// <summary>
        /// Maps a database null to null instead of 0, so absent readings reach the save procedure
        /// as nulls.
        /// </summary>
        private static decimal? GetDecimal(object value) => value == DBNull.Value ? (decimal?)null : Convert.ToDecimal(value);

    }
}
