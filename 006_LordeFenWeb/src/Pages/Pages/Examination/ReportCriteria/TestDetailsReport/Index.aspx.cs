/*
 * Supplies the employee drop-down for the test details report. The client posts a JSON body, and
 * the handler picks one of two queries by employee type and returns the matches as SelectListItem
 * JSON. Both queries are scoped to the signed-in user's organisation and pass false for the
 * obsolete flag.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        #region "Get Employee List"
        /// <summary>
        /// Expects the body to be a JSON object carrying an EmployeeType field.
        /// </summary>
        public async Task<JsonResult> OnPostLoadEmployeeTypeAsync([FromBody] object Obj)
        {
            // Parsing runs before the try block, so a body that is not a JSON object raises its
            // exception out of the handler instead of returning the empty result.
            dynamic jsonObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {

                // For example, EmployeeType 3 runs the filtered query with @rEmployeeTypeId "3",
                // while 0 or a negative value falls through to the unfiltered list.
                if (jsonObj.EmployeeType > 0)
                {
                    string query = Queries.GetEmployeeNameByEmpType;
                    var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text,
                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, jsonObj.EmployeeType.ToString())
                                                    );

                    return new JsonResult(list);
                }
                else
                {
                    // Takes the same parameters as the filtered branch, minus the employee type.
                    string query = Queries.GetEmployeeName;
                    var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text,
                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                                    );

                    return new JsonResult(list);
                }
            }

            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // The client gets a JSON empty string rather than an empty array, so callers must
                // handle both shapes.
                return new JsonResult("");
            }
        }

        #endregion
    }
}
