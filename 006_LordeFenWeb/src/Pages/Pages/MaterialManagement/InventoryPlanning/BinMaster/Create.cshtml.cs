/*
 * Backs the bin creation form. The constructor resolves connection options from configuration,
 * sets the screen title, reads hdnNavId from the query string and takes the first permission flag
 * as AllowCreate. On post, the validated Code and Title are combined with the session's
 * organisation and store location into a new entity with Id 0, which CommonBinMaster saves as an
 * insert. Success redirects to a blank Create page with the message in TempData, and failure
 * redisplays the form with the error.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using BinMasterEntities = LordeFen.Core.Business.MaterialManagementBE;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.BinMaster
{
    public class CreateModel : MasterPageModel
    {
        #region Constructor

        /// <summary>
        /// Assigned in the constructor from getconnectionstring rather than from the injected
        /// options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// The private setter keeps binding from setting it; the value comes from the query string
        /// in the constructor and is carried on every redirect.
        /// </summary>
        [BindProperty]        
        public int? hdnNavId { get; private set; }
       
        /// <summary>
        /// Required, so an empty field fails ModelState before any database call.
        /// </summary>
        [BindProperty]
        [Required]
        public string? Title { get; set; }

        [BindProperty]
        [Required]
        public string? Code { get; set; }

        public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run before commonBinMaster is used two lines below, since that property
                // builds from this field.
                strConnectionString = getconnectionstring(configuration); 
                ScreenName = SetScreenTitle((int)MaterialManagementScreenId.InventoryPlanning.BinMaster, strConnectionString);
                Tuple<bool, bool, bool> Permission = commonBinMaster.GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                AllowCreate = Permission.Item1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Built-In methods

        /// <summary>
        /// Builds a new CommonBinMaster on each access.
        /// </summary>
        public CommonBinMaster commonBinMaster
        {
            get { return new CommonBinMaster(strConnectionString); }
        }

        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        #endregion

        #region Events
        public async Task<ActionResult> OnPost()
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill All Required Fields";
                    return Page();
                }

                // Id stays at its default of 0, so InsertOrUpdateBinMaster treats the save as a
                // create.
                BinMasterEntities.BinMaster masterEntity = new BinMasterEntities.BinMaster();
                masterEntity.OrgId = (short)SecuritySession.UserProfile.OrgId;
                masterEntity.Code = Code;
                masterEntity.Title = Title;
                masterEntity.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                keyValuePairs.Add("CreateUserId", "CreatedBy");
                clConnObj.customMapper<BinMasterEntities.BinMaster>(keyValuePairs);

                Dictionary<string, string> Result = await commonBinMaster.InsertOrUpdateBinMaster(masterEntity);

                // On success, redirecting instead of returning Page() gives an empty form, and a
                // browser refresh does not repost.
                if (Result["Id"] == "1")
                {
                    TempData["Message"] = Result["TempData"];
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else if (Result["Id"] == "2")
                {
                    // For "2" (duplicate code or name, or a failed save) the error is set, and the
                    // form is redisplayed below with the user's input still bound.
                    TempData["ErrorMessage"] = Result["TempData"];
                }
                else
                {
                    TempData["ErrorMessage"] = Result["TempData"];
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached after a failure result or an exception.
            return Page();
        }
        #endregion
    }
}
