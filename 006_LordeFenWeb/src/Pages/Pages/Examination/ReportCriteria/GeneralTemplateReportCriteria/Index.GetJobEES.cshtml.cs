/*
 * Returns employee types as select-list items for the report criteria page, limited to
 * non-obsolete types in the signed-in user's organisation. When a positive group id is posted, the
 * results are also limited to that group. The posted object is read as JSON, and any query error
 * is logged.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        #region OCUCARE2-4770

        public async Task<JsonResult> OnPostGetJobEES(object Obj)
        {
            // Obj must render as JSON object text, because this parse sits outside the try and any
            // parse exception is not caught here.
            dynamic json = JObject.Parse(Obj.ToString());

            try
            {
                // A group of zero or below takes the second branch, which sends no group
                // parameter.
                if (json.EmployeeTypeGroup > 0)
                {
                    var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql.ListEmployeeType, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, json.EmployeeTypeGroup.ToString()));

                    return new JsonResult(data);
                }
                else
                {
                    var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql.ListEmployeeType, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    return new JsonResult(data);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure callers receive an empty string rather than a list, so client code
                // must handle both shapes.
                return new JsonResult("");
            }
        }

        #endregion

    }
}
