/*
 * Serves a Razor Pages GET handler that returns employee types as select-list items in JSON,
 * scoped to the signed-in user's organisation from SecuritySession. A positive EmployeeType in the
 * JSON argument picks a query that also takes that type id; any other value runs the query without
 * it. Failures are logged and produce an empty JSON string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetEmployeeTypeWhereSupervisor(object Obj)
        {
            try
            {
                // Obj is read as JSON text, so a payload that does not parse throws and is handled
                // by the catch block below.
                dynamic form = JObject.Parse(Obj.ToString());
                // Only a value above zero takes this branch; for example, EmployeeType 3 is sent
                // as "@rEmployeeTypeId" = "3", while 0 or a negative value falls through to the
                // else branch.
                if (form.EmployeeType > 0)
                {

                    String SQLSupervisedBy2 = Resource.SQLGetEmployeeType;
                    // Each value is passed as a string, including the bit flag as "False".
                    var SelectListItem = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLSupervisedBy2, System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, form.EmployeeType.ToString()));
                    return new JsonResult(SelectListItem);
                }
                else
                {

                    String SQLSupervisedBy = Resource.SQLGetAllEmployeeType;
                    var parameters1 = new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    };
                    // Same organisation and obsolete-flag parameters as above, without the
                    // employee type id.
                    IEnumerable<SelectListItem> SelectListItem = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLSupervisedBy, System.Data.CommandType.Text, parameters1);
                    return new JsonResult(SelectListItem);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                // On failure the response body is a JSON string, not a list, so the client has to
                // handle both shapes.
                return new JsonResult("");
            }

        }
    }
}
