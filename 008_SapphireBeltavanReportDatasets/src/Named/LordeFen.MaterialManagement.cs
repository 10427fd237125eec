// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.MaterialManagement.Procurement
{
    public class FirstAidInspection : DataSet { public FirstAidInspection() : base("FirstAidInspection") { Tables.Add("pRptFirstAidInspection"); } }
    public class FirstAidInspectionBlank : DataSet { public FirstAidInspectionBlank() : base("FirstAidInspectionBlank") { Tables.Add("pRptBlankFirstAidInspection"); } }
    /// <summary>
    /// The table name starts with lower-case prpt. A lookup spelled pRpt… still finds it through
    /// the case-insensitive fallback, because this DataSet holds one table and no second name
    /// differs from it only by case.
    /// </summary>
    public class FirstAidIssue_List : DataSet { public FirstAidIssue_List() : base("FirstAidIssue_List") { Tables.Add("prptOtherStockIssueGet"); } }
    public class ItemWiseTransaction : DataSet { public ItemWiseTransaction() : base("ItemWiseTransaction") { Tables.Add("pRptStockItemWiseTransaction"); } }
    /// <summary>
    /// This class and ItemWiseTransaction differ only by the Debit suffix on both names. They are
    /// separate types, so a DataSet of one is never an instance of the other.
    /// </summary>
    public class ItemWiseTransactionDebit : DataSet { public ItemWiseTransactionDebit() : base("ItemWiseTransactionDebit") { Tables.Add("pRptStockItemWiseTransactionDebit"); } }
    public class OtherStockIssueSummary : DataSet { public OtherStockIssueSummary() : base("OtherStockIssueSummary") { Tables.Add("prptOtherStockIssueCountGet"); } }
    public class StockAdjustment : DataSet { public StockAdjustment() : base("StockAdjustment") { Tables.Add("pRptStockAudjustment"); } }
    public class StockDiscard : DataSet { public StockDiscard() : base("StockDiscard") { Tables.Add("pRptStockDiscard"); } }
    public class StockInward : DataSet { public StockInward() : base("StockInward") { Tables.Add("pRptStockInward"); } }
    public class StockInwardRequest : DataSet { public StockInwardRequest() : base("StockInwardRequest") { Tables.Add("pRptStockInwardRequest"); } }
    public class StockIssue : DataSet { public StockIssue() : base("StockIssue") { Tables.Add("pRptStockIssue"); } }
    public class StockIssueReport : DataSet { public StockIssueReport() : base("StockIssueReport") { Tables.Add("pRptStockIssueReport"); } }
    public class StockIssueRequest : DataSet { public StockIssueRequest() : base("StockIssueRequest") { Tables.Add("pRptStockIssueRequest"); } }
    public class StockIssueReturn : DataSet { public StockIssueReturn() : base("StockIssueReturn") { Tables.Add("pRptStockIssueReturn"); } }
    public class StockItemBatchListing : DataSet { public StockItemBatchListing() : base("StockItemBatchListing") { Tables.Add("pRptStockItemBatchListing"); } }
    public class StockItemCostAnalysis : DataSet { public StockItemCostAnalysis() : base("StockItemCostAnalysis") { Tables.Add("pRptStockItemCostAnalysis"); } }
    public class StockItemWiseTransaction_SummaryWise : DataSet { public StockItemWiseTransaction_SummaryWise() : base("StockItemWiseTransaction_SummaryWise") { Tables.Add("pRptStockItemWiseTransaction_SummaryWise"); } }
    /// <summary>
    /// Unlike its neighbours, this class names its one table Sheet1 rather than a pRpt procedure
    /// name, so code that reads it by name must ask for Sheet1.
    /// </summary>
    public class StockResetData : DataSet { public StockResetData() : base("StockResetData") { Tables.Add("Sheet1"); } }
    public class StockTranferRequest : DataSet { public StockTranferRequest() : base("StockTranferRequest") { Tables.Add("pRptStockTranferRequest"); } }
    /// <summary>
    /// The trailing 1 is part of both the DataSetName and the class name, and the table name is
    /// pRptTransferAdvice. None of these strings is derived from another, so each must be edited
    /// separately.
    /// </summary>
    public class TranferAdvice1 : DataSet { public TranferAdvice1() : base("TranferAdvice1") { Tables.Add("pRptTransferAdvice"); } }
    public class StockInwardReturn : DataSet { public StockInwardReturn() : base("StockInwardReturn") { Tables.Add("pRptStockInwardReturn"); } }
}

namespace LordeFen.Report.ReportDatasets.MaterialManagement.ProcurementManagement
{
    /// <summary>
    /// FirstAidIssueList here and FirstAidIssue_List in the Procurement namespace are distinct
    /// types with different table names: pRptFirstAidIssueList versus prptOtherStockIssueGet.
    /// Picking one type picks which table name the filled DataSet exposes.
    /// </summary>
    public class FirstAidIssueList : DataSet { public FirstAidIssueList() : base("FirstAidIssueList") { Tables.Add("pRptFirstAidIssueList"); } }
}
