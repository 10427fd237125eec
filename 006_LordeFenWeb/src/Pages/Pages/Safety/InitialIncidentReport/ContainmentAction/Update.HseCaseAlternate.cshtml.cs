/*
 * Handles two POST actions on a containment-action page of an incident report: saving a status
 * change and deleting a row. Each handler gets an HseCaseController through InitController and
 * calls it with the bound IncidentId, HdnDetailId and either a status or a delete flag. A returned
 * message containing "again" closes the session and sends the user to login. An empty message or
 * PageStatus becomes an exception whose text is stored in TempData. A PageStatus parsing as true
 * counts as success, one exact status string maps to its own error, and other outcomes redirect
 * back to the update page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helpers;
using LordeFen.Infrastructure.Software.Safety.HseCaseAgg;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common.ViewComponents.EmployeeView;
using Range = LordeFen.Core.Brokers.UtilBro.Range;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.ContainmentAction
{
    /// <summary>
    /// Access to the page is gated by CustomAuthorization with the two listed operation codes.
    /// </summary>
    [CustomAuthorization(Operations = "121,121_90")]
    public class UpdateModel : BasePageModel
    {
        /// <summary>
        /// This constructor sets no ImportFileTypes; only the factory constructor below builds it.
        /// </summary>
        public UpdateModel() { }

        public UpdateModel(IControllerInitFactory initFactory) : base(initFactory)
        {
            // The import path and EntityName are joined with no separator added, so the path must
            // already end where the entity name should begin.
            ImportFileTypes = Path.ImportFileTypePath + EntityName;
        }

        /// <summary>
        /// Page-level id, sent back as the route value id on every redirect to the update page
        /// except the one after a successful save.
        /// </summary>
        [BindProperty]
        public int HdnId { get; set; }

        /// <summary>
        /// Incident the containment action belongs to; passed to the controller and echoed in
        /// redirects as IncidentIdr.
        /// </summary>
        [BindProperty]
        public int IncidentId { get; set; }

        /// <summary>
        /// Identifies the containment action row that save and delete act on.
        /// </summary>
        [BindProperty]
        public int HdnDetailId { get; set; }

        /// <summary>
        /// SupportsGet lets the date filters bind from the query string on GET as well as from
        /// posted forms.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public DateTime? FromDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Only this status is sent by the save handler; the other bound form fields below are not
        /// passed to the controller here.
        /// </summary>
        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> StatusList { get; set; }

        [BindProperty]
        public string ActionDescription { get; set; }

        [BindProperty]
        public string LocationName { get; set; }

        [BindProperty]
        public string Implementation { get; set; }

        [BindProperty]
        public string TargetDate { get; set; }

        [BindProperty]
        public long ResponsibleEmployeeId { get; set; }

        [BindProperty]
        public string ResponsibleEmployeeCode { get; set; }

        [BindProperty]
        public string ResponsibleEmployeeName { get; set; }

        [BindProperty]
        public bool CheckHavePermission { get; set; }

        public async Task<IActionResult> OnPostSaveDetails()
        {
            if (ModelState.IsValid)
            {
                ContainmentActionVm ContainmentActionVm = null;
                try
                {
                    // If InitController returns null the result stays null, and the check below
                    // turns that into a SavingUnsuccessfull error.
                    ContainmentActionVm = this.InitController<HseCaseController>(true)?.UpdateContainmentAction(IncidentId, HdnDetailId, StatusId);

                    if (!string.IsNullOrEmpty(ContainmentActionVm?.Message))
                    {
                        // A message containing the word again is treated as an ended login: the
                        // session is closed and the user goes to the login page, skipping all
                        // other handling.
                        if (ContainmentActionVm.Message.Contains("again"))
                        {
                            CurrentController?.CloseSession();
                            return RedirectToPage(Path.LoginPath);
                        }
                    }

                    // Both a message and a PageStatus are required; otherwise the thrown text
                    // reaches TempData through the catch below.
                    if (string.IsNullOrEmpty(ContainmentActionVm?.Message) || string.IsNullOrEmpty(ContainmentActionVm.ContainmentAction.PageStatus))
                        throw new Exception(Message.SavingUnsuccessfull);
                }
                catch (Exception aError)
                {
                    // Errors containing either safety-officer marker are rewritten by
                    // HseCaseBusinessLogic.GetUser before display; all others show their raw text.
                    if (aError.Message.Contains("CaseCreatedSafetyOfficer") || aError.Message.Contains("AssignUsersSafetyOfficer"))
                        TempData[Message.ErrorMessage] = HseCaseBusinessLogic.GetUser(aError.Message);
                    else
                        TempData[Message.ErrorMessage] = aError.Message;
                }
                // Success only when PageStatus parses as true, so True or true pass while False or
                // any other text falls through; this redirect carries no id route values.
                if (ContainmentActionVm != null && !string.IsNullOrEmpty(ContainmentActionVm.ContainmentAction.PageStatus) && bool.TryParse(ContainmentActionVm.ContainmentAction.PageStatus, out bool saved) && saved)
                {
                    TempData["Message"] = Message.SaveSuccess;
                    return RedirectToPage(Path.UpdatePath);
                }
                else if (ContainmentActionVm?.ContainmentAction?.PageStatus == "Already Exists")
                {
                    TempData[Message.ErrorMessage] = Message.AlreadyExists;
                    return RedirectToPage(Path.UpdatePath, new
                    {
                        id = HdnId,
                        IncidentIdr = IncidentId
                    });
                }
            }

            // Peek reads TempData without marking it for removal; for example, PageStatus False
            // with a message set stores no error, so model-state errors fill it here.
            if (!ModelState.IsValid || TempData.Peek(Message.ErrorMessage) == null)
                TempData[Message.ErrorMessage] = ModelStateErrors();
            return RedirectToPage(Path.UpdatePath, new
            {
                id = HdnId,
                IncidentIdr = IncidentId
            });
        }

        public async Task<IActionResult> OnPostDelete()
        {
            if (ModelState.IsValid)
            {
                ContainmentActionVm ContainmentActionVm = null;
                try
                {
                    // Same flow as the save handler, with DeleteContainmentAction and a true flag
                    // in place of the status.
                    ContainmentActionVm = this.InitController<HseCaseController>(true)?.DeleteContainmentAction(IncidentId, HdnDetailId, true);

                    if (!string.IsNullOrEmpty(ContainmentActionVm?.Message))
                    {
                        if (ContainmentActionVm.Message.Contains("again"))
                        {
                            CurrentController?.CloseSession();
                            return RedirectToPage(Path.LoginPath);
                        }
                    }

                    if (string.IsNullOrEmpty(ContainmentActionVm?.Message) || string.IsNullOrEmpty(ContainmentActionVm.ContainmentAction.PageStatus))
                        throw new Exception(Message.SavingUnsuccessfull);
                }
                catch (Exception aError)
                {
                    if (aError.Message.Contains("CaseCreatedSafetyOfficer") || aError.Message.Contains("AssignUsersSafetyOfficer"))
                        TempData[Message.ErrorMessage] = HseCaseBusinessLogic.GetUser(aError.Message);
                    else
                        TempData[Message.ErrorMessage] = aError.Message;
                }
                // On success the redirect keeps the id and IncidentIdr route values, unlike the
                // save handler.
                if (ContainmentActionVm != null && !string.IsNullOrEmpty(ContainmentActionVm.ContainmentAction.PageStatus) && bool.TryParse(ContainmentActionVm.ContainmentAction.PageStatus, out bool deleted) && deleted)
                {
                    TempData["Message"] = Message.DeleteSuccess;
                    return RedirectToPage(Path.UpdatePath, new
                    {
                        id = HdnId,
                        IncidentIdr = IncidentId
                    });
                }
                else if (ContainmentActionVm?.ContainmentAction?.PageStatus == "You Cannot Delete Referenced Data")
                {
                    // Only the exact status text above, compared case-sensitively, maps to the
                    // UsedInTransaction message.
                    TempData[Message.ErrorMessage] = Message.UsedInTransaction;
                    return RedirectToPage(Path.UpdatePath, new
                    {
                        id = HdnId,
                        IncidentIdr = IncidentId
                    });
                }
            }
            // Invalid model state always overwrites any stored error with the model-state errors.
            if (!ModelState.IsValid || TempData.Peek(Message.ErrorMessage) == null)
                TempData[Message.ErrorMessage] = ModelStateErrors();
            return RedirectToPage(Path.UpdatePath, new
            {
                id = HdnId,
                IncidentIdr = IncidentId
            });
        }
    }
}
