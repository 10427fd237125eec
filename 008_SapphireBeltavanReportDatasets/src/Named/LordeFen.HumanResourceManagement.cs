// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.HumanResourceManagement
{
    /// <summary>
    /// A new instance is a DataSet named after the class with a single table that has no columns,
    /// so Tables[0].Rows.Count is 0 right after construction.
    /// </summary>
    public class ColorVisionDetail : DataSet { public ColorVisionDetail() : base("ColorVisionDetail") { Tables.Add("pRptEmployeeColorVision"); } }
    public class EmployeeCommonDetail : DataSet { public EmployeeCommonDetail() : base("EmployeeCommonDetail") { Tables.Add("pRptEmployeeCommonDetail"); } }
    public class EmployeeDependantList : DataSet { public EmployeeDependantList() : base("EmployeeDependantList") { Tables.Add("pRptEmployeeDependantList"); } }
}

namespace LordeFen.Report.Datasets.HumanResourceManagement.EmployeeManagement
{
    /// <summary>
    /// This block sits under Datasets, while the next one sits under ReportDatasets. The fully
    /// qualified names of the two groups therefore differ in that segment, even though both end in
    /// HumanResourceManagement.EmployeeManagement.
    /// </summary>
    public class EmployeeLocationwise : DataSet { public EmployeeLocationwise() : base("EmployeeLocationwise") { Tables.Add("pRptEmployeeLocationwise"); } }
}

namespace LordeFen.Report.ReportDatasets.HumanResourceManagement.EmployeeManagement
{
    public class EmployeeCommanDetailLocation : DataSet { public EmployeeCommanDetailLocation() : base("EmployeeCommanDetailLocation") { Tables.Add("pRptEmployeeCommonDetailLocationWise"); } }
    public class EmployeeTrainingType : DataSet { public EmployeeTrainingType() : base("EmployeeTrainingType") { Tables.Add("pRptEmployeeTrainingType"); } }
    public class EmployeeTrainningWithDue : DataSet { public EmployeeTrainningWithDue() : base("EmployeeTrainningWithDue") { Tables.Add("pRptEmployeeTrainningWithDue"); } }
    /// <summary>
    /// The table name spells Trainning with a lower-case due and differs from the class name.
    /// DataTableCollection matches names case-sensitively first and falls back to a
    /// case-insensitive match only when exactly one table fits, so the letters, not the case, must
    /// agree.
    /// </summary>
    public class FirstAidTrainingWithDueDay : DataSet { public FirstAidTrainingWithDueDay() : base("FirstAidTrainingWithDueDay") { Tables.Add("pRptFirstAidTrainningdue"); } }
    public class TrainingReportLocationWise : DataSet { public TrainingReportLocationWise() : base("TrainingReportLocationWise") { Tables.Add("pRptTrainingReportEmployee"); } }
}
