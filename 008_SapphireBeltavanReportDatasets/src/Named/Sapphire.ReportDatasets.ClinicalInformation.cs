// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace Sapphire.Beltavan.Report.ReportDatasets.ClinicalInformation.Examination
{
    /// <summary>
    /// Constructing any of these gives one empty table named with the procedure string.
    /// TestAudiometryDiagnosis drops the word Test in its table name, pRptAudiometryDiagnosis.
    /// </summary>
    public class AbnormalEar : DataSet { public AbnormalEar() : base("AbnormalEar") { Tables.Add("pRptAbnormalEar"); } }
    public class AudiometryDone : DataSet { public AudiometryDone() : base("AudiometryDone") { Tables.Add("pRptAudiometryDone"); } }
    public class AudiometryRequired : DataSet { public AudiometryRequired() : base("AudiometryRequired") { Tables.Add("pRptAudiometryRequired"); } }
    public class AudiometryResult : DataSet { public AudiometryResult() : base("AudiometryResult") { Tables.Add("pRptAudiometryResult"); } }
    public class DiminishHearing : DataSet { public DiminishHearing() : base("DiminishHearing") { Tables.Add("pRptDiminishHearing"); } }
    public class GeneralTemplateTest : DataSet { public GeneralTemplateTest() : base("GeneralTemplateTest") { Tables.Add("pRptGeneralTemplateTest"); } }
    /// <summary>
    /// This class adds nothing of its own: it takes its constructor, DataSetName and tables from
    /// the class with the same simple name in the Datasets namespace. The global:: path is needed
    /// because an unqualified HealthCardSmall here would name this class as its own base.
    /// </summary>
    public class HealthCardSmall : global::Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.HealthCardSmall { }
    public class TestAudiometryDiagnosis : DataSet { public TestAudiometryDiagnosis() : base("TestAudiometryDiagnosis") { Tables.Add("pRptAudiometryDiagnosis"); } }
}
