/*
 * A Razor page model whose POST handlers serve JSON to the employee health analysis screen. Most
 * handlers take the org id, and some the user id, from the session profile, add fields read by key
 * from the posted JSON body, and run a stored procedure through a connection helper. They return
 * the first result table as a JSON array. On any exception they log through Serilog and return an
 * empty string instead, so the client must treat "" as a failed load. The rounds handler takes a
 * round-group id, the kind of value the round-group handler lists.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Dapper;
using ITfoxtec.Identity.Saml2;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using System;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        #region Initialization
        
        /// <summary>
        /// Assigned in the constructor from configuration, not from the injected options, and read
        /// by clConnObj on every access.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }

        /// <summary>
        /// Bound from posted form data on POST requests only; the JSON handlers below read their
        /// input from the request body instead.
        /// </summary>
        [BindProperty]
        public int ddlExaminationTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlExaminationTypeList { get; set; }


        [BindProperty]
        public bool IsOtherFilter { get; set; }

        public string MandatoryTextSpan { get; set; }
        
        /// <summary>
        /// Expression-bodied, so every access builds a fresh clConn from the current connection
        /// string; a handler that uses clConnObj three times works with three separate instances.
        /// </summary>
        clConn clConnObj => new(strConnectionString);

        #endregion Initialization

        #region Constructors

        /// <summary>
        /// The injected options go only to the base constructor; this class's own connection string
        /// comes from getconnectionstring(configuration).
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // Must follow the assignment above, because the title lookup uses strConnectionString
            // and would otherwise receive null.
            ScreenName = SetScreenTitle(BaseFrameworkBE.MISScreenId.MIS.EmployeeHealthAnalysisHierarchy, strConnectionString);
        }

        #endregion Constructors

        #region On Post

        //get OrgID (Single Organazation ID for Combobox SelectedValue)
        public IActionResult OnPostGetOrgId()
        {
            // Guards against a missing profile and returns "0" as a string, so the client gets
            // text in both cases rather than a number.
            return new JsonResult(SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0");

        }

        /// <summary>
        /// Reads UserProfile without a null check; with no profile the dereference throws, the
        /// catch logs it and the client gets "".
        /// </summary>
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            try
            {

                // Ids are passed to GetSqlParam as strings along with their SQL types, so the
                // helper gets a typed value; the user id is sent as BigInt and the org id as Int.
                DataSet oData = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                // Only Tables[0] is returned and any further result sets are dropped; if the
                // procedure yields no table, the indexing throws and the catch returns "".
                return new JsonResult(clConnObj.DataTableToJSONArray(oData.Tables[0], false));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // An empty string, not an empty array, so client code that loops over the result
                // has to check for "" first.
                return new JsonResult("");
            }
        }


        /// <summary>
        /// The body is accepted but not read; the procedure receives only the session org id.
        /// </summary>
        public async Task<IActionResult> OnPostBindRoundsGroup([FromBody] object Obj)
        {
            try
            {
                DataSet oData = await clConnObj.getDataSetAsync("dashboard.pRoundGroupGetByRoundId", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

				return new JsonResult(clConnObj.DataTableToJSONArray(oData.Tables[0], false));
			}
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }


        public async Task<IActionResult> OnPostBindRoundsByRoundGroup([FromBody] object Obj) 
        {
            try
            {
                DataSet oData = await clConnObj.getDataSetAsync("dashboard.pRoundGroupRoundGetByRoundId", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, Obj.GetPropertyValueCI("rRoundGroupId")));

                return new JsonResult(clConnObj.DataTableToJSONArray(oData.Tables[0], false));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }


		public async Task<IActionResult> OnPostBindLocationSubGroup([FromBody] object Obj)
		{
			try
            {
                // Takes only the session org id, the same single parameter as the sector handler
                // below, which calls a different procedure.
                DataSet oData = await clConnObj.getDataSetAsync("sHealthAnalysisHierachy.pMisEmployeeHealthSectorGetByOrgId", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

				return new JsonResult(clConnObj.DataTableToJSONArray(oData.Tables[0], false));
			}
			catch (Exception e)
			{
				Serilog.Log.Error(e, e.Message);
				return new JsonResult("");
			}
		}

        public async Task<IActionResult> OnPostFetchSectorData([FromBody] object Obj)
        {
            try
            {
                // The procedure name differs from the location sub-group handler's only by its
                // suffix, and the parameter list is identical.
                DataSet oData = await clConnObj.getDataSetAsync("sHealthAnalysisHierachy.pMisEmployeeHealthSectorGetByOrgIdTemp", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                return new JsonResult(clConnObj.DataTableToJSONArray(oData.Tables[0], false));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Runs the paged health grid query; the filter, date, delete-flag and paging fields are
        /// all passed through from the body unchanged.
        /// </summary>
        public async Task<IActionResult> OnPostBindEmployeeHealth([FromBody] object Obj)
        {
            try
            {
                // Org and user ids are taken from the session, so values with those names in the
                // body are not read here; the other values come from the body.
                DataSet oData = await clConnObj.getDataSetAsync("sHealthAnalysisHierachy.pMisEmployeeHealthAnalysisPaginationGet", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rEmployeeSearchId", SqlDbType.BigInt, Obj.GetPropertyValueCI("rEmployeeSearchId")),
                                    clConnObj.GetSqlParam("@rSearch", SqlDbType.NVarChar, Obj.GetPropertyValueCI("rSearch")),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rGroupId", SqlDbType.Int, Obj.GetPropertyValueCI("rGroupId")),
                                    clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, Obj.GetPropertyValueCI("rRoundId")),
                                    clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, Obj.GetPropertyValueCI("rLocationSubGroupId")),
                                    clConnObj.GetSqlParam("@rEmployeeNo", SqlDbType.NVarChar, Obj.GetPropertyValueCI("rEmployeeNo")),
                                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, Obj.GetPropertyValueCI("rFromDate")),
                                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, Obj.GetPropertyValueCI("rToDate")),
                                    clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Bit, Obj.GetPropertyValueCI("rIsDelete")),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rCurrentPage", SqlDbType.Int, Obj.GetPropertyValueCI("rCurrentPage")),
                                    clConnObj.GetSqlParam("@rOffset", SqlDbType.Int, Obj.GetPropertyValueCI("rOffset")),
                                    clConnObj.GetSqlParam("@rHealthAnalysis", SqlDbType.Int, Obj.GetPropertyValueCI("rHealthAnalysis")));

                // Uses false for the second argument of DataTableToJSONArray, as the dropdown
                // handlers do.
                return new JsonResult(clConnObj.DataTableToJSONArray(oData.Tables[0], false));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }


		public async Task<IActionResult> OnPostEmployeeListAutoComplate([FromBody] object Obj)
		{
			try
			{
                // Uses Dapper's DynamicParameters instead of GetSqlParam, so SQL types are
                // inferred from the runtime values rather than stated.
                var param = new DynamicParameters();
                // The lookup key includes a leading "$", so the client must send a property named
                // "$rSearchText" for the search text to arrive.
                param.Add("@rSearchText", Obj.GetPropertyValueCI("$rSearchText"));
                // Passes the org id as the session value itself, not as a string as the
                // GetSqlParam calls do.
                param.Add("@rOrgId",  SecuritySession.UserProfile.OrgId);


                // Called without await, so the whole handler runs synchronously before returning
                // its task.
                var employeeListAutoComplate =  clConnObj.getDataSetFromSP("EmployeeListAutoComplate", param, true);

				return new JsonResult(clConnObj.DataTableToJSONArray(employeeListAutoComplate.Tables[0], false));
			}
			catch (Exception e)
			{
				Serilog.Log.Error(e, e.Message);
				return new JsonResult("");
			}
		}


        /// <summary>
        /// Uses the same group, round, sub-group, employee, date and health-analysis filters as
        /// OnPostBindEmployeeHealth, without the search, paging or delete parameters.
        /// </summary>
        public async Task<IActionResult> OnPostHealthAnalysisEmployeeGet([FromBody] object Obj)
        {
            try
            {
                DataSet oData = await clConnObj.getDataSetAsync("sHealthAnalysisHierachy.pMisEmployeeHealthCompare", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rGroupId", SqlDbType.Int, Obj.GetPropertyValueCI("rGroupId")),
                                    clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, Obj.GetPropertyValueCI("rRoundId")),
                                    clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, Obj.GetPropertyValueCI("rLocationSubGroupId")),
                                    clConnObj.GetSqlParam("@rEmployeeNo", SqlDbType.NVarChar, Obj.GetPropertyValueCI("rEmployeeNo")),
                                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, Obj.GetPropertyValueCI("rFromDate")),
                                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, Obj.GetPropertyValueCI("rToDate")),
                                    clConnObj.GetSqlParam("@rHealthAnalysis", SqlDbType.Int, Obj.GetPropertyValueCI("rHealthAnalysis")),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                // The only handler that passes true as the second argument of
                // DataTableToJSONArray.
                return new JsonResult(clConnObj.DataTableToJSONArray(oData.Tables[0], true));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Returns a plain JsonResult, and like OnPostGetOrgId it falls back to "0" when no user
        /// profile is in the session.
        /// </summary>
        public JsonResult OnPostStoreLocationId()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            return new JsonResult("0");
        }

        #endregion On Post
    }
}
