/*
 * Fills the drop-down lists for the stock report criteria page and answers its AJAX calls. OnGet
 * sets both dates to today and loads four lists: report view modes from StaticDataHelper; item
 * sub-groups, main groups and categories from text queries filtered by the user's OrgId; and
 * reports for report group 14 from a stored procedure. OnPostGroup and OnPostChangeddlReportType
 * parse a JSON body and, when Report is positive, return the stock-wise template rows.
 * OnGetItemCode looks up one item by code or title. Each data method catches and logs exceptions,
 * then returns an empty list, null, an empty string or 0 instead of throwing.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.SessionHelper;
using System.Data;
using System.Data.Common;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns the reports the user may pick within the given report group, as Value/Text
        /// pairs. UserId is a long but is sent as an Int parameter by way of its string form.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> returnData = new List<SelectListItem>();
            try
            {
                Dictionary<string, string> mapObj = new Dictionary<string, string>();
                mapObj.Add("ReportId", "Value");
                mapObj.Add("ReportTitle", "Text");
                // The mapping pairs the procedure's ReportId and ReportTitle columns with
                // SelectListItem's Value and Text, so it is set up before the query runs.
                clConnObj.customMapper<SelectListItem>(mapObj);
                returnData = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString())
                    , clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString())
                    )).ToList();
                return returnData;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // On failure the list is still the empty one created above, so the page gets an
                // empty drop-down rather than null.
                return returnData;
            }
        }
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper objViewModeDataManager = new StaticDataHelper();
            return objViewModeDataManager.FillReportViewModeDropDownList();
        }
        public async Task OnGet()
        {
            // Setting both dates to today gives a one-day range by default.
            this.FromDate = DateTime.Today;
            this.ToDate = DateTime.Today;
            this.ddlReportViewMode = LoadReportViewModeDropDownList();
            // These three loaders return null when their query fails, so the matching properties
            // can be null.
            this.ddlSubGroup = await StockSubItemDropDown();
            this.ddlMainGroup = await LoadItemMainGroupMasterDropDown();
            this.ddlStockItemCategory = await StockItemCategoryDropDown();
            this.ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 14);
        }
        public async Task<JsonResult> OnPostGroup([FromBody] dynamic Obj)
        {
            // The body is parsed again into a JObject so that data.Report can be read dynamically.
            dynamic data = JObject.Parse(Obj.ToString());
            try
            {
                // A Report value of zero or less skips the query and returns an empty string.
                if (data.Report > 0)
                {
                    var ddlStk = await clConnObj.ExecuteSQLAsync<SelectListItem>(MaterialProcurementProcedure.pReportStockWise, CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, (false).ToString()),
                              clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int, data.Report.ToString()));                    
                    return new JsonResult(ddlStk);
                }                
                return new JsonResult("");
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetItemCode(string ItemCode, string ItemTitle)
        {
            try
            {
                // Returns 0 only when both values are missing. If just one is given, the lookup
                // runs with the other left null.
                if ((ItemCode == null && ItemTitle == null))
                {
                    return new JsonResult(0);
                }
                // The lookup is scoped to the user's org, store location and location taken from
                // the session.
                StockTransferRequestDetail? objStk = await this.stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                if (objStk != null)
                {
                    // Only the id, code and title go back to the client. A missing item, like a
                    // failure, yields 0.
                    return new JsonResult(new { Id = objStk.Id, ItemCode = objStk.ItemCode, ItemTitle = objStk.ItemTitle });
                }
                return new JsonResult(0);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Loads item categories that are not obsolete for the user's org. Returns null rather than
        /// an empty list on error.
        /// </summary>
        public async Task<List<SelectListItem>>? StockItemCategoryDropDown()
        {
            try
            {
                var Query = ItemMasterSqltext.qItemCategoryTitleSearch;
                var ddlLocation = (await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, (false).ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
                return ddlLocation;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Loads item sub-groups the same way, with the same filters, and also returns null on
        /// error.
        /// </summary>
        public async Task<List<SelectListItem>>? StockSubItemDropDown()
        {
            try
            {
                var Query = ItemMasterSqltext.qItemSubGroupNameSearch;
                var ddlLocation = (await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, (false).ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
                return ddlLocation;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Runs the same stock-wise query as OnPostGroup, with the same rule for Report values.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlReportType([FromBody] dynamic Obj)
        {
            dynamic data = JObject.Parse(Obj.ToString());
            try
            {
                if (data.Report > 0)
                {
                    var ddlStk = await clConnObj.ExecuteSQLAsync<SelectListItem>(MaterialProcurementProcedure.pReportStockWise, CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, (false).ToString()),
                              clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int, data.Report.ToString()));                    
                    return new JsonResult(ddlStk);
                }
                return new JsonResult("");
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Loads item main groups with the same non-obsolete and org filters. On error it logs the
        /// exception and returns null.
        /// </summary>
        public async Task<List<SelectListItem>>? LoadItemMainGroupMasterDropDown()
        {
            try
            {
                var Query = ItemMasterSqltext.qItemMainGroupTitleSearch;
                var ddlLocation = (await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, (false).ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
                return ddlLocation;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
    }
}
