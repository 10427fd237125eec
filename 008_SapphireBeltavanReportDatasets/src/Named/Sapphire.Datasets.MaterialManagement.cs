// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement
{
    /// <summary>
    /// These classes live under the Sapphire.Beltavan namespace. Several echo LordeFen Procurement
    /// class names, such as StockInward and StockInwardRegister, but they add differently named
    /// tables ending in RegisterGet.
    /// </summary>
    public class OtherStockFirstAidIssueList : DataSet { public OtherStockFirstAidIssueList() : base("OtherStockFirstAidIssueList") { Tables.Add("pRptOtherStockFirstAidIssueList"); } }
    public class StockAdjustmentRegister : DataSet { public StockAdjustmentRegister() : base("StockAdjustmentRegister") { Tables.Add("pRptStockAdjustmentRegisterGet"); } }
    public class StockDiscardRegister : DataSet { public StockDiscardRegister() : base("StockDiscardRegister") { Tables.Add("pRptStockDiscardRegisterGet"); } }
    public class StockInwardRegister : DataSet { public StockInwardRegister() : base("StockInwardRegister") { Tables.Add("pRptStockInwardRegisterGet"); } }
    public class StockInwardReturnRegister : DataSet { public StockInwardReturnRegister() : base("StockInwardReturnRegister") { Tables.Add("pRptStockInwardReturnRegisterGet"); } }
    public class StockIssueReturnRegister : DataSet { public StockIssueReturnRegister() : base("StockIssueReturnRegister") { Tables.Add("pRptStockissueReturnRegisterGet"); } }
    /// <summary>
    /// Here the table name equals the class name, with no pRpt prefix, so DataSetName and the one
    /// table name hold the same string.
    /// </summary>
    public class StockIssueReturnRegisterWithoutPharmecy : DataSet { public StockIssueReturnRegisterWithoutPharmecy() : base("StockIssueReturnRegisterWithoutPharmecy") { Tables.Add("StockIssueReturnRegisterWithoutPharmecy"); } }
    public class StockItemBelowReorderLevel : DataSet { public StockItemBelowReorderLevel() : base("StockItemBelowReorderLevel") { Tables.Add("pRptStockItemBelowReorderLevel"); } }
    public class StockItemListing : DataSet { public StockItemListing() : base("StockItemListing") { Tables.Add("pRptStockItemListing"); } }
    public class StockItemMaxInventory : DataSet { public StockItemMaxInventory() : base("StockItemMaxInventory") { Tables.Add("pRptStockItemMaxInventory"); } }
    /// <summary>
    /// StockReset's table is pRptStockResetForRdlcGet, which is distinct from Sheet1, the table
    /// used by StockResetData in the LordeFen Procurement namespace.
    /// </summary>
    public class StockReset : DataSet { public StockReset() : base("StockReset") { Tables.Add("pRptStockResetForRdlcGet"); } }
    public class StockTransferRegister : DataSet { public StockTransferRegister() : base("StockTransferRegister") { Tables.Add("pRptStockTransferRegisterGet"); } }
}
