/*
 * Returns examination records filtered by type, sector, vertical and company group as JSON. The
 * request object is read as JSON text, and four of its values go to a stored procedure through the
 * shared connection helper. Only the first result table is sent back.
 */
using ClosedXML.Excel;
using LordeFen.Core.Common;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static System.Runtime.InteropServices.JavaScript.JSType;
using System.Data;
using DocumentFormat.OpenXml.InkML;


namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> getExamiationbySector(object str)
        {
            // Type, SectorId, VerticalId and CompanyGroupID must all be present, because reading
            // .Value on a missing property throws before any query runs.
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationSectorGet", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rType", SqlDbType.Int, obj.Type.Value.ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, obj.SectorId.Value.ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, obj.VerticalId.Value.ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, obj.CompanyGroupID.Value.ToString()));
            // Any further result sets the procedure returns are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
