/*
 * Holds the names of procurement stored procedures and their parameters, the status codes and
 * messages of material searches, and mail settings. It also holds a configuration built at first
 * use and a row check against the signed-in user's location. MaterialSearchStatusMessage reuses
 * the StoresMsgConstant texts, so both read the same.
 */
using System.Collections.Generic;
using System.IO;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public static class StoresSQLConstants
    {
        /// <summary>
        /// Procedure names with their schema, for the stock enquiry list and its export.
        /// </summary>
        public const string GetFilteredProductListforStockEnquiryScreen = "[sProcurement].[pGetFilteredProductListforStockEnquiryScreen]";
        public const string GetStockEnquiryExportData = "[sProcurement].[pGetStockEnquiryExportData]";
        public const string ORG_ID = "@rOrgId";
        public const string ITEM_TITLE = "@rItemTitle";
        public const string ITEM_CODE = "@rItemCode";
        public const string BALANCE_QTY = "@rBalanceQty";
        public const string EXPIRING_IN_IN_DAYS = "@rExpiringinInDays";
        public const string ITEM_SUBGROUP_ID = "@rItemSubGroupId";
        public const string ITEM_GROUP_MAIN_ID = "@rItemGroupMainId";
        public const string ITEM_CATEGORY = "@rItemCategory";
        public const string TAG_MASTER_ID = "@rTagMasterId";
        public const string HOSPITAL_STORE_ID = "@rHospitalStoreId";
        public const string FROM_DATE = "@rFromDate";
        public const string TO_DATE = "@rToDate";
    }

    public static class PurchaseSQLMaster
    {
        /// <summary>
        /// Procedure name with schema for reading purchase items.
        /// </summary>
        public const string pGetPurchaseItems = "[sProcurement].[pGetPurchaseItems]";
    }

    public static class PurchaseSQLConstants
    {
        /// <summary>
        /// FROM_DATE and TO_DATE repeat the StoresSQLConstants values, so either class can be used
        /// for these parameters.
        /// </summary>
        public const string REQUEST_DATE = "@rRequestDate";
        public const string FROM_DATE = "@rFromDate";
        public const string TO_DATE = "@rToDate";
        public const string STORE_ID = "@rStoreId";
        public const string ITEM_TAG_ID = "@rItemTagId";
        public const string ITEM_LOCATION_ID = "@rLocationId";
        public const string ITEM_ID = "@rItemId";
        public const string PAGE_NO = "@rPageNo";
        public const string PAGE_SIZE = "@rPageSize";
        public const string STOCK_ITEM_CODE = "@rStockItemCode";
        public const string STOCK_ITEM_NAME = "@rStockItemName";
    }

    public static class StoresMsgConstant
    {
        public const string SUCCESS = "Success";
        public const string REQUEST_FAIL = "Request failure, please contact to system administrator.";
    }

    public enum MaterialSearchStatusCode
    {
        /// <summary>
        /// -1 marks a failed search and 1 a successful one. No other values are defined.
        /// </summary>
        Unsuccessful = -1,
        Successful = 1
    }

    public static class MaterialSearchStatusMessage
    {
        /// <summary>
        /// Constants built from constants are fixed at compile time. They follow StoresMsgConstant
        /// only when rebuilt.
        /// </summary>
        public const string Successful = StoresMsgConstant.SUCCESS;
        public const string UnsuccessfulErrorMessage = StoresMsgConstant.REQUEST_FAIL;
    }

    public static class UIConfiguration
    {
        /// <summary>
        /// Built once, when the class is first used. It reads appsettings.json from the current
        /// working directory, which may be absent, then environment variables, which win on equal
        /// keys. The setter allows it to be replaced.
        /// </summary>
        public static IConfiguration Configuration { get; set; } = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile("appsettings.json", optional: true)
            .AddEnvironmentVariables()
            .Build();
    }

    public class MailSettings
    {
        public string SmtpServer { get; set; }
        public string SmtpUser { get; set; }
        public string SmtpPass { get; set; }
        public int SmtpPort { get; set; }
        public bool EnableSsl { get; set; }
    }

    public static class ProcurementSP
    {
        /// <summary>
        /// Returns true unless the row is a dictionary holding a non-null LocationId that differs
        /// from the session user's location. For example, LocationId 7 with user location 7 passes
        /// and 8 fails. Rows with no LocationId key pass.
        /// </summary>
        public static bool IsHaveAccess(object row)
        {
            if (row is IDictionary<string, object> columns && columns.TryGetValue("LocationId", out var locationId) && locationId != null)
            {
                // Convert.ToInt32 accepts other numeric types and numeric strings, so a boxed long
                // 7 and the string "7" both match 7.
                return System.Convert.ToInt32(locationId) == SecuritySession.UserProfile.LocationId;
            }
            return true;
        }
    }
}
