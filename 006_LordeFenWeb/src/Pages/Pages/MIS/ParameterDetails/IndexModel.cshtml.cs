/*
 * Razor page model for the MIS parameter-details screen that works through two JSON handlers. The
 * GET handler returns dropdown data from one stored procedure. The POST handler takes a JSON
 * filter body and returns the matching rows from another procedure, scoped to the signed-in user's
 * organisation. The constructor sets the connection settings, screen title and navigation id, and
 * the handlers build a fresh clConn from those settings on each use.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using Serilog;
using Serilog.Core;
using ILogger = Serilog.ILogger;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Activity = LordeFen.Core.Framework.BaseFrameworkBE;
using Newtonsoft.Json;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.MIS.ParameterDetails
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        public string ScreenName { get; set; }

        [BindProperty]
        public int ParameterType { get; set; }

        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<SelectListItem> ddlParameterType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender{ get; set; }
        [BindProperty]
        public int Gender { get; set; }
        [BindProperty]
        public string ParameterCode { get; set; }
        [BindProperty]
        public string ParameterTitle { get; set; }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // If an earlier step throws, the later assignments are skipped and those members keep
            // their defaults, because the exception is only logged.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(Activity.MISScreenId.MIS.ParameterDetails, strConnectionString);
                Configuration = configuration;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }



        public async Task<JsonResult> OnPostHealthIndexParameterMasterGet([FromBody] Object Obj)
        {
            try
            {
                // The body must carry ParameterType, Gender, ParameterCode and ParameterTitle,
                // each read through .Value; if one is missing, the dynamic access throws and the
                // catch below handles it.
                dynamic jObj = JObject.Parse(Obj.ToString());
                // The organisation id comes from the session profile rather than the request body,
                // so results stay within the user's organisation.
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthIndexParameterDetailsList]", System.Data.CommandType.StoredProcedure,clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rHealthIndexParameterTypeId", SqlDbType.Int, jObj.ParameterType.Value), clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, jObj.Gender.Value), clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, jObj.ParameterCode.Value), clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, jObj.ParameterTitle.Value));

                // Only the second result table, at index 1, is sent back to the client.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[1]));
                
            }
            catch ( Exception ex)
            {
                Log.Error(ex, ex.Message);
               // Callers get an empty JSON string on any failure, not an error status.
               return new JsonResult("");
            }
           
        }

        public async Task<IActionResult> OnGetBindDropDowns()
        {
            // This call passes no parameters, and because there is no try/catch here any exception
            // propagates out of the handler.
            var ds = await clConnObj.getDataSetAsync("sExamination.ParameterDetailsDropDownGet", CommandType.StoredProcedure, []);
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
        }

    }
}
