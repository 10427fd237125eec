/*
 * Handles the page's Search POST by reading a JSON object of filter fields from the request body
 * and running one stored procedure with them. Each id field becomes an int, with 0 when it is
 * blank or absent, and each text field becomes a string, with "" when absent. The signed-in user's
 * org id from the session profile is sent alongside these fields. The first result table goes back
 * as a JSON array. Failures after the body is parsed are logged and return an empty array.
 */
using System;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The body is bound as a plain object and reparsed from its string form, so the keys read
        /// below must match the client's field names exactly.
        /// </summary>
        public async Task<JsonResult> OnPostSearch([FromBody] Object str)
        {
            // Created before the try so the return at the end still has a DataSet to read when
            // parsing a field or the query fails.
            System.Data.DataSet ds = new System.Data.DataSet();
            // Parse sits outside the try, so a body that is not a JSON object throws out of the
            // handler instead of being logged.
            JObject jSonObj = JObject.Parse(str.ToString());
            try
            {

                // Every id below follows one rule. A JSON null or empty string gives "" from
                // ToString and leaves 0. An absent key makes null != "" true, and Convert.ToInt32
                // on the null token also returns 0. For example "12" or 12 becomes 12, while "abc"
                // throws FormatException, lands in the catch and yields an empty result.
                int sectorId = 0;
                if (jSonObj["BussinessId"]?.ToString() != "")
                {
                    sectorId = Convert.ToInt32(jSonObj["BussinessId"]);
                }

                int verticalId = 0;
                if (jSonObj["VericalId"]?.ToString() != "")
                {
                    verticalId = Convert.ToInt32(jSonObj["VericalId"]);
                }

                int companyGroupId = 0;
                if (jSonObj["CompanyGroupId"]?.ToString() != "")
                {
                    companyGroupId = Convert.ToInt32(jSonObj["CompanyGroupId"]);
                }

                int employeeCompanyId = 0;
                if (jSonObj["CompanyId"]?.ToString() != "")
                {
                    employeeCompanyId = Convert.ToInt32(jSonObj["CompanyId"]);
                }

                int locationMainGroupId = 0;
                if (jSonObj["LocationMainId"]?.ToString() != "")
                {
                    locationMainGroupId = Convert.ToInt32(jSonObj["LocationMainId"]);
                }

                int locationSubGroupId = 0;
                if (jSonObj["LocSubGroupId"]?.ToString() != "")
                {
                    locationSubGroupId = Convert.ToInt32(jSonObj["LocSubGroupId"]);
                }

                int locationId = 0;
                if (jSonObj["LocationId"]?.ToString() != "")
                {
                    locationId = Convert.ToInt32(jSonObj["LocationId"]);
                }

                int storeLocationId = 0;
                if (jSonObj["SubLocationId"]?.ToString() != "")
                {
                    storeLocationId = Convert.ToInt32(jSonObj["SubLocationId"]);
                }

                int functionId = 0;
                if (jSonObj["FunctionId"]?.ToString() != "")
                {
                    functionId = Convert.ToInt32(jSonObj["FunctionId"]);
                }

                int departmentGroupId = 0;
                if (jSonObj["DepartmentGroupId"]?.ToString() != "")
                {
                    departmentGroupId = Convert.ToInt32(jSonObj["DepartmentGroupId"]);
                }

                // Text filters fall back to "" when the key is missing, and a JSON null also
                // becomes "" through ToString.
                string employeeCode = (jSonObj["EmpCode"]?.ToString() ?? "");
                string employeeLname = (jSonObj["EmpLName"]?.ToString() ?? "");
                string employeeFname = (jSonObj["EmpFName"]?.ToString() ?? "");
                string subject = (jSonObj["Subject"]?.ToString() ?? "");
                string msgText = (jSonObj["Message"]?.ToString() ?? "");

                // Read last but follows the same blank-or-absent-means-0 rule as the other ids.
                int departmentId = 0;
                if (jSonObj["DepartmentId"]?.ToString() != "")
                {
                    departmentId = Convert.ToInt32(jSonObj["DepartmentId"]);
                }


                // All seventeen parameters are always sent, with 0 or "" standing for any filter
                // the client left blank. The org id is taken from the session profile rather than
                // the request body, and its string form is passed to an Int parameter.
                ds = await clConnObj.getDataSetAsync("[sAlert].[pSendMobileGetDataSetExcel]", System.Data.CommandType.StoredProcedure,

                                                                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),

                                                                        clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, sectorId),

                                                                        clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, verticalId),

                                                                        clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, companyGroupId),

                                                                        clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, employeeCompanyId),

                                                                        clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, locationMainGroupId),

                                                                        clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, locationSubGroupId),

                                                                        clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, locationId),

                                                                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, storeLocationId),

                                                                        clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, functionId),

                                                                        clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, departmentGroupId),

                                                                        clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, employeeCode),

                                                                        clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.VarChar, employeeLname),

                                                                        clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.VarChar, employeeFname),

                                                                        clConnObj.GetSqlParam("@rSubject", System.Data.SqlDbType.VarChar, subject),

                                                                        clConnObj.GetSqlParam("@rMsgText", System.Data.SqlDbType.VarChar, msgText),

                                                                        clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, departmentId));

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so ds stays the empty DataSet from
                // before the try.
                Serilog.Log.Error(ex, ex.Message);
            }
            // An empty DataSet has no tables, so an empty DataTable stands in and the client
            // receives an empty array. Only the first table is returned, even if the procedure
            // yields more.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables.Count > 0 ? ds.Tables[0] : new System.Data.DataTable(), false));
        }



    }
}
