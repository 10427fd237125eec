// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.Canteen
{
    public class CanteenInspectionDetailBlank : DataSet { public CanteenInspectionDetailBlank() : base("CanteenInspectionDetailBlank") { Tables.Add("pCanteenInspectionDetailsBlankReportGet"); } }
    public class CanteenInspectionDetailNew : DataSet { public CanteenInspectionDetailNew() : base("CanteenInspectionDetailNew") { Tables.Add("pRptPantryInspectionGet"); } }
    public class CheckingParameterItem : DataSet { public CheckingParameterItem() : base("CheckingParameterItem") { Tables.Add("pCanteenInspectionDetailsReportGetNew"); } }
    public class PantryInspection : DataSet { public PantryInspection() : base("PantryInspection") { Tables.Add("pRptPantryInspectionGet"); } }
}
