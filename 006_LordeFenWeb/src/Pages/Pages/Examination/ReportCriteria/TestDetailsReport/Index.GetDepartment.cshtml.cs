namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    #region Using Directives

    using Microsoft.AspNetCore.Http.HttpResults;

    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Data.SqlClient;

    using Microsoft.Extensions.Configuration;


    using Quartz.Util;
    using Serilog;


    using System;
    using System.Data;
    using System.Threading.Tasks;
    using LordeFen.Core.Common;

    using static LordeFen.Web.Program;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    #endregion

    /// <summary>Represents the Page Model Class for Test Details Report Index Page.</summary>
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>Represents the Page Method to get Department Datas on selection Change.</summary>
        /// <param name="Obj">Represents the Request Params.</param>
        /// <remarks>This Method will handle the Post Request.It returns the Json Result.</remarks>
        public async Task<JsonResult> OnPostGetDepartment(object Obj)
        {
            // The body is parsed before the try block, so malformed or non-object JSON throws out
            // of the handler instead of returning the empty result.
            dynamic JsnObj = JObject.Parse(Obj.ToString());
            try
            {
                // A group id of zero or below skips the database call.
                if (JsnObj.DepartmentGroup > 0)
                {
                    string strProcName = StoredProceduresConstant.GetControlDropDownList;
                    // Passing false for the obsolete flag limits the list to active departments.
                    var dtDB = await clConnObj.ExecuteSQLAsync<SelectListItem>(strProcName, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, JsnObj.DepartmentGroup.ToString()));
                    return new JsonResult(dtDB);
                }
                // This returns the same empty string as the error path, so the caller cannot tell
                // the two apart.
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
