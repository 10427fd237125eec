/*
 * Reads stock, lookup and procurement data from SQL Server for the stores screens and writes stock
 * inward (purchase) requests, mailing vendors when a request is submitted. Every database call
 * goes through clConnObj, which builds a new clConn from the injected connection-string options
 * each time it is read, so the methods keep no state between calls. Stock enquiry methods parse
 * dd-MM-yyyy date filters, bind the query-string fields as SQL parameters and wrap the rows in
 * StockStatusList, while the dropdown loaders copy Id/Code/Title rows onto the matching
 * ItemMasterEntity fields. BindCommonSearch and GetNames choose a query by Viewflag and return the
 * first DataTable with a status code. Creating an inward request serialises the checked lines to
 * XML, runs the CUD procedure, and only when IsButtonSubmit is true reads the request back and
 * sends one mail per detail line that has an email address.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Text.Json.Nodes;
using System.Xml.Serialization;
using System.Xml;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using System.Net.Mail;
using System.Net;
using LordeFen.SessionHelper;
using Microsoft.Identity.Client;
using System.Security.Cryptography;
using StoresBE = LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;


namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// StockStatusDB
    /// </summary>
    public partial class StockStatusDB
    {
        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <value>
        /// The connection string.
        /// </value>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Initializes a new instance of the <see cref="StockStatusDB"/> class.
        /// </summary>
        /// <param name="_strConnectionString">The string connection string.</param>
        public StockStatusDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingProperties)
        {
            // The options wrapper itself is kept rather than a resolved string; clConnObj passes
            // it to every new clConn, so each connection object is built from the same
            // configuration.
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Get the Connection path from Database
        /// </summary>
        /// <returns>Returns clConn </returns>
        private clConn clConnObj
        {
            // A fresh clConn is created on every read of this property, so one method that calls
            // isCommand, GetSqlParam several times and then ExecuteSQLAsync works with several
            // separate clConn instances built from the same options.
            get { return new clConn(strConnectionString); }
        }


        /// <summary>
        /// GetStockEnquirySearchListing
        /// </summary>
        /// <param name="stockStatusQueryString"></param>
        public async Task<StockStatusList> GetStockEnquirySearchListing(StockStatusQueryString stockStatusQueryString)
        {
            // Result holds the rows from whichever branch runs below; both branches assign it, so
            // it is never read unassigned.
            IEnumerable<StockEnquiryEntity> Result;

            // Date filters arrive as text in day-month-year order with dashes; a null or empty
            // string leaves the bound null, and any other layout, such as slashes or year first,
            // makes ParseExact throw FormatException, which this method does not catch.
            DateTime? FromDate = null;
            if (!string.IsNullOrEmpty(stockStatusQueryString.FromDate))
            {
                // A null format provider makes ParseExact use the current culture, which has
                // little effect here because the pattern holds only numeric fields and literal
                // dashes.
                FromDate = DateTime.ParseExact(stockStatusQueryString.FromDate, "dd-MM-yyyy", null);
            }
            DateTime? ToDate = null;
            if (!string.IsNullOrEmpty(stockStatusQueryString.ToDate))
            {
                ToDate = DateTime.ParseExact(stockStatusQueryString.ToDate, "dd-MM-yyyy", null);
            }
            string sqlGetCommand = string.Empty;
            stockStatusQueryString.DepartmentId = stockStatusQueryString.DepartmentId == 0 ? 0 : stockStatusQueryString.DepartmentId;
            // The command comes from StoresSQLConstants, and isCommand decides whether it runs as
            // a stored procedure with the filters bound or as plain text with no parameters.
            sqlGetCommand = StoresSQLConstants.GetFilteredProductListforStockEnquiryScreen;

            // When isCommand reports a stored procedure, all eleven filters are bound; on the text
            // branch the same command runs without parameters, so none of the caller's filters
            // take effect there.
            if (clConnObj.isCommand(sqlGetCommand, CommandType.StoredProcedure))
            {
                // BalanceQty is turned into text and back through decimal.Parse, both steps using
                // the current culture, so the value round-trips. The integer filters are passed as
                // strings, and each date as its nullable ToString, which is an empty string when
                // no date was given. How an empty string becomes a DateTime parameter value is
                // decided inside GetSqlParam.
                Result = await clConnObj.ExecuteSQLAsync<StockEnquiryEntity>(sqlGetCommand, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_TITLE, System.Data.SqlDbType.VarChar, stockStatusQueryString.ItemTitle),
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_CODE, System.Data.SqlDbType.VarChar, stockStatusQueryString.ItemCode),
                       clConnObj.GetSqlParam(StoresSQLConstants.BALANCE_QTY, System.Data.SqlDbType.Decimal, decimal.Parse(stockStatusQueryString.BalanceQty.ToString())),
                       clConnObj.GetSqlParam(StoresSQLConstants.EXPIRING_IN_IN_DAYS, System.Data.SqlDbType.Int, stockStatusQueryString.ExpiringinInDays.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_SUBGROUP_ID, System.Data.SqlDbType.Int, stockStatusQueryString.ItemSubGroupId.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_GROUP_MAIN_ID, System.Data.SqlDbType.Int, stockStatusQueryString.ItemGroupMainId.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_CATEGORY, System.Data.SqlDbType.Int, stockStatusQueryString.ItemCategory.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.TAG_MASTER_ID, System.Data.SqlDbType.Int, stockStatusQueryString.TagMasterId.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.HOSPITAL_STORE_ID, System.Data.SqlDbType.Int, stockStatusQueryString.HospitalStoreId.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.FROM_DATE, System.Data.SqlDbType.DateTime, FromDate.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.TO_DATE, System.Data.SqlDbType.DateTime, ToDate.ToString()));
            }
            else
            {
                // Text branch: the constant is executed as it stands, with no filter values.
                Result = await clConnObj.ExecuteSQLAsync<StockEnquiryEntity>(sqlGetCommand, CommandType.Text);
            }
            StockStatusList StockStatusListObj = new StockStatusList();

            List<StockStatusEntity> StockStatusEntityList = new List<StockStatusEntity>();
            StockStatusEntity StockStatusEntityData = null;
            // The whole row list goes onto one StockStatusEntity as StockStatusData, and that
            // single entity becomes the response's StockStatusEntity. An empty result gives an
            // empty list, not null.
            StockStatusEntityData = new StockStatusEntity();
            StockStatusEntityData.StockStatusData = Result.ToList();
            StockStatusListObj.StockStatusEntity = StockStatusEntityData;
            return StockStatusListObj;

        }


        /// <summary>
        /// GetLoadLivedata
        /// </summary>
        public async Task<StockStatusList> GetLoadLivedata(StockStatusQueryString stockStatusQueryString)
        {

            // Uses the same procedure constant and date parsing as GetStockEnquirySearchListing;
            // only the binding of the integer filters and the shaping of the result differ.
            IEnumerable<StockEnquiryEntity> Result;
            DateTime? FromDate = null;
            if (!string.IsNullOrEmpty(stockStatusQueryString.FromDate))
            {
                // Same dd-MM-yyyy rule as above: empty means no lower bound, and a malformed value
                // throws before any database call is made.
                FromDate = DateTime.ParseExact(stockStatusQueryString.FromDate, "dd-MM-yyyy", null);
            }
            DateTime? ToDate = null;
            if (!string.IsNullOrEmpty(stockStatusQueryString.ToDate))
            {
                ToDate = DateTime.ParseExact(stockStatusQueryString.ToDate, "dd-MM-yyyy", null);
            }
            string sqlGetCommand = string.Empty;
            sqlGetCommand = StoresSQLConstants.GetFilteredProductListforStockEnquiryScreen;
            // As in GetStockEnquirySearchListing, a non-procedure command runs without any
            // filters.
            if (clConnObj.isCommand(sqlGetCommand, CommandType.StoredProcedure))
            {
                // Most integer filters are bound here with their raw values, and only TagMasterId
                // is still passed as a string. ItemCode is listed before ItemTitle, which makes no
                // difference because GetSqlParam binds by the name constant, not by position.
                Result = await clConnObj.ExecuteSQLAsync<StockEnquiryEntity>(sqlGetCommand, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam(StoresSQLConstants.ITEM_CODE, System.Data.SqlDbType.VarChar, stockStatusQueryString.ItemCode),
                        clConnObj.GetSqlParam(StoresSQLConstants.ITEM_TITLE, System.Data.SqlDbType.VarChar, stockStatusQueryString.ItemTitle),
                       clConnObj.GetSqlParam(StoresSQLConstants.BALANCE_QTY, System.Data.SqlDbType.Decimal, decimal.Parse(stockStatusQueryString.BalanceQty.ToString())),
                       clConnObj.GetSqlParam(StoresSQLConstants.EXPIRING_IN_IN_DAYS, System.Data.SqlDbType.Int, stockStatusQueryString.ExpiringinInDays),
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_SUBGROUP_ID, System.Data.SqlDbType.Int, stockStatusQueryString.ItemSubGroupId),
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_GROUP_MAIN_ID, System.Data.SqlDbType.Int, stockStatusQueryString.ItemGroupMainId),
                       clConnObj.GetSqlParam(StoresSQLConstants.ITEM_CATEGORY, System.Data.SqlDbType.Int, stockStatusQueryString.ItemCategory),
                       clConnObj.GetSqlParam(StoresSQLConstants.TAG_MASTER_ID, System.Data.SqlDbType.Int, stockStatusQueryString.TagMasterId.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.HOSPITAL_STORE_ID, System.Data.SqlDbType.Int, stockStatusQueryString.HospitalStoreId),
                       clConnObj.GetSqlParam(StoresSQLConstants.FROM_DATE, System.Data.SqlDbType.DateTime, FromDate.ToString()),
                       clConnObj.GetSqlParam(StoresSQLConstants.TO_DATE, System.Data.SqlDbType.DateTime, ToDate.ToString())
                      );
            }
            else
            {
                Result = await clConnObj.ExecuteSQLAsync<StockEnquiryEntity>(sqlGetCommand, CommandType.Text);
            }

            List<StockStatusEntity> StockStatusEntityList = new List<StockStatusEntity>();
            StockStatusEntity StockStatusEntityData = null;
            StockStatusEntityData = new StockStatusEntity();

            foreach (var item in Result)
            {
                // Id is stored as text on StockStatusEntity, so the row's Id is converted with
                // ToString.
                StockStatusEntityData.Id = item.Id.ToString();
                StockStatusEntityData.ItemCode = item.ItemCode;
                StockStatusEntityData.ItemTitle = item.ItemTitle;
                StockStatusEntityData.ItemGroupName = item.ItemGroupName;
                StockStatusEntityData.ItemSubgroup = item.ItemSubgroup;
                StockStatusEntityData.TotalQty = item.TotalQty;
                StockStatusEntityData.RecusableQty = item.RecusableQty;
                StockStatusEntityData.NonRecusableQty = item.NonRecusableQty;
                StockStatusEntityData.UOM = item.UOM;
                StockStatusEntityData.CostPrice = item.CostPrice;
                StockStatusEntityData.LastReceived = item.LastReceived;
            }

            // The response carries the StockStatusEntityData object built above; StockStatusData
            // is not assigned in this method.
            StockStatusList StockStatusListObj = new StockStatusList();
            StockStatusListObj.StockStatusEntity = StockStatusEntityData;
            return StockStatusListObj;

        }

        /// <summary>
        /// GetStockEnquirySearchList
        /// </summary>
        public async Task<StockStatusList> GetStockEnquirySearchList(StockStatusQueryString stockStatusQueryString)
        {
            // Unlike the two methods above, this one skips isCommand and always runs the constant
            // as a stored procedure with all eleven filters bound.
            IEnumerable<StockEnquiryEntity> Result;

            DateTime? FromDate = null;
            if (!string.IsNullOrEmpty(stockStatusQueryString.FromDate))
            {
                // Same day-month-year parsing; a missing bound stays null and is bound as the
                // empty text of a null DateTime?.
                FromDate = DateTime.ParseExact(stockStatusQueryString.FromDate, "dd-MM-yyyy", null);
            }
            DateTime? ToDate = null;
            if (!string.IsNullOrEmpty(stockStatusQueryString.ToDate))
            {
                ToDate = DateTime.ParseExact(stockStatusQueryString.ToDate, "dd-MM-yyyy", null);
            }
            // Every integer filter except BalanceQty is passed with its raw value, and TagMasterId
            // too, so this is the only one of the three enquiry methods that binds no integer
            // filter as a string.
            Result = await clConnObj.ExecuteSQLAsync<StockEnquiryEntity>(StoresSQLConstants.GetFilteredProductListforStockEnquiryScreen,
               CommandType.StoredProcedure,

                clConnObj.GetSqlParam(StoresSQLConstants.ITEM_TITLE, System.Data.SqlDbType.VarChar, stockStatusQueryString.ItemTitle),
                clConnObj.GetSqlParam(StoresSQLConstants.ITEM_CODE, System.Data.SqlDbType.VarChar, stockStatusQueryString.ItemCode),
                clConnObj.GetSqlParam(StoresSQLConstants.BALANCE_QTY, System.Data.SqlDbType.Decimal, decimal.Parse(stockStatusQueryString.BalanceQty.ToString())),
                clConnObj.GetSqlParam(StoresSQLConstants.EXPIRING_IN_IN_DAYS, System.Data.SqlDbType.Int, stockStatusQueryString.ExpiringinInDays),
                clConnObj.GetSqlParam(StoresSQLConstants.ITEM_SUBGROUP_ID, System.Data.SqlDbType.Int, stockStatusQueryString.ItemSubGroupId),
                clConnObj.GetSqlParam(StoresSQLConstants.ITEM_GROUP_MAIN_ID, System.Data.SqlDbType.Int, stockStatusQueryString.ItemGroupMainId),
                clConnObj.GetSqlParam(StoresSQLConstants.ITEM_CATEGORY, System.Data.SqlDbType.Int, stockStatusQueryString.ItemCategory),
                clConnObj.GetSqlParam(StoresSQLConstants.TAG_MASTER_ID, System.Data.SqlDbType.Int, stockStatusQueryString.TagMasterId),
                clConnObj.GetSqlParam(StoresSQLConstants.HOSPITAL_STORE_ID, System.Data.SqlDbType.Int, stockStatusQueryString.HospitalStoreId),
                clConnObj.GetSqlParam(StoresSQLConstants.FROM_DATE, System.Data.SqlDbType.DateTime, FromDate.ToString()),
                clConnObj.GetSqlParam(StoresSQLConstants.TO_DATE, System.Data.SqlDbType.DateTime, ToDate.ToString()));

            List<StockStatusEntity> StockStatusEntityList = new List<StockStatusEntity>();
            StockStatusEntity StockStatusEntityData = null;
            StockStatusEntityData = new StockStatusEntity();
            // The result is shaped exactly as in GetStockEnquirySearchListing: every row goes into
            // StockStatusData on a single entity.
            StockStatusEntityData.StockStatusData = Result.ToList();
            StockStatusList StockStatusListObj = new StockStatusList();
            StockStatusListObj.StockStatusEntity = StockStatusEntityData;
            return StockStatusListObj;
        }


        /// <summary>
        /// GetStockEnquiryDetailList
        /// </summary>
        public async Task<StockEnquiryDetailList> GetStockEnquiryDetailList(StockStatusQueryString stockStatusQueryString)
        {
            // Returns batch-level stock rows for one item code or name, with StatusCode 1 when
            // there are rows, 3 when there are none, and -1 when an exception occurs.
            IEnumerable<StockEnquiryDetailEntity> Result;

            List<StockEnquiryDetailEntity> StockEnquiryDetailEntityList = new List<StockEnquiryDetailEntity>();
            StockEnquiryDetailEntity StockEnquiryDetailData = null;
            StockEnquiryDetailList StockEnquiryDetailListObj = new StockEnquiryDetailList();
            StoresBE.StockStatusList StockStatusListObj = new StoresBE.StockStatusList();

            // The procedure name is written inline here, not taken from StoresSQLConstants like
            // the enquiry methods above.
            string sqlCommand = "[sProcurement].[pStockEnquiryDetailGet]";

            try
            {
                // OrgId and DepartmentId are sent as text to BigInt parameters, and IsZero is sent
                // as its ToString text to a Bit parameter. The conversion to the SQL types is left
                // to GetSqlParam.
                Result = await clConnObj.ExecuteSQLAsync<StockEnquiryDetailEntity>(sqlCommand, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, stockStatusQueryString.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.BigInt, stockStatusQueryString.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rStockItemCode", System.Data.SqlDbType.VarChar, stockStatusQueryString.StockItemCode),
                       clConnObj.GetSqlParam("@rIsZeroVisible", System.Data.SqlDbType.Bit, stockStatusQueryString.IsZero.ToString()),
                       clConnObj.GetSqlParam("@rStockItemName", System.Data.SqlDbType.VarChar, stockStatusQueryString.StockItemName));
                // The mapping loop runs on a thread-pool thread through Task.Run and is awaited,
                // so the list is complete before the status fields are set after it.
                await Task.Run(() =>
                  {
                      foreach (var item in Result)
                      {
                          // Each row gets a new output object, so no field carries over from the
                          // previous row.
                          StockEnquiryDetailData = new StockEnquiryDetailEntity();
                          StockEnquiryDetailData.DepartmentId = item.DepartmentId;
                          StockEnquiryDetailData.DepartmentName = item.DepartmentName;
                          // ExpiryDate is copied only when its text form is not empty. For a
                          // nullable date with no value, ToString returns an empty string, so the
                          // target keeps its default. Otherwise the value goes through text and
                          // Convert.ToDateTime, which parses with the current culture.
                          if (item.ExpiryDate.ToString() != String.Empty)
                          {
                              StockEnquiryDetailData.ExpiryDate = Convert.ToDateTime(item.ExpiryDate.ToString());
                          }
                          // A null BatchNumber leaves the target's BatchNumber at its default
                          // instead of calling ToString on null.
                          if (item.BatchNumber != null)
                          {
                              StockEnquiryDetailData.BatchNumber = item.BatchNumber.ToString();
                          }
                          StockEnquiryDetailData.UOM = item.UOM;
                          StockEnquiryDetailData.StockItemCode = item.StockItemCode;
                          StockEnquiryDetailData.StockItemName = item.StockItemName;
                          // The quantity is passed through
                          // ApplicationHelper.FormatNumberToCurrencyDecimalDegits before it is
                          // stored, so the output holds that helper's result rather than the raw
                          // database value.
                          StockEnquiryDetailData.SQuantity = ApplicationHelper.FormatNumberToCurrencyDecimalDegits(item.SQuantity);
                          StockEnquiryDetailEntityList.Add(StockEnquiryDetailData);
                      }
                  });

                StockEnquiryDetailListObj.StatusCode = 1;
                StockEnquiryDetailListObj.StatusMessage = "Success";
                // StockEnquiryDetailOut is set even when the list is empty, so the "No Record
                // Found" response below still carries an empty list rather than null.
                StockEnquiryDetailListObj.StockEnquiryDetailOut = StockEnquiryDetailEntityList;
            }

            catch (Exception ex)
            {
                // A failure in the query or the mapping is logged with its exception and turned
                // into StatusCode -1 with a generic message. The early return keeps the
                // empty-result check below from replacing that status.
                Log.Error(ex, ex.Message);
                StockEnquiryDetailListObj.StatusCode = -1;
                StockEnquiryDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return StockEnquiryDetailListObj;
            }
            // The query succeeded but produced no rows, so the earlier success status is
            // overwritten with code 3 and "No Record Found".
            if (StockEnquiryDetailEntityList.Count <= 0)
            {
                StockEnquiryDetailListObj.StatusCode = 3;
                StockEnquiryDetailListObj.StatusMessage = "No Record Found";
                return StockEnquiryDetailListObj;
            }
            return StockEnquiryDetailListObj;
        }


        /// <summary>
        /// LoadMainGroupDropdown
        /// </summary>
        public async Task<ItemMasterList> LoadMainGroupDropdown(StockStatusQueryString stockStatusQueryString)
        {
            IEnumerable<ItemMasterEntity> Result;
            StringBuilder sbSQL = new StringBuilder();

            // Lists active main groups whose StockItemGroupTypeId is set and positive. ISNULL
            // turns a missing type into 0, so rows with no type drop out.
            sbSQL.Append(" SELECT Id,Code,Title FROM sProcurement.TItemGroupMainMaster  ");
            sbSQL.Append(" WHERE IsActive = 1 ");
            sbSQL.Append("  AND ISNULL(StockItemGroupTypeId,0) > 0 ");

            // The statement is fixed text with no parameters, so every call returns the same list
            // whatever the query string holds.
            Result = await clConnObj.ExecuteSQLAsync<ItemMasterEntity>(sbSQL.ToString(), CommandType.Text);

            ItemMasterList ItemMasterListObj = new ItemMasterList();
            List<ItemMasterEntity> ItemMasterEntityList = new List<ItemMasterEntity>();
            ItemMasterEntity ItemMasterEntityData = null;
            // Each Id/Code/Title row is copied into the MainGroupId, MainGroupCode and
            // MainGroupTitle fields of a new ItemMasterEntity. A table with no rows gives an empty
            // list.
            foreach (var item in Result)
            {
                ItemMasterEntityData = new ItemMasterEntity();
                ItemMasterEntityData.MainGroupId = item.Id;
                ItemMasterEntityData.MainGroupCode = item.Code;
                ItemMasterEntityData.MainGroupTitle = item.Title;
                ItemMasterEntityList.Add(ItemMasterEntityData);
            }
            ItemMasterListObj.ItemMasterEntity = ItemMasterEntityList;
            return ItemMasterListObj;
        }



        /// <summary>
        /// LoadStockItemCategoryDropDown
        /// </summary>
        public async Task<ItemMasterList> LoadStockItemCategoryDropDown(StockStatusQueryString stockStatusQueryString)
        {
            IEnumerable<ItemMasterEntity> Result;
            StringBuilder sbSQL = new StringBuilder();

            // Lists active stock item categories that carry IsOtherCategory = 1; categories
            // without that flag never appear in this dropdown.
            sbSQL.Append(" SELECT Id,Code,Title FROM sSystem.tStockItemCategoryMaster  ");
            sbSQL.Append(" WHERE IsActive = 1 AND IsOtherCategory = 1");
            Result = await clConnObj.ExecuteSQLAsync<ItemMasterEntity>(sbSQL.ToString(), CommandType.Text);

            ItemMasterList ItemMasterListObj = new ItemMasterList();
            List<ItemMasterEntity> ItemMasterEntityList = new List<ItemMasterEntity>();
            ItemMasterEntity ItemMasterEntityData = null;
            // The Id, Code and Title columns map onto the Category fields, the same row shape as
            // the main-group loader but different target fields.
            foreach (var item in Result)
            {
                ItemMasterEntityData = new ItemMasterEntity();
                ItemMasterEntityData.CategoryId = item.Id;
                ItemMasterEntityData.CategoryCode = item.Code;
                ItemMasterEntityData.CategoryTitle = item.Title;
                ItemMasterEntityList.Add(ItemMasterEntityData);
            }
            ItemMasterListObj.ItemMasterEntity = ItemMasterEntityList;
            return ItemMasterListObj;
        }

        /// <summary>
        /// LoadSearchServiceSubGroupDropDownList
        /// </summary>
        /// <param name="stockStatusQueryString"></param>
        public async Task<ItemMasterList> LoadSearchServiceSubGroupDropDownList(StockStatusQueryString stockStatusQueryString)
        {
            IEnumerable<ItemMasterEntity> Result;
            StringBuilder sbSQL = new StringBuilder();

            // A positive ItemGroupMainId limits the subgroups to that main group and shows each as
            // "Code - Title"; zero or a negative id lists every active subgroup with the plain
            // Title. Example: main group 4 binds 4, and a row with Code A1 and Title Syringes
            // comes back titled "A1 - Syringes".
            if (stockStatusQueryString.ItemGroupMainId > 0)
            {
                // With SQL Server's default null handling, a NULL Code or Title makes the whole
                // concatenated Title NULL for that row.
                sbSQL.Append(" SELECT Id,Code, Code + ' - ' + Title AS  Title  ");
                sbSQL.Append(" FROM sProcurement.TItemGroupSubMaster  ");
                sbSQL.Append(" WHERE IsActive = 1 AND ItemGroupMainId = @rItemGroupMainId ");
                // The parameter name comes from StoresSQLConstants.ITEM_GROUP_MAIN_ID and has to
                // equal the @rItemGroupMainId placeholder written in the statement above, or the
                // query fails for a missing parameter.
                Result = await clConnObj.ExecuteSQLAsync<ItemMasterEntity>(sbSQL.ToString(), CommandType.Text,
                    clConnObj.GetSqlParam(StoresSQLConstants.ITEM_GROUP_MAIN_ID, System.Data.SqlDbType.Int, stockStatusQueryString.ItemGroupMainId));
            }
            else
            {
                sbSQL.Append(" SELECT Id,Code,Title FROM sProcurement.TItemGroupSubMaster ");
                sbSQL.Append(" WHERE IsActive = 1");
                Result = await clConnObj.ExecuteSQLAsync<ItemMasterEntity>(sbSQL.ToString(), CommandType.Text);
            }

            ItemMasterList ItemMasterListObj = new ItemMasterList();
            List<ItemMasterEntity> ItemMasterEntityList = new List<ItemMasterEntity>();
            ItemMasterEntity ItemMasterEntityData = null;
            // Code, Id and Title are copied into the ItemSubGroup fields; which query ran only
            // changes the Title text.
            foreach (var item in Result)
            {
                ItemMasterEntityData = new ItemMasterEntity();
                ItemMasterEntityData.ItemSubGroupCode = item.Code;
                ItemMasterEntityData.ItemSubGroupId = item.Id;
                ItemMasterEntityData.ItemSubGroupTitle = item.Title;
                ItemMasterEntityList.Add(ItemMasterEntityData);
            }
            ItemMasterListObj.ItemMasterEntity = ItemMasterEntityList;
            return ItemMasterListObj;
        }


        /// <summary>
        /// LoadTagList
        /// </summary>
        public async Task<ItemMasterList> LoadTagList(StockStatusQueryString stockStatusQueryString)
        {
            IEnumerable<ItemMasterEntity> Result;
            StringBuilder sbSQL = new StringBuilder();

            // Lists every active tag with no further filter, since no query-string value is bound.
            sbSQL.Append(" SELECT Id,Code,Title FROM sProcurement.TTagMaster  ");
            sbSQL.Append(" WHERE IsActive = 1");

            Result = await clConnObj.ExecuteSQLAsync<ItemMasterEntity>(sbSQL.ToString(), CommandType.Text);

            ItemMasterList ItemMasterListObj = new ItemMasterList();
            List<ItemMasterEntity> ItemMasterEntityList = new List<ItemMasterEntity>();
            ItemMasterEntity ItemMasterEntityData = null;
            foreach (var item in Result)
            {
                // The row's Id, Code and Title go onto the TagId, TagCode and TagTitle fields of a
                // new entity for each row.
                ItemMasterEntityData = new ItemMasterEntity();
                ItemMasterEntityData.TagId = item.Id;
                ItemMasterEntityData.TagCode = item.Code;
                ItemMasterEntityData.TagTitle = item.Title;
                ItemMasterEntityList.Add(ItemMasterEntityData);
            }
            ItemMasterListObj.ItemMasterEntity = ItemMasterEntityList;
            return ItemMasterListObj;
        }

        /// <summary>
        /// Chooses a lookup by Viewflag: 6 reads active benefiter types for the organisation, 14
        /// and 16 read active billing schemes with identical queries, and any other value falls
        /// into the final branch. In every branch, a non-null DataSet with at least one table gives
        /// Success with Tables[0] attached, and anything else gives Fail with REQUEST_FAIL and no
        /// CommonSearchEntity.
        /// </summary>
        public async Task<CommonSearchList> BindCommonSearch(BindCommonSearchQueryString bindCommonSearchQueryString)
        {
            CommonSearchList commonSearchList = new CommonSearchList();
            List<CommonSearchEntity> EntityListObj = new List<CommonSearchEntity>();
            CommonSearchEntity EntityObj = null;

            DataSet ds;



            if (bindCommonSearchQueryString.Viewflag == 6)
            {
                // Title is joined to Code with a space, so a row with Title "Staff" and Code "S01"
                // is shown as "Staff S01". The organisation id is bound as BigInt from its text
                // form.
                ds = await clConnObj.getDataSetAsync("SELECT Id as Id, Code AS Code, Title + ' ' + Code AS Title FROM sHrm.tCsrBenefiterTypeMaster WHERE OrgId = @rOrgId and IsActive =1",
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, bindCommonSearchQueryString.OrgId.ToString()));

                if (ds != null && ds.Tables.Count > 0)
                {

                    var dataTable = ds.Tables[0];
                    var rows = dataTable.Select();
                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    // The caller receives the first table of the DataSet itself, with the Id, Code
                    // and Title columns the query produced; no rows are copied into entities.
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
            else if (bindCommonSearchQueryString.Viewflag == 14)
            {
                // Viewflag 14 reads the billing schemes of the organisation, with Title shown as
                // Title plus a space plus Code.
                ds = await clConnObj.getDataSetAsync("SELECT Id as Id, Code AS Code, Title + ' ' + Code AS Title FROM sBil.tBillingScheme WHERE OrgId = @rOrgId and IsActive =1",
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, bindCommonSearchQueryString.OrgId.ToString()));

                if (ds != null && ds.Tables.Count > 0)
                {

                    var dataTable = ds.Tables[0];
                    var rows = dataTable.Select();
                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
            else if (bindCommonSearchQueryString.Viewflag == 16)
            {
                // Viewflag 16 runs the same billing scheme query as 14 and builds an identical
                // response.
                ds = await clConnObj.getDataSetAsync("SELECT Id as Id, Code AS Code, Title + ' ' + Code AS Title FROM sBil.tBillingScheme WHERE OrgId = @rOrgId and IsActive =1",
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, bindCommonSearchQueryString.OrgId.ToString()));

                if (ds != null && ds.Tables.Count > 0)
                {

                    var dataTable = ds.Tables[0];
                    var rows = dataTable.Select();
                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
            else
            {
                // Viewflags 1 to 5 and every value above 6 other than 14 and 16 are sent to
                // EmployeeSearchOtherType. Because 6, 14 and 16 were handled above, only zero and
                // negative values reach the stored-procedure call below.
                if (bindCommonSearchQueryString.Viewflag == 1 || bindCommonSearchQueryString.Viewflag == 2 || bindCommonSearchQueryString.Viewflag == 3 || bindCommonSearchQueryString.Viewflag == 4 || bindCommonSearchQueryString.Viewflag == 5 || bindCommonSearchQueryString.Viewflag > 6)
                {
                    ds = await EmployeeSearchOtherType(bindCommonSearchQueryString);

                    // A null DataSet from EmployeeSearchOtherType, or one with no tables, becomes
                    // a Fail response.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                        commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                        commonSearchList.StatusCode = (int)ActionStatus.Success;
                        commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;
                    }
                    else
                    {
                        commonSearchList.StatusCode = (int)ActionStatus.Fail;
                        commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                    }
                    return commonSearchList;
                }

                // The procedure name is taken from the caller's commonSearchSQLSP. Code and Name
                // are bound as @rCode and @rDescription, with null or empty text replaced by an
                // empty string, so the procedure always gets a string and never a null.
                ds = await clConnObj.getDataSetAsync(bindCommonSearchQueryString.commonSearchSQLSP, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
                    clConnObj.GetSqlParam("@rDescription", System.Data.SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Name) ? "" : bindCommonSearchQueryString.Name));


                if (ds != null && ds.Tables.Count > 0)
                {

                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
        }

        /// <summary>
        /// Returns a benefiter search DataSet only when Viewflag is 6; for any other Viewflag, and
        /// after an exception that has been logged, it returns null.
        /// </summary>
        public async Task<DataSet> EmployeeSearchOtherType(BindCommonSearchQueryString bindCommonSearchQueryString)
        {
            DataSet ds = new DataSet();
            try
            {
                if (bindCommonSearchQueryString.Viewflag == 6)
                {
                    string ind = "";
                    // With IsIndividualWithOpd, the view is joined to the benefiter type master
                    // and limited to types whose IsOtherId is 1; without it, the view alone is
                    // searched.
                    if (bindCommonSearchQueryString.IsIndividualWithOpd)
                    {
                        // Each filter is optional. An empty @rCode or @rDescription matches every
                        // row, otherwise the column must start with the given text, and
                        // @rOtherType 0 skips the type test. Example: Code "E1", empty Name and
                        // type 0 return every benefiter at the location whose Code begins with E1.
                        ind = "SELECT ECB.* , ECB.Title as OtherType FROM sHrm.vExtCsrBenefiterMaster as ECB LEFT Join sHrm.tCsrBenefiterTypeMaster CBTM ON CBTM.Id = ECB.CSRBenefiterTypeId WHERE " +
                            " ((ISNULL(ECB.Code , '')  Like @rCode + '%' ) OR(@rCode = '')) AND" +
                            " ((ISNULL( ECB.EmployeeName , '') Like @rDescription + '%') OR(@rDescription = ''))" +
                            " AND ((ISNULL( ECB.CSRBenefiterTypeId , '') = @rOtherType) OR (@rOtherType = 0))" +
                            " AND ECB.LocationId = @rLocationId AND CBTM.IsOtherId = 1";
                    }
                    else
                    {
                       // Same filters as the joined query, applied to the view alone, so the
                       // IsOtherId restriction is not applied.
                       ind = "SELECT * , Title as OtherType FROM sHrm.vExtCsrBenefiterMaster WHERE " +
                            " ((ISNULL( Code , '')  Like @rCode + '%' ) OR(@rCode = '')) AND" +
                            " (( ISNULL( EmployeeName , '')  Like @rDescription + '%') OR(@rDescription = ''))" +
                            " AND (( ISNULL( CSRBenefiterTypeId , '')  = @rOtherType) OR (@rOtherType = 0))" +
                            " AND LocationId = @rLocationId";
                    }
                    // Code and Name fall back to an empty string so that the "= ''" tests above
                    // match. LocationId is passed as text, and Othertype is passed as its raw
                    // value, both to Int parameters.
                    return await clConnObj.getDataSetAsync(ind, CommandType.Text,
                        clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
                        clConnObj.GetSqlParam("@rOtherType", System.Data.SqlDbType.Int, bindCommonSearchQueryString.Othertype),
                        clConnObj.GetSqlParam("@rDescription", System.Data.SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Name) ? "" : bindCommonSearchQueryString.Name),
                        clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, bindCommonSearchQueryString.LocationId.ToString()));
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller sees null and reports
                // Fail.
                Log.Error(ex, ex.Message);
            }

            return null;
        }

        /// <summary>        
        /// GetNames
        /// </summary>
        public async Task<CommonSearchList> GetNames(GetNamesQueryString getNamesQueryString)
        {
            CommonSearchList commonSearchList = new CommonSearchList();
            List<CommonSearchEntity> EntityListObj = new List<CommonSearchEntity>();
            CommonSearchEntity EntityObj = null;

            DataSet ds;

            if (getNamesQueryString.Viewflag == 1)
            {
                // The same benefiter type query as Viewflag 6 in BindCommonSearch, limited to
                // active rows of the caller's organisation.
                ds = await clConnObj.getDataSetAsync("SELECT Id, Code AS Code, Title + ' ' + Code AS Title FROM sHrm.tCsrBenefiterTypeMaster WHERE OrgId = @rOrgId and IsActive =1",
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, getNamesQueryString.OrgId.ToString()));

                if (ds != null && ds.Tables.Count > 0)
                {

                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
            else if (getNamesQueryString.Viewflag == 14)
            {
                // Viewflags 14 and 16 both read active billing schemes for the organisation, with
                // Title shown as Title plus a space plus Code.
                ds = await clConnObj.getDataSetAsync("SELECT Id, Code AS Code, Title + ' ' + Code AS Title FROM sBil.tBillingScheme WHERE OrgId = @rOrgId and IsActive =1",
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, getNamesQueryString.OrgId.ToString()));

                if (ds != null && ds.Tables.Count > 0)
                {

                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
            else if (getNamesQueryString.Viewflag == 16)
            {
                ds = await clConnObj.getDataSetAsync("SELECT Id, Code AS Code, Title + ' ' + Code AS Title FROM sBil.tBillingScheme WHERE OrgId = @rOrgId and IsActive =1",
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, getNamesQueryString.OrgId.ToString()));

                if (ds != null && ds.Tables.Count > 0)
                {

                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
            else
            {
                // @rId is sent as NVarChar text of Id. The "0" fallback applies only when that
                // text is empty, for example a nullable Id with no value, so a missing id becomes
                // "0" rather than an empty string.
                ds = await clConnObj.getDataSetAsync(getNamesQueryString.CommonGetSQLSP, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.NVarChar, string.IsNullOrEmpty(getNamesQueryString.Id.ToString()) ? "0" : getNamesQueryString.Id.ToString()));


                if (ds != null && ds.Tables.Count > 0)
                {
                    commonSearchList.CommonSearchEntity = new CommonSearchEntity();
                    commonSearchList.CommonSearchEntity.DataTable = ds.Tables[0];
                    commonSearchList.StatusCode = (int)ActionStatus.Success;
                    commonSearchList.StatusMessage = StoresMsgConstant.SUCCESS;

                }
                else
                {
                    commonSearchList.StatusCode = (int)ActionStatus.Fail;
                    commonSearchList.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
                }
                return commonSearchList;
            }
        }

        #region Common

        /// <summary>
        /// Runs PurchaseSQLMaster.pGetPurchaseItems as a text command with eleven filter and paging
        /// values and returns the rows under StockTransferRequestDetailData, or Fail on error.
        /// </summary>
        public async Task<StoresBE.StockTransferRequestDetailList> FetchPurchaseItemData(PurchaseItemQueryString purchaseItemQueryString)
        {
            string sbSQl = string.Empty;

            StockTransferRequestDetailEntity ReqListObj = new StockTransferRequestDetailEntity();
            StockTransferRequestDetailList listGrn = new StockTransferRequestDetailList();
            IEnumerable<StockTransferRequestDetailEntity> ResultGrn;
            string sql = PurchaseSQLMaster.pGetPurchaseItems;
            try
            {
                List<StockTransferRequestDetailEntity> stockItemsDataList = new List<StockTransferRequestDetailEntity>();
                // The statement is the constant followed directly by the placeholder list, so the
                // order of the placeholders here fixes the order of the values in the statement.
                // The GetSqlParam list below binds by name, so its order, with PageSize last, does
                // not matter as long as each PurchaseSQLConstants name matches a placeholder.
                sbSQl = sql +
                       " @rRequestDate,@rFromDate, @rToDate," +
                       "@rStoreId,@rItemTagId," +
                       "@rLocationId,@rItemId,@rPageNo, @rPageSize," +
                       "@rStockItemCode,@rStockItemName";

                // Every value, dates and ids included, is bound as VarChar, so any conversion to
                // other types happens on the SQL Server side.
                ResultGrn = await clConnObj.ExecuteSQLAsync<StockTransferRequestDetailEntity>(sbSQl, CommandType.Text,
                      clConnObj.GetSqlParam(PurchaseSQLConstants.REQUEST_DATE, System.Data.SqlDbType.VarChar, purchaseItemQueryString.RequestDate),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.FROM_DATE, System.Data.SqlDbType.VarChar, purchaseItemQueryString.FromDate),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.TO_DATE, System.Data.SqlDbType.VarChar, purchaseItemQueryString.ToDate),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.STORE_ID, System.Data.SqlDbType.VarChar, purchaseItemQueryString.StoreId),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.ITEM_TAG_ID, System.Data.SqlDbType.VarChar, purchaseItemQueryString.ItemTagId),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.ITEM_LOCATION_ID, System.Data.SqlDbType.VarChar, purchaseItemQueryString.LocationId),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.ITEM_ID, System.Data.SqlDbType.VarChar, purchaseItemQueryString.ItemId),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.PAGE_NO, System.Data.SqlDbType.VarChar, purchaseItemQueryString.PageNo),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.STOCK_ITEM_CODE, System.Data.SqlDbType.VarChar, purchaseItemQueryString.StockItemCode),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.STOCK_ITEM_NAME, System.Data.SqlDbType.VarChar, purchaseItemQueryString.StockItemName),
                       clConnObj.GetSqlParam(PurchaseSQLConstants.PAGE_SIZE, System.Data.SqlDbType.VarChar, purchaseItemQueryString.PageSize));

                // The rows are copied into a list and attached to a new
                // StockTransferRequestDetailEntity; StatusCode is not set on this success path.
                stockItemsDataList = ResultGrn.ToList();
                listGrn.StockTransferRequestDetailEntity = new StockTransferRequestDetailEntity();
                listGrn.StockTransferRequestDetailEntity.StockTransferRequestDetailData = stockItemsDataList;

            }
            catch (Exception ex)
            {
                // On failure, the error is logged and the response carries Fail with no
                // StockTransferRequestDetailEntity, so callers must check the status before
                // reading the data.
                Log.Error(ex, ex.Message);
                listGrn.StatusCode = (int)ActionStatus.Fail;
                listGrn.StatusMessage = StoresMsgConstant.REQUEST_FAIL;
            }
            return listGrn;
        }


        /// <summary>
        /// save and submit stock inward details
        /// </summary>
        /// <param name="stockInwardRequestEntity"></param>
        public async Task<StoresBE.StockInwardRequestList> CreatedStockInwardRequest(StockInwardRequestEntity stockInwardRequestEntity)
        {

            StoresBE.StockInwardRequestList StockInwardRequestListObj = new StoresBE.StockInwardRequestList();
            StockInwardRequestList StockInwardRequestListObjMail = new StockInwardRequestList();
            try
            {
                // One CUD procedure both stores the request header and reads its lines from the
                // XML parameter.
                string sqlCommand = "[sProcurement].[pStockInwardRequestCUD]";

                // The checked lines become the XML document that GetXmlForStockInwardRequestDetail
                // builds. Its element and attribute names have to match what the procedure reads.
                string StockInwardRequestXml = GetXmlForStockInwardRequestDetail(stockInwardRequestEntity.CheckedStockEnquiryDataList);
                // Saves the request by passing the XML together with the org, user, location and
                // store ids; this call comes before the submit step that reads the request back.
                clConnObj.ExecuteSQL(sqlCommand, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rStockInwardRequestXml", System.Data.SqlDbType.Xml, StockInwardRequestXml),
                       clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, stockInwardRequestEntity.OrgId),
                       clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, stockInwardRequestEntity.UserId),
                       clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, stockInwardRequestEntity.LocationId),
                       clConnObj.GetSqlParam("@rFromStoreId", System.Data.SqlDbType.Int, stockInwardRequestEntity.HospitalStoreId)
                       );

                // Mail goes out only when IsButtonSubmit is true; a plain save returns right after
                // the database call.
                if (stockInwardRequestEntity.IsButtonSubmit == true)
                {
                    // A null OrgId becomes 0 for the lookup.
                    var StockInwardRequestObj = await GetStockInwardRequest(stockInwardRequestEntity.OrgId ?? 0, stockInwardRequestEntity.HospitalStoreId);

                    string subject = "Purchase Request: "+ StockInwardRequestObj.Number;
                    // The body holds the current local time and the request number, separated by
                    // Environment.NewLine.
                    string body = $"Purchase Request at {DateTime.Now}" + Environment.NewLine + $"Purchase Request No. {StockInwardRequestObj.Number}";

                    // Attachments
                    string absolutePath = StockInwardRequestObj.Id + "_StockInwardRequest.pdf";
                    // GetTempPath ends with a directory separator, so the attachment path is the
                    // temp folder followed by the request Id and "_StockInwardRequest.pdf", for
                    // example "42_StockInwardRequest.pdf" for request 42.
                    string path = System.IO.Path.GetTempPath() + absolutePath;

                    // One message is built per detail line that has an email address, so three
                    // lines with the same address produce three messages, and lines without an
                    // address are skipped.
                    foreach (KeyValuePair<long, StockInwardRequestDetail> pair in StockInwardRequestObj.StockInwardRequestDetailDictionary)
                    {
                        if (!string.IsNullOrEmpty(pair.Value.Email))
                        {
                            // SMTP settings are read from configuration again on each pass of the
                            // loop, so a configuration change between messages can take effect
                            // part-way through one submit.
                            string SMTPMailSDA = UIConfiguration.Configuration.GetSection("SMTPMailSDA").Value;
                            string MailEncryptionPassword = UIConfiguration.Configuration.GetSection("MailEncryptionPassword").Value;
                            // Convert.ToInt16 turns a missing SmtpPort into 0 and throws
                            // FormatException for non-numeric text. EnableSsl is fixed to true
                            // here rather than read from configuration.
                            MailSettings settings = new MailSettings()
                            {
                                SmtpServer = UIConfiguration.Configuration.GetSection("SmtpServer").Value,
                                SmtpUser = UIConfiguration.Configuration.GetSection("SmtpUser").Value,
                                SmtpPass = UIConfiguration.Configuration.GetSection("SmtpPass").Value,
                                SmtpPort = Convert.ToInt16(UIConfiguration.Configuration.GetSection("SmtpPort").Value),
                                EnableSsl = true
                            };
                            // The using block disposes the message and the attachments it holds
                            // after Send, which closes the attachment file.
                            using (MailMessage mailMessage = new MailMessage())
                            {
                                // The sender address is SmtpUser from configuration; MailAddress
                                // throws FormatException if that value is not a valid address.
                                mailMessage.From = new MailAddress(settings.SmtpUser);
                                mailMessage.Subject = subject;
                                mailMessage.Body = body;
                                mailMessage.IsBodyHtml = true;
                                mailMessage.To.Add(pair.Value.Email);
                                // Add attachment
                                if (settings.EnableSsl == true)
                                {
                                    mailMessage.Attachments.Add(new Attachment(path));
                                }
                                // Sending the email
                                SmtpClient smtpClient = new SmtpClient()
                                {
                                    Host = settings.SmtpServer,
                                    Port = settings.SmtpPort,
                                    EnableSsl = settings.EnableSsl,
                                    DeliveryMethod = SmtpDeliveryMethod.Network,
                                    UseDefaultCredentials = false,
                                    Credentials = new NetworkCredential(SMTPMailSDA, MailEncryptionPassword)
                                };
                                // Send blocks until the server accepts or rejects the message and
                                // throws SmtpException on failure. The catch below rethrows only
                                // ApplicationException, so every exception from this method
                                // reaches the caller.
                                smtpClient.Send(mailMessage);
                            }
                        }
                    }
                }
            }
            catch (ApplicationException)
            {
                throw;
            }
           
            // The returned list object is the one created at the start of the method; no fields
            // are set on it here.
            return StockInwardRequestListObj;
        }
        /// <summary>
        /// Reads one request header from the first result table and its lines from the second,
        /// keying the lines by their detail Id.
        /// </summary>
        public async Task<StockInwardRequest> GetStockInwardRequest(int orgId, long StockInwardRequestId)
        {
            StockInwardRequest StockInwardRequestObject = new StockInwardRequest();
            string sqlCommand = "[sProcurement].[pStockInwardRequestGet]";
            try
            {
                DataSet dsEntity = await clConnObj.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId),
                          clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, StockInwardRequestId.ToString()));


                // A null DataSet or one with no tables returns the object created at the start of
                // the method.
                if (dsEntity != null && dsEntity.Tables.Count > 0)
                {
                    // Each header row replaces the object, so the header that is returned comes
                    // from the last row of table 0. The detail dictionary is created inside this
                    // loop.
                    for (int iLoop = 0; iLoop < dsEntity.Tables[0].Rows.Count; iLoop++)
                    {
                        StockInwardRequestObject = new StockInwardRequest();
                        // Convert.ToInt64 and the other numeric or date converters throw
                        // InvalidCastException on a DBNull column, while Convert.ToString turns
                        // DBNull into an empty string.
                        StockInwardRequestObject.Id = Convert.ToInt64(dsEntity.Tables[0].Rows[iLoop]["Id"]);
                        StockInwardRequestObject.Number = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["Number"]);
                        StockInwardRequestObject.FromStoreLocationId = Convert.ToInt32(dsEntity.Tables[0].Rows[iLoop]["FromStoreLocationId"]);
                        StockInwardRequestObject.RequestedByName = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["RequestedByName"]);
                        StockInwardRequestObject.CreatedDateTime = Convert.ToDateTime(dsEntity.Tables[0].Rows[iLoop]["CreatedDateTime"]);
                        StockInwardRequestObject.StatusId = Convert.ToInt16(dsEntity.Tables[0].Rows[iLoop]["StatusId"]);
                        StockInwardRequestObject.VendorId = Convert.ToInt32(dsEntity.Tables[0].Rows[iLoop]["VendorId"]);
                        StockInwardRequestObject.VendorCode = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["VendorCode"]);
                        StockInwardRequestObject.VendorTitle = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["VendorTitle"]);
                        StockInwardRequestObject.Email = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["Email"]);
                        StockInwardRequestObject.StockInwardRequestDetailDictionary = new Dictionary<long, StockInwardRequestDetail>();
                    }

                    // Table 1 is read whenever table 0 exists, so the procedure must return two
                    // result sets. Tables[1] throws otherwise, and that exception is logged and
                    // rethrown by the catch below.
                    for (int iLoop = 0; iLoop < dsEntity.Tables[1].Rows.Count; iLoop++)
                    {
                        StockInwardRequestDetail StockInwardRequestDetailObject = new StockInwardRequestDetail();
                        StockInwardRequestDetailObject.Id = Convert.ToInt64(dsEntity.Tables[1].Rows[iLoop]["Id"]);
                        StockInwardRequestDetailObject.StockItemId = Convert.ToInt32(dsEntity.Tables[1].Rows[iLoop]["StockItemId"]);
                        StockInwardRequestDetailObject.RequestedQuantity = Convert.ToInt32(dsEntity.Tables[1].Rows[iLoop]["RequestedQuantity"]);
                        StockInwardRequestDetailObject.Remark = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["Remark"]);
                        StockInwardRequestDetailObject.UpdatedUserId = Convert.ToInt64(dsEntity.Tables[1].Rows[iLoop]["UpdatedUserId"]);
                        StockInwardRequestDetailObject.UpdatedDateTime = Convert.ToDateTime(dsEntity.Tables[1].Rows[iLoop]["UpdatedDateTime"]);
                        StockInwardRequestDetailObject.ItemCode = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["ItemCode"]);
                        StockInwardRequestDetailObject.ItemTitle = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["ItemTitle"]);
                        StockInwardRequestDetailObject.UomCode = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["UomCode"]);
                        StockInwardRequestDetailObject.UomTitle = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["UomTitle"]);
                        StockInwardRequestDetailObject.IssueStockUomId = Convert.ToInt32(dsEntity.Tables[1].Rows[iLoop]["IssueStockUomId"]);
                        StockInwardRequestDetailObject.IsBatchWiseTracking = Convert.ToBoolean(dsEntity.Tables[1].Rows[iLoop]["IsBatchWiseTracking"]);                      
                        // Dictionary.Add throws ArgumentException if two detail rows share an Id,
                        // which ends the read through the catch below.
                        StockInwardRequestObject.StockInwardRequestDetailDictionary.Add(StockInwardRequestDetailObject.Id, StockInwardRequestDetailObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged as text and rethrown, so the caller's submit fails
                // instead of mailing with partial data.
                Log.Error(ex.ToString());
                throw;
            }
            return StockInwardRequestObject;
        }

        /// <summary>
        /// Loads the export rows for the organisation of the current SecuritySession user profile,
        /// not for a value passed in.
        /// </summary>
        public async Task<StockStatusList> ExportStockItemData()
        {
            IEnumerable<StockEnquiryEntity> Result = new List<StockEnquiryEntity>();
            string sqlGetCommand = string.Empty;
            sqlGetCommand = StoresSQLConstants.GetStockEnquiryExportData;
            // Same procedure-or-text choice as the enquiry methods; here the procedure gets only
            // the organisation id.
            if (clConnObj.isCommand(sqlGetCommand, CommandType.StoredProcedure))
            {
                Result = await clConnObj.ExecuteSQLAsync<StockEnquiryEntity>(sqlGetCommand, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam(StoresSQLConstants.ORG_ID, System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId)
                      );
            }
            else
            {
                Result = await clConnObj.ExecuteSQLAsync<StockEnquiryEntity>(sqlGetCommand, CommandType.Text);
            }

            List<StockStatusEntity> StockStatusEntityList = new List<StockStatusEntity>();
            StockStatusEntity StockStatusEntityData = null;
            StockStatusEntityData = new StockStatusEntity();

            foreach (var item in Result)
            {
                // Each row gets its own StockStatusEntity with the display fields copied over and
                // Id converted to text.
                StockStatusEntityData = new StockStatusEntity();
                StockStatusEntityData.Id = item.Id.ToString();
                StockStatusEntityData.ItemCode = item.ItemCode;
                StockStatusEntityData.ItemTitle = item.ItemTitle;
                StockStatusEntityData.ItemGroupName = item.ItemGroupName;
                StockStatusEntityData.ItemSubgroup = item.ItemSubgroup;
                StockStatusEntityData.TotalQty = item.TotalQty;
                StockStatusEntityData.RecusableQty = item.RecusableQty;
                StockStatusEntityData.NonRecusableQty = item.NonRecusableQty;
                StockStatusEntityData.UOM = item.UOM;
                StockStatusEntityData.CostPrice = item.CostPrice;
                StockStatusEntityData.LastReceived = item.LastReceived;

                StockStatusEntityList.Add(StockStatusEntityData);
            }
            // The raw result rows are attached as StockStatusData to the entity that the response
            // returns.
            StockStatusEntityData.StockStatusData = Result.ToList();

            StockStatusList StockStatusListObj = new StockStatusList();
            StockStatusListObj.StockStatusEntity = StockStatusEntityData;
            return StockStatusListObj;

        }

        /// <summary>
        /// Returns the text before the first '#' when there is one, otherwise the text before the
        /// first '@'; a key with neither comes back whole. Example: "Item#IsActive=1" and
        /// "Item@TypeId:2" both give "Item". A null key throws NullReferenceException.
        /// </summary>
        private string GetContextKey(string contextKey)
        {
            if (contextKey.Contains('#'))
            {
                return contextKey.Split('#')[0];
            }
            return contextKey.Split('@')[0].ToString();
        }

        /// <summary>
        /// Turns the part of a context key after '#' or '@' into an SQL condition fragment and
        /// pulls out the ObsoletedId and ExcludingIds values. Both out values start empty and stay
        /// empty unless their segments are found.
        /// </summary>
        private string GetSearchCondition(string contextKey, out string obsoletedId, out string excludingIds)
        {
            string searchCondition = "";
            obsoletedId = "";
            excludingIds = "";
            // With '#', the segment between the first and second '#' is returned as it stands.
            // Example: "Item#IsActive=1" returns "IsActive=1", and the out values stay empty.
            if (contextKey.Contains('#'))
            {
                searchCondition = contextKey.Split('#')[1];
                return searchCondition;
            }

            // A key containing ':' must also contain '@', because Split('@')[1] throws
            // IndexOutOfRangeException when there is no '@'.
            if (contextKey.Contains(":"))
            {
                // The text after the first '@' is split on '/' into segments such as "TypeId:2".
                string[] conditionsList = contextKey.Split('@')[1].Split('/');
                for (var i = 0; i < conditionsList.Length; i++)
                {
                    if (conditionsList[i].Contains(":"))
                    {
                        // ObsoletedId and ExcludingIds segments are set aside for the out values;
                        // every other segment that has a ':' has all of its colons replaced with
                        // '='.
                        if (conditionsList[i].Contains("ObsoletedId"))
                        {
                            obsoletedId = conditionsList[i];
                        }
                        else if (conditionsList[i].Contains("ExcludingIds"))
                        {
                            excludingIds = conditionsList[i];
                        }
                        else
                        {
                            conditionsList[i] = conditionsList[i].ToString().Replace(':', '=');
                        }

                    }
                }
                //To construct search condition    
                for (var i = 0; i < conditionsList.Length; i++)
                {
                    // Only segments containing '=' are added, each preceded by " AND ", so the
                    // result starts with " AND " and can follow an existing WHERE clause. Example:
                    // "Item@TypeId:2/GroupId:5/ObsoletedId:9" gives " AND TypeId=2 AND GroupId=5",
                    // with obsoletedId "9".
                    if (conditionsList[i].Contains("="))
                    {
                        searchCondition = searchCondition + " AND " + conditionsList[i].ToString();
                    }
                }

            }
            // The key word and the colon are removed, so "ObsoletedId:9" becomes "9" and
            // "ExcludingIds:3,4" becomes "3,4".
            obsoletedId = obsoletedId.Replace("ObsoletedId", "");
            obsoletedId = obsoletedId.Replace(":", "");

            excludingIds = excludingIds.Replace("ExcludingIds", "");
            excludingIds = excludingIds.Replace(":", "");

            return searchCondition;
        }

        /// <summary>
        /// Convert Stock Inward Request Details   to XmlDocument
        /// </summary>
        /// <param name="CheckedStockEnquiryDataList"></param>
        private string GetXmlForStockInwardRequestDetail(List<StockInwardRequestDetail> CheckedStockEnquiryDataList)
        {
            // Builds a StockInwardRequest root with one StockInwardRequestDetail element per line
            // carrying StockItemId, RequestedQuantity, Remark and UpdatedUserID attributes.
            // Example: item 10, quantity 5, no remark and user 3 give
            // <StockInwardRequest><StockInwardRequestDetail StockItemId="10" RequestedQuantity="5"
            // Remark="" UpdatedUserID="3" /></StockInwardRequest>.
            XmlDocument doc = new XmlDocument();
            try
            {
                XmlNode firstElementNode = doc.CreateNode(XmlNodeType.Element, "StockInwardRequest", "");

                StringBuilder sb = new StringBuilder();
                XmlNode xmlAddStockEnquiry = null;
                foreach (var stockEnquiryobj in CheckedStockEnquiryDataList)
                {
                    // A new element is made for each line; attribute values set through
                    // XmlDocument are escaped when the document is written out, so quotes or angle
                    // brackets in Remark do not break the XML.
                    xmlAddStockEnquiry = doc.CreateNode(XmlNodeType.Element, "StockInwardRequestDetail", "");

                    xmlAddStockEnquiry.Attributes.Append(doc.CreateAttribute("StockItemId"));
                    xmlAddStockEnquiry.Attributes["StockItemId"].Value = stockEnquiryobj.StockItemId.ToString();

                    xmlAddStockEnquiry.Attributes.Append(doc.CreateAttribute("RequestedQuantity"));
                    xmlAddStockEnquiry.Attributes["RequestedQuantity"].Value = stockEnquiryobj.RequestedQuantity.ToString();

                    xmlAddStockEnquiry.Attributes.Append(doc.CreateAttribute("Remark"));
                    // A null Remark becomes an empty attribute, so every element carries all four
                    // attributes.
                    xmlAddStockEnquiry.Attributes["Remark"].Value = stockEnquiryobj.Remark?.ToString() ?? "";


                    // The attribute is spelled UpdatedUserID with a capital ID, which the
                    // procedure's XML reading must match exactly.
                    xmlAddStockEnquiry.Attributes.Append(doc.CreateAttribute("UpdatedUserID"));
                    xmlAddStockEnquiry.Attributes["UpdatedUserID"].Value = stockEnquiryobj.UpdatedUserId.ToString();


                    firstElementNode.AppendChild(xmlAddStockEnquiry);

                }

                // The root is attached after the loop, so an empty list gives "<StockInwardRequest
                // />".
                doc.AppendChild(firstElementNode);
            }
            catch (Exception ex)
            {
                // With a null list, the loop throws and the error is logged, the root is never
                // attached, and InnerXml is returned empty.
                Log.Error(ex.ToString());
            }
            return doc.InnerXml;
        }

        /// <summary>
        /// A subLocation of 0 matches every store location of the user's organisation; any other id
        /// limits the query to that one row. The scalar query is wrapped in Task.Run and awaited.
        /// </summary>
        public async Task<string> GetLocationAsync(int subLocation)
        {
            string sqlQuery = "SELECT LocationId FROM sIp.tStoreLocationMaster WHERE OrgId = @rOrgId AND (Id = @rSubLocation OR @rSubLocation = 0)";
            return await Task.Run(() => clConnObj.pQueryScalarSQL(sqlQuery, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId), clConnObj.GetSqlParam("@rSubLocation", SqlDbType.Int, subLocation)));
        }
        /// <summary>
        /// Saves the request the same way as CreatedStockInwardRequest. On submit it reads the
        /// request through the item-wise mail procedure and, for each detail line with an email,
        /// builds a PDF for that line's vendor and mails it.
        /// </summary>
        public async Task<StoresBE.StockInwardRequestList> CreatedStockInwardRequestWithMail(StockInwardRequestEntity stockInwardRequestEntity)
        {

            StoresBE.StockInwardRequestList StockInwardRequestListObj = new StoresBE.StockInwardRequestList();
            StockInwardRequestList StockInwardRequestListObjMail = new StockInwardRequestList();
            try
            {
                string sqlCommand = "[sProcurement].[pStockInwardRequestCUD]";

                // The same XML and the same CUD procedure as the plain create method, so the
                // stored data does not depend on which of the two is called.
                string StockInwardRequestXml = GetXmlForStockInwardRequestDetail(stockInwardRequestEntity.CheckedStockEnquiryDataList);
                clConnObj.ExecuteSQL(sqlCommand, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rStockInwardRequestXml", System.Data.SqlDbType.Xml, StockInwardRequestXml),
                       clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, stockInwardRequestEntity.OrgId),
                       clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, stockInwardRequestEntity.UserId),
                       clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, stockInwardRequestEntity.LocationId),
                       clConnObj.GetSqlParam("@rFromStoreId", System.Data.SqlDbType.Int, stockInwardRequestEntity.HospitalStoreId)
                       );

                // Nothing is mailed unless IsButtonSubmit is true.
                if (stockInwardRequestEntity.IsButtonSubmit == true)
                {
                    // The read-back uses the item-wise procedure, which also fills vendor and
                    // email fields on each detail line; a null OrgId becomes 0.
                    var StockInwardRequestObj = await GetStockInwardRequestWithMail(stockInwardRequestEntity.OrgId ?? 0, stockInwardRequestEntity.HospitalStoreId);

                    string subject = "Purchase Request: " + StockInwardRequestObj.Number;
                    string body = $"Purchase Request at {DateTime.Now}" + Environment.NewLine + $"Purchase Request No. {StockInwardRequestObj.Number}";

                    // Attachments
                    foreach (KeyValuePair<long, StockInwardRequestDetail> pair in StockInwardRequestObj.StockInwardRequestDetailDictionary)
                    {
                        // Each detail line with an email address gets its own PDF and message, so
                        // a vendor with several lines receives several mails.
                        if (!string.IsNullOrEmpty(pair.Value.Email))
                        {
                            string SMTPMailSDA = UIConfiguration.Configuration.GetSection("SMTPMailSDA").Value;
                            string MailEncryptionPassword = UIConfiguration.Configuration.GetSection("MailEncryptionPassword").Value;
                            // GetFilePath returns the attachment path for the line's vendor code
                            // and the "Purchase Request" label and also fills absolutePath.
                            // GetPdfFile is then called with that path, the whole request and the
                            // line's VendorId before the file is attached.
                            StockStatusReportPDF stockStatusReportPDF = new StockStatusReportPDF();
                            string absolutePath;
                            string path = stockStatusReportPDF.GetFilePath(pair.Value.VendorCode, "Purchase Request", out absolutePath);
                            stockStatusReportPDF.GetPdfFile(path, StockInwardRequestObj, pair.Value.VendorId);

                            // SmtpPort goes through Convert.ToInt16, so a missing value becomes 0
                            // and non-numeric text throws FormatException. EnableSsl is fixed to
                            // true.
                            MailSettings settings = new MailSettings()
                            {
                                SmtpServer = UIConfiguration.Configuration.GetSection("SmtpServer").Value,
                                SmtpUser = UIConfiguration.Configuration.GetSection("SmtpUser").Value,
                                SmtpPass = UIConfiguration.Configuration.GetSection("SmtpPass").Value,
                                SmtpPort = Convert.ToInt16(UIConfiguration.Configuration.GetSection("SmtpPort").Value),
                                EnableSsl = true
                            };
                            using (MailMessage mailMessage = new MailMessage())
                            {
                                mailMessage.From = new MailAddress(settings.SmtpUser);
                                mailMessage.Subject = subject;
                                mailMessage.Body = body;
                                mailMessage.IsBodyHtml = true;
                                mailMessage.To.Add(pair.Value.Email);
                                // Add attachment
                                if (settings.EnableSsl == true)
                                {
                                    // The attachment opens the file at path, which GetPdfFile was
                                    // given just above; the using block releases it after Send.
                                    mailMessage.Attachments.Add(new Attachment(path));
                                }
                                // Sending the email
                                SmtpClient smtpClient = new SmtpClient()
                                {
                                    Host = settings.SmtpServer,
                                    Port = settings.SmtpPort,
                                    EnableSsl = settings.EnableSsl,
                                    DeliveryMethod = SmtpDeliveryMethod.Network,
                                    UseDefaultCredentials = false,
                                    Credentials = new NetworkCredential(SMTPMailSDA, MailEncryptionPassword)
                                };
                                // Send is synchronous and throws SmtpException on failure. Since
                                // only ApplicationException is caught and rethrown, a failure on
                                // one line stops the mails for the remaining lines and reaches the
                                // caller.
                                smtpClient.Send(mailMessage);
                            }
                        }
                    }
                }
            }
            catch (ApplicationException)
            {
                throw;
            }

            return StockInwardRequestListObj;
        }

        //get stock inward request with vendor
        public async Task<StockInwardRequest> GetStockInwardRequestWithMail(int orgId, long StockInwardRequestId)
        {
            // Same two-table read as GetStockInwardRequest, but from the item-wise mail procedure,
            // with vendor id, code, title and email also read for each detail line.
            StockInwardRequest StockInwardRequestObject = new StockInwardRequest();
            string sqlCommand = "[sProcurement].[pStockInwardRequestGetForItemwiseMail]";
            try
            {
                DataSet dsEntity = await clConnObj.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId),
                          clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, StockInwardRequestId.ToString()));


                if (dsEntity != null && dsEntity.Tables.Count > 0)
                {
                    // As in GetStockInwardRequest, each header row replaces the object, and the
                    // detail dictionary is created here.
                    for (int iLoop = 0; iLoop < dsEntity.Tables[0].Rows.Count; iLoop++)
                    {
                        StockInwardRequestObject = new StockInwardRequest();
                        StockInwardRequestObject.Id = Convert.ToInt64(dsEntity.Tables[0].Rows[iLoop]["Id"]);
                        StockInwardRequestObject.Number = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["Number"]);
                        StockInwardRequestObject.FromStoreLocationId = Convert.ToInt32(dsEntity.Tables[0].Rows[iLoop]["FromStoreLocationId"]);
                        StockInwardRequestObject.RequestedByName = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["RequestedByName"]);
                        StockInwardRequestObject.CreatedDateTime = Convert.ToDateTime(dsEntity.Tables[0].Rows[iLoop]["CreatedDateTime"]);
                        StockInwardRequestObject.StatusId = Convert.ToInt16(dsEntity.Tables[0].Rows[iLoop]["StatusId"]);
                        StockInwardRequestObject.VendorId = Convert.ToInt32(dsEntity.Tables[0].Rows[iLoop]["VendorId"]);
                        StockInwardRequestObject.VendorCode = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["VendorCode"]);
                        StockInwardRequestObject.VendorTitle = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["VendorTitle"]);
                        StockInwardRequestObject.Email = Convert.ToString(dsEntity.Tables[0].Rows[iLoop]["Email"]);
                        StockInwardRequestObject.StockInwardRequestDetailDictionary = new Dictionary<long, StockInwardRequestDetail>();
                    }

                    // The procedure must return a second result set; without it Tables[1] throws,
                    // and the error is logged and rethrown.
                    for (int iLoop = 0; iLoop < dsEntity.Tables[1].Rows.Count; iLoop++)
                    {
                        StockInwardRequestDetail StockInwardRequestDetailObject = new StockInwardRequestDetail();
                        StockInwardRequestDetailObject.Id = Convert.ToInt64(dsEntity.Tables[1].Rows[iLoop]["Id"]);
                        StockInwardRequestDetailObject.StockItemId = Convert.ToInt32(dsEntity.Tables[1].Rows[iLoop]["StockItemId"]);
                        StockInwardRequestDetailObject.RequestedQuantity = Convert.ToInt32(dsEntity.Tables[1].Rows[iLoop]["RequestedQuantity"]);
                        StockInwardRequestDetailObject.Remark = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["Remark"]);
                        StockInwardRequestDetailObject.UpdatedUserId = Convert.ToInt64(dsEntity.Tables[1].Rows[iLoop]["UpdatedUserId"]);
                        StockInwardRequestDetailObject.UpdatedDateTime = Convert.ToDateTime(dsEntity.Tables[1].Rows[iLoop]["UpdatedDateTime"]);
                        StockInwardRequestDetailObject.ItemCode = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["ItemCode"]);
                        StockInwardRequestDetailObject.ItemTitle = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["ItemTitle"]);
                        StockInwardRequestDetailObject.UomCode = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["UomCode"]);
                        StockInwardRequestDetailObject.UomTitle = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["UomTitle"]);
                        StockInwardRequestDetailObject.IssueStockUomId = Convert.ToInt32(dsEntity.Tables[1].Rows[iLoop]["IssueStockUomId"]);
                        StockInwardRequestDetailObject.IsBatchWiseTracking = Convert.ToBoolean(dsEntity.Tables[1].Rows[iLoop]["IsBatchWiseTracking"]);
                        // These vendor columns must exist in table 1, because the row indexer
                        // throws ArgumentException for a missing column. A DBNull VendorId throws
                        // InvalidCastException, while a DBNull Email becomes an empty string and
                        // is skipped by the mail loop.
                        StockInwardRequestDetailObject.VendorId = Convert.ToInt32(dsEntity.Tables[1].Rows[iLoop]["VendorId"]);
                        StockInwardRequestDetailObject.VendorCode = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["VendorCode"]);
                        StockInwardRequestDetailObject.VendorTitle = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["VendorTitle"]);
                        StockInwardRequestDetailObject.Email = Convert.ToString(dsEntity.Tables[1].Rows[iLoop]["Email"]);
                        // Detail Ids must be unique within the request; a duplicate makes Add
                        // throw ArgumentException.
                        StockInwardRequestObject.StockInwardRequestDetailDictionary.Add(StockInwardRequestDetailObject.Id, StockInwardRequestDetailObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged as text and rethrown, so the calling submit stops before any
                // mail is sent.
                Log.Error(ex.ToString());
                throw;
            }
            return StockInwardRequestObject;
        }
        #endregion
    }

}
