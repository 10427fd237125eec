// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.FinancialManagement.Accounting
{
    /// <summary>
    /// The string passed to base becomes DataSetName, and Tables.Add(string) creates one empty
    /// DataTable with that name and no columns; columns and rows appear only when something loads
    /// data into it.
    /// </summary>
    public class CostReport : DataSet { public CostReport() : base("CostReport") { Tables.Add("pRptTotalCost"); } }
    public class ExpenseReport : DataSet { public ExpenseReport() : base("ExpenseReport") { Tables.Add("pRptExpense"); } }
    public class ReimbursementReport : DataSet { public ReimbursementReport() : base("ReimbursementReport") { Tables.Add("pRptReimbursement"); } }
}

namespace LordeFen.Report.Datasets.FinancialManagement.AssetManagement
{
    /// <summary>
    /// Every class in this block follows the same pattern. Tables["…"] matches the table name, not
    /// the class name, so editing that string changes which table a name lookup finds.
    /// </summary>
    public class AssetAdjustment : DataSet { public AssetAdjustment() : base("AssetAdjustment") { Tables.Add("pRptAssetAdjustmentGet"); } }
    public class AssetAudit : DataSet { public AssetAudit() : base("AssetAudit") { Tables.Add("pRptAssetAuditListGet"); } }
    public class AssetLost : DataSet { public AssetLost() : base("AssetLost") { Tables.Add("pRptAssetMissingListGet"); } }
    public class AssetMaintanance : DataSet { public AssetMaintanance() : base("AssetMaintanance") { Tables.Add("pRptAssetMasterListGet"); } }
    public class AssetMaintenanceSchedule : DataSet { public AssetMaintenanceSchedule() : base("AssetMaintenanceSchedule") { Tables.Add("pRptAssetMaintenanceListGet"); } }
    /// <summary>
    /// This table name lacks the pRpt prefix its neighbours carry, so a lookup by name must use
    /// pAssetMasterListDataGetForReport as written.
    /// </summary>
    public class AssetMasterDetail : DataSet { public AssetMasterDetail() : base("AssetMasterDetail") { Tables.Add("pAssetMasterListDataGetForReport"); } }
    public class AssetRestoration : DataSet { public AssetRestoration() : base("AssetRestoration") { Tables.Add("pRptAssetRestorationListGet"); } }
}
