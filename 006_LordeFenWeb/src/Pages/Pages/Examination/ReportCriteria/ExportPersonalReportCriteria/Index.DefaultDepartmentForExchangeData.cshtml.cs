/*
 * Returns a department drop-down list as JSON, limited to non-obsolete rows of the current user's
 * organisation and narrowed by employee type when one is given. The request payload is parsed as
 * JSON, and a positive EmployeeType selects the query that takes the extra type parameter. Any
 * failure is logged and answered with an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages;
using System.Data;
using System;
using Newtonsoft.Json;
using Autofac;
using Newtonsoft.Json.Linq;
using Serilog;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
      
        public async Task<JsonResult> OnGetDefaultDepartmentForExchangeData(object Obj)
        {
            try
            {
                // Obj is turned back into text and parsed, so a payload that is not a JSON object
                // throws and ends in the catch.
                dynamic data = JObject.Parse(Obj.ToString());
                JsonResult objReturn;
                // Zero or a negative type takes the organisation-only query instead.
                if (data.EmployeeType > 0)
                {
                    string strSQL = mr.auol.s;
                    // Each value is passed as text and typed by its SqlDbType, so the bit
                    // parameter is sent as "False".
                    var result = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                     this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                     this.clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, data.EmployeeType.ToString())
                     );

                 objReturn= new JsonResult(result);

                }
                else
                {
                   string strSQL = mr.auok.s;
                var result = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                     this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));


                    objReturn= new JsonResult(result);

}
                // Both branches assign objReturn, so it is always set here.
                return objReturn;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure callers get an empty string rather than a list, so client code must
                // handle both shapes.
                return new JsonResult("");
            }


        }


    }
}
