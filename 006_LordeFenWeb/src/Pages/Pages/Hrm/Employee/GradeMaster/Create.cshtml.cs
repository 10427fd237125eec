/*
 * Handles the grade master creation form: the constructor works out the screen title, the
 * navigation id and whether the user may create, before any handler runs. OnGet only renders the
 * form. OnPost checks permission, then validation, and copies the bound fields into a new grade
 * entity. The organisation and creating user come from the session. It passes the entity to
 * GradeMasterCommon.SaveGradeDetails. The returned "Id" code decides between redirecting back to
 * an empty form with a success message and redisplaying the page with an error.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.GradeMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration through getconnectionstring; the injected
        /// options object only goes to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed on every redirect so the
        /// navigation context survives.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        [Required]
        public string Code { get; set; }

        [BindProperty]
        [Required]
        public string Title { get; set; }

        [BindProperty]
        [Required]
        public string GradeNumber { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Bound from the form but not used by OnPost, which takes the organisation from
        /// SecuritySession instead.
        /// </summary>
        [BindProperty]
        public int OrgId { get; set; }
        /// <summary>
        /// Each access builds a new GradeMasterCommon, so its isContainsCode and isContainsTitle
        /// flags start false for every save.
        /// </summary>
        private GradeMasterCommon gradeMasterCommon
        {
            get { return new GradeMasterCommon(strConnectionString); }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString ,IConfiguration configuration,IHttpContextAccessor httpContextAccessor):base(httpContextAccessor, _strConnectionString)  

        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.GradeMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.GradeMaster, PermissionType.Create);
        }
        public void OnGet()
        {

        }

        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation, so a user without create rights sees only
            // the permission message even when the form is incomplete.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required Fields";
                return Page();
            }
            try
            {
                if (ModelState.IsValid == true)
                {
                    Dictionary<string, string> retRes;
                    var GradeMasterEntity = new LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster();

                    {
                        // Id 0 marks a new record; SaveGradeDetails uses Id to choose between the
                        // create and update results.
                        GradeMasterEntity.Id = 0;
                        GradeMasterEntity.Code = Code;
                        GradeMasterEntity.Title = Title;
                        // A non-numeric GradeNumber makes Convert.ToInt32 throw; the catch below
                        // logs it and the page is redisplayed with no message.
                        GradeMasterEntity.GradeNumber = Convert.ToInt32(GradeNumber);
                        GradeMasterEntity.IsObsolete = IsObsolete;
                        GradeMasterEntity.OrgId = SecuritySession.UserProfile.OrgId;
                        GradeMasterEntity.CreatedUserId = SecuritySession.UserProfile.UserId;
                        retRes = await gradeMasterCommon.SaveGradeDetails(GradeMasterEntity);
                        // "1" means saved; redirecting to Create clears the posted values, and
                        // TempData carries the message across the redirect.
                        if (retRes["Id"] == "1")
                        {
                            TempData["Message"] = retRes["TempData"];
                            return RedirectToPage("./Create",new{hdnNavId});
                        }
                        else if (retRes["Id"] == "2")
                        {
                            TempData["ErrorMessage"] = retRes["TempData"];
                        }
                        else
                        {
                            TempData["ErrorMessage"] = retRes["TempData"];
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Exceptions are only logged, so the user gets the same form back without an error
                // message.
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();

        }


    }
}
