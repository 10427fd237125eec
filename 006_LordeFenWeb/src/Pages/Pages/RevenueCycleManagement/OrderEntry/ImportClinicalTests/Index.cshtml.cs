/*
 * Serves the AJAX POST handlers behind a page that links clinical tests to their parameters for
 * the signed-in user's organisation. Every handler takes the organisation id from
 * SecuritySession.UserProfile and works through a fresh ExaminationSetupDB made by a property.
 * Results go back to the client as JSON through a fresh clConn. Requests arrive as raw JSON bodies
 * that are parsed with JObject and read dynamically by field names such as tid, id and pid. After
 * each save, an audit entry is written when the session has a session id.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using System.Text.Json;
using System.Transactions;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ImportClinicalTests
{
    public class IndexModel : MasterPageModel
    {

        #region CONSTRUCTOR


        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor, while the injected
        /// connection options go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public readonly IHttpContextAccessor _ContextAccessor;

        /// <summary>
        /// Builds a new ExaminationDB from the current options each time it is called.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);
        }

        public string ScreenName { get; set; }

        [BindProperty]
        public int SubLocation { get; set; }

        [BindProperty]
        public List<SelectListItem> _SubLocation { get; set; }



        /// <summary>
        /// The connection field must be assigned before SetScreenTitle runs, because the title
        /// lookup reads it.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IOptions<AppSettings> _appSetting
            , IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;

            // Looks up the title by the ImportClinical screen id, using the connection options
            // assigned a few lines above.
            ScreenName = SetScreenTitle((int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportClinical, strConnectionString);
        }



        /// <summary>
        /// A new clConn is made on each access; here it only turns DataTables into JSON.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #endregion

        #region Property


        /// <summary>
        /// Each access returns a new ExaminationSetupDB, so no data-access state is shared between
        /// handler calls.
        /// </summary>
        private ExaminationSetupDB ExaminationSetupServiceObj
        {
            get { return new ExaminationSetupDB(strConnectionString);}
        }

        #endregion

        #region LordeFen Web API methods
        /// <summary>
        /// get orgid from session
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            // With no profile in session the handler returns the string "0", so the client always
            // gets the org id as text.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
                return new JsonResult("0");
        }

        /// <summary>
        /// Load permissions from User security session
        /// </summary>
        /// <returns>JSON of the permission flags</returns>
        public JsonResult OnPostLoadPermissions()
        {
            //Datatable to store permission columns.
            DataTable val = new DataTable();

            // Each flag column defaults to false; every value is still set explicitly below.
            DataColumn createPermission = new DataColumn("CreatePermission", typeof(bool));
            createPermission.DefaultValue = false;
            DataColumn editPermission = new DataColumn("EditPermission", typeof(bool));
            editPermission.DefaultValue = false;
            DataColumn deletePermission = new DataColumn("DeletePermission", typeof(bool));
            deletePermission.DefaultValue = false;
            DataColumn printPermission = new DataColumn("PrintPermission", typeof(bool));
            printPermission.DefaultValue = false;

            //Add Columns into Datatable
            val.Columns.Add(createPermission);
            val.Columns.Add(editPermission);
            val.Columns.Add(deletePermission);
            val.Columns.Add(printPermission);

            // The table carries exactly one row, which holds all four flags.
            DataRow rowPermission = val.NewRow();

            //Store permissions in variables
            bool createPermissionValue = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.OrderEntry, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create);
            // All four checks are for the OrderEntry task; only the permission type differs.
            bool editPermissionValue = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.OrderEntry, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update);
            bool deletePermissionValue = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.OrderEntry, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Delete);
            bool printPermissionValue= SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.OrderEntry, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Print);
            //Add permissions in table rows
            rowPermission["CreatePermission"] = createPermissionValue;
            rowPermission["EditPermission"] = editPermissionValue;
            rowPermission["DeletePermission"] = deletePermissionValue;
            rowPermission["PrintPermission"] = printPermissionValue;

            //Add row to datatable
            val.Rows.Add(rowPermission);

            //Return json object of datatable
            return new JsonResult(clConnObj.DataTableToJSON(val));
        }
        /// <summary>
        /// This method used to Bind Test Grid
        /// </summary>
        /// <returns></returns>
        public async Task<JsonResult> OnPostBindTestGrid()
        {
            // Starts as an empty DataSet and is replaced only if the service call succeeds.
            DataSet ds = new DataSet();
            try
            {
                ds = await ExaminationSetupServiceObj.BindTestGrid(SecuritySession.UserProfile.OrgId);

            }
            catch (Exception ex)
            {
                // The error is logged, and the code goes on to serialize whatever ds holds.
                Serilog.Log.Error(ex.ToString());
            }
            // Only the first table of the result is serialized; the false argument is passed
            // straight to DataTableToJSONArray.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        /// <summary>
        /// This method used to select Test Parameters
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnPostSelectTestParameters([FromBody] object str)
        {
            DataSet ds = new DataSet();
            // Parsed outside the try block, so a body that is not valid JSON throws out of the
            // handler instead of being logged. The expected shape is like {"tid": 5}.
            dynamic _jObject = JObject.Parse(str.ToString());
            try
            {
                // tid is converted through its text, so a value of 5 becomes "5" and then the
                // integer 5.
                ds = await ExaminationSetupServiceObj.BindParametersAccordingTest(int.Parse(_jObject.tid.ToString()), SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        /// <summary>
        /// This method used to Check About Tests
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public JsonResult OnPostCheckAboutTests([FromBody] object str)
        {
            // Stays 0 and is returned as 0 when the check throws.
            int CheckAboutTest = 0;
            dynamic _jObject = JObject.Parse(str.ToString());
            try
            {
                // Reads id through .Value, so id must be a plain JSON value; {"id": 12} gives 12.
                CheckAboutTest = ExaminationSetupServiceObj.CheckAboutTests(int.Parse(_jObject.id.Value.ToString()), SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
            }
            return new JsonResult(CheckAboutTest);
        }
        /// <summary>
        /// This method used to Save Parameters
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnPostSaveParameters([FromBody] object str)
        {
            // Here parsing sits inside the try block, so a malformed body is logged and answered
            // with a 500.
            try
            {
                dynamic _jObject = JObject.Parse(str.ToString());
                // tid is parsed to an integer, but pid goes to SaveParameters as its string form,
                // unparsed.
                await ExaminationSetupServiceObj.SaveParameters(int.Parse(_jObject.tid.ToString()), _jObject.pid.ToString(), SecuritySession.UserProfile.OrgId);

                // The audit entry is written only when the session has a non-empty session id; the
                // save above has already happened either way.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // Logs a "Save" action against the ImportClinical screen id. The remaining
                    // literal arguments are passed to AuditHelper as they stand.
                    await AuditHelper.CreateAuditActivityLog(
                SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                SecuritySession.UserProfile.SessionId,
                (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ImportClinical,
                "Save",
                0,
                "",
                3,
                2023,
                false,
                false,
                null);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                // The failure goes back as an empty body with status 500, so the client can tell a
                // failed save from an empty success.
                return new JsonResult("") { StatusCode = StatusCodes.Status500InternalServerError };
            }

            return new JsonResult("");
        }

        /// <summary>
        /// This method used to Save Tests
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnPostSaveTests([FromBody] object str)
        {
            // Parsed with no try block, so bad input or a failing save raises the exception to the
            // caller without logging here.
            dynamic _jObject = JObject.Parse(str.ToString());
            // Sends the test id from the body together with the session organisation id.
            ExaminationSetupServiceObj.SaveTests(int.Parse(_jObject.tid.ToString()), SecuritySession.UserProfile.OrgId);
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                // Follows the same audit pattern as OnPostSaveParameters, but passes the screen id
                // as the literal 20372 rather than the enum value.
                await AuditHelper.CreateAuditActivityLog(
            SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
            SecuritySession.UserProfile.SessionId,
            20372,
            "Save",
            0,
            "",
            3,
            2023,
            false,
            false,
            null);
            }
            // An empty JSON string signals that the save finished.
            return new JsonResult("");
        }
        #endregion

    }
}
