/*
 * Lets a user pick an item main group and sub group, then lists the stock item codes that match
 * for the signed-in user's organisation, location and store location. A GET fills both dropdowns.
 * A POST runs SearchClick, which builds a StockItem filter from the session profile and the bound
 * group ids, runs the stored procedure, decodes HTML entities in titles, shows the first row's
 * code and reloads both dropdowns so the page can render again. A separate GET handler returns sub
 * groups as JSON for a chosen main group. Errors are logged with Serilog and not rethrown, so
 * callers get whatever list a shared field already held.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.FindItemCodeMaster
{
    public class IndexModel : MasterPageModel
    {


        #region Attributes

        /// <summary>
        /// Stored procedure run with five int parameters: org, location, store location, main group
        /// and sub group ids.
        /// </summary>
        private const string _GetItemCodeList = "[sIp].[pStockItemMasterCodeListGet]";

        /// <summary>
        /// A main group id of 0 or -1 matches every non-obsolete sub group of the organisation; any
        /// other id limits the list to that main group's sub groups, ordered by title.
        /// </summary>
        private const string _ItemSubGroupDropDownList = "select Id as Value,Title as Text from sIp.tItemSubGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and (ItemMainGroupId=@rItemMainGroupId or @rItemMainGroupId=0 or @rItemMainGroupId=-1)order by Title";

        /// <summary>
        /// Unlike the sub group query, this query has no ORDER BY.
        /// </summary>
        private const string _ItemMainGroupDropDownList = "select Id as Value,Title as Text from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

        /// <summary>
        /// Filled from configuration in the constructor, not from the injected options; clConnObj
        /// and the screen title lookup both use it.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        #endregion Attributes

        #region Properties

        public string ScreenName { get; set; } = default!;

        [BindProperty]
        public int ItemMainGroupId { get; set; } = default!;

        [BindProperty]
        public int ItemSubGroupId { get; set; } = default!;

        /// <summary>
        /// Read from the request query string in the constructor; the private setter keeps it from
        /// being set elsewhere in code.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; } = default!;

        #region Select List and Dropdown

        #region DropDownList SelectListItem   

        [BindProperty]
        public List<SelectListItem>? ddlSerchItemMainGroupDropDownList { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlItemSubGroupDropDownList { get; set; }


        #endregion

        #endregion Select List and Dropdown

        #endregion Properties

        #region SelectListItem Entities 

        /// <summary>
        /// Both dropdown loaders assign and return this one field, so a loader whose query fails
        /// returns the list already held here.
        /// </summary>
        public List<SelectListItem> selectListItems = new();


        #endregion SelectListItem Entities

        #region Entities Class

        public StockItem StockItemEntities = new();

        /// <summary>
        /// Holds the last successful search result and is what GetAvailableItemCodeDetail returns,
        /// even after an exception.
        /// </summary>
        public List<StockItem> ItemCodeList = new List<StockItem>();

        /// <summary>
        /// Set only when the search returns at least one row; otherwise it stays null.
        /// </summary>
        public string? LastCode { get; set; }


        public List<StockItem>? ServiceItemDataList = new();



        public List<SelectListItem>? ItemSubGroupListDetails { get; set; }



        #endregion Entities Class

        #region Constructor

        /// <summary>
        /// The connection string must be read before SetScreenTitle runs, because the title lookup
        /// is passed that value.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(MaterialManagementScreenId.InventoryPlanning.FindItemCode, strConnectionString);
        }
        #endregion Constructor

        #region Main Methods

        #region OnGet Method

        /// <summary>
        /// On Get Method
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlSerchItemMainGroupDropDownList = await LoadItemMainGroupDropDownList();
                // ItemMainGroupId is not bound on a GET, so it is 0 here and the sub group list
                // holds every sub group of the organisation.
                ddlItemSubGroupDropDownList = await LoadItemSubGroupDropDownList(ItemMainGroupId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #endregion OnGet Method

        #region OnPost Method

        /// <summary>
        /// On Post Method
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await SearchClick();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Search Click
        /// </summary>
        private async Task SearchClick()
        {
            try
            {
                StockItemEntities.OrgId = SecuritySession.UserProfile.OrgId;
                StockItemEntities.LocationId = SecuritySession.UserProfile.LocationId;
                StockItemEntities.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Zero and negative ids both become 0, for example an unselected option posted as
                // -1 is sent as 0.
                StockItemEntities.ItemMainGroupId = ItemMainGroupId > 0 ? ItemMainGroupId : 0;
                StockItemEntities.ItemSubGroupId = ItemSubGroupId > 0 ? ItemSubGroupId : 0;

                ServiceItemDataList = await GetAvailableItemCodeDetail(StockItemEntities);

                if (ServiceItemDataList.Count > 0)
                {
                    // Takes the first row returned; which code that is depends on the stored
                    // procedure's row order.
                    LastCode = "Last Item Code : " + ServiceItemDataList[0].Code;
                }

                #region DropDownList

                // The posted page renders again, so both dropdowns must be reloaded; the sub group
                // list follows the posted main group, for example main group 5 gives only its sub
                // groups.
                ddlSerchItemMainGroupDropDownList = await LoadItemMainGroupDropDownList();

                ddlItemSubGroupDropDownList = await LoadItemSubGroupDropDownList(ItemMainGroupId);

                #endregion DropDownList

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion OnPost Method

        #region GetAvailableItemCodeDetail
        public async Task<List<StockItem>?> GetAvailableItemCodeDetail(StockItem _NewStockItemEntities)
        {
            try
            {


                // Pairs each name on the left with a StockItem property on the right, such as
                // ItemCode with Code and ItemName with Title, and passes the pairs to
                // customMapper.
                var mappings = new Dictionary<string, string>
                {
                    { "ItemMainGroupName", "MainGroupName" },
                    { "ItemSubGroupName", "SubGroupName" },
                    { "ItemCode", "Code" },
                    { "ItemName", "Title" }
                };

                clConnObj.customMapper<StockItem>(mappings);

                var itemCodes = await clConnObj.ExecuteSQLAsync<StockItem>(_GetItemCodeList, CommandType.StoredProcedure,

                    new SqlParameter[] {
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, _NewStockItemEntities.OrgId),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,_NewStockItemEntities.LocationId),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,_NewStockItemEntities.StoreLocationId),
                   clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int,_NewStockItemEntities.ItemMainGroupId),
                   clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int,_NewStockItemEntities.ItemSubGroupId),
                    });

                foreach (var p in itemCodes)
                {
                    // The decoding runs in a fixed order, so a doubly encoded title also comes out
                    // decoded. For example, "A &amp;gt; B" becomes "A &gt; B" and then "A > B".
                    p.Title = ReplaceReverseSpecialChar1(p.Title);
                }

                // Only reached when the query and decoding succeed; on failure ItemCodeList keeps
                // its earlier contents.
                ItemCodeList = itemCodes.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ItemCodeList;
        }
        #endregion GetAvailableItemCodeDetail

        #region DropDownList Method

        #region DropdownList - LoadItemMainGroupDropDownList



        /// <summary>
        /// Load Item Main Group DropDown List
        /// </summary>
        public async Task<List<SelectListItem>?> LoadItemMainGroupDropDownList()
        {
            try
            {
                // Both values are passed as strings ("False" and the org id text) with their SQL
                // types declared as Bit and Int.
                var itemMainGroupDropDownList = await clConnObj.ExecuteSQLAsync<SelectListItem>(_ItemMainGroupDropDownList, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),                   
               });

                selectListItems = itemMainGroupDropDownList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        #endregion

        #region DropdownList - ItemSubGroupDropDownList


        /// <summary>
        /// Razor Pages handler, reached with handler=ItemSubGroupDropDownListDetails on a GET. A
        /// null id converts to 0, which lists all sub groups; non-numeric text throws, is logged,
        /// and the JSON holds null because the property is never set.
        /// </summary>
        public async Task<JsonResult> OnGetItemSubGroupDropDownListDetails(string MainGroupId)
        {
            try
            {
                ItemSubGroupListDetails = await LoadItemSubGroupDropDownList(Convert.ToInt32(MainGroupId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(ItemSubGroupListDetails);
        }
        /// <summary>
        /// Load Item Group DropDown List
        /// </summary>
        public async Task<List<SelectListItem>?> LoadItemSubGroupDropDownList(int Id)
        {
            try
            {

                var itemSubGroupDropDownList = await clConnObj.ExecuteSQLAsync<SelectListItem>(_ItemSubGroupDropDownList, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rItemMainGroupId",SqlDbType.Int,Id),
               });

                selectListItems = itemSubGroupDropDownList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        #endregion

        #endregion DropDownList Method

        #region Replace With Special Char
        /// <summary>
        /// Turns HTML entities in item titles back into characters. "&amp;amp;" is replaced first
        /// so that a doubly encoded entity becomes a plain one that the later steps can decode.
        /// </summary>
        private static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // This step runs last and strips any "amp;" left behind. For example, "&amp;amp;"
            // becomes "&amp;" in the first step and "&" here.
            str = str.Replace("amp;", "");
            return str;
        }
        #endregion


        #endregion Main Methods

        #region CommonFunctions

        /// <summary>
        /// Every access builds a new clConn from strConnectionString, so each use of clConnObj
        /// works on its own instance.
        /// </summary>
        private clConn clConnObj { get => new(strConnectionString); }

        #endregion Common methods

    }
}
