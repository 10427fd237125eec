// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.Support
{
    public class ClaimAnalysis : DataSet { public ClaimAnalysis() : base("ClaimAnalysis") { Tables.Add("pRptClaimAnalysis"); } }
    /// <summary>
    /// DataSetName is HealthCounselling while the table is pPermitReportGetNew. A caller looking
    /// the table up by name must use the procedure-style string, not the class name.
    /// </summary>
    public class HealthCounselling : DataSet { public HealthCounselling() : base("HealthCounselling") { Tables.Add("pPermitReportGetNew"); } }
}

namespace LordeFen.Report.Datasets.Support.Checklist
{
    /// <summary>
    /// The five checklist classes differ only in their suffix. Each one names its table pRptGet
    /// followed by the class name; for example, CheckListReport_Monthly gives
    /// pRptGetCheckListReport_Monthly.
    /// </summary>
    public class CheckListReport_Daily : DataSet { public CheckListReport_Daily() : base("CheckListReport_Daily") { Tables.Add("pRptGetCheckListReport_Daily"); } }
    public class CheckListReport_DailyNew : DataSet { public CheckListReport_DailyNew() : base("CheckListReport_DailyNew") { Tables.Add("pRptGetCheckListReport_DailyNew"); } }
    public class CheckListReport_Daily_PRINOTO : DataSet { public CheckListReport_Daily_PRINOTO() : base("CheckListReport_Daily_PRINOTO") { Tables.Add("pRptGetCheckListReport_Daily_PRINOTO"); } }
    public class CheckListReport_Daily_SELDENIA : DataSet { public CheckListReport_Daily_SELDENIA() : base("CheckListReport_Daily_SELDENIA") { Tables.Add("pRptGetCheckListReport_Daily_SELDENIA"); } }
    public class CheckListReport_Monthly : DataSet { public CheckListReport_Monthly() : base("CheckListReport_Monthly") { Tables.Add("pRptGetCheckListReport_Monthly"); } }
}

namespace LordeFen.Report.Datasets.Support.Other
{
    /// <summary>
    /// AmbulanceAssetCheck and AmbulanceAssetCheck_New carry the _New suffix in both the
    /// DataSetName and the table name, so the two never share a table name.
    /// </summary>
    public class AmbulanceAssetCheck : DataSet { public AmbulanceAssetCheck() : base("AmbulanceAssetCheck") { Tables.Add("pAmbulanceAssetCheckGet"); } }
    public class AmbulanceAssetCheck_New : DataSet { public AmbulanceAssetCheck_New() : base("AmbulanceAssetCheck_New") { Tables.Add("pAmbulanceAssetCheckGet_New"); } }
    /// <summary>
    /// AmbulanceExpense names its table pRptPerpersonCostGet, which has no link to the class name,
    /// so a lookup by name must use that string.
    /// </summary>
    public class AmbulanceExpense : DataSet { public AmbulanceExpense() : base("AmbulanceExpense") { Tables.Add("pRptPerpersonCostGet"); } }
    public class Ambulancelog : DataSet { public Ambulancelog() : base("Ambulancelog") { Tables.Add("pAmbulanceLogGet"); } }
    public class VehicleMaintenance : DataSet { public VehicleMaintenance() : base("VehicleMaintenance") { Tables.Add("pRptVehicleMaintenanceDetailGet"); } }
    /// <summary>
    /// The table name pvehiclemasterget is all lower-case. Exact-case lookups must use that form;
    /// any other casing relies on the single-match case-insensitive fallback.
    /// </summary>
    public class Vehiclelist : DataSet { public Vehiclelist() : base("Vehiclelist") { Tables.Add("pvehiclemasterget"); } }
    public class WellnessActivityBeneficiary : DataSet { public WellnessActivityBeneficiary() : base("WellnessActivityBeneficiary") { Tables.Add("pRptWellnessBeneficiaryActivity"); } }
}
