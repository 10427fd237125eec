/*
 * Returns, as JSON, the inspection dates that a stored procedure lists for one canteen, limited to
 * the organisation of the signed-in user.
 */
#region "Using"
using System;
using System.Threading.Tasks;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using System.Security.Claims;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Net.Http;
using Microsoft.AspNetCore.Http.Features;
using static System.Runtime.InteropServices.JavaScript.JSType;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Data.Common;

using System.Net.NetworkInformation;
using System.Text.Json;

using ClosedXML.Excel;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Runtime.Intrinsics.Arm;
using Microsoft.Data.SqlClient;
#endregion

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public partial class CommonCanteenInspectionDetail
    {
        public async Task<JsonResult> GetInspectionDateListGet(dynamic Obj)
        {
            // Obj is turned into text and parsed again, so it must serialise to a JSON object with
            // a CanteenId property.
            dynamic jsParameter = JObject.Parse(Obj.ToString());

            // The organisation id comes from the session, not from Obj.
            DataSet dsResult = await clConnObj.getDataSetAsync("[sCanteen].[pInspectionDateListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rCanteenId", System.Data.SqlDbType.Int, jsParameter.CanteenId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            // Only the first result table is converted; any further result sets are ignored.
            string jsonResult = clConnObj.DataTableToJSONArray(dsResult.Tables[0], false);
            // Wrapping a string in JsonResult sends a quoted JSON string holding the array text,
            // not a bare array.
            return new JsonResult(jsonResult);
        }
    }
}
