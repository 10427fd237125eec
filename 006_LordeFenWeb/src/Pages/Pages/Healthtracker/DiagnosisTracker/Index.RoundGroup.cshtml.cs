/*
 * Posts an examination type, fetches its round groups for the session user's organisation through
 * a stored procedure, and returns the first result table as a JSON array, or an empty string on
 * any error.
 */
#region Reference

using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Data;
using System.Dynamic;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

#endregion

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostRoundGroup([FromBody] object Obj)
        {
            try
            {
                // A body without ExaminationType yields null here, so the ToString below throws
                // and ends in the catch.
                dynamic dm = JObject.Parse(Obj.ToString());

                DataSet result = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, dm.ExaminationType.ToString()),
                    clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );

                return new JsonResult(clConnObj.DataTableToJSONArray(result.Tables[0], false));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure, callers get an empty string, not an array.
                return new JsonResult("");
            }
        }
    }
}
