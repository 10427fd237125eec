// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.ReportDatasets.FrontOffice.ConsultantWorkBench
{
    public class AbsentSetup : DataSet { public AbsentSetup() : base("AbsentSetup") { Tables.Add("pRptDoctorAbsent"); } }
    public class ActivitySetup : DataSet { public ActivitySetup() : base("ActivitySetup") { Tables.Add("pRptDoctorActivity"); } }
}
