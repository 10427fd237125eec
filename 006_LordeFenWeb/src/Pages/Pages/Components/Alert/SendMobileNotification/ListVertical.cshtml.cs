/*
 * Exposes a page handler that takes a JSON body with Type, SectorId, VerticalId and CompanyGroupID
 * and passes each as an integer parameter to the stored procedure
 * sExamination.pExaminationSectorGet through the shared clConnObj helper. It returns the first
 * result table as a JSON array. The query-bound properties carry page context, but the handler
 * does not read them.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification
{
    public partial class IndexModel : MasterPageModel
    {
        [BindProperty(SupportsGet = true)]
        public string PageTypeName { get; set; }

        [BindProperty(SupportsGet = true)]
        public string PageTypeText { get; set; }

        [BindProperty(SupportsGet = true)]
        public string PageType { get; set; }

        [BindProperty(SupportsGet = true)]
        public string MenuCode { get; set; }

        [BindProperty(SupportsGet = true)]
        public bool select { get; set; }

        public async Task<IActionResult> OnPostAsyncSectorGet([FromBody] object _object)
        {
            // Parsing sits outside the try, so malformed JSON propagates instead of producing the
            // status reply below.
            dynamic ocObj = JObject.Parse(_object.ToString());

            try
            {
                DataSet dataSet = await clConnObj.getDataSetAsync(
                                        "sExamination.pExaminationSectorGet"
                                        , CommandType.StoredProcedure
                                        , clConnObj.GetSqlParam("@rType", SqlDbType.Int, ocObj.Type.Value.ToString())
                                        , clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ocObj.SectorId.Value.ToString())
                                        , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ocObj.VerticalId.Value.ToString())
                                        , clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, ocObj.CompanyGroupID.Value.ToString())
                                    );

                // Only Tables[0] is used, so any further result sets the procedure returns are
                // dropped.
                return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0], false));
            }
            catch (Exception ex)
            {
                // A failure here, including a missing request field, returns status text with the
                // exception message appended right after the failure word.
                return new JsonResult("{\"status\":\"ไม่สำเร็จ" + ex.Message + "\"}");
            }
        }
    }
}
