/*
 * Backs the page that creates a test specification. The constructor resolves the connection
 * string, screen title, hdnNavId query value and create permission, in that order. The two POST
 * handlers read JSON bodies and pass the work to TestSpecificationCommon, which runs the stored
 * procedures. OnPostBindDropDownList returns the test list as a JSON string for the dropdown.
 * OnPostSaveData builds a new entity and returns the saved result number, and is guarded by the
 * permission flag set in the constructor.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Web;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using LordeFen.Core.Framework;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TestSpecification
{
    public class CreateModel : MasterPageModel
    {
        #region Connection
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, which are passed only to the base constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion
        #region Declaration

        public string ScreenName { get; set; }
        /// <summary>
        /// Stays false unless GetPermission runs and succeeds, and OnPostSaveData answers with
        /// Forbid while it is false.
        /// </summary>
        public bool AllowCreate { get; set; }
        //--------------------------
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public int TestId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }
        #endregion
        public TestSpecificationCommon _Common
        {
            get
            {
                // A new TestSpecificationCommon is built on every access, so each handler call
                // works with its own instance over the same connection options.
                return new TestSpecificationCommon(strConnectionString);
            }

        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {

            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TestSpecification, strConnectionString);
                // These steps share one try block, so if reading hdnNavId throws (a non-numeric
                // value makes Convert.ToInt32 fail), GetPermission is skipped and AllowCreate
                // stays false, which blocks saving.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


        }

        #region Events can be called explicitly 
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.TestSpecification, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion Events can be called explicitly

        #region HTTP Method
        public void OnGet()
        {


        }
        public async Task<IActionResult> OnPostBindDropDownList([FromBody] object DataList)
        {
            string Result = "";
            try
            {
                // Errors are logged, and the empty string is still returned as JSON, so the client
                // gets "" rather than an error status.
                Result = await _Common.BindDropdown();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnPostSaveData([FromBody] object DataList)
        {
            int Result = 0;
            // Checked before the body is read, so a user without create permission gets Forbid and
            // no database call is made.
            if (!AllowCreate)
            {
                return Forbid();
            }
            var saveValue = new TestSpecificationEntities();
            try
            {
                // The body is turned back into text and parsed as dynamic JSON. A missing Title or
                // TestId makes the member access below fail, which the catch logs, leaving Result
                // at 0.
                dynamic dynamicJson = JsonConvert.DeserializeObject(DataList.ToString());
                // Id 0 marks a new record, and SaveOrUpdate uses it to write a Create audit entry
                // rather than an Update one.
                saveValue.Id = 0;
                saveValue.Title = dynamicJson.Title.ToString();
                saveValue.TestId = dynamicJson.TestId.ToString();

                saveValue.IsObsolete = 0;
                Result = await _Common.SaveOrUpdate(saveValue);
                if (Result > 0)
                {
                    // Only a positive result stores the success message for the next request. A 0
                    // sent back to the client means nothing was saved or an error was logged.
                    TempData["Message"] = "Created Successfully";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        #endregion HTTP Method
    }
}
