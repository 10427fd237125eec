/*
 * Fills a dropdown via a JSON GET handler: it reads a department group id from the request object,
 * runs a stored procedure for that group and returns the rows as select-list items. A missing
 * selection and a failure both yield an empty string result.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.OpenApi.Validations;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetReloadDropdownDepartmentGroupAsync(object Obj)
        {
            // The argument is turned back into a string and parsed as JSON; this parse sits
            // outside the try, so its exceptions are not logged here.
            dynamic _data = JObject.Parse(Obj.ToString());

            try
            {
                // Zero or negative ids skip the database call.
                if (_data.DepartmentGroup > 0)
                {
                    string CheckMedicalRecord = "m.rCheckMedicalRecord";
                    // Parameter values are passed as strings with their SQL types, so false
                    // becomes "False" for the bit.
                    var ListEmployees = clConnObj.ExecuteSQLAsync<SelectListItem>(CheckMedicalRecord, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                        , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, _data.DepartmentGroup.ToString()));
                    var Task = await ListEmployees;


                    return new JsonResult(Task);
                }
                else
                {
                    return new JsonResult("");
                }
                    
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets the same empty result as for no selection.
                return new JsonResult("");
            }
        }
    }
}
