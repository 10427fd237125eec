/*
 * Lists bins for the current organisation and store location. GET and POST both run the same
 * search, so the first load shows unfiltered results and a posted form narrows them by Code and
 * Title. The search builds a filter entity, with nulls replaced by empty strings and IsObsolete
 * set true. It passes the entity to CommonBinMaster.GetBinMasterDetails and stores the rows in
 * BinMasterList for the view. Any failure is logged and leaves the list empty.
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
    public class IndexModel : MasterPageModel
    {
        #region Constructor

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string? Title { get; set; }
        [BindProperty]
        public string? Code { get; set; }       
        /// <summary>
        /// Initialised empty so the view can enumerate it even when the search fails.
        /// </summary>
        public List<BinMasterEntities.BinMaster> BinMasterList = new List<BinMasterEntities.BinMaster>();

        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must be set before commonBinMaster is used below, since that property builds
                // from this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)MaterialManagementScreenId.InventoryPlanning.BinMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Tuple<bool, bool, bool> Permission = commonBinMaster.GetPermission();
                AllowCreate = Permission.Item1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Built-In methods

        public CommonBinMaster commonBinMaster
        {
            get { return new CommonBinMaster(strConnectionString); }
        }

        #endregion

        #region Events

        /// <summary>
        /// The initial load runs with Code and Title unset, which become empty filters.
        /// </summary>
        public async System.Threading.Tasks.Task OnGet()
        {
            try
            {
                await OnSearchClick();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Code and Title are bound from the posted form before this runs, so they act as filters.
        /// </summary>
        public async System.Threading.Tasks.Task OnPost()
        {
            try
            {
                await OnSearchClick();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Kept private, so Razor Pages does not treat it as a handler; it can only be reached
        /// through OnGet and OnPost.
        /// </summary>
        private async System.Threading.Tasks.Task OnSearchClick()
        {
            try
            {
                BinMasterEntities.BinMaster masterEntity = new BinMasterEntities.BinMaster();
                masterEntity.OrgId = (short)SecuritySession.UserProfile.OrgId;
                // Null filters become empty strings, so the procedure always receives a value.
                masterEntity.Code = Code ?? "";
                masterEntity.Title = Title ?? "";
                masterEntity.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // CommonBinMaster sends this flag as the wildcard-search parameter.
                masterEntity.IsObsolete = true;
                BinMasterList = await commonBinMaster.GetBinMasterDetails(masterEntity);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion
    }
}
