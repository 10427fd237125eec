/*
 * Razor page model behind the ambulance asset checks screen. The constructor resolves the
 * connection string, the screen title and the create/delete permissions. OnGet reads a user
 * configuration flag into a bound property. The POST handlers take JSON bodies and pass their
 * fields as parameters to stored procedures in the sSupport schema through clConn, returning the
 * rows as JSON. Assets are looked up by ambulance, month and year, while asset parameters and
 * medicines are looked up by inspection type and date fields.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using SkiaSharp;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public readonly IConfiguration Configuration;
        /// <summary>
        /// Assigned from getconnectionstring(configuration) in the constructor, not from the
        /// injected options; those options go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        #region "Permission"
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

        #region Common
        [BindProperty]
        public int AmbulanceId { get; set; }

        [BindProperty]
        public bool hdnTemplateDayWeekWise { get; set; }
        #endregion

        #region "Check Filter"
        [BindProperty]
        public int YearId { get; set; }

        [BindProperty]
        public int MonthId { get; set; }

        [BindProperty]
        public string FromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }
        #endregion

        #region Dropdown

        [BindProperty]
        public List<SelectListItem> AmbulanceList { get; set; }

        [BindProperty]
        public List<SelectListItem> YearList { get; set; }

        [BindProperty]
        public List<SelectListItem> MonthList { get; set; }

        #endregion

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)

        {
            // A failure in the title or permission lookup is logged through Serilog and swallowed,
            // so the page is still built with the properties not yet set left at their defaults.
            try
            {
                Configuration = configuration;
                strConnectionString = getconnectionstring(configuration);

                // Must run after the connection string is assigned, because SetScreenTitle
                // receives it for its lookup.
                ScreenName = SetScreenTitle((int)SupportScreenId.Other.Ambulance_Asset_Checks, strConnectionString);

                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #region Class Objects
        /// <summary>
        /// Each access builds a new clConn, so every call, including each GetSqlParam inside a
        /// handler, works on a separate instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        private CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, Configuration); } }
        #endregion


        private void GetPermission()
        {
            // Both flags come from the same task id and differ only in the permission type
            // checked.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.Ambulance_Asset_Checks, PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.Ambulance_Asset_Checks, PermissionType.Delete);
        }

        public void OnGet()
        {
            // bool.Parse accepts only "true" or "false" (case-insensitive, surrounding whitespace
            // allowed). Any other configured value throws FormatException, and a null value throws
            // ArgumentNullException.
            hdnTemplateDayWeekWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Ambulance.TemplateDayWeekWise"));
        }

        #region Common

        public async Task<JsonResult> OnPostBindDropDowns()
        {
            #region Variables
            // Dropdown rows are limited to the store location of the current session's user
            // profile.
            List<GetDropDownList>? DropDowns = (await clConnObj.ExecuteSQLAsync<GetDropDownList>("[sSupport].[pDropDownsGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {

                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId)
            })).ToList();
            #endregion

            return new JsonResult(DropDowns);
        }

        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                // Returns the organisation id as a string, or "0" when the session has no user
                // profile.
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }

        public JsonResult OnPostGetDayConfiguration([FromBody] dynamic str)
        {
            // The body is parsed as a JObject so Year and Month can be read dynamically. For
            // example, Year 2024 and Month 2 return "29". A month outside 1 to 12 makes
            // DaysInMonth throw ArgumentOutOfRangeException.
            dynamic rTable = JObject.Parse(str.ToString());

            return new JsonResult(DateTime.DaysInMonth(Convert.ToInt32(rTable.Year.Value), Convert.ToInt32(rTable.Month.Value)).ToString());
        }

        #endregion

        #region Assets

        public async Task<JsonResult> OnPostBindAssets([FromBody] dynamic str)
        {
            // Untyped DeserializeObject yields a JToken, and its properties are read dynamically.
            // A property missing from the body comes back as null and is passed to the procedure
            // as that parameter's value.
            dynamic? rTable = JsonConvert.DeserializeObject(str.ToString());

            #region Variables
            List<GetAssetList>? DropDowns = (await clConnObj.ExecuteSQLAsync<GetAssetList>("[sSupport].[pAmbulanceAssetsGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.BigInt, rTable.AmbulanceId),
                    clConnObj.GetSqlParam("@rMonthId", SqlDbType.BigInt, rTable.MonthId),
                    clConnObj.GetSqlParam("@rYearId", SqlDbType.BigInt, rTable.YearId)
            })).ToList();
            #endregion

            return new JsonResult(DropDowns);
        }

        public async Task<JsonResult> OnPostBindAssetParameters([FromBody] dynamic str)
        {
            dynamic? rTable = JsonConvert.DeserializeObject(str.ToString());

            #region Variables
            // Takes the same six parameters as the medicine lookup below and differs only in the
            // procedure called and the row type.
            List<GetAssetParametersList>? DropDowns = (await clConnObj.ExecuteSQLAsync<GetAssetParametersList>("[sSupport].[pAmbulanceFormTemplatesGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rAmbulanceInspectionTypeId", SqlDbType.BigInt, rTable.AmbulanceInspectionTypeId),
                    clConnObj.GetSqlParam("@rDate", SqlDbType.DateTime, rTable.Date),
                    clConnObj.GetSqlParam("@rDayWeekWise", SqlDbType.Bit, bool.Parse(rTable.DayWeekWise.ToString())),
                    clConnObj.GetSqlParam("@rDay", SqlDbType.BigInt, rTable.Day),
                    clConnObj.GetSqlParam("@rMonthId", SqlDbType.BigInt, rTable.MonthId),
                    clConnObj.GetSqlParam("@rYearId", SqlDbType.BigInt, rTable.YearId)
            })).ToList();
            #endregion

            return new JsonResult(DropDowns);
        }

        public async Task<JsonResult> OnPostBindAssetMedicine([FromBody] dynamic str)
        {
            dynamic? rTable = JsonConvert.DeserializeObject(str.ToString());

            #region Variables
            // The parameter order and types match the asset parameter lookup, so a change to one
            // request shape likely needs the same change here.
            List<GetAssetMedicineList>? DropDowns = (await clConnObj.ExecuteSQLAsync<GetAssetMedicineList>("[sSupport].[pAmbulanceMedicinesGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rAmbulanceInspectionTypeId", SqlDbType.BigInt, rTable.AmbulanceInspectionTypeId),
                    clConnObj.GetSqlParam("@rDate", SqlDbType.DateTime, rTable.Date),
                    clConnObj.GetSqlParam("@rDayWeekWise", SqlDbType.Bit, bool.Parse(rTable.DayWeekWise.ToString())),
                    clConnObj.GetSqlParam("@rDay", SqlDbType.BigInt, rTable.Day),
                    clConnObj.GetSqlParam("@rMonthId", SqlDbType.BigInt, rTable.MonthId),
                    clConnObj.GetSqlParam("@rYearId", SqlDbType.BigInt, rTable.YearId)
            })).ToList();
            #endregion

            return new JsonResult(DropDowns);
        }

        #endregion
    }
}
