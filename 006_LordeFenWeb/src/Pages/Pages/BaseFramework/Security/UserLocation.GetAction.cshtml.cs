/*
 * Answers a Razor Pages POST handler by returning the base model's GetApply result as JSON.
 */
#pragma warning disable 1591

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using LordeFen.Web;

    public partial class UserLocationModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages routes this method for POST requests whose handler name is GetAction.
        /// </summary>
        public async Task<IActionResult> OnPostGetActionAsync() => Json(base.GetApply());
    }
}
