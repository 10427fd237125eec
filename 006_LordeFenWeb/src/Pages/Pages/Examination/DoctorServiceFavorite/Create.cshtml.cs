/*
 * Razor page model that creates a doctor's service favorite: a named, described set of tests tied
 * to a doctor employee. The constructor sets the screen title, connection strings and create
 * permission. OnGet fills the main-group drop-down, and OnPostSaveOrUpdate maps a JSON body into
 * entities, saves them through CommonDoctorServiceFavorite, then writes an audit record and a
 * TempData message when the save returns a positive id. Each use of _Common builds a new helper
 * from strConnectionString, so that field must be set before _Common is first read.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages;
using Serilog;
using System.ComponentModel.DataAnnotations;
using ClinicalInformationScreenId = LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId;
using static LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite.CommonDoctorServiceFavorite;

namespace LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty, Required]
        public string DiagnosticFavoriteName { get; set; }
        [BindProperty, Required]
        public string hdnDiagnosticFavoriteName { get; set; }
        [BindProperty, Required]
        public string DiagnosticFavoriteDescription { get; set; }
        [BindProperty, Required]
        public string hdnDiagnosticFavoriteDescription { get; set; }
        [BindProperty, Required]
        public long DoctorEmployeeId { get; set; }


        [BindProperty]
        public int TestId { get; set; }

        [BindProperty]
        public string TestCode { get; set; }

        [BindProperty]
        public string TestName { get; set; }

        public bool IsAdd { get; set; }
        public bool IsDelete { get; set; }

        readonly IOptions<ConnectionStrings> strConnectionString;
        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; }

        public List<CommonDoctorServiceFavorite.DoctorServiceFavoriteEntities> DoctorServiceFavoriteList { get; set; }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.DoctorServiceFavorite, _strConnectionString);
            // This must run before the permission lookup below, because _Common reads
            // strConnectionString when it builds the helper.
            strConnectionString = getconnectionstring(configuration);
            // Only the first flag of the permission tuple is used here, as the create right.
            Tuple<bool, bool, bool> _auth = _Common.GetPermission();
            AllowCreate = _auth.Item1;
        }
        /// <summary>
        /// Each read returns a fresh helper instance, so no state carries between calls.
        /// </summary>
        public CommonDoctorServiceFavorite _Common
        {
            get
            {
                return new CommonDoctorServiceFavorite(strConnectionString);
            }
        }
        public async Task OnGet()
        {
            ddlMainGroup = await _Common.LoadMainGroupDropDown();
        }
        /// <summary>
        /// Returns JSON holding 0 when the save does not return a positive id or when an exception
        /// is thrown before the save result is assigned.
        /// </summary>
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object DataList)
        {
            long result = 0;
            try
            {
                // The body is parsed as a dynamic JSON object, so member names are resolved at run
                // time and a missing member fails in the catch below.
                dynamic aData = Newtonsoft.Json.JsonConvert.DeserializeObject(DataList.ToString());
                CommonDoctorServiceFavorite.DoctorServiceFavoriteEntities objData = new DoctorServiceFavoriteEntities();
                // Only the first element of Datalist is read, and it must itself be an array of
                // tests: {"Datalist":[[{..},{..}]]} yields two child entities.
                var testList = aData.Datalist[0];
                objData.DiagnosticFavoriteName = aData.DiagnosticFavoriteName;
                objData.DiagnosticFavoriteDescription = aData.DiagnosticFavoriteDescription;
                objData.DoctorEmployeeId = aData.DoctorEmployeeId;
                objData.CreatedUserId = SecuritySession.UserProfile.UserId;

                var SaveDataList = new List<DoctorServiceFavoriteEntities>();
                foreach (var item in testList)
                {
                    var dataList = new DoctorServiceFavoriteEntities();
                    dataList.TestId = item.TestId;
                    dataList.TestCode = item.TestCode;
                    dataList.TestDescription = item.TestDescription;
                    // New favorites save every test row as active.
                    dataList.IsDelete = false;
                    SaveDataList.Add(dataList);
                }

                objData.DoctorServiceFavoriteList = SaveDataList;

                result =  await _Common.CreateDoctorServiceFavorite(objData);

                // The audit record and the message are written only when the save returns an id
                // greater than 0.
                if (result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(
                        SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.DoctorServiceFavorite,
                        "Create",0,
                        "Code-" + Convert.ToString(aData.DiagnosticFavoriteName) + ",Name-" + Convert.ToString(aData.DiagnosticFavoriteDescription));

                    // TempData keeps the message for the next request, which can show it after the
                    // client navigates.
                    TempData["Message"] = "Created Successfully";

                }
            }
            catch (Exception ex)
            {
                // If the audit call fails after a successful save, the error is logged and the
                // positive id is still returned.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }

    }
}
