/*
 * Builds the data set for exporting the examination dashboard's health-analysis employee table. A
 * JSON string of filter values from the caller is parsed, mixed with the signed-in user's
 * organisation and user ids and a set of fixed defaults, and sent to one stored procedure through
 * the shared clConnObj helper. The result goes back to the caller without any change.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Net.Mail;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Expects _str to be a JSON object that holds every filter property read below. A null
        /// _str throws at the ToString call. Text that is not valid JSON makes JObject.Parse throw.
        /// A missing property reads as null through dynamic access, so its .Value throws. A
        /// SecuritySession.UserProfile must be available for the org and user ids.
        /// </summary>
        public async Task<DataSet> ExportTableData(string _str)
        {
            // Dynamic access lets each filter be read by property name, such as
            // jsonObject.RoundId.Value, without a declared class. Any property name error is
            // therefore caught only at run time.
            dynamic jsonObject = JObject.Parse(_str.ToString());
            // Several filters are fixed rather than taken from the JSON: type id 1, page index 1,
            // location groups and location 0, empty first and last name and health parameter, and
            // -1 for both percentage bounds. An EmployeeCode of "0" is sent as an empty string.
            // Each date is sent as text: an empty value stays empty, while any other value is
            // parsed with Convert.ToDateTime under the current culture and reformatted, so a date
            // read as 15 March 2024 is sent as "2024-03-15". Text that cannot be parsed as a date
            // throws.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[prc_GetHealthAnalysisEmployeeExport]", CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, "1"),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonObject.RoundGroupId.Value),
                                            clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonObject.RoundId.Value),
                                            clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, jsonObject.SectorId.Value.ToString()),
                                            clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, jsonObject.VerticalId.Value.ToString()),

                                            clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jsonObject.CompnayGroupId.Value),
                                            clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, jsonObject.CompanyId.Value),
                                            clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, "0"),
                                            clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, "0"),
                                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"),
                                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonObject.StoreLocationId.Value.ToString()),
                                            clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jsonObject.FunctionId.Value.ToString()),
                                            clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonObject.DepartmentGroupId.Value.ToString()),
                                            clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, "1"),
                                            clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, jsonObject.EmployeeCode.Value == "0" ? "" : jsonObject.EmployeeCode.Value),
                                            clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, ""),
                                            clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, ""),
                                            clConnObj.GetSqlParam("@rFromPercentage", SqlDbType.Decimal, "-1"),
                                            clConnObj.GetSqlParam("@rToPercentage", SqlDbType.Decimal, "-1"),
                                            clConnObj.GetSqlParam("@rHealthIndexParameterId", SqlDbType.VarChar, ""),
                                            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, jsonObject.DepartmentId.Value.ToString()),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                            clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, jsonObject.FromDate.Value.ToString() == "" ? "" : Convert.ToDateTime(jsonObject.FromDate.Value).ToString("yyyy-MM-dd")),
                                            clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, jsonObject.ToDate.Value.ToString() == "" ? "" : Convert.ToDateTime(jsonObject.ToDate.Value).ToString("yyyy-MM-dd")),
                                            clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, jsonObject.GenderId.Value),
                                            clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, jsonObject.GradeId.Value),
                                            clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, jsonObject.EmployeeTypeGoupId.Value),
                                            clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, jsonObject.EmployeeTypeId.Value),
                                            clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, jsonObject.EmployeeSubTypeId.Value)
                                            );
            // The tables and columns are exactly what the procedure produced, so an export that
            // depends on their layout changes whenever the procedure does.
            return ds;
        }
    }
}
