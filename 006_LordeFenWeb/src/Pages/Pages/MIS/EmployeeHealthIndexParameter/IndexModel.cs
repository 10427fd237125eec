/*
 * Two POST page handlers parse a JSON request body, run a stored procedure filtered by the posted
 * ids and the signed-in user's organisation, and return the procedure's first result table as
 * JSON; one lists exam categories for an employee type, the other lists category items.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using Quartz.Util;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostExamCategoryAsync([FromBody] object str)
        {
            // The body must be a JSON object with an EmpTypeId property; if it is absent, reading
            // .Value on the null result throws at run time.
            dynamic Id = JObject.Parse(str.ToString());

            // Only rows with the obsolete flag false are requested, and Tables[0] requires the
            // procedure to return at least one result set.
            var rData = clConnObj.DataTableToJSON(((DataSet)await clConnObj.getDataSetAsync(
                clEnum.nameOfSP.sprEHExamCategoryGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, Id.EmpTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).Tables[0]);

            return new JsonResult(rData);
        }

        public async Task<JsonResult> OnPostCategoryItemAsync([FromBody] object str)
        {
            // Expects both ExamCategoryId and EmpTypeId in the body; their JSON values are passed
            // on without conversion to strings.
            dynamic Id = JObject.Parse(str.ToString());

            var rData = clConnObj.DataTableToJSON(((DataSet)await clConnObj.getDataSetAsync(
                clEnum.nameOfSP.sprEHCategoryItemsGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rExamCategoryId", SqlDbType.BigInt, Id.ExamCategoryId.Value),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.BigInt, Id.EmpTypeId.Value),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.TinyInt, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId))).Tables[0]);

            return new JsonResult(rData);
        }
    }
}
