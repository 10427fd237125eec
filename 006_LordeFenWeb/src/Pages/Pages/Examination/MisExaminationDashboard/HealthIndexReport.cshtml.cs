/*
 * Builds a health analysis report page from filter values that an earlier page left in TempData
 * under a fixed key. OnGet reads that JSON, marks it to be kept, and parses any comma-separated
 * column ids. It then runs two text queries to resolve display names for the chosen round group
 * and sub location. Finally it runs the pHealthAnalysisOrgReport stored procedure, whose DataSet
 * becomes Result for the view. Organisation, location and user ids come from the security session
 * rather than the JSON, and missing TempData or any exception sends the user back to the Index
 * page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    /// <summary>
    /// Page model for the report view; its base constructor receives the HTTP context accessor and
    /// the injected connection options.
    /// </summary>
    public class HealthIndexReport : MasterPageModel
    {
        private readonly IWebHostEnvironment Environment;
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public IOptions<ConnectionStrings> strConnectionString { get; }

        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;

        public DataSet Result { get; set; }
        public LordeFen.Core.Business.WellnessBE.ProgramBE.GetPhotoList BindPhotoList { get; set; }

        public string RoundGroupName { get; set; }
        public string SubLocationName { get; set; }
        public List<int> ColumnIds { get; set; } = new List<int>();
        /// <summary>
        /// Each read builds a new clConn from strConnectionString, so every query in OnGet gets its
        /// own instance, and it relies on the constructor having set strConnectionString first.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public HealthIndexReport(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Environment = _environment;
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.MISExaminationDashboard, _strConnectionString);
            Configuration = configuration;
            // strConnectionString is replaced here by the value from getconnectionstring, so
            // clConnObj uses this value, while the base class and SetScreenTitle received the
            // injected options.
            strConnectionString = getconnectionstring(configuration);
        }
        public async Task<IActionResult> OnGet()
        {
            try
            {
                var jsonObject = string.Empty;
                if (TempData.ContainsKey("MISExaminitionReportDetails"))
                {
                    jsonObject = TempData["MISExaminitionReportDetails"].ToString();
                    // Keep stops the entry from being removed after this request, so reloading the
                    // report finds the filters again instead of redirecting to Index.
                    TempData.Keep("MISExaminitionReportDetails");
                }
                if (string.IsNullOrEmpty(jsonObject))
                {
                    return RedirectToPage("./Index");
                }

                // Members are read dynamically from the parsed JObject; a member absent from the
                // JSON comes back null, and the later ToString or Value calls on it throw, which
                // the catch turns into a redirect.
                dynamic parameters = JObject.Parse(jsonObject.ToString());
                // ColumnIds keeps its empty default when the JSON has no ColumnIds member or its
                // text is empty.
                if (parameters.ColumnIds != null)
                {
                    string ColumnIdsStr = parameters.ColumnIds.ToString();
                    if (!string.IsNullOrEmpty(ColumnIdsStr))
                    {
                        ColumnIds = ParseColumnIds(ColumnIdsStr);
                    }
                }

                var reportFilters = mr.avgl.s;
                               
                // The local DataSet shadows the property of the same name, hence the this
                // qualifier below; only the first column of the first row is used, and with no
                // rows the RoundGroupName property stays null.
                DataSet RoundGroupName = await clConnObj.getDataSetAsync(reportFilters, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.VarChar, parameters.RoundGroupId.ToString()));
                if (RoundGroupName != null && RoundGroupName.Tables.Count > 0 && RoundGroupName.Tables[0].Rows.Count > 0)
                {
                    this.RoundGroupName = RoundGroupName.Tables[0].Rows[0].ItemArray[0].ToString();
                }

                var reportFilters2 = mr.avgm.s;
                               
                DataSet GetSubLocation = await clConnObj.getDataSetAsync(reportFilters2, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, parameters.StoreLocationId.ToString()));
                if (GetSubLocation != null && GetSubLocation.Tables.Count > 0 && GetSubLocation.Tables[0].Rows.Count > 0)
                {
                    this.SubLocationName = GetSubLocation.Tables[0].Rows[0].ItemArray[0].ToString();
                }
                else
                {
                    // Unlike the round group name, a missing sub location row falls back to a
                    // fixed display label.
                    this.SubLocationName = "All Sub Location";
                }
                // Filters this dashboard does not pass are sent as zero or empty string. FromDate
                // and ToDate go through Convert.ToDateTime and are sent as yyyy-MM-dd text, or as
                // empty text when the JSON value is blank. An employee code of "0" is sent as
                // empty text, and org, location and user ids come from the session profile.
                this.Result = await this.clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisOrgReport]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, parameters.StoreLocationId.Value), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, parameters.SectorId.Value), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, parameters.VerticalId.Value), clConnObj.GetSqlParam("@rCompnayGroupId", SqlDbType.Int, parameters.CompnayGroupId.Value), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, parameters.FunctionId.Value), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, parameters.DepartmentGroupId.Value), clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, parameters.DepartmentId.Value), clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, parameters.GradeId.Value), clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, parameters.CompanyId.Value), clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, parameters.GenderId.Value), clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, parameters.RoundGroupId.Value), clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, parameters.RoundId.Value), clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, parameters.EmployeeTypeGoupId.Value), clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, parameters.EmployeeTypeId.Value), clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, parameters.EmployeeSubTypeId.Value), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, parameters.TargetGroupId.Value), clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.BigInt, "0"), clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rAgeTo", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, (parameters.FromDate.Value.ToString() == "") ? "" : Convert.ToDateTime(parameters.FromDate.Value).ToString("yyyy-MM-dd")), clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, (parameters.ToDate.Value.ToString() == "") ? "" : Convert.ToDateTime(parameters.ToDate.Value).ToString("yyyy-MM-dd")), clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, (parameters.EmployeeCode.Value == "0") ? "" : parameters.EmployeeCode.Value), clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure in parsing or in the queries is logged with its message and returns
                // to Index instead of showing a partial report.
                return RedirectToPage("./Index");
            }
            return Page();
        }

        /// <summary>
        /// Splits on commas, trims each part and keeps only the parts int.TryParse accepts, in
        /// their original order with duplicates kept; for example "3, x,,5, 3" gives [3, 5, 3].
        /// Null or empty input gives an empty list.
        /// </summary>
        private List<int> ParseColumnIds(string columnIdsStr)
        {
            List<int> columnIds = new List<int>();
            if (!string.IsNullOrEmpty(columnIdsStr))
            {
                string[] ids = columnIdsStr.Split(',');
                foreach (string id in ids)
                {
                    int parsedId;
                    if (int.TryParse(id.Trim(), out parsedId))
                    {
                        columnIds.Add(parsedId);
                    }
                }
            }
            return columnIds;
        }

    }
}
