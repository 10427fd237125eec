using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    /// <summary>
    /// Page Model for Diagnosis Search page under Health Tracker
    /// </summary>
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Invokes a stored procedure and returns data to populate the diagnosis search.
        /// </summary>
        /// <param name="str">Page-state properties sent from the client.</param>
        /// <returns>entities converted to JSON response</returns>
        public async Task<JsonResult> OnPostGetExamListAsync(object str)
        {
            // The posted body must parse as a JSON object carrying a MainTypeId value, or this or
            // the next statement throws.
            dynamic jsonProperties = JObject.Parse(str.ToString());
            // The organisation id is read from the user's session rather than the posted data, so
            // the returned groups are always limited to the caller's own organisation.
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jsonProperties.MainTypeId.Value.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            // Only the first result table is returned. Indexing fails if the procedure yields
            // none.
            JsonResult jsonResult = new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));

            return jsonResult;
        }
    }
}
