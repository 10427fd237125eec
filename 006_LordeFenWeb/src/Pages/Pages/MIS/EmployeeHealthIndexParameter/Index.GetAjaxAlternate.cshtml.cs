/*
 * Handles an AJAX POST by awaiting the page's grid data load, then answers with an empty JSON
 * string whether the load succeeds or throws.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.Portal;
using LordeFen.SessionHelper;
namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages routes a POST with handler name GetAjax to this method.
        /// </summary>
        public async Task<JsonResult> OnPostGetAjax()
        {
            try
            {
                string str = "";
                DataTableAjaxPostModel AjaxPostModel = new DataTableAjaxPostModel();
                // str is always empty at this point, so the grid load always runs.
                if (string.IsNullOrEmpty(str))
                {
                    await Get_Grid_Data();
                }

            }
            catch (Exception ex)
            {
                // An exception from the load produces the same empty JSON response as success.
                return new JsonResult("");

            }
            return new JsonResult("");
        }
    }
}
