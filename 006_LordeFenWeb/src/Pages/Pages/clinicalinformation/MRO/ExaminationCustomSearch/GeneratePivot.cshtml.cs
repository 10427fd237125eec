/*
 * Turns a pivot filter saved in session into a report and returns that report as JSON.
 * OnPostPivotDetail parses the saved filter and copies its values into the page's bound
 * properties. It then calls GenerateReport, which sends those properties as parameters to a stored
 * procedure. GenerateReport reads most of its inputs from instance state rather than from its
 * arguments, so the properties must be filled before it is called. Any failure is logged and the
 * caller receives null JSON.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public class GeneratePivotModel : MasterPageModel
    {
        /// <summary>
        /// The injected connection options go to the base constructor, but the constructor replaces
        /// this field with the value built by getconnectionstring from configuration.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSetting;
        public string ScreenName { get; set; } = string.Empty;
        [BindProperty] public int ExaminationTypeId { get; set; }
        [BindProperty] public int EmployeeTypeId { get; set; }
        [BindProperty] public int SubLocId { get; set; }
        [BindProperty] public int RoundId { get; set; }
        [BindProperty] public int[] NationalId { get; set; }
        [BindProperty] public int RoundGroupId { get; set; }
        [BindProperty] public string FromDate { get; set; }
        [BindProperty] public string ToDate { get; set; }
        [BindProperty] public string ColumnName { get; set; }
        [BindProperty] public string EmpCode { get; set; }
        [BindProperty] public string EmpCodeLike { get; set; }
        [BindProperty] public long EmpId { get; set; }
        [BindProperty] public string EmpFName { get; set; }
        [BindProperty] public int[] DepartmentId { get; set; }
        [BindProperty] public string ColumnIds { get; set; }
        [BindProperty] public int ExaminationStatusId { get; set; }
        [BindProperty] public int[] DepartmentGroupId { get; set; }
        [BindProperty] public int[] DesignationId { get; set; }
        [BindProperty] public int[] TargetGroupId { get; set; }
        [BindProperty] public int[] CompanyGroupId { get; set; }
        [BindProperty] public int[] CompanyId { get; set; }
        [BindProperty] public bool IsBussinessWise { get; set; }
        [BindProperty] public int[] VericalId { get; set; }
        [BindProperty] public int[] BussinessId { get; set; }
        [BindProperty] public DataSet Result { get; set; }
        public GeneratePivotModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration,
            IOptions<AppSettings> _appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            // The screen title is resolved with the injected connection options, not with the
            // field set on the next line.
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.MRO.ExaminationCustomSearch, _strConnectionString);
            this.strConnectionString = getconnectionstring(configuration);
            this.appSetting = _appSetting;
        }
        /// <summary>
        /// Every read of this property builds a new clConn from the current connection string. The
        /// dataset call and each parameter helper in GenerateReport therefore work on separate
        /// instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// The GET renders the page with no data. Report rows are fetched later by the PivotDetail
        /// POST handler.
        /// </summary>
        public async Task OnGet()
        {
        }
        /// <summary>
        /// The filter values come only from the session key "PivotFilter". Any values posted with
        /// the request are overwritten by this handler.
        /// </summary>
        public async Task<JsonResult> OnPostPivotDetail()
        {
            try
            {
                // If the session key is missing, GetString returns null, JObject.Parse throws, and
                // the catch block answers with null JSON.
                string PivotData = HttpContext.Session.GetString("PivotFilter");
                dynamic jsonResult = JObject.Parse(PivotData);
                ColumnName= jsonResult.ColumnList.ToString();
                ColumnIds = jsonResult.ColumnIds.ToString();
                // An empty string maps to 0, so a filter with RoundId "" sends 0 and "12" sends
                // 12. A non-numeric value makes Convert throw, which ends in the catch block.
                RoundId = jsonResult.RoundId != "" ? Convert.ToInt32(jsonResult.RoundId.ToString()) : 0;
                // Multi-select values arrive as JSON arrays and are converted whole, so [3,7]
                // becomes int[] {3, 7}.
                NationalId = (int[])jsonResult.NationalId.ToObject(typeof(int[]));
                EmpId = jsonResult.EmployeeId != "" ? Convert.ToInt64(jsonResult.EmployeeId.ToString()) : 0;
                EmpCode = jsonResult.EmployeeCode.ToString();
                EmpFName = jsonResult.EmployeeName.ToString();
                EmpCodeLike = jsonResult.CodeLike.ToString();
                FromDate = jsonResult.FromDate.ToString();
                ToDate = jsonResult.ToDate.ToString();
                ExaminationStatusId = jsonResult.ExaminationStatus != "" ? Convert.ToInt32(jsonResult.ExaminationStatus.ToString()) : 0;
                EmployeeTypeId = jsonResult.EmployeeType != "" ? Convert.ToInt32(jsonResult.EmployeeType.ToString()) : 0;
                SubLocId = jsonResult.SubLoc != "" ? Convert.ToInt32(jsonResult.SubLoc.ToString()) : 0;
                RoundGroupId = jsonResult.RoundGroup != "" ? Convert.ToInt32(jsonResult.RoundGroup.ToString()) : 0;
                ExaminationTypeId = jsonResult.ExaminationType != "" ? Convert.ToInt32(jsonResult.ExaminationType.ToString()) : 0;
                DepartmentGroupId = (int[])jsonResult.DepartmentGroup.ToObject(typeof(int[]));
                DepartmentId = (int[])jsonResult.Department.ToObject(typeof(int[]));
                DesignationId = (int[])jsonResult.Designation.ToObject(typeof(int[]));
                TargetGroupId = (int[])jsonResult.TargetGroup.ToObject(typeof(int[]));
                CompanyGroupId = (int[])jsonResult.CompanyGroup.ToObject(typeof(int[]));
                CompanyId = (int[])jsonResult.Company.ToObject(typeof(int[]));
                // The report id is read from the filter's "id" and the title is sent as empty.
                // ColumnIds is passed explicitly, but the remaining filters reach the procedure
                // through the properties set above.
                DataSet ds = await GenerateReport(Convert.ToInt64(jsonResult.id.ToString()), "", ColumnIds);
                // Only the first result table is returned, and only when the dataset has at least
                // one table.
                if (ds != null && ds.Tables.Count > 0)
                {
                    return new JsonResult(clOnnObj.DataTableToJSONArray(ds.Tables[0], false));
                }
                else
                {
                    return new JsonResult(null);
                }
            }
            catch (Exception ex)
            {
                // The full exception is logged. The client gets the same null it would get for an
                // empty result, so the two cases look alike from the browser.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Builds the procedure's parameter list from the page properties and runs it with the
        /// configured long command timeout. SubLocId is sent as the store location id. The
        /// organisation id and creating user id come from the session's user profile. Each array
        /// filter is flattened to a single string by ControllHelper.GetStringFromCheckBoxList.
        /// </summary>
        public async Task<DataSet> GenerateReport(long Id,string Title,string ColumnIds)
        {
            // Empty text filters are sent as "". Dates are parsed with Convert.ToDateTime under
            // the current culture and reformatted as yyyy-MM-dd, or sent as null when empty.
            var ds = await clConnObj.getLongDataSetAsync("[sMRO].[pExaminationGenerateReport]", CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
               clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
               clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
               clConnObj.GetSqlParam("@rColumnName", SqlDbType.NVarChar, ColumnName),
               clConnObj.GetSqlParam("@rColumnIds", SqlDbType.NVarChar, ColumnIds),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SubLocId.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpCode) ? EmpCode : ""),
               clConnObj.GetSqlParam("@rCodeLike", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpCodeLike) ? EmpCodeLike : ""),
               clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, !string.IsNullOrEmpty(EmpFName) ? EmpFName : ""),
               clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, RoundId.ToString()),
               clConnObj.GetSqlParam("@rNationalId", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(NationalId)),
               clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundGroupId.ToString()),
               clConnObj.GetSqlParam("@rCompanyIds", SqlDbType.Int, ControllHelper.GetStringFromCheckBoxList(CompanyId)),
               clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmpId.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, !string.IsNullOrEmpty(FromDate) ? Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd") : null),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, !string.IsNullOrEmpty(ToDate) ? Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd") : null),
               clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, ExaminationStatusId.ToString()),
               clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationTypeId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeTypeId.ToString()),
               clConnObj.GetSqlParam("@rTargetGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(TargetGroupId)),
               clConnObj.GetSqlParam("@rDepartmentIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentId)),
               clConnObj.GetSqlParam("@rDesignationIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DesignationId)),
               clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(CompanyGroupId)),
               clConnObj.GetSqlParam("@rBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(BussinessId)),
               clConnObj.GetSqlParam("@rSubBusinessIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(VericalId)),
               clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit, IsBussinessWise.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId)));
            // Tables[0] is read without a count check, so a result with no tables throws here and
            // OnPostPivotDetail returns null. The Contains check matters because
            // Columns["StoreLocationName"] is null when the column is absent.
            if (ds.Tables[0].Columns.Contains("StoreLocationName"))
            {
                // The column is renamed so that the JSON sent to the client carries the key
                // SubLocation instead of the database name.
                ds.Tables[0].Columns["StoreLocationName"].ColumnName = "SubLocation";
            }
            return ds;
        }
    }
}
