/*
 * Returns clinical report rows for a department group as JSON by parsing the JSON argument and
 * calling the opspGetClinicalReport stored procedure through clConnObj; a non-positive group or a
 * thrown exception yields an empty JSON string instead.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Serilog;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using Autofac;
using LordeFen.Portal;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult> OnGetGetClinicalReport(object Obj)
		{
			// The parse runs before the try, so its exceptions are not caught by the handler
			// below.
			dynamic
			obj = JObject.Parse(Obj.ToString());
            try
            {
				if(obj.DepartmentGroup > 0 ){
					string StoredProcedureName = "opspGetClinicalReport";
					// Rows map to SelectListItem; IsObsolete is always passed as false, and the
					// group id goes in as its string form.
					var getBirthdateByMrn =  await clConnObj.ExecuteSQLAsync<SelectListItem>(StoredProcedureName, CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
						clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, obj.DepartmentGroup.ToString()));
						return  new JsonResult(getBirthdateByMrn);
				}
				else
				{
					return new JsonResult("");
				}
			}
            catch (Exception ex)
            {
                // Logged failures return the same empty string as a non-positive group, so callers
                // cannot tell the two apart.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            
        }

    }
}
