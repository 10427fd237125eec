/*
 * Returns, as JSON, the non-obsolete clinics whose location group belongs to the posted department
 * group, as value/text pairs for an autocomplete list, or an empty string when no positive group
 * is given or the lookup throws.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Data;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetClinicAutoCompleteList([FromBody] object Obj)
        {
            dynamic jsonObj = JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive department group id reaches the database.
                if (jsonObj.DepartmentGroup > 0)
                {

                    // ClinicId is converted to nvarchar so it fills the string Value of each
                    // SelectListItem.
                    var res = await clConnObj.ExecuteSQLAsync<SelectListItem>("select convert(nvarchar,ClinicId) Value, ClinicName Text from ClinicList where LocationGroupId in (select LocationGroupId from LocationGroup where DepartmentGroupId = @rDepartmentGroupId) and IsObsolete = @rIsObsolete", CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonObj.DepartmentGroup.ToString()));
                    return new JsonResult(res);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // After logging, the client gets the same empty string as when no group is given.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
