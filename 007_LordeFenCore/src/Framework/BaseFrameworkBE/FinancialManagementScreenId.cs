/*
 * Screen ids for financial management, split into the Accounting, AssetManagement, FixedAsset and
 * Tax nested enums. Each enum mixes low ids with 20000-range ids in no fixed order.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class FinancialManagementScreenId
    {
        //ACCOUNTING
        public enum Accounting
        {
            AccountMaster = 164,
            BankMaster = 165,
            CentralAccountMaintenance = 183,
            AccountGroupMaster = 222,
            /// <summary>
            /// ExpenseGroupmaster is 6, one of the lowest screen ids, next to Expense at 72.
            /// </summary>
            ExpenseGroupmaster = 6,
            Expense = 72,
            CostReport = 9006,
            EmployeeReimbursement = 9017,
            AccountingYearMaster = 20160,
            LedgerGroupMaster = 20162,
            LedgerMaster = 20164,
            /// <summary>
            /// ExpenseSubGroupMaster is 20528, equal to
            /// CommonScreenId.Master.ExpenseSubGroupMaster, so both names give one screen number.
            /// </summary>
            ExpenseSubGroupMaster=20528
        }


        //ASSET MANAGEMENT
        public enum AssetManagement
        {
            AssetMaster = 383,
            AssetSearch = 384,
            AssetAudit = 385,
            AssetMaintananceAlert = 386,
            AssetMovement = 388,
            AssetAdjustment = 401,
            AssetMaintananceSchedule = 402,
            /// <summary>
            /// OrganizationDepartmentLocation (404) sits among the asset ids;
            /// AssetAdjustmentCriteria (418) comes after 462 in the list, but values are explicit,
            /// so order has no effect.
            /// </summary>
            OrganizationDepartmentLocation = 404,
            AssetMaintenance = 461,
            AssetOperationalStatus = 462,
            AssetAdjustmentCriteria = 418,
            AssetCheck = 20293,
            AssetLog = 20294,
            AssetIncharge = 20311,
            AssetRestoration = 20526,
            AssetIssueReturn = 20638,
            AssetCalibrationLog = 20659,
            AssetSetup = 20660

        }

        //FIXED ASSET
        public enum FixedAsset
        {
            FixedAssetMaster = 224,
            FixedAssetWriteOff = 225,
            FixedAssetTransfer = 226,
            FixedAssetLocationMaster = 227,
            FixedAssetCategoryMaster = 228,
            FixedAssetJournal =232,
            FixedAssetDepreciationCalcualation = 233,
            /// <summary>
            /// ConsumerTypeMapping (307) falls outside the fixed asset run of 224 to 233.
            /// </summary>
            ConsumerTypeMapping = 307
        }

        public enum Tax
        {
            TaxGroupMaster = 179,
            TaxRateSetup = 180,
            TaxRateHistory = 185,
            TdsExpenseMaster =186,
            TdsAssesseeMaster=187
        }
    }
}
