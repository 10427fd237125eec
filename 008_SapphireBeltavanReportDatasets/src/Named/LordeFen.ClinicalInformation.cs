// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.ClinicalInformation.Examination
{
    /// <summary>
    /// Each set follows one pattern. The base constructor sets DataSetName to the class name, and
    /// Tables.Add(string) creates an empty DataTable with no columns under the given name. Columns
    /// and rows appear only when something fills it. The table name is not the class name: this
    /// class holds pRptOPDActivityCertificate.
    /// </summary>
    public class ActivityFitnessCertificate : DataSet { public ActivityFitnessCertificate() : base("ActivityFitnessCertificate") { Tables.Add("pRptOPDActivityCertificate"); } }
    public class CSRList : DataSet { public CSRList() : base("CSRList") { Tables.Add("pRptCSRList"); } }
    public class CaseDetailListArchive : DataSet { public CaseDetailListArchive() : base("CaseDetailListArchive") { Tables.Add("pRptCaseDetailListWithArchive"); } }
    /// <summary>
    /// The set name and table name share nothing. CastWiseSummaryArchieve holds
    /// pRptArchiveCaseDetailCntList, so trace its data by the table name.
    /// </summary>
    public class CastWiseSummaryArchieve : DataSet { public CastWiseSummaryArchieve() : base("CastWiseSummaryArchieve") { Tables.Add("pRptArchiveCaseDetailCntList"); } }
    public class DiagnosisRemark : DataSet { public DiagnosisRemark() : base("DiagnosisRemark") { Tables.Add("pRptDignosisRemark"); } }
    public class DiseaseDetail : DataSet { public DiseaseDetail() : base("DiseaseDetail") { Tables.Add("pRptExaminationDiseaseDetail"); } }
    public class DiseaseWiseCaseListWithArchive : DataSet { public DiseaseWiseCaseListWithArchive() : base("DiseaseWiseCaseListWithArchive") { Tables.Add("pRptDiseaseCaseListWithArchive"); } }
    public class EmployeeTest : DataSet { public EmployeeTest() : base("EmployeeTest") { Tables.Add("pRptGetEmployeeTestParameters"); } }
    public class ExaminationDetailForm : DataSet { public ExaminationDetailForm() : base("ExaminationDetailForm") { Tables.Add("pRptExaminationDetail"); } }
    public class ExaminationList : DataSet { public ExaminationList() : base("ExaminationList") { Tables.Add("pRptExaminationList"); } }
    public class ExaminationStatus : DataSet { public ExaminationStatus() : base("ExaminationStatus") { Tables.Add("pRptExaminationStatus"); } }
    public class ExaminationSummary : DataSet { public ExaminationSummary() : base("ExaminationSummary") { Tables.Add("pRptExamination_Summary"); } }
    public class ExaminationSummary_DateWise : DataSet { public ExaminationSummary_DateWise() : base("ExaminationSummary_DateWise") { Tables.Add("pRptExamination_Summary_Datewise"); } }
    /// <summary>
    /// Instead of adding a plain named table, this adds an instance of its own nested DataTable
    /// subclass. The table is still named pRptFitnessList, but Tables[0] can be cast to
    /// FitnessList.pRptFitnessListDataTable. A DataTable belongs to at most one DataSet, and adding
    /// one already held elsewhere throws. That is why the constructor builds a fresh instance each
    /// time.
    /// </summary>
    public class FitnessList : DataSet
    {
        public FitnessList() : base("FitnessList") { Tables.Add(new pRptFitnessListDataTable()); }

        /// <summary>
        /// It declares no columns, so the typed table has the same empty shape as the tables added
        /// by name.
        /// </summary>
        public class pRptFitnessListDataTable : DataTable { public pRptFitnessListDataTable() : base("pRptFitnessList") { } }
    }
    public class Form0 : DataSet { public Form0() : base("Form0") { Tables.Add("pRptForm0"); } }
    public class GeneralTemplate : DataSet { public GeneralTemplate() : base("GeneralTemplate") { Tables.Add("pRptGeneralTemplate"); } }
    /// <summary>
    /// Same nested-table pattern as FitnessList. The table is named pRptFullHealthCardGet.
    /// </summary>
    public class HealthCardFull : DataSet
    {
        public HealthCardFull() : base("HealthCardFull") { Tables.Add(new pRptFullHealthCardGetDataTable()); }

        public class pRptFullHealthCardGetDataTable : DataTable { public pRptFullHealthCardGetDataTable() : base("pRptFullHealthCardGet") { } }
    }
    public class IncidentLog : DataSet { public IncidentLog() : base("IncidentLog") { Tables.Add("pRptIncidentLogGet"); } }
    public class InjuryReferenceLetter : DataSet { public InjuryReferenceLetter() : base("InjuryReferenceLetter") { Tables.Add("pRptInjuryReferenceLetter"); } }
    public class LFTDetail : DataSet { public LFTDetail() : base("LFTDetail") { Tables.Add("pRptLFTDetail"); } }
    public class LFTDone : DataSet { public LFTDone() : base("LFTDone") { Tables.Add("pRptLFTDone"); } }
    public class LFTNormal : DataSet { public LFTNormal() : base("LFTNormal") { Tables.Add("pRptLFTNormal"); } }
    public class LFTNotDone : DataSet { public LFTNotDone() : base("LFTNotDone") { Tables.Add("pRptPFTNotDone"); } }
    /// <summary>
    /// MedicalCertificate holds pRptFitnessCertificate while WorkplaceFitnessCertificate holds
    /// pRptFitnessCerti. Their tables differ by name, so one set's table is not found under the
    /// other's name.
    /// </summary>
    public class MedicalCertificate : DataSet { public MedicalCertificate() : base("MedicalCertificate") { Tables.Add("pRptFitnessCertificate"); } }
    public class MedicineConsumptionArchive : DataSet { public MedicineConsumptionArchive() : base("MedicineConsumptionArchive") { Tables.Add("pRptMedicineConsuptionWithArchive"); } }
    public class OPDMedicalCertificate : DataSet { public OPDMedicalCertificate() : base("OPDMedicalCertificate") { Tables.Add("pRptOPDMedicalCertificate"); } }
    public class OPDPrescriptionListWithBatchNExpiry : DataSet { public OPDPrescriptionListWithBatchNExpiry() : base("OPDPrescriptionListWithBatchNExpiry") { Tables.Add("pRptOPDPrescriptionListWithBatchNExpiry"); } }
    public class OpdPrescriptionList : DataSet { public OpdPrescriptionList() : base("OpdPrescriptionList") { Tables.Add("pRptOpdPrescriptionList"); } }
    public class PastHistoryDetail : DataSet { public PastHistoryDetail() : base("PastHistoryDetail") { Tables.Add("pRptExaminationPastHistoryDetail"); } }
    /// <summary>
    /// Nested-table pattern again, with the table named pRptPathology.
    /// </summary>
    public class PathologyList : DataSet
    {
        public PathologyList() : base("PathologyList") { Tables.Add(new pRptPathologyDataTable()); }

        public class pRptPathologyDataTable : DataTable { public pRptPathologyDataTable() : base("pRptPathology") { } }
    }
    public class PendingExamination : DataSet { public PendingExamination() : base("PendingExamination") { Tables.Add("pRptPendingExamination"); } }
    /// <summary>
    /// Nested-table pattern, with table pRptPeriodicForm_L.
    /// </summary>
    public class PeriodicForm_L : DataSet
    {
        public PeriodicForm_L() : base("PeriodicForm_L") { Tables.Add(new pRptPeriodicForm_LDataTable()); }

        public class pRptPeriodicForm_LDataTable : DataTable { public pRptPeriodicForm_LDataTable() : base("pRptPeriodicForm_L") { } }
    }
    public class PreEmployeementForm : DataSet { public PreEmployeementForm() : base("PreEmployeementForm") { Tables.Add("pRptPreEmployeementForm"); } }
    /// <summary>
    /// Nested-table pattern, with table pRptPrescription.
    /// </summary>
    public class Prescription : DataSet
    {
        public Prescription() : base("Prescription") { Tables.Add(new pRptPrescriptionDataTable()); }

        public class pRptPrescriptionDataTable : DataTable { public pRptPrescriptionDataTable() : base("pRptPrescription") { } }
    }
    /// <summary>
    /// The only set in this file whose table name equals its set name, without the pRpt prefix.
    /// </summary>
    public class Prescription_DayCareList : DataSet { public Prescription_DayCareList() : base("Prescription_DayCareList") { Tables.Add("Prescription_DayCareList"); } }
    public class ReferralCertificate : DataSet { public ReferralCertificate() : base("ReferralCertificate") { Tables.Add("pRptReferralCertificate"); } }
    public class ReferralList : DataSet { public ReferralList() : base("ReferralList") { Tables.Add("pRptReferralList"); } }
    public class ServiceCost : DataSet { public ServiceCost() : base("ServiceCost") { Tables.Add("pRptServiceCost"); } }
    public class ServiceItemWiseConsumption : DataSet { public ServiceItemWiseConsumption() : base("ServiceItemWiseConsumption") { Tables.Add("pRptServiceItemWiseConsumption"); } }
    public class SicknessReferenceLetter : DataSet { public SicknessReferenceLetter() : base("SicknessReferenceLetter") { Tables.Add("pRptSicknessReferenceLetter"); } }
    /// <summary>
    /// TestExamination holds pRptTestReport, not a name built from the class.
    /// </summary>
    public class TestExamination : DataSet { public TestExamination() : base("TestExamination") { Tables.Add("pRptTestReport"); } }
    public class TestListwithMinMaxRange : DataSet { public TestListwithMinMaxRange() : base("TestListwithMinMaxRange") { Tables.Add("pRptTestListMinMaxRange"); } }
    public class TestListwithNormalRange : DataSet { public TestListwithNormalRange() : base("TestListwithNormalRange") { Tables.Add("pRptTestListwithNormalRange"); } }
    public class TestPulmonaryExamination : DataSet { public TestPulmonaryExamination() : base("TestPulmonaryExamination") { Tables.Add("pRptTestPulmonaryReport"); } }
    public class TestReportAcuity : DataSet { public TestReportAcuity() : base("TestReportAcuity") { Tables.Add("pRptTestReportAcuity"); } }
    public class WorkplaceFitnessCertificate : DataSet { public WorkplaceFitnessCertificate() : base("WorkplaceFitnessCertificate") { Tables.Add("pRptFitnessCerti"); } }
}

namespace LordeFen.Report.ReportDatasets.ClinicalInformation
{
    /// <summary>
    /// This set lives in ReportDatasets rather than Datasets. It uses the same table name,
    /// pRptOpdPrescriptionList, as OpdPrescriptionList, but adds a typed nested table. The two
    /// coexist and are told apart only by their full type names.
    /// </summary>
    public class OpdPrescriptionList_new : DataSet
    {
        public OpdPrescriptionList_new() : base("OpdPrescriptionList_new") { Tables.Add(new pRptOpdPrescriptionListDataTable()); }

        public class pRptOpdPrescriptionListDataTable : DataTable { public pRptOpdPrescriptionListDataTable() : base("pRptOpdPrescriptionList") { } }
    }
}

namespace LordeFen.Report.ReportDatasets.ClinicalInformation.Examination
{
    /// <summary>
    /// InjuryReport lives in ReportDatasets.ClinicalInformation.Examination, apart from the
    /// Datasets.ClinicalInformation.Examination sets above. A lookup by fully qualified type name
    /// must use this namespace.
    /// </summary>
    public class InjuryReport : DataSet { public InjuryReport() : base("InjuryReport") { Tables.Add("pRptInjuryReport"); } }
}
