/*
 * Adds one entry to a generic code/description master table, the table being described by the
 * GeneralMaster object kept in CommonSession. The constructor runs on every request and does all
 * the setup. It resolves the menu and screen, sets the title, reads the create permission and
 * takes the field length limits from the session table title. OnPost checks permission and
 * validation, then completes the session GeneralMaster with the user and obsolete flag. It picks
 * one of two save calls by IsRemarkNumeric and turns the returned status code into a TempData
 * message. CommonSession.GeneralMasterObject must already hold a table title before this page is
 * built, as the index page's handlers leave it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using LordeFen.Web.Pages.Pages.Common.CommonMaster;
using System.Security.Cryptography;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;


namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.GeneralNavigationMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Working copy of the master definition; OnPost replaces it with the session object before
        /// use.
        /// </summary>
        private GeneralMaster GeneralMasterObject = new GeneralMaster();
        /// <summary>
        /// Result of the save call: 1 success, 0 insert error, -101 or -103 duplicate code, -102
        /// duplicate name; any other value returns the page with no message.
        /// </summary>
        private int StatusCode;
        private readonly IHttpContextAccessor httpContextAccessor;

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        
        /// <summary>
        /// Filled from the query string in the constructor. Convert.ToInt32 of a missing value
        /// gives 0, so this is 0 rather than null when the parameter is absent.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }


        [Required]
        [BindProperty]
        public string DescriptionValue
        {
            get;
            set;
        }





        [Required]
        [BindProperty]
        public string CodeDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Both limits come from setMaxLength as strings: index 0 is the code limit, index 1 the
        /// description limit.
        /// </summary>
        [BindProperty]
        public string DescriptionValueMaxLength { get; set; }

        [BindProperty]
        public string CodeDescriptionMaxLength { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public string MenuID_ { get; set; }

        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each access builds a new instance on the configured connection strings, so no instance
        /// is shared between calls.
        /// </summary>
        public GeneralMasterDB generalMasterDB
        {
            get { return new GeneralMasterDB(strConnectionString); }
        }
        public CommonGeneralNavigationMaster commonGeneralNavigationMaster
        {
            get { return new CommonGeneralNavigationMaster(strConnectionString); }
        }
        public CommonNavigationMaster.CommonNavigationMaster commonNavigationMaster
        {
            get { return new CommonNavigationMaster.CommonNavigationMaster(strConnectionString, httpContextAccessor); }
        }

        public SecurityCommonFunctionsDB securityCommonFunctionsDB
        {
            get { return new SecurityCommonFunctionsDB(strConnectionString, httpContextAccessor); }
        }

        /// <summary>
        /// Reads and writes CommonSession.ScreenID, so every page using the session sees the same
        /// screen id.
        /// </summary>
        public int ScreenID
        {
            get { return Convert.ToInt32(CommonSession.ScreenID); }
            set { CommonSession.ScreenID = value; }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)

        {
            // These connection strings come from configuration and back the helper properties,
            // while the injected options go to the base class and SetScreenTitle.
            strConnectionString = getconnectionstring(configuration);
            this.httpContextAccessor = httpContextAccessor;
            MenuID_ = (string)_httpContextAccessor.HttpContext.Request.Query["MenuID"];

           hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            // With no MenuID in the query string, the menu id is looked up from the screen id left
            // in the session; the call is run on the thread pool and waited on synchronously
            // because a constructor cannot await.
            if (string.IsNullOrEmpty(MenuID_))
            {
                Task<string> t = Task.Run(() => commonNavigationMaster.GetMenuIdByScreenId(CommonSession.ScreenID));
                MenuID_ = t.Result;
            }
            // MenuID_ must hold an integer string here; a null result converts to 0.
            Task<Screen> screenValue = Task.Run(() => securityCommonFunctionsDB.GetScreenByMenuId(Convert.ToInt32(MenuID_), 0));
            // The session screen id is overwritten with the screen found for this menu, and the
            // audit log in OnPost reads it back.
            CommonSession.ScreenID = screenValue.Result.ScreenId;

            ScreenName = SetScreenTitle(screenValue.Result.ScreenId, _strConnectionString);
            // Item1 is the create right; the update page reads Item2 and Item3 as edit and delete.
            Tuple<bool,bool,bool> PermissionValue = commonGeneralNavigationMaster.GetPermission(screenValue.Result.TaskId);
            AllowCreate = PermissionValue.Item1;

            // Only the part after the last dot of the table title is passed, so
            // "sOrderEntry.tServiceMainGroupMaster" becomes "tServiceMainGroupMaster".
            string[] LengthValue = commonNavigationMaster.setMaxLength(CommonSession.GeneralMasterObject.TableTitle.Split(".").LastOrDefault());
            CodeDescriptionMaxLength = LengthValue[0].Trim();
            DescriptionValueMaxLength = LengthValue[1].Trim();
        }

        /// <summary>
        /// Nothing to load here because the constructor already set the title, permission and
        /// length limits for this request.
        /// </summary>
        public void OnGet()
        {
        }
        public async Task<IActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                // RemarkField being null means the master details were never loaded into the
                // session object, so they are fetched first.
                GeneralMasterObject = CommonSession.GeneralMasterObject;
                if (GeneralMasterObject.RemarkField == null)
                {
                    GeneralMasterObject = await generalMasterDB.GetMasterDetails(CommonSession.GeneralMasterObject);
                }
                GeneralMasterObject.UserId = SecuritySession.UserProfile.UserId;
                GeneralMasterObject.IsObsolete = IsObsolete;
                CommonSession.GeneralMasterObject = GeneralMasterObject;


                // The last argument is null because a new entry has no earlier state, unlike the
                // update page, which passes the object it stored in the session.
                if (CommonSession.GeneralMasterObject.IsRemarkNumeric == false)
                {
                    this.StatusCode = await commonGeneralNavigationMaster.CodeDescriptionSave(CodeDescription, DescriptionValue, null);
                }
                else
                {
                    this.StatusCode = await commonGeneralNavigationMaster.DescriptionValuesave(CodeDescription, DescriptionValue, null);
                }

                if (this.StatusCode == 1)
                {
                    TempData["Message"] = "Created SuccessFully";
                    // The audit entry is written only on success, with record id 0 because the new
                    // record's id is not known here.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, CommonSession.ScreenID, "Create", 0, "code: " + CodeDescription, 3, 2023);


                    // The route value is named MenuID_, while the constructor reads MenuID, so
                    // after this redirect the menu id is found through the session screen id.
                    return RedirectToPage("./Create", new { MenuID_, hdnNavId });
                }
                else if (this.StatusCode == 0)
                {
                    TempData["ErrorMessage"] = "Error in inserting data";
                }
                else if (this.StatusCode == -101)
                {
                    TempData["ErrorMessage"] = "Code already exists";
                }
                else if (this.StatusCode == -103)
                {
                    TempData["ErrorMessage"] = "Code already exists";
                }
                else if (this.StatusCode == -102)
                {
                    TempData["ErrorMessage"] = "Name already exists";
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the page is returned without an error message.
                Log.Error(ex.Message, ex);
            }
            return Page();
        }


    }


}
