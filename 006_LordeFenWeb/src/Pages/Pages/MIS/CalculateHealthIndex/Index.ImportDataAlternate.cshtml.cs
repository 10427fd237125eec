/*
 * Validates a request to import health-index scores for a period and forwards it to the import
 * API, answering with a JSON success flag and message. It checks the period name and the company
 * selection, keeps only the companies that the company-options endpoint returns, then posts the
 * whole dynamic object to the bulk score import endpoint.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;   
using LordeFen.Core.Business.WellnessBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Web;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnGetImportData(dynamic Obj)
        {
            if (string.IsNullOrEmpty(Obj.PeriodName))
            {
                return new JsonResult(new { success = false, message = "Period Name is required." });
            }

            if (Obj.PeriodName.Length > 20)
            {
                return new JsonResult(new { success = false, message = "Period Name cannot exceed 20 characters." });
            }

            if (Obj.Companys == null || Obj.Companys.Count == 0)
            {
                return new JsonResult(new { success = false, message = "Please select at least one company." });
            }

            var comp = await API.GetResponse<List<SelectListItem>>("api/Import/GetCompanyOptions", new ComCompanyCriteria());
            // Keeps each option value found in the submitted list; for example, submitted A, B, X
            // against options A, B gives A, B. The query is deferred, so it runs again at ToList.
            var kvalid = comp.Where(o => (bool)Obj.Companys.Contains(o.Value)).Select(o => o.Value);
            if (kvalid.Count() == 0)
            {
                return new JsonResult(new { success = false, message = "No data found" });
            }

            // Replaces the submitted list so unknown companies never reach the import call.
            Obj.Companys = kvalid.ToList();


            ImportBulkMHIScoreResponse result = await API.GetResponse<ImportBulkMHIScoreResponse>("api/Import/ImportBulkMHIScore", (object)Obj);
            // Only a Result of "0" counts as failure; any other value returns success with the
            // ImportId.
            if (result.Result == "0")
            {
                return new JsonResult(new { success = false, message = result.Message ?? "Import submission failed." });
            }

            return new JsonResult(new { success = true, message = result.Message ?? "Import Successfully", importId = result.ImportId });
        }
    }
}
