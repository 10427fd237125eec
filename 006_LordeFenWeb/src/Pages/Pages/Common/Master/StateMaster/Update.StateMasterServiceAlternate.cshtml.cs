/*
 * Razor page model that sends edits and deletions of a state record to an injected state-master
 * service, passing the user and scheme code read from session. Each handler checks the returned
 * status. On 405 it puts a looked-up message in TempData and redirects back with the encoded name
 * and id plus the nav id. Otherwise it shows a fixed message and redirects with only the encoded
 * nav id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.Common.Master.StateMaster
{
    using LordeFen.Core.Common;

    public class UpdateModel : PageModel
    {
        private readonly LordeFen.Application.Interface.Common.Master.IStateMasterService stateMaster;
        public UpdateModel(LordeFen.Application.Interface.Common.Master.IStateMasterService stateMaster)
        {
            this.stateMaster = stateMaster;
        }

        #region Properties

        [BindProperty] public int StateId { get; set; } = 0;
        [BindProperty] public string? StateName { get; set; } = null;
        [BindProperty] public int CountryId { get; set; } = 0;
        [BindProperty] public bool IsObsolete { get; set; } = false;
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>? CountryList { get; set; }
        /// <summary>
        /// Posted back with the form so that each redirect can carry the navigation id onward.
        /// </summary>
        [BindProperty] public string? hdnNavId { get; set; } = null;

        public string? ScreenName { get; set; } = null;
        public bool AllowAdd { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowView { get; set; } = false;
        public bool AllowDelete { get; set; } = false;

        #endregion

        [ValidateAntiForgeryToken]
        public async Task<IActionResult> OnPostSaveAsync()
        {
            var userId = HttpContext.Session.GetString("UserId");
            var sCode = HttpContext.Session.GetString("SchemeCode");

            // StateName and the session UserId and SchemeCode are dereferenced with null-forgiving
            // operators, so they must be present. The name is upper-cased, then trimmed, before it
            // is sent.
            var Result = await stateMaster.UpdateAsync(StateId, StateName!.ToUpper().Trim(), CountryId, IsObsolete, userId!.ToString(), sCode!);

            // Only status 405 counts as failure here. Any other code, such as 200 or 500, takes
            // the success branch.
            if (Result.StatusCode == 405)
            {
                TempData["ErrorMessage"] = MessageStore.Get(Result.Message!.ToString());
                return RedirectToPage(new { Name = @Common.Encode(StateName), Id = @Common.Encode(StateId.ToString()), hdnNavId = hdnNavId });
            }
            else
            {
                TempData["Message"] = MessageStore.Get("BCOMMON_1003P");
                return RedirectToPage(new { EncNavId = @Common.Encode(hdnNavId) });
            }
        }

        [ValidateAntiForgeryToken]
        public async Task<IActionResult> OnPostDeleteAsync()
        {
            var userId = HttpContext.Session.GetString("UserId");
            var sCode = HttpContext.Session.GetString("SchemeCode");

            // Deletion needs only the bound StateId. StateName is used only to rebuild the
            // redirect after a 405.
            var Result = await stateMaster.DeleteAsync(StateId, userId!.ToString(), sCode!);

            if (Result.StatusCode == 405)
            {
                TempData["ErrorMessage"] = MessageStore.Get(Result.Message!.ToString());
                return RedirectToPage(new { Name = @Common.Encode(StateName), Id = @Common.Encode(StateId.ToString()), hdnNavId = hdnNavId });
            }
            else
            {
                TempData["ErrorMessage"] = MessageStore.Get("BCOMMON_1005P");
                return RedirectToPage(new { EncNavId = @Common.Encode(hdnNavId) });
            }
        }
    }
}
