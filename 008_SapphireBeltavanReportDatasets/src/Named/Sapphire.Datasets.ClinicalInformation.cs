// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination
{
    public class ExaminationTestAgeGroupWise : DataSet { public ExaminationTestAgeGroupWise() : base("ExaminationTestAgeGroupWise") { Tables.Add("pRptEmployeewiseTestListValue"); } }
    public class FitnessCertificateList : DataSet { public FitnessCertificateList() : base("FitnessCertificateList") { Tables.Add("pRptFitnessCertificateGet"); } }
    public class FitnessCertificateSingle : DataSet { public FitnessCertificateSingle() : base("FitnessCertificateSingle") { Tables.Add("pFitnessCertificateGet"); } }
    public class FormJ : DataSet { public FormJ() : base("FormJ") { Tables.Add("pRptFormJ"); } }
    public class HealthCardFull : global::LordeFen.Report.Datasets.ClinicalInformation.Examination.HealthCardFull { }
    public class PeriodicForm : global::LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm { }
}
