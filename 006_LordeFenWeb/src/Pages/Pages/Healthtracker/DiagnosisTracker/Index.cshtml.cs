/*
 * A Razor page model for the diagnosis tracker screen. On GET it asks the database whether
 * metabolic syndrome and three risk categories apply, and it stores the answers as flags for the
 * page. The other handlers are AJAX POST endpoints. Each one parses a JSON body dynamically, runs
 * one stored procedure through a fresh clConn built from the connection settings, and returns
 * JSON: either a table serialized by DataTableToJSON or a "SUCCESS"/"Error" string. The user, org
 * and store location always come from SecuritySession.UserProfile, never from the request body.
 * Every handler but OnPostLoadPermissions catches its exceptions, logs them with Serilog, and
 * returns an empty or "Error" result instead of throwing.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Framework;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options, which only go to the base class. If that call throws, this stays null
        /// and every clConn built from it gets null.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Filled once in the constructor by SetScreenTitle for the diagnosis tracker screen id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// The four permission flags stay false until OnPostLoadPermissions runs in the same
        /// request.
        /// </summary>
        public bool CreatePermission { get; set; }
        public bool EditPermission { get; set; }
        public bool DeletePermission { get; set; }
        public bool ReadPermission { get; set; }
        /// <summary>
        /// The four risk flags are set only by OnGet. Because OnGet assigns them in order, a
        /// failure partway leaves the later flags false and the earlier ones as computed.
        /// </summary>
        public bool IsMetabolicSyndrome { get; set; }
        public bool IsCVDMajorRisk { get; set; }
        public bool IsCVDMinorRisk { get; set; }
        public bool IsNCDsRisk { get; set; }

        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public int RoundGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }
        [BindProperty]
        public int SubLocation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }
        /// <summary>
        /// Set by OnGet from the session profile.
        /// </summary>
        [BindProperty]
        public int StorelocationId { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // A failure here is logged and swallowed, so the page is still built but may lack its
            // connection string and title.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.MISScreenId.MIS.DiagnosisTracker, strConnectionString);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each access builds a new clConn, so a handler that touches clConnObj several times, such
        /// as OnPostBindDropDowns, creates several instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }
        /// <summary>
        /// Has no try/catch, so any exception from SecurityHelper propagates. Its void return makes
        /// Razor Pages render the page with the flags set.
        /// </summary>
        public void OnPostLoadPermissions()
        {
            CreatePermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisTracker, BaseFrameworkBE.PermissionType.Create);
            EditPermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisTracker, BaseFrameworkBE.PermissionType.Update);
            DeletePermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisTracker, BaseFrameworkBE.PermissionType.Delete);
            ReadPermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.MISScreenId.MIS.DiagnosisTracker, BaseFrameworkBE.PermissionType.Read);
        }
        public async Task OnGet()
        {
            try
            {
                // A null UserProfile throws here and is caught below, which leaves every flag
                // false.
                StorelocationId = SecuritySession.UserProfile.StoreLocationId;
                IsMetabolicSyndrome = await GetMetabolicSyndrome();
                // Runs after GetMetabolicSyndrome completes; the two queries are not run in
                // parallel.
                var dsResult = await DetermineDiseaseRisk();
                // Reads only the first row of the first result table. Any count above zero means
                // true, for example 2 gives true and 0 gives false. If DetermineDiseaseRisk
                // failed, it returned an empty DataSet, so Tables[0] throws and the catch leaves
                // these three flags false.
                IsCVDMajorRisk = Convert.ToInt64(dsResult.Tables[0].Rows[0]["IsCVDMajorRisk"]) > 0;
                IsCVDMinorRisk = Convert.ToInt64(dsResult.Tables[0].Rows[0]["IsCVDMinorRisk"]) > 0;
                IsNCDsRisk = Convert.ToInt64(dsResult.Tables[0].Rows[0]["IsNCDsRisk"]) > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The procedure's scalar is read as a count. A null scalar converts to 0 and gives false,
        /// and a failed call is logged and also returns false.
        /// </summary>
        public async Task<bool> GetMetabolicSyndrome()
        {
            bool Result = false;
            try
            {
                var outputScalar = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckMetabolicSyndrome]", CommandType.StoredProcedure);
                Result = Convert.ToInt64(outputScalar) > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// On failure the empty DataSet created first is returned, so callers must handle a set
        /// with no tables.
        /// </summary>
        public async Task<DataSet> DetermineDiseaseRisk()
        {
            DataSet ResultDs = new DataSet();
            try
            {
                ResultDs = await clConnObj.getDataSetAsync("[sExamination].[pDetermineDiseaseRisk]", CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ResultDs;
        }

        /// <summary>
        /// Returns the org id as a string, "0" when no profile is in session, or "" if reading it
        /// throws.
        /// </summary>
        public IActionResult OnPostOrgId()
        {
            try
            {
                return new JsonResult(SecuritySession.UserProfile == null ? "0" : SecuritySession.UserProfile.OrgId.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Loads the examination main types for the session's org and user. The client receives
        /// only the first result table.
        /// </summary>
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            try
            {
                var ds = await clConnObj.getDataSetAsync("sExamination.pDiagnosisTrackerExaminationMainTypeGet", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                   );

                // DataTableToJSON produces the JSON that JsonResult then wraps, so the client gets
                // that text as a JSON value.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostExaminationType([FromBody] object Obj)
        {
            try
            {
                // The bound body is turned back into text with ToString and parsed by
                // Newtonsoft.Json into a dynamic object. Property names are resolved at runtime,
                // so a missing or misspelled property fails only when it is read.
                dynamic oSave = Newtonsoft.Json.JsonConvert.DeserializeObject(Obj.ToString());
                // ExaminationType is converted to an int before being sent as text for an Int
                // parameter. A non-numeric value throws and the handler returns "".
                var ds = await clConnObj.getDataSetAsync("sExamination.pDiagnosisTrackerSubresultTypeGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTMExaminationTypeId", SqlDbType.Int, Convert.ToInt32(oSave.ExaminationType).ToString()));
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostBindRoundsByRoundGroup([FromBody] object Obj)
        {
            try
            {
                dynamic dObj = Newtonsoft.Json.JsonConvert.DeserializeObject(Obj.ToString());
                // RoundGroup is passed in its text form as VarChar and is never converted to a
                // number, so the stored procedure receives whatever JSON value the client sent.
                object objRoundGroup = dObj.RoundGroup;
                string strRoundGroup = objRoundGroup.ToString();
                var ds = await clConnObj.getDataSetAsync("sMaster.pTMRoundsBindByIds", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rRoundGroup", SqlDbType.VarChar, strRoundGroup),
                       clConnObj.GetSqlParam("@rLoginUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                       );
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Updates diagnosis for one main type, one sub-location and one round, with all three ids
        /// converted to numbers first.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateDiagnosis([FromBody] object obj)
        {
            try
            {
                dynamic dObj = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
                // The returned DataSet is not examined, so "SUCCESS" below only means no exception
                // was raised.
                var ds = await clConnObj.getDataSetAsync("sExamination.pUpdateDiagnosis", CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rExaminationMainTypeId", SqlDbType.Int, Convert.ToInt32(dObj.ExaminationMainTypeId).ToString()),
                          clConnObj.GetSqlParam("@rTMSubLocationId", SqlDbType.Int, Convert.ToInt32(dObj.TMSubLocationId).ToString()),
                          clConnObj.GetSqlParam("@rRound", SqlDbType.BigInt, Convert.ToInt64(dObj.TMRoundsId).ToString()),
                          clConnObj.GetSqlParam("@rLoginUserId", SqlDbType.VarChar, SecuritySession.UserProfile.LoginUser),
                          clConnObj.GetSqlParam("@rLoginUserRefId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                          clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                       );
                return new JsonResult("SUCCESS");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }
        }
        /// <summary>
        /// Unlike OnPostUpdateDiagnosis, the round and sub-location values here are passed to
        /// VarChar parameters unchanged. This lets the client send text, such as a list, rather
        /// than one number.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateDiagnosisALL([FromBody] object obj)
        {
            try
            {
                dynamic dObj = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
                // Only ExaminationMainTypeId is converted to an int here; a non-numeric value
                // throws and the handler returns "Error".
                var ds = await clConnObj.getDataSetAsync("sExamination.pUpdateDiagnosisALL", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationMainTypeId", SqlDbType.Int, Convert.ToInt32(dObj.ExaminationMainTypeId).ToString()),
                    clConnObj.GetSqlParam("@rTMRoundsId", SqlDbType.VarChar, dObj.TMRoundsId),
                    clConnObj.GetSqlParam("@rLoginUserId", SqlDbType.VarChar, SecuritySession.UserProfile.LoginUser),
                    clConnObj.GetSqlParam("@rLoginUserRefId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rTMSubLocationId", SqlDbType.VarChar, dObj.TMSubLocationId)
                    );
                return new JsonResult("SUCCESS");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }
        }

        /// <summary>
        /// Triggers the metabolic syndrome diagnosis update for a sub-location and rounds
        /// selection, with no examination type parameter.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateDiagnosisMetabolicSyndrome([FromBody] object obj)
        {
            try
            {
                dynamic dObj = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
                var ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisMetabolicSyndromeUpdate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTMSubLocationId", SqlDbType.VarChar, string.IsNullOrEmpty((string)dObj.TMSubLocationId) ? "0" : (string)dObj.TMSubLocationId),
                    clConnObj.GetSqlParam("@rTMRoundsId", SqlDbType.VarChar, dObj.TMRoundsId),
                    clConnObj.GetSqlParam("@rLoginUserId", SqlDbType.VarChar, SecuritySession.UserProfile.LoginUser),
                    clConnObj.GetSqlParam("@rLoginUserRefId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
                return new JsonResult("SUCCESS");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }
        }
        /// <summary>
        /// Same flow and parameters as the metabolic syndrome update, but runs the CVD major risk
        /// procedure.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateDiagnosisCVDMajorRisk([FromBody] object obj)
        {
            try
            {
                dynamic dObj = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
                var ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisCVDMajorRiskUpdate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTMSubLocationId", SqlDbType.VarChar, string.IsNullOrEmpty((string)dObj.TMSubLocationId) ? "0" : (string)dObj.TMSubLocationId),
                    clConnObj.GetSqlParam("@rTMRoundsId", SqlDbType.VarChar, dObj.TMRoundsId),
                    clConnObj.GetSqlParam("@rLoginUserId", SqlDbType.VarChar, SecuritySession.UserProfile.LoginUser),
                    clConnObj.GetSqlParam("@rLoginUserRefId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
                return new JsonResult("SUCCESS");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }
        }
        /// <summary>
        /// Same flow as the major-risk handler, but runs the CVD minor risk procedure.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateDiagnosisCVDMinorRisk([FromBody] object obj)
        {
            try
            {
                dynamic dObj = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
                var ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisCVDMinorRiskUpdate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTMSubLocationId", SqlDbType.VarChar, string.IsNullOrEmpty((string)dObj.TMSubLocationId) ? "0" : (string)dObj.TMSubLocationId),
                    clConnObj.GetSqlParam("@rTMRoundsId", SqlDbType.VarChar, dObj.TMRoundsId),
                    clConnObj.GetSqlParam("@rLoginUserId", SqlDbType.VarChar, SecuritySession.UserProfile.LoginUser),
                    clConnObj.GetSqlParam("@rLoginUserRefId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
                return new JsonResult("SUCCESS");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }
        }
        /// <summary>
        /// Same flow again, running the NCD risk procedure. Note the singular "Risk" in this
        /// handler name, while the OnGet flag is IsNCDsRisk.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateDiagnosisNCDRisk([FromBody] object obj)
        {
            try
            {
                dynamic dObj = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
                var ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisNCDRiskUpdate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTMSubLocationId", SqlDbType.VarChar, string.IsNullOrEmpty((string)dObj.TMSubLocationId) ? "0" : (string)dObj.TMSubLocationId),
                    clConnObj.GetSqlParam("@rTMRoundsId", SqlDbType.VarChar, dObj.TMRoundsId),
                    clConnObj.GetSqlParam("@rLoginUserId", SqlDbType.VarChar, SecuritySession.UserProfile.LoginUser),
                    clConnObj.GetSqlParam("@rLoginUserRefId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
                // As in the other update handlers, "SUCCESS" reflects only that the procedure call
                // did not throw.
                return new JsonResult("SUCCESS");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }
        }
    }
}
