/*
 * Screen ids for fee screens, 20022 to 20108.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class FeeManagementScreenId
    {
        public enum FeeManagement
        {
            FeeMaster = 20022,
            FeeSetup = 20023,
            ReceiptBookMaster = 20024,
            StudentwiseFee = 20025,
            FeeAllocation = 20026,
            FeeCategoryMaster = 20027,
            ChargeMaster = 20029,
            ChargeReceipt = 20030,
            ChargeList = 20032,
            FeeCategoryClass = 20039,
            AssignFeeCategory = 20049,
            FeeReceipt = 20068,
            /// <summary>
            /// C# allows an optional semicolon after an enum declaration, so the one after the
            /// closing brace below has no effect.
            /// </summary>
            FeeReceiptSearch = 20108
        };
    }
}
