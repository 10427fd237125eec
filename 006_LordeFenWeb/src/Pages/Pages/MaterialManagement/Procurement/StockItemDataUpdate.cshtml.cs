/*
 * Serves a page where a user picks a category, a parameter and item groups, lists the matching
 * stock items, and saves edited rows back as one XML batch. OnGet only fills the dropdowns. OnPost
 * reloads them, checks the selections in order, and queries stock items filtered by the chosen
 * parameter's text and the user's organisation and location. OnPostSaveRecord turns posted JSON
 * into XML through GetXMLData, which also sets Category1Id and SubCategoryText from the rows, and
 * passes all three to the database update. OnGetMainGroup feeds the sub group dropdown as JSON,
 * and errors are logged and shown through TempData["ErrorMessage"].
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Text;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement
{

    public class StockItemDataUpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, which only go to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        [BindProperty]
        public int CategoryId { get; set; }
        [BindProperty]
        public int ParametersId { get; set; }
        [BindProperty]
        public string ParameterName { get; set; }
        [BindProperty]
        public int MainGroupId { get; set; }
        [BindProperty]
        public int SubGroupId { get; set; }
        [BindProperty]
        public int Category1Id { get; set; }
        [BindProperty]
        public bool IsBlankEntry { get; set; }

        [BindProperty]
        public List<SelectListItem> CategoryList { get; set; }
        [BindProperty]
        public List<SelectListItem> ParametersList { get; set; }
        [BindProperty]
        public List<SelectListItem> MainGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> SubGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> Category1List { get; set; }
        [BindProperty]
        public List<SelectListItem> StockItemList { get; set; }

        [BindProperty]
        public int StockItemTypeId { get; set; }
        /// <summary>
        /// Not form-bound; only GetXMLData sets it during a save.
        /// </summary>
        public string SubCategoryText { get; set; }


        public List<StockItem> _StockItemList { get; set; }

        /// <summary>
        /// Source of CategoryList, so that dropdown has one entry whose text is the member name
        /// from ToString and whose value is "3".
        /// </summary>
        enum StockParamEnum
        {
            [Display(Name = "StockItemMaster")]
            StockItemMaster = 3,
        };

        /// <summary>
        /// Each access builds a new database object from the current connection options; nothing is
        /// cached.
        /// </summary>
        private StockDataUpdateDB StockDataUpdateDBObject
        {
            get { return new StockDataUpdateDB(strConnectionString); }
        }

        private StockItemDataUpdateCommon _commonObj
        {
            get { return new StockItemDataUpdateCommon(strConnectionString); }
        }
        /// <summary>
        /// Exceptions here are logged and swallowed, so ScreenName and AllowCreate can stay at
        /// their defaults, null and false.
        /// </summary>
        public StockItemDataUpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.StockItemDataUpdate, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // If the permission check throws, AllowCreate stays false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(MaterialManagementScreenId.Procurement.StockItemDataUpdate, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet()
        {
            try
            {
                await LoadDropDownList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public async Task OnPost()
        {
            try
            {
                await GetLocationDepartmentHead();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }


        /// <summary>
        /// Reloads the dropdowns first so the page redraws with filled lists even when validation
        /// fails, then reports only the first missing choice in the order category, parameter, main
        /// group.
        /// </summary>
        private async Task GetLocationDepartmentHead()
        {
            try
            {
                await LoadDropDownList();

                if (CategoryId == 0)
                {
                    TempData["ErrorMessage"] = "Select Category";

                }
                else if (ParametersId == 0)
                {
                    TempData["ErrorMessage"] = "Select Parameters";

                }
                else if (MainGroupId == 0)
                {

                    TempData["ErrorMessage"] = "Select Main Group";
                }
                else
                {
                    // ParametersId is already nonzero here, so this only keeps out negative ids.
                    if (ParametersId > 0)
                    {
                        StockItem EmployeeListData = new StockItem();
                        EmployeeListData.CategoryId = CategoryId;

                        // Matches on the value string in the freshly loaded ParametersList; its
                        // Text is both the SubCategory filter and the key for StockItemList. With
                        // no match, FirstOrDefault gives null, the Text access throws, and the
                        // catch below logs it.
                        var ParamSelectedTextValue = ParametersList.FirstOrDefault(x => x.Value == ParametersId.ToString());
                        EmployeeListData.SubCategory = ParamSelectedTextValue.Text;
                        StockItemList = await _commonObj.LoadDropDown(ParamSelectedTextValue.Text);
                        EmployeeListData.OrgId = Convert.ToInt16(UserProfile.OrgId);
                        EmployeeListData.IsBlank = IsBlankEntry;
                        EmployeeListData.LocationId = UserProfile.LocationId;

                        // Values not above zero are sent as 0, here and for the sub group and
                        // Category1 filters below.
                        if (MainGroupId > 0)
                        {
                            EmployeeListData.ItemMainGroupId = MainGroupId;
                        }
                        else
                        {
                            EmployeeListData.ItemMainGroupId = 0;
                        }

                        if (SubGroupId > 0)
                        {
                            EmployeeListData.ItemSubGroupId = SubGroupId;
                        }
                        else
                        {
                            EmployeeListData.ItemSubGroupId = 0;
                        }
                        if (Category1Id > 0)
                        {
                            EmployeeListData.StockItemCategoryId = Category1Id;
                        }
                        else
                        {
                            EmployeeListData.StockItemCategoryId = 0;
                        }

                        List<StockItem> objStockItem = await StockDataUpdateDBObject.GetStockItemUpdateList(EmployeeListData);

                        // Holds the rows that the page renders after the post.
                        _StockItemList = objStockItem;
                    }
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }



        /// <summary>
        /// The body binds as a plain object, so its ToString text is parsed again by Newtonsoft
        /// into a dynamic value that GetXMLData can walk. That parse and the XML build run before
        /// the try, so their exceptions are not caught in this handler.
        /// </summary>
        public async Task<IActionResult> OnPostSaveRecord([FromBody] object DataList)
        {
            object result = JsonConvert.DeserializeObject(DataList.ToString());
            string StockItemData = GetXMLData(result);
            long StatusCode = 0;
            string strMessage = string.Empty;
            int StatusCode1 = 0;
            try
            {

                if (StockItemData == "")
                {
                    StatusCode = -1;
                    strMessage = "Select Stock Item Data";
                    StatusCode1 = 0;

                }
                else
                {
                    // Category1Id and SubCategoryText come from the last row GetXMLData included,
                    // not from posted form fields.
                    StatusCode = await StockDataUpdateDBObject.ModifyStockItemUpdateList(StockItemData, Category1Id, SubCategoryText);

                    // Written after every update call, whatever status it returned.
                    await AuditHelper.CreateAuditActivityLog(UserProfile.OrgId, UserProfile.UserId, UserProfile.SessionId, 20437, "Save", 0, "", 3, 2023, false, false);
                }
                // Only a positive status from the update counts as success; zero or negative
                // leaves StatusCode1 at 0.
                if (StatusCode > 0)
                {
                    strMessage = "Updated Successfully ";
                    StatusCode1 = 1;
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                // Reloads the dropdowns and list on the model; the JSON below still carries only
                // status and message.
                await GetLocationDepartmentHead();
            }
            // The client gets StatusCode 1 on success and 0 otherwise, with the matching message.
            return new JsonResult(new { StatusCode = StatusCode1, strMessage = strMessage }); ;
        }


        /// <summary>
        /// Skips rows whose Id is an empty string, escapes Id and SubCategory with
        /// SecurityElement.Escape, and stamps each row with the current user id. Each included row
        /// overwrites Category1Id and SubCategoryText, so the last one wins. For rows with Id ""
        /// and Id "15" with SubCategory "A&amp;B", the result is
        /// &lt;StockItem&gt;&lt;StockItem&gt;&lt;StockItemId&gt;15&lt;/StockItemId&gt;&lt;SubCategory&gt;A&amp;amp;B&lt;/SubCategory&gt;&lt;UpdatedUserId&gt;…&lt;/UpdatedUserId&gt;&lt;/StockItem&gt;&lt;/StockItem&gt;.
        /// </summary>
        private string GetXMLData(dynamic? ObjectData)
        {
            var builder = new StringBuilder();
            builder.Append("<StockItem>");
            // The outer wrapper and each row element are both named StockItem.
            foreach (var item in ObjectData.DataList)
            {
                if (item.Id != "")
                {
                    Category1Id = item.CategoryId;
                    SubCategoryText = item.Category;
                    builder.Append("<StockItem>");
                    builder.Append("<StockItemId>" + System.Security.SecurityElement.Escape((string)item.Id) + "</StockItemId>");
                    builder.Append("<SubCategory>" + System.Security.SecurityElement.Escape((string)item.SubCategory) + "</SubCategory>");
                    builder.Append("<UpdatedUserId>" + UserProfile.UserId + "</UpdatedUserId>");
                    builder.Append("</StockItem>");
                }
            }
            builder.Append("</StockItem>");

            return builder.ToString();
        }

        /// <summary>
        /// Shared by GET, POST and save-failure paths; it refills every list because bound lists
        /// are not kept between requests.
        /// </summary>
        private async Task LoadDropDownList()
        {
            MainGroupList = await _commonObj.LoadMainGroup();
            ParametersList = await _commonObj.LoadParameter();
            Category1List = await _commonObj.LoadCategory();
            CategoryList = Enum.GetValues(typeof(StockParamEnum)).Cast<StockParamEnum>().Select(v => new SelectListItem
            {
                Text = v.ToString(),
                Value = ((int)v).ToString()
            }).ToList();

            // Sub groups depend on the chosen main group, so they are only loaded once one is
            // selected and posted back.
            if (MainGroupId > 0)
            {
                SubGroupList = await _commonObj.LoadSubGroup(MainGroupId);
            }
        }


        /// <summary>
        /// Called by the page when the main group changes, so the sub group dropdown refreshes
        /// without a full post.
        /// </summary>
        public async Task<JsonResult> OnGetMainGroup(int MainGroupId)
        {

            SubGroupList = await _commonObj.LoadSubGroup(MainGroupId);
            return new JsonResult(SubGroupList);

        }
    }
}
