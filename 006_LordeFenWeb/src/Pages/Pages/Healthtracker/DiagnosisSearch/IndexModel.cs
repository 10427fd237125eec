/*
 * Page handlers that parse a JSON request body, query through the shared connection object, and
 * return the first result table as JSON.
 */
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        #region COMMON events

        /// <summary>
        /// The SQL builds one HTML option string in a variable: an ALL entry with value 0, then one
        /// option per vertical row, returned as a single VerticalRes value.
        /// </summary>
        public async Task<JsonResult> OnPostGetAllVertical(object str)
        {
            dynamic data = JObject.Parse(str.ToString());
            string lSql = "declare @lVerticalRes varchar(max)=''";
            lSql += " select @lVerticalRes = @lVerticalRes + '<option value=0> -- ALL -- </option>'";
            lSql += " select @lVerticalRes = @lVerticalRes + '<option value=' + convert(varchar(max), VerticalId) + '>' +  VerticalName + '</option>'";
            // Only non-obsolete verticals of the sector sent as BusinessId are listed; if none
            // match, just the ALL option remains.
            lSql += " from sHrm.tVerticalMaster where IsObsolete = @rIsObsolete and SectorId = @rSectorId ";
            lSql += " select @lVerticalRes as VerticalRes";
            DataSet lCmd = await clConnObj.getDataSetAsync(lSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, data.BusinessId.Value.ToString()));
            
            var jsonData = clConnObj.DataTableToJSON(lCmd.Tables[0]);
            return new JsonResult(jsonData);
        }
        
        public async Task<JsonResult> OnPostGetAllTip(object str)
        {
            dynamic data = JObject.Parse(str.ToString());
            // The organization id comes from the session user profile, not the request;
            // ParameterId is passed as a varchar tracker id.
            DataSet lCmd = await clConnObj.getDataSetAsync("sExamination.pDiagnosisTrackerTipsGetByIds", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rTrackerId", SqlDbType.VarChar, data.ParameterId.Value));
            
            var jsonData = clConnObj.DataTableToJSON(lCmd.Tables[0]);
            return new JsonResult(jsonData);
        }
        #endregion
        
        
    }
}
