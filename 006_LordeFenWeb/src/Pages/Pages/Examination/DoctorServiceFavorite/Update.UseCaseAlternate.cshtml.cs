/*
 * Page model for editing one doctor service favorite record through the injected use case. OnGet
 * loads the record's screen permissions and doctor dropdown from HandleAsync. OnPost takes either
 * a JSON body or form fields, pins the screen id and session, runs the same handler, and redirects
 * with a TempData message chosen by the returned Status. OnPostDelete calls DeleteAsync and
 * returns status, message and row count as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Text.Json;

namespace LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite
{
    public class UpdateModel(UpdateUseCase UseCase) : BasePageModel
    {
        public UpdateResponse? Response { get; set; }
        public IEnumerable<SelectListItem>? ddlMainGroup { get; set; }
        public long? EmpId { get; set; }
        public string? ScreenName { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowEdit { get; set; }
        public bool? AllowPostPrint { get; set; }
        public int? DoctorFaveItemTypeId { get; set; }
        public int DoctorServiceFavoriteId { get; set; }
        public string? DiagnosticFavoriteName { get; set; }
        public string? DiagnosticFavoriteDescription { get; set; }
        public long DoctorEmployeeId { get; set; }
        public bool IsObsolete { get; set; }
        public string? TestCode { get; set; }
        public string? TestName { get; set; }
        public async Task OnGet(int ScreenId, int Id)
        {
            var UseCaseRequest = new UpdateRequest
            {
                Id = Id,
                ScreenId = ScreenId,
                SessionObj = SessionObj
            };
            // The screen id and session in this request let the use case return the permission
            // flags and employee id copied below.
            Response = await UseCase.HandleAsync(UseCaseRequest);
            ScreenName = Response.ScreenName;
            AllowEdit = Response.AllowEdit;
            AllowDelete = Response.AllowDelete;
            AllowPostPrint = Response.AllowPostPrint;
            EmpId = Response.EmpId;
            // First() throws InvalidOperationException if ddlDataValue is empty, so the handler
            // must return at least one entry.
            DoctorFaveItemTypeId = Response.ddlDataValue.First().DoctorFaveItemTypeId;
            // Each option shows the employee name and posts back the employee id; Select is
            // deferred, so the options are built when the page enumerates them.
            ddlMainGroup = Response.ddlData.Select(
                 l => new SelectListItem
                 {
                     Text = l.EmployeeName.ToString(),
                     Value = l.DoctorEmployeeId.ToString(),
                 });

        }
        public async Task<IActionResult> OnPost()
        {
            var Form = Request.HasFormContentType ? Request.Form : FormCollection.Empty;
            using StreamReader reader = new(Request.Body);
            var json = await reader.ReadToEndAsync();
            UpdateRequest? UseCaseRequest;
            // A non-empty body is treated as JSON; an empty body falls back to binding the posted
            // form fields onto a fresh request.
            if (!string.IsNullOrEmpty(json))
            {
                UseCaseRequest = JsonSerializer.Deserialize<UpdateRequest>(json);
            }
            else
            {
                UseCaseRequest = new UpdateRequest();
                BindForm(Form, UseCaseRequest);
            }
            if (UseCaseRequest != null)
            {
                // The screen id is always overwritten with the constant, whatever the client sent,
                // and the session comes from the server side.
                UseCaseRequest.ScreenId = AppConstants.DOCTORSERVICE_FAVORITE_SCREEN_ID;
                UseCaseRequest.SessionObj = SessionObj;
            }
            UpdateResponse Response;
            var AllRequests = new List<Task<UpdateResponse?>>()
            {
                UseCase.HandleAsync(UseCaseRequest),
            };
            var completed = await Task.WhenAll(AllRequests.ToArray());
            // With several responses this keeps the one with the highest TotalRows; with the
            // single task here it is simply that response.
            Response = completed.OrderByDescending(l => l?.TotalRows).First();

            ScreenName = Response.ScreenName;
            AllowEdit = Response.AllowEdit;
            AllowDelete = Response.AllowDelete;
            AllowPostPrint = Response.AllowPostPrint;
            EmpId = Response.EmpId;
            DoctorFaveItemTypeId = Response.ddlDataValue.First().DoctorFaveItemTypeId;
            ddlMainGroup = Response.ddlData.Select(
               l => new SelectListItem
               {
                   Text = l.EmployeeName.ToString(),
                   Value = l.DoctorEmployeeId.ToString(),
               });
            // Only the exact string "OK" counts as success; any other Status, including null, goes
            // back to Update with the message as an error.
            if (Response.Status == "OK")
            {
                TempData["Message"] = Response.Message;
                return RedirectToPage("./Index");
            }
            else
            {
                TempData["ErrorMessage"] = Response.Message;
                return RedirectToPage("./Update");
            }
        }
        public async Task<JsonResult> OnPostDelete(int Id)
        {
            var UseCaseRequest = new UpdateRequest
            {
                Id = Id,
                ScreenId = AppConstants.DOCTORSERVICE_FAVORITE_SCREEN_ID,
                SessionObj = SessionObj
            };

            // Only Id, the fixed screen id and the session are passed, so the delete needs no form
            // data.
            var Response = await UseCase.DeleteAsync(UseCaseRequest);
            var jsonResponse = new
            {
                Status = Response.Status,
                Message = Response.Message,
                TotalRows = Response.TotalRows
            };

            // The anonymous object is serialized with the property names Status, Message and
            // TotalRows for the calling script.
            return new JsonResult(jsonResponse);
        }
    }
}
