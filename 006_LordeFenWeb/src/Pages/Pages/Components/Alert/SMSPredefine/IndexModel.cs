/*
 * Reads four filter values from a posted JSON body, passes each as an NVarChar parameter to the
 * sExamination.pExaminationSectorGet stored procedure, and returns the procedure's first result
 * table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSPredefine
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetSMSPredefineData([FromBody] object _object)
        {
            // The body object is turned back into text and parsed, so its Type, SectorId,
            // VerticalId and CompanyGroupID properties can be read dynamically; each must be
            // present.
            dynamic json = JObject.Parse(_object.ToString());
            DataSet ds = await clOnnObj.getDataSetAsync(
                "sExamination.pExaminationSectorGet",
                CommandType.StoredProcedure,
                clOnnObj.GetSqlParam(
                    "@rType",
                    SqlDbType.NVarChar,
                    json.Type.Value.ToString()),
                clOnnObj.GetSqlParam(
                    "@rSectorId",
                    SqlDbType.NVarChar,
                    json.SectorId.Value.ToString()),
                clOnnObj.GetSqlParam(
                    "@rVerticalId",
                    SqlDbType.NVarChar,
                    json.VerticalId.Value.ToString()),
                clOnnObj.GetSqlParam(
                    "@rCompanyGroupID",
                    SqlDbType.NVarChar,
                    json.CompanyGroupID.Value.ToString())
            );
            // Only the first result table is returned; any further tables the procedure yields are
            // ignored.
            return new JsonResult(clOnnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
    }
}
