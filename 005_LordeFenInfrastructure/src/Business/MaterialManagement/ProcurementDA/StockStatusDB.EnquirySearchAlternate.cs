/*
 * Reads stock, stock-name and batch expiry data through stored procedures and copies it into
 * ItemMaster or StockStatus objects, and separately turns a list of requested inward stock lines
 * into an XML string. Each lookup method builds an anonymous parameter object, adding the login
 * user and the profile's store location from SecuritySession where needed, and hands it to
 * NavigateProcedureDataSetAsync or NavigateProcedureResultAsync. Each result row is then copied
 * field by field into a new business object. The methods keep no state between calls apart from
 * the session they read, so they can be called in any order.
 */
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{ 
    public partial class StockStatusDB  
    {
        #region Private Functions      

        /// <summary>
        /// Serializes each request line into a StockInwardRequestDetail element under one
        /// StockInwardRequest root and returns the document's markup. For a list of two items the
        /// result is one root with two child elements, each carrying the attributes StockItemId,
        /// RequestedQuantity, Remark and UpdatedUserID in that order. An empty list still yields
        /// the bare root element, while a null list throws on entering the loop and so ends as an
        /// empty string.
        /// </summary>
        private String GetXmlForStockInwardRequestDetailWithMail(List<StockInwardRequestDetail> CheckedStockEnquiryDataList)
        {
            var doc = new XmlDocument();
            try
            {
                // The root is built detached and added to the document only after the loop, so a
                // failure part way through leaves the document with no content instead of a
                // half-built tree.
                XmlNode XmlMainNode = doc.CreateNode(XmlNodeType.Element, "StockInwardRequest", "");
                var sb = new StringBuilder();



                XmlNode XmlBatchMedication = null;

                foreach (var PD in CheckedStockEnquiryDataList)
                {
                    XmlBatchMedication = doc.CreateNode(XmlNodeType.Element, "StockInwardRequestDetail", "");
                    // Each attribute has to be appended before its value is set, because the name
                    // indexer on the next line only finds attributes already in the collection and
                    // would return null otherwise.
                    XmlBatchMedication.Attributes.Append(doc.CreateAttribute("StockItemId"));
                    XmlBatchMedication.Attributes["StockItemId"].Value = PD.StockItemId.ToString();

                    XmlBatchMedication.Attributes.Append(doc.CreateAttribute("RequestedQuantity"));
                    XmlBatchMedication.Attributes["RequestedQuantity"].Value = PD.RequestedQuantity.ToString();

                    XmlBatchMedication.Attributes.Append(doc.CreateAttribute("Remark"));
                    // A null Remark is written as an empty string. If anything else throws, the
                    // catch below logs the error, and the method returns an empty string because
                    // the root was never appended to the document.
                    XmlBatchMedication.Attributes["Remark"].Value = Convert.ToString(PD.Remark) ?? string.Empty;

                    XmlBatchMedication.Attributes.Append(doc.CreateAttribute("UpdatedUserID"));
                    XmlBatchMedication.Attributes["UpdatedUserID"].Value = PD.UpdatedUserId.ToString();
                    


                    XmlMainNode.AppendChild(XmlBatchMedication);
                }
                doc.AppendChild(XmlMainNode);

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. A caller can tell failure from success
                // only because a successful call always returns at least the root element, while a
                // failed one returns an empty string.
                Serilog.Log.Error(ex.ToString());
            }
            // InnerXml holds only the root element and its children, with no XML declaration,
            // since none was added to the document.
            return doc.InnerXml;
        }
        #endregion

        /// <summary>
        /// Runs the stock-info search procedure with the caller's paging, sort and search-text
        /// values and returns the matches as Id and Title pairs in ItemMasterList. Only the first
        /// result table is read. When no rows come back, the returned CommonSearchList is left with
        /// ItemMasterList unassigned.
        /// </summary>
        public async Task<CommonSearchList> GetStockEnquirySearchAll(BindCommonSearchQueryString bindCommonSearchQueryString)
        {
            var CommonSearchListReturn = new CommonSearchList();

            dynamic SearchParameters = new
            {
                PageIndex = bindCommonSearchQueryString.PageIndex,
                PageSize = bindCommonSearchQueryString.PageSize,
                SortExpression = bindCommonSearchQueryString.SortExpression,
                SortDirection = bindCommonSearchQueryString.SortDirection,
                SearchText = bindCommonSearchQueryString.SearchText
            };

            var ds = await this.NavigateProcedureDataSetAsync(ProcedureName.SP_Inventory_S_StockInfo, SearchParameters);

            // Each check guards the index used in the next one. A null data set, a missing table
            // or an empty first table therefore all lead to the unfilled result instead of
            // throwing.
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                var ItemMasterList = new List<ItemMaster>();
                var ItemMasterData = new ItemMaster();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    ItemMasterData = new ItemMaster();
                    // Id is parsed from its string form. A DBNull value becomes an empty string
                    // and makes Int32.Parse throw a FormatException, which is not caught here and
                    // reaches the caller.
                    ItemMasterData.Id = Int32.Parse(row["Id"].ToString());
                    ItemMasterData.Title = row["Title"].ToString();
                    ItemMasterList.Add(ItemMasterData);
                }

                CommonSearchListReturn.ItemMasterList = ItemMasterList;
            }

            return CommonSearchListReturn;
        }
        /// <summary>
        /// Follows the same pattern as GetStockEnquirySearchAll, but sends only the store location
        /// from the query string to SP_Inventory_L_StockInfo. No paging, sort or search values are
        /// passed.
        /// </summary>
        public async Task<CommonSearchList> GetStockNameAll(GetNamesQueryString getNamesQueryString)
        {
            var CommonSearchListReturn = new CommonSearchList();

            dynamic SearchParameters = new
            {
                 StoreLocationId = getNamesQueryString.StoreLocationId
            };

            var ds = await this.NavigateProcedureDataSetAsync(ProcedureName.SP_Inventory_L_StockInfo, SearchParameters);

            if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                var ItemMasterList = new List<ItemMaster>();
                var ItemMasterData = new ItemMaster();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    ItemMasterData = new ItemMaster();
                    // Uses the same parsing as the search above, so a null or non-integer Id
                    // throws here as well.
                    ItemMasterData.Id = Int32.Parse(row["Id"].ToString());
                    ItemMasterData.Title = row["Title"].ToString();
                    ItemMasterList.Add(ItemMasterData);
                }

                CommonSearchListReturn.ItemMasterList = ItemMasterList;
            }

            return CommonSearchListReturn;
        }

        #region list
        /// <summary>
        /// Loads stock status for one store location without paging or sort values, adding the
        /// login user and a DepartmentId taken from the session. Every row is copied into a new
        /// StockStatus with its Quantity reformatted. This is the only method here that copies
        /// IsBatchWiseTracking, and it leaves SubGroup and RecordCount unset.
        /// </summary>
        public async Task<List<StockStatus>> GetStockEnquirySearchPageSearch(int StoreLocationId)
        {

            dynamic WhereCondition = new
            {
                StoreLocationId = StoreLocationId,
                LoginUserIdentityId = SecuritySession.User.UserIdentityId,
                DepartmentId= (SecuritySession.UserProfile.StoreLocationId != null) ? Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId) : (Int32?)null,

            };

            // The result is enumerated directly, so a null sequence would throw, while an empty
            // one gives an empty list.
            var Result = await this.NavigateProcedureResultAsync<StockStatus>(ProcedureName.SP_S_StockStatus, WhereCondition);
            var StockEnquirySearchList = new List<StockStatus>();
            var StockEnquirySearchData = new StockStatus();

            foreach (var value in Result)
            {
                StockEnquirySearchData = new StockStatus();
                StockEnquirySearchData.DepartmentId = value.DepartmentId;
                StockEnquirySearchData.StockItemId = value.StockItemId;
                // Calling ToString on the code and name throws a NullReferenceException when
                // either column comes back null.
                StockEnquirySearchData.StockItemCode = value.StockItemCode.ToString();
                StockEnquirySearchData.StockItemName = value.StockItemName.ToString();
                // Quantity is replaced by the output of FormatNumberToCurrencyDecimalDegits rather
                // than copied as returned.
                StockEnquirySearchData.Quantity =  LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities.ApplicationHelper.FormatNumberToCurrencyDecimalDegits(value.Quantity);
                StockEnquirySearchData.MaximumInventory = value.MaximumInventory;
                StockEnquirySearchData.ReOrderPoint = value.ReOrderPoint;
                StockEnquirySearchData.SafetyStock = value.SafetyStock;
                StockEnquirySearchData.StoreLocationName = value.StoreLocationName;
                StockEnquirySearchData.UOM = value.UOM;
                StockEnquirySearchData.ReOrderQuantity = value.ReOrderQuantity;
                StockEnquirySearchData.IsBatchWiseTracking = value.IsBatchWiseTracking;

                StockEnquirySearchList.Add(StockEnquirySearchData);
            }

            return StockEnquirySearchList;
        }

        /// <summary>
        /// Paged and sorted form of the stock status lookup. The caller's page index, page size,
        /// sort column, sort direction and RecordCount go to SP_S_StockStatus along with the same
        /// session-derived user and DepartmentId. Rows copy SubGroup and RecordCount instead of
        /// IsBatchWiseTracking, and Quantity is formatted.
        /// </summary>
        public async Task<List<StockStatus>> GetStockEnquirySearch(StockStatus CriteriaData)
        {

            // Members written as CriteriaData.X keep their property names in the anonymous object,
            // so StoreLocationId, RecordCount, PageIndex and the rest are passed under the same
            // names as the criteria.
            dynamic WhereCondition = new
            {
                CriteriaData.StoreLocationId,
                LoginUserIdentityId= SecuritySession.User.UserIdentityId,
                DepartmentId = (SecuritySession.UserProfile.StoreLocationId != null) ? Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId) : (Int32?)null,
                CriteriaData.RecordCount,
                CriteriaData.PageIndex,
                CriteriaData.PageSize,
                CriteriaData.SortColumn,
                CriteriaData.SortDirection
            };

            var Result = await this.NavigateProcedureResultAsync<StockStatus>(ProcedureName.SP_S_StockStatus, WhereCondition);
            var StockEnquirySearchList = new List<StockStatus>();
            var StockEnquirySearchData = new StockStatus();

            foreach (var value in Result)
            {
                StockEnquirySearchData = new StockStatus();
                StockEnquirySearchData.DepartmentId = value.DepartmentId;
                StockEnquirySearchData.StockItemId = value.StockItemId;
                StockEnquirySearchData.StockItemCode = value.StockItemCode.ToString();
                StockEnquirySearchData.StockItemName = value.StockItemName.ToString();
                StockEnquirySearchData.Quantity = LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities.ApplicationHelper.FormatNumberToCurrencyDecimalDegits(value.Quantity);
                StockEnquirySearchData.MaximumInventory = value.MaximumInventory;
                StockEnquirySearchData.ReOrderPoint = value.ReOrderPoint;
                StockEnquirySearchData.SafetyStock = value.SafetyStock;
                StockEnquirySearchData.StoreLocationName = value.StoreLocationName;
                StockEnquirySearchData.UOM = value.UOM;
                StockEnquirySearchData.ReOrderQuantity = value.ReOrderQuantity;
                StockEnquirySearchData.SubGroup = value.SubGroup;
                // RecordCount is read back from each row, so every element carries whatever count
                // the procedure reports for that row.
                StockEnquirySearchData.RecordCount = value.RecordCount;

                StockEnquirySearchList.Add(StockEnquirySearchData);
            }

            return StockEnquirySearchList;
        }
        /// <summary>
        /// Sends exactly the same parameters to the same procedure as GetStockEnquirySearch and
        /// copies the same fields. The only difference is that Quantity is kept as returned,
        /// without the decimal formatting.
        /// </summary>
        public async Task<List<StockStatus>> GetStockEnquirySearchAdvance(StockStatus CriteriaData)
        {

            dynamic WhereCondition = new
            {
                CriteriaData.StoreLocationId,
                LoginUserIdentityId = SecuritySession.User.UserIdentityId,
                DepartmentId = (SecuritySession.UserProfile.StoreLocationId != null) ? Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId) : (Int32?)null,
                CriteriaData.RecordCount,
                CriteriaData.PageIndex,
                CriteriaData.PageSize,
                CriteriaData.SortColumn,
                CriteriaData.SortDirection
            };

            var Result = await this.NavigateProcedureResultAsync<StockStatus>(ProcedureName.SP_S_StockStatus, WhereCondition);
            var StockEnquirySearchList = new List<StockStatus>();
            var StockEnquirySearchData = new StockStatus();

            foreach (var value in Result)
            {
                StockEnquirySearchData = new StockStatus();
                StockEnquirySearchData.DepartmentId = value.DepartmentId;
                StockEnquirySearchData.StockItemId = value.StockItemId;
                StockEnquirySearchData.StockItemCode = value.StockItemCode.ToString();
                StockEnquirySearchData.StockItemName = value.StockItemName.ToString();
                StockEnquirySearchData.Quantity = value.Quantity;
                StockEnquirySearchData.MaximumInventory = value.MaximumInventory;
                StockEnquirySearchData.ReOrderPoint = value.ReOrderPoint;
                StockEnquirySearchData.SafetyStock = value.SafetyStock;
                StockEnquirySearchData.StoreLocationName = value.StoreLocationName;
                StockEnquirySearchData.UOM = value.UOM;
                StockEnquirySearchData.ReOrderQuantity = value.ReOrderQuantity;
                StockEnquirySearchData.SubGroup = value.SubGroup;
                StockEnquirySearchData.RecordCount = value.RecordCount;
               
                StockEnquirySearchList.Add(StockEnquirySearchData);
            }

            return StockEnquirySearchList;
        }
        /// <summary>
        /// Lists batch expiry data for a store location through SP_S_ExpiryInfo, using the same
        /// paging, sorting and session parameters as the stock status searches. Each row copies
        /// ExpiryDate, ExpireDays and BatchName along with SubGroup and RecordCount, and keeps
        /// Quantity unformatted. Reorder and inventory-limit fields are not copied.
        /// </summary>
        public async Task<List<StockStatus>> GetStockExpiryStatusSearch(StockStatus criteriaData)
        {

            dynamic WhereCondition = new
            {
                criteriaData.StoreLocationId,
                LoginUserIdentityId = SecuritySession.User.UserIdentityId,
                DepartmentId = (SecuritySession.UserProfile.StoreLocationId != null) ? Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId) : (Int32?)null,
                criteriaData.RecordCount,
                criteriaData.PageIndex,
                criteriaData.PageSize,
                criteriaData.SortColumn,
                criteriaData.SortDirection
            };

            var Result = await this.NavigateProcedureResultAsync<StockStatus>(ProcedureName.SP_S_ExpiryInfo, WhereCondition);
            var StockEnquirySearchList = new List<StockStatus>();
            var StockEnquirySearchData = new StockStatus();

            foreach (var value in Result)
            {
                StockEnquirySearchData = new StockStatus();
                StockEnquirySearchData.DepartmentId = value.DepartmentId;
                StockEnquirySearchData.StockItemId = value.StockItemId;
                // As in the other searches, a null code or name in a row throws at these ToString
                // calls.
                StockEnquirySearchData.StockItemCode = value.StockItemCode.ToString();
                StockEnquirySearchData.StockItemName = value.StockItemName.ToString();
                StockEnquirySearchData.Quantity = value.Quantity;
                StockEnquirySearchData.StoreLocationName = value.StoreLocationName;
                StockEnquirySearchData.UOM = value.UOM;
                StockEnquirySearchData.ExpiryDate = value.ExpiryDate;
                StockEnquirySearchData.ExpireDays = value.ExpireDays;
                StockEnquirySearchData.BatchName = value.BatchName;
                StockEnquirySearchData.SubGroup = value.SubGroup;
                StockEnquirySearchData.RecordCount = value.RecordCount;

                StockEnquirySearchList.Add(StockEnquirySearchData);
            }

            return StockEnquirySearchList;
        }
        /// <summary>
        /// Unpaged counterpart of GetStockExpiryStatusSearch that calls SP_S_ExpiryInfoAll with
        /// only the store location and the session values. Quantity is formatted here, and SubGroup
        /// and RecordCount are left unset.
        /// </summary>
        public async Task<List<StockStatus>> GetStockExpiryStatusSearchPageSearch(int StoreLocationId)
        {

            dynamic WhereCondition = new
            {
                StoreLocationId = StoreLocationId,
                LoginUserIdentityId = SecuritySession.User.UserIdentityId,
                DepartmentId = (SecuritySession.UserProfile.StoreLocationId != null) ? Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId) : (Int32?)null,
            };

            var Result = await this.NavigateProcedureResultAsync<StockStatus>(ProcedureName.SP_S_ExpiryInfoAll, WhereCondition);

            var StockEnquirySearchList = new List<StockStatus>();
            var StockEnquirySearchData = new StockStatus();

            foreach (var value in Result)
            {
                StockEnquirySearchData = new StockStatus();
                StockEnquirySearchData.DepartmentId = value.DepartmentId;
                StockEnquirySearchData.StockItemId = value.StockItemId;
                StockEnquirySearchData.StockItemCode = value.StockItemCode.ToString();
                StockEnquirySearchData.StockItemName = value.StockItemName.ToString();
                // This is the same helper called by its full name in the stock status methods,
                // reached here through the Utilities using directive.
                StockEnquirySearchData.Quantity = ApplicationHelper.FormatNumberToCurrencyDecimalDegits(value.Quantity);
                StockEnquirySearchData.StoreLocationName = value.StoreLocationName;
                StockEnquirySearchData.UOM = value.UOM;
                StockEnquirySearchData.ExpiryDate = value.ExpiryDate;
                StockEnquirySearchData.ExpireDays = value.ExpireDays;
                StockEnquirySearchData.BatchName = value.BatchName;


                StockEnquirySearchList.Add(StockEnquirySearchData);
            }

            return StockEnquirySearchList;
        }
        #endregion
    }

}
