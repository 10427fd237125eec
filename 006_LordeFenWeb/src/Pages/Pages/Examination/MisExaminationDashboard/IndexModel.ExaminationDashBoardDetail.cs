/*
 * Reads a JSON filter string from the examination dashboard and runs one stored procedure to load
 * its detail data set. Filter values from the JSON are combined with the signed-in user's
 * organisation and user id taken from the session. The JSON fields are read dynamically, so a
 * missing or misspelled key fails only at run time.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Without this attribute, Razor Pages would treat this "OnGet…" method as a GET page
        /// handler; with it, only other code in the page model can call it.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.RazorPages.NonHandler]
        public async Task<DataSet> OnGetExaminationDashBoardDetail(string _str)
        {
            // A null `_str` throws here, and so does text that is not valid JSON. The key names
            // read below must match the JSON exactly, including `CompnayGroupId` and
            // `EmployeeTypeGoupId` as spelled.
            dynamic jObj = JObject.Parse(_str.ToString());

           // Several filters are fixed rather than taken from the JSON. The type id is 1, and the
           // health indicator and location group ids are 0. The page index is 1, the name filters
           // are empty, and both percentage bounds are -1. An employee code of "0" is sent as an
           // empty string; any other code is passed unchanged. An empty from or to date stays
           // empty; any other date is converted and sent as yyyy-MM-dd text.
           DataSet dashBoardDataSet = await clConnObj.getDataSetAsync("[sExamination].[pHealthAnalysisEmployeeParameterGet]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, "1"),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, (jObj.RoundGroupId.Value)),
               clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, (jObj.RoundId.Value)),
               clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, "0"),
               clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, (jObj.SectorId.Value.ToString())),
               clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, (jObj.VerticalId.Value.ToString())),
               clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, (jObj.CompnayGroupId.Value)),
               clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, (jObj.CompanyId.Value)),
               clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, "0"),
               clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, "0"),
               clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, (jObj.StoreLocationId.Value.ToString())),
               clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, (jObj.FunctionId.Value.ToString())),
               clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, (jObj.DepartmentGroupId.Value.ToString())),
               clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int,"1"),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, ((jObj.EmployeeCode.Value=="0") ? "" : (jObj.EmployeeCode.Value))),
               clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, ""),
               clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, ""),
               clConnObj.GetSqlParam("@rFromPercentage", SqlDbType.Decimal, "-1"),
               clConnObj.GetSqlParam("@rToPercentage", SqlDbType.Decimal, "-1"),
               clConnObj.GetSqlParam("@rHealthIndexParameterId", SqlDbType.VarChar,""),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, (jObj.DepartmentId.Value.ToString())),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, ((jObj.FromDate.Value.ToString()) == "" ? "" :
                                                                    Convert.ToDateTime(jObj.FromDate.Value).ToString("yyyy-MM-dd"))),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ((jObj.ToDate.Value.ToString()) == "" ? "" :
                                                                    Convert.ToDateTime(jObj.ToDate.Value).ToString("yyyy-MM-dd"))),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, (jObj.GenderId.Value)),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, (jObj.GradeId.Value)),
                 clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, (jObj.EmployeeTypeGoupId.Value)),
                 clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, (jObj.EmployeeTypeId.Value)),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, (jObj.EmployeeSubTypeId.Value))
               );

            // The data set is returned exactly as the procedure filled it.
            return dashBoardDataSet;
        }
    }
}
