/*
 * Returns, as JSON for a Razor Pages POST handler, the examination main types that fit the report
 * type chosen in the request body.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Portal;
using LordeFen.Web.Controllers;
using Serilog;
using System;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostChangeddlReportTypeAsync([FromBody] dynamic Obj)
        {
            // Parsing happens before the try block, so a body that is not valid JSON throws out of
            // the handler instead of being logged.
            dynamic jObject = JObject.Parse(Obj.ToString());

            try
            {
                if (jObject.Report > 0)
                {
                    // Report values 10048 and 10049 get the wider type-code list; every other
                    // positive value gets only codes 7 and 8.
                    if (jObject.Report == 10048 || jObject.Report == 10049)
                    {
                        // The result is also stored in the page's ddlExaminationType property.
                        ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "2,3,4,5,7,8,9");
                        return new JsonResult(ddlExaminationType);
                    }
                    else
                    {
                        ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
                        return new JsonResult(ddlExaminationType);
                    }

                }

                // A Report of zero or less yields an empty JSON string rather than a list.
                return new JsonResult("");
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); return new JsonResult(""); }
        }
    }
}
