/*
 * Handles AJAX posts from a compliance report criteria page, where each handler parses a JSON body
 * with Newtonsoft and answers with JSON. The report handler fills ddlExaminationType with the
 * examination types that match the chosen report, using either fixed entries or the common
 * controller, and returns the list. The other three handlers parse the body and return a new
 * Response. Every handler logs failures through Serilog and answers with an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Web.Controllers;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Codes 4 and 7, or the string "Periodic", add a "Periodic" entry with value "1". Codes 3
        /// and 8 add a "Pre Employment" entry with value "2". Codes 9 and 2 load types with filter
        /// "8", and any other value, such as 5, loads them with filter "7,8".
        /// </summary>
        public async Task<JsonResult> OnPostChangeReportDropDownAsync([FromBody] object Obj)
        {
            try
            {
                // Parsing as dynamic lets Report be compared with numbers and with a string. A
                // body that is not valid JSON throws here and goes to the catch.
                dynamic data = JObject.Parse(Obj.ToString());

                if (data.Report == 4)
                {
                    SelectListItem item = new SelectListItem();
                    item.Text = "Periodic";
                    item.Value = "1";
                    // Add appends to the existing list and does not replace it.
                    ddlExaminationType.Add(item);

                }
                else if (data.Report == 3)
                {
                    SelectListItem item = new SelectListItem();
                    item.Text = "Pre Employment";
                    item.Value = "2";
                    ddlExaminationType.Add(item);

                }
                else if (data.Report == 7)
                {
                    SelectListItem item = new SelectListItem();
                    item.Text = "Periodic";
                    item.Value = "1";
                    ddlExaminationType.Add(item);
                }
                else if (data.Report == 8)
                {
                    SelectListItem item = new SelectListItem();
                    item.Text = "Pre Employment";
                    item.Value = "2";
                    ddlExaminationType.Add(item);
                }
                else if (data.Report == "Periodic")
                {
                    SelectListItem item = new SelectListItem();
                    item.Text = "Periodic";
                    item.Value = "1";
                    ddlExaminationType.Add(item);
                }
                else if (data.Report == 9 || data.Report == 2)
                {
                    // This assignment replaces the whole list with the controller's result.
                    ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "8");
                }
                else
                {
                    ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Clients get an empty string instead of a list, so they must handle both shapes.
                return new JsonResult("");
            }
            return new JsonResult(ddlExaminationType);
        }

        /// <summary>
        /// An unparsable body is logged and answered with an empty string, as in the two handlers
        /// below.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] object Obj)
        {
            Response res = new();
            try
            {
                JObject data = JObject.Parse(Obj.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(res);
        }

        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            Response res = new();
            try
            {
                JObject data = JObject.Parse(Obj.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(res);
        }

        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            Response res = new();
            try
            {
                JObject data = JObject.Parse(Obj.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(res);
        }


    }
}
