/*
 * Loads the data for a location-wise health analysis in the examination dashboard. A JSON string
 * of filter values from the page is read into a set of SQL parameters, the signed-in user's
 * organisation and user IDs are added from the session, and one stored procedure is run through
 * the shared clConnObj connection helper. The caller gets back a DataSet of whatever tables the
 * procedure returns.
 */
namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.Data.SqlClient;
    using Newtonsoft.Json.Linq;
    using LordeFen.Core.Common;
    using LordeFen.SessionHelper;

    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Takes any object and uses its ToString() text as JSON, so the caller may pass a raw
        /// string or a parsed token. Every filter key read below must be present in it.
        /// </summary>
        public async Task<DataSet> getDataSetAsync(object _str)
        {
            // Parsing into a dynamic JObject lets each filter be read by name. A missing key comes
            // back as null, so the following .Value call fails at run time. Text that is not valid
            // JSON makes JObject.Parse throw before any parameter is built.
            dynamic jsonObject = JObject.Parse(_str.ToString());
            // Sixteen integer filters come straight from the JSON. Filters this dashboard does not
            // offer are sent as "0", or as empty text for the age range. For each date, an empty
            // value stays empty and any other value is converted and rewritten as yyyy-MM-dd. An
            // employee code of "0" is sent as empty text, while a code such as "E102" is passed on
            // unchanged. The organisation and user IDs come from SecuritySession, not from the
            // request.
            var paramsdata = new List<SqlParameter>()
            {
                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, ( jsonObject.StoreLocationId.Value)),
                clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, ( jsonObject.SectorId.Value)),
                clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, ( jsonObject.VerticalId.Value)),
                clConnObj.GetSqlParam("@rCompnayGroupId", System.Data.SqlDbType.Int, ( jsonObject.CompnayGroupId.Value)),
                clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, ( jsonObject.FunctionId.Value)),
                clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, ( jsonObject.DepartmentGroupId.Value)),
                clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, ( jsonObject.DepartmentId.Value)),
                clConnObj.GetSqlParam("@rGradeId", System.Data.SqlDbType.Int, ( jsonObject.GradeId.Value)),
                clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, ( jsonObject.CompanyId.Value)),
                clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, ( jsonObject.GenderId.Value)),
                clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, ( jsonObject.RoundGroupId.Value)),
                clConnObj.GetSqlParam("@rRoundId", System.Data.SqlDbType.Int, ( jsonObject.RoundId.Value)),
                clConnObj.GetSqlParam("@rEmployeeTypeGoupId", System.Data.SqlDbType.Int, ( jsonObject.EmployeeTypeGoupId.Value)),
                clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, ( jsonObject.EmployeeTypeId.Value)),
                clConnObj.GetSqlParam("@rEmployeeSubTypeId", System.Data.SqlDbType.Int, ( jsonObject.EmployeeSubTypeId.Value)),
                clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, ( jsonObject.TargetGroupId.Value)),
                clConnObj.GetSqlParam("@rParticipantTypeId", System.Data.SqlDbType.BigInt, "0"),
                clConnObj.GetSqlParam("@rDesignationId", System.Data.SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rJobTitleId", System.Data.SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rCaseCauseId", System.Data.SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, ( jsonObject.FromDate.Value.ToString() != "" ? Convert.ToDateTime(jsonObject.FromDate.Value).ToString("yyyy-MM-dd") : "" )),
                clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, ( jsonObject.ToDate.Value.ToString() != "" ? Convert.ToDateTime(jsonObject.ToDate.Value).ToString("yyyy-MM-dd") : "" )),
                clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, ( jsonObject.EmployeeCode.Value != "0" ? jsonObject.EmployeeCode.Value : "" )),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.VarChar, (SecuritySession.UserProfile.OrgId.ToString())),
                clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, (SecuritySession.UserProfile.UserId.ToString()))
                
            };
            // Runs the procedure by name as CommandType.StoredProcedure, with the parameter list
            // turned into an array. The DataSet is returned without any checks, so the caller must
            // expect the tables in the order the procedure produces them.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pMISExaminationDashboardLocationWiseHealthAnalysis]", System.Data.CommandType.StoredProcedure, paramsdata.ToArray());
            return ds;
        }
    }
}
