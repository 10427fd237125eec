/*
 * Razor page model for editing a doctor service favorite and its list of test lines. A GET decodes
 * the record id from the query and loads the main-group dropdown. The page's script then posts
 * JSON to AssignValuesToControl to fetch the record, to SaveOrUpdate to send the header and its
 * detail lines, or to Delete to remove the row. Every data call goes through a new
 * CommonDoctorServiceFavorite built from the connection settings the constructor reads. Results go
 * back as JSON, and outcome messages are put in TempData.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using System.ComponentModel.DataAnnotations;
using LordeFen.Web;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using static LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite.CommonDoctorServiceFavorite;

namespace LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration and used by _Common and OnPostDelete, so it
        /// must be assigned before either is used.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        [BindProperty]
        public int Id { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        [Required]
        public string DiagnosticFavoriteName { get; set; }
        [BindProperty]
        public int DoctorServiceFavoriteId { get; set; }
        /// <summary>
        /// The hidden copies of name and description are marked Required as well, so model
        /// validation fails if the form leaves them empty.
        /// </summary>
        [BindProperty]
        [Required]
        public string hdnDiagnosticFavoriteName { get; set; }
        [BindProperty]
        [Required]
        public string DiagnosticFavoriteDescription { get; set; }
        [BindProperty]
        [Required]
        public string hdnDiagnosticFavoriteDescription { get; set; }
        [BindProperty]
        [Required]
        public long DoctorEmployeeId { get; set; }
        [BindProperty]
        public string TestCode { get; set; }
        [BindProperty]
        public string TestName { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlMainGroup { get; set; }
        public List<DoctorServiceFavoriteEntities> DoctorServiceFavoriteList { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Examination.DoctorServiceFavorite, _strConnectionString);
                strConnectionString = getconnectionstring(configuration);
                // This runs after strConnectionString is assigned because _Common reads it. Item2
                // gives edit rights and Item3 gives delete rights, and Item1 is not used on this
                // page.
                Tuple<Boolean, Boolean, Boolean> Allow = _Common.GetPermission();
                AllowEdit = Allow.Item2;
                AllowDelete = Allow.Item3;
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

        }
        /// <summary>
        /// Each access creates a new helper, so no state is kept between calls.
        /// </summary>
        public CommonDoctorServiceFavorite _Common
        {
            get
            {
                return new CommonDoctorServiceFavorite(strConnectionString);

            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The decoded value goes into the parameter, not the bound Id property, and only
                // DoctorServiceFavoriteId gets the parsed number.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                DoctorServiceFavoriteId = Convert.ToInt32(Id);
                ddlMainGroup = await _Common.LoadMainGroupDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // A bad or undecodable id ends up here, and the Index page shows this message.
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }

        public async Task<IActionResult> OnPostAssignValuesToControl([FromBody] object DataList)
        {
            var doctorServiceFavorites = new DoctorServiceFavoriteEntities();
            try
            {
                // Expects a body like {"doctorServiceFavorite_id": "5"}, and only that field is
                // read to look up the record.
                dynamic deserializedObject = JsonConvert.DeserializeObject(DataList.ToString());
                var Headerget1 = new DoctorServiceFavoriteEntities()
                {
                    Id = Convert.ToInt32(deserializedObject.doctorServiceFavorite_id),
                    DiagnosticFavoriteName = "",
                    DiagnosticFavoriteDescription = ""
                };
                doctorServiceFavorites = await _Common.GetDoctorServiceFavoriteById(Headerget1);
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

            // If parsing or the lookup fails, the empty entity created above is returned rather
            // than an error.
            return new JsonResult(doctorServiceFavorites);
        }
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object DataList)
        {
            // Stays 0 if an exception is thrown, and the client sees 0 with no TempData message.
            long Result = 0;
           
            try
            {
                dynamic deserializedObject = JsonConvert.DeserializeObject(DataList.ToString());
                // Datalist[0] is itself the array of detail lines, so the loop below walks that
                // first element and ignores the rest.
                var Header = deserializedObject.Datalist[0];
                var models = new DoctorServiceFavoriteEntities()
                {
                    Id = Convert.ToInt32(deserializedObject.Id),
                    DiagnosticFavoriteName = deserializedObject.DiagnosticFavoriteName,
                    DiagnosticFavoriteDescription = deserializedObject.DiagnosticFavoriteDescription,
                    IsObsolete = deserializedObject.IsObsolete,
                };
                List<DoctorServiceFavouritesDetails> DoctorServiceFavouritesDetailsList = new List<DoctorServiceFavouritesDetails>();
                foreach (var li in Header)
                {
                    // Client rows use stock-item field names, which are mapped onto the test
                    // fields here. Rows flagged IsDeleted are still sent so the update can act on
                    // them.
                    var DoctorServiceFavouritesDetails = new DoctorServiceFavouritesDetails()
                    {
                        Id = li.Id,
                        TestId = li.StockItemId,
                        TestCode = li.StockItemCode,
                        TestDescription = li.StockItemName,
                        IsDelete = li.IsDeleted,
                    };
                    DoctorServiceFavouritesDetailsList.Add(DoctorServiceFavouritesDetails);
                }
                models.DoctorServiceFavouritesDetails = DoctorServiceFavouritesDetailsList;
                Result = await _Common.UpdateDoctorServiceFavorite(models);
                // A positive result means the update succeeded. The audit entry logs the name as
                // "Code" and the description as "Name".
                if (Result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.Examination.DoctorServiceFavorite, "Update", Convert.ToInt64(deserializedObject.Id), "Id-" + Convert.ToString(deserializedObject.Id) + ",Code-" + Convert.ToString(deserializedObject.DiagnosticFavoriteName) + ",Name-" + Convert.ToString(deserializedObject.DiagnosticFavoriteDescription));
                    TempData["Message"] = "Updated Successfully";
                }
                else
                {
                    // Only -200 and -100 get a message. Any other non-positive result is returned
                    // with no message.
                    if (Result == -200)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else if (Result == -100)
                    {
                        TempData["ErrorMessage"] = "Name Already Exists";
                    }
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return new JsonResult(Result);
        }
        public async Task<JsonResult> OnPostDelete(int Id)
        {
            // Deletes by org and id in the named table. The result codes are mapped to messages
            // below.
            int Result = await new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString).DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sExamination.tDoctorServiceFavorite");
            // For example, a result of -101 gives Status "Error" and the message "Record referred
            // can not be deleted". TotalRows always carries the raw result.
            var jsonResponse = new
            {
                Status = Result == 1 ? "OK" : "Error",
                Message = Result == 1 ? "Deleted Successfully" : Result == -101 ? "Record referred can not be deleted" : "Error on Deletion",
                TotalRows = Result
            };

            return new JsonResult(jsonResponse);
        }
    }
}
