// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.Safety.Hira
{
    /// <summary>
    /// HiraReporGet and HiraReport_New both add a table named pRptHiraGet, so the same table name
    /// appears under two DataSetNames. The two types share nothing beyond their DataSet base.
    /// </summary>
    public class HiraReporGet : DataSet { public HiraReporGet() : base("HiraReporGet") { Tables.Add("pRptHiraGet"); } }
    public class HiraReport_New : DataSet { public HiraReport_New() : base("HiraReport_New") { Tables.Add("pRptHiraGet"); } }
}

namespace LordeFen.Report.Datasets.Safety.Incident
{
    public class AccidentWithInjuryAnnexure : DataSet { public AccidentWithInjuryAnnexure() : base("AccidentWithInjuryAnnexure") { Tables.Add("pRptAccidentWithInjuryAnnexure"); } }
    public class AccidentWithInjuryForm : DataSet { public AccidentWithInjuryForm() : base("AccidentWithInjuryForm") { Tables.Add("pRptAccidentWithInjuryForm"); } }
    public class AccidentWithoutInjuryForm : DataSet { public AccidentWithoutInjuryForm() : base("AccidentWithoutInjuryForm") { Tables.Add("pRptAccidentWithoutInjuryForm"); } }
    public class InitialIncidentReport : DataSet { public InitialIncidentReport() : base("InitialIncidentReport") { Tables.Add("pRptInitialIncidentReportGet"); } }
    /// <summary>
    /// The table name pRptIncidentLogGetAll is not built from the class name InjuryRegister. The
    /// two strings are set independently, so renaming the class leaves the table name unchanged.
    /// </summary>
    public class InjuryRegister : DataSet { public InjuryRegister() : base("InjuryRegister") { Tables.Add("pRptIncidentLogGetAll"); } }
}
