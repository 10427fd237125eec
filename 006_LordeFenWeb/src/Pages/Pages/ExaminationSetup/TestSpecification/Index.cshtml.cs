/*
 * Backs the test specification list page. The constructor sets the screen title, hdnNavId and
 * create permission, and the POST handlers answer client-side calls with JSON.
 * OnPostSearchSpecificationValue reads a name, page index and test id from the body and returns
 * the matching page of specifications as a JSON string. OnPostBindDropDownList returns the test
 * list for the filter dropdown, and OnPostGetSession returns the signed-in user's organisation id.
 * Each data call goes through a fresh TestSpecificationCommon, and failures are logged and
 * answered with an empty string rather than an error status.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TestSpecification
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using LordeFen.Core;
    using LordeFen.Core.Common;
    using LordeFen.Infrastructure.Helper;
    using Web;
    using LordeFen.SessionHelper;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Core.Framework;

    public class IndexModel : MasterPageModel
    {
        #region Connection
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion

        #region Properties Declaration
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the create permission of the test specification task, and
        /// false if that check throws.
        /// </summary>
        public bool AllowCreate { get; set; }
        //--------------------------
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int TestId { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }
        //--------------------------

        [BindProperty]
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        #endregion
        public TestSpecificationCommon _Common
        {
            get
            {
                // A new instance is created on each access, so the search and dropdown handlers
                // each get their own.
                return new TestSpecificationCommon(strConnectionString);
            }

        }
        #region Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {

            try
            {
                // The field comes from getconnectionstring(configuration), while the injected
                // options reach only the base constructor.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TestSpecification, strConnectionString);
                // An absent hdnNavId converts to 0. A non-numeric one throws, is logged below, and
                // skips GetPermission, so AllowCreate stays false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


        }

        #endregion
        #region Events can be called explicitly 
        public JsonResult OnPostGetSession()
        {

            // Any organisation id of 0 or below is reported as 0.
            return new JsonResult(SecuritySession.UserProfile.OrgId > 0 ? SecuritySession.UserProfile.OrgId : 0);
        }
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


        #region Search
        public async Task<IActionResult> OnPostSearchSpecificationValue([FromBody] object Datalist)
        {
            string Result = "";
            try
            {
                // The raw body text is parsed again as dynamic JSON, so the property names Name,
                // PageIndex and TestId must match exactly.
                dynamic dynamicJson = JsonConvert.DeserializeObject(Datalist.ToString());
                string Name = (dynamicJson.Name).ToString() ?? "";
                string PageIndex = (dynamicJson.PageIndex).ToString() ?? "1";
                string IDTestId = (dynamicJson.TestId).ToString() ;
                // An empty TestId is sent as 0. For example,
                // {"Name":"ab","PageIndex":"2","TestId":""} calls SearchData(2, 0, "ab"). A
                // non-numeric PageIndex or TestId throws in Convert.ToInt32, and the handler
                // returns an empty string.
                IDTestId = IDTestId == "" ? "0" : IDTestId;
                Result = await _Common.SearchData(Convert.ToInt32(PageIndex), Convert.ToInt32(IDTestId), Name);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        #endregion

        #region Bind DropDownList 
        public async Task<IActionResult> OnPostBindDropDownList([FromBody] object DataList)
        {
            string Result = "";
            try
            {
                // Makes the same call as the create page, so both pages fill the test dropdown
                // from one stored procedure.
                Result = await _Common.BindDropdown();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }


        #endregion

        #endregion HTTP Method

    }


}
