/*
 * Serves a diagnosis tracker tip screen as a Razor page: the plain GET fills a fixed language
 * dropdown, and named GET/POST handlers return JSON for the page. These handlers return the
 * current user's permission flags for this screen, the dropdown rows, the tips matching a tracker
 * id, language and the session's org id, and a single tip by id. The data handlers run a stored
 * procedure through a clConn built from the connection options resolved in the constructor and
 * turn one result table into JSON. Any handler exception is logged with Serilog and answered with
 * an empty-string JSON result, which callers must treat as failure.
 */
#region Using_Directives
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
#endregion

namespace LordeFen.Web.Pages.Pages.HealthTracker.DignosisTrackerTipMaster
{
    [AllowAnonymous]
    public class IndexModel : MasterPageModel
    {   
        #region Global_Declaration

        /// <summary>
        /// Holds the options from getconnectionstring, not the injected ones; the injected options
        /// go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
         private readonly IConfiguration configuration;
        #endregion

        #region Constructor
        /// <summary>
        /// Steps run in order because SetScreenTitle needs strConnectionString already set; an
        /// exception is logged and swallowed, so the page is still built with whatever was assigned
        /// before the failure.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CanteenScreenId.Master.DignosisTrackerTipMaster, strConnectionString);
                // A missing hdnNavId query key yields a null string, which Convert.ToInt32 turns
                // into 0; a non-numeric value throws FormatException, so configuration below is
                // never assigned.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.configuration = configuration;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Properties
        public string ScreenName { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int DiagnosisParameter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDiagnosisParameter { get; set; }
        public int Language { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLanguage { get; set; }
        
        /// <summary>
        /// Each read builds a new clConn, so a handler that touches clConnObj several times, as
        /// OnGetCanteenData does for each parameter and the query, works with separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        #endregion

        #region Page_Events
        /// <summary>
        /// Only fills the language list; the other dropdown and all grid data are fetched
        /// afterwards through the named handlers.
        /// </summary>
        public void OnGet()
        {
            OnGetLanguage();
        }
        public void OnGetLanguage()
        {
            

            // The first item carries the value "0" for All; every other item uses the language
            // name as its value, so a consumer gets "Odia" rather than the display text "Odia
            // (Oriya)".
            ddlLanguage = new List<SelectListItem>
            {
                new SelectListItem { Value = "0",  Text = "All"},
                new SelectListItem { Value = "Assamese",  Text = "Assamese"},
                new SelectListItem { Value = "Bengali",  Text =  "Bengali"},
                new SelectListItem { Value = "Bodo",  Text = "Bodo"},
				new SelectListItem { Value = "Dogri",  Text = "Dogri"},
                new SelectListItem { Value = "English",  Text = "English"},
                new SelectListItem { Value = "Gujarati",  Text = "Gujarati"},
                new SelectListItem { Value = "Hindi",  Text = "Hindi"},
                new SelectListItem { Value = "Kannada",  Text = "Kannada"},
                new SelectListItem { Value = "Kashmiri",  Text = "Kashmiri"},
                new SelectListItem { Value = "Konkani",  Text = "Konkani"},
                new SelectListItem { Value = "Maithili",  Text = "Maithili"},
                new SelectListItem { Value = "Malayalam",  Text = "Malayalam"},
                new SelectListItem { Value = "Manipuri",  Text = "Manipuri"},
                new SelectListItem { Value = "Marathi",  Text = "Marathi"},
                new SelectListItem { Value = "Nepali",  Text = "Nepali"},
                new SelectListItem { Value = "Odia",  Text = "Odia (Oriya)"},
                new SelectListItem { Value = "Punjabi",  Text = "Punjabi"},
                new SelectListItem { Value = "Sanskrit",  Text = "Sanskrit"},
                new SelectListItem { Value = "Santali",  Text = "Santali"},
                new SelectListItem { Value = "Sindhi",  Text = "Sindhi"},
				new SelectListItem { Value = "Tamil",  Text = "Tamil"},
				new SelectListItem { Value = "Telugu",  Text = "Telugu"},
				new SelectListItem { Value = "Urdu",  Text = "Urdu"},
            };

        }
        #endregion
        #region BindPageData
        /// <summary>
        /// Returns a one-row table with four bool columns, serialized through DataTableToJSON, so
        /// the client reads the flags from the first row.
        /// </summary>
        public JsonResult OnGetLoadPermissions()
        {
            try
            {
                DataTable dt = new DataTable();
                // DefaultValue false means a column left unset on the new row reads as not
                // permitted.
                DataColumn dcCreate = new DataColumn("CreatePermission", typeof(bool))
                {
                    DefaultValue = false
                };
                DataColumn dcEdit = new DataColumn("EditPermission", typeof(bool))
                {
                    DefaultValue = false
                };
                DataColumn dcDelete = new DataColumn("DeletePermission", typeof(bool))
                {
                    DefaultValue = false
                };
                DataColumn dcPrint = new DataColumn("PrintPermission", typeof(bool))
                {
                    DefaultValue = false
                };
                dt.Columns.Add(dcCreate);
                dt.Columns.Add(dcEdit);
                dt.Columns.Add(dcDelete);
                dt.Columns.Add(dcPrint);

                DataRow dr = dt.NewRow();
                bool CreatePermAllowed = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.DignosisTrackerTipMaster, PermissionType.Create);
                // Edit permission is taken from the Update permission type.
                bool EditPermAllowed = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.DignosisTrackerTipMaster, PermissionType.Update);
                bool DeletePermAllowed = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.DignosisTrackerTipMaster, PermissionType.Delete);
                bool PrintPermAllowed = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.DignosisTrackerTipMaster, PermissionType.Print);


                dr["CreatePermission"] = CreatePermAllowed;
                dr["EditPermission"] = EditPermAllowed;
                dr["DeletePermission"] = DeletePermAllowed;
                dr["PrintPermission"] = PrintPermAllowed;
                dt.Rows.Add(dr);

                var jsonObj = clConnObj.DataTableToJSON(dt);
                return new JsonResult(jsonObj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // An empty string instead of a table signals failure, so the client cannot tell an
                // error from an empty result by shape alone.
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetLoadDropDowns()
        {
            try
            {
                // The bind procedure takes no parameters; only its first result set becomes the
                // dropdown data.
                DataSet ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pDiagnosisTrackerBind]", CommandType.StoredProcedure);

                var jsonObj = clConnObj.DataTableToJSON(ds.Tables[0]);
                return new JsonResult(jsonObj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// DiagnosisTrackerId and Language bind from the query string; a missing Language is null
        /// and its ToString throws, which ends in the empty result below.
        /// </summary>
        public async Task<JsonResult> OnGetCanteenData(int DiagnosisTrackerId, string Language)
        {
            try
            {
                // The org id comes from the signed-in session, so tips are limited to the caller's
                // organisation even though the page allows anonymous access.
                DataSet ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pDiagnosisTrackerTipsGet]", CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rDiagnosisTrackerId", SqlDbType.BigInt, DiagnosisTrackerId.ToString()),
                                           clConnObj.GetSqlParam("@rLanguage", SqlDbType.NVarChar, Language.ToString()),
                                           clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                          );
                // The second result set holds the tip rows returned here; the first is ignored.
                var jsonObj = clConnObj.DataTableToJSON(ds.Tables[1]);
                return new JsonResult(jsonObj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
        #region Function
        /// <summary>
        /// Expects a JSON body such as {"DiagnosisTrackerTipsId": 5}; the object is turned back
        /// into text and parsed so the property can be read by name.
        /// </summary>
        public async Task<IActionResult> OnPostFetchData([FromBody]object str)
        {
            try
            {
               
                JObject idnj = JObject.Parse(str.ToString());
                JObject j1 = (JObject)(idnj);

                // A missing or non-numeric DiagnosisTrackerTipsId raises an exception that the
                // catch below turns into the empty result.
                int DiagnosisTrackerTipsId = j1["DiagnosisTrackerTipsId"].Value<int>();

                // The id is sent as Int here, while the tips list handler sends its tracker id as
                // BigInt; only the first result set is returned.
                DataSet ds = await clConnObj.getDataSetAsync("sOrderEntry.[pDiagnosisTrackerTipsGetById]", CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rDiagnosisTrackerTipsId", SqlDbType.Int, DiagnosisTrackerTipsId.ToString()));

                var jsonObj = clConnObj.DataTableToJSON(ds.Tables[0]);
                return new JsonResult(jsonObj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

    }    

    #endregion
}
