/*
 * Returns the examination round groups for the signed-in user's organisation, filtered by the
 * posted examination type, as a JSON array built from the stored procedure's first result table.
 */
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex;

public partial class IndexModel : MasterPageModel
{
    #region "Get Ddl Item"

    public async Task<IActionResult> OnGetddlItem(object Obj)
    {
        try
        {
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            // The type id is converted to int and then back to a string; a missing or non-numeric
            // ddlExaminationTypeId throws and is handled by the catch.
            System.Data.DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, Convert.ToInt32(obj.ddlExaminationTypeId.Value).ToString()));

            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // Any failure returns an empty JSON string instead of an array, so callers must handle
            // both shapes.
            return new JsonResult("");
        }
    }

    #endregion
}
