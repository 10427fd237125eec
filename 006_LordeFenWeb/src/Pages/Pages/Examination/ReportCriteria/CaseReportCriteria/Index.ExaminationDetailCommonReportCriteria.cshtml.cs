/*
 * Holds a fixed table inside the partial IndexModel page model that pairs each named report choice
 * with an integer code. The table sits in a private static nested class, so only IndexModel's own
 * partial files can reach it. It carries no state or behavior beyond the enum values.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Being static and private, it is never instantiated and only serves as a scope that
        /// groups the Report enum under IndexModel.
        /// </summary>
        private static class ExaminationDetailCommonReportCriteria
        {
            /// <summary>
            /// Every member has an explicit value, so reordering members changes no code, and the
            /// values are not contiguous: CaseList is 10052 while ShiftwiseCaseList is 20490.
            /// Casting an int outside this set to Report still compiles and gives an unnamed value.
            /// </summary>
            public enum Report
            {
                CaseList = 10052,
                CaseListWithMedicine = 10054,
                ShiftwiseCaseList = 20490,
                ContractorWiseCaseList = 10055,
                ContractorWiseCaseSummary = 10056,
                MonthlyCaseSummary = 10066,
                MonthlyCostSummary = 20506,
                DiseaseCaseList = 10060,
                DiseaseWiseCaseSummary = 10061,
                AccidentSummary = 10051,
                AccidentList = 10050,
                CaseCost = 10053,
                EmployeeWiseCaseCost = 10062,
                ContractorWiseCaseDetail = 10059,
                MedicineConsumption = 10063,
                MedicineConsumptionDateWise = 10064,
                MedicineConsumptionEmployeeWise = 10065,
                MedicineConsumptionEmployeeWiseWithBatch = 20473,
                OPDRepetitionCount = 20588,
                ContractorWiseCaseCostList = 10057,
                ContractorWiseCaseCostSummary = 10058,
                AccidentChart = 10104,
                CaseListDoctorCount = 10122,
                PatientAfterOpdhoursList = 10123,
                CaseDetailList = 10125,
                OpdPrescriptionList = 10126,
                PathologyList = 10128,
                ReferCaseSummary = 10132,
                ReturnToWork = 20577,
                EmployeeTestCost = 10136,
                EmployeeTypeWiseCaseList = 10137,
                EmployeeTypeWiseSummaryList = 10209,
                OPDNewPatientList = 10226,
                IndividualTestwiseCost = 10227,
                FurtherAction = 20478,
                VisitPurposewiseCaseDetailList = 20481,
                OPDCancelList = 20484,
                VisitPurposeMajorMinorList = 20485,
                VisitPurposeMajorMinorCount = 20486,
                DiseaseSystemChart = 20493,
                EmployeeMainTypeWiseSummaryList = 20502,
                MedicineAnalysisEmployeeWise = 20551,
                EmployeewiseTestPackageCost = 20563,
                EmployeeTotalCaseCost = 20564,
                SickOPDRegister = 20606,
                AccidentRegister = 20607,
                CaseReferencetoHigherHospital = 20608,
                OtherSubGroup = 20629,
                SickLeaveFromMedicalCertificate = 20634,
                SickOPDRegister_Torlalor = 20646,
                CaseDetailReport = 20655,
                BMIEvaluation = 20687,
                OHCVisitSummary = 20695,
                /// <summary>
                /// A member added below this one without its own value would take 20701, one past
                /// this member.
                /// </summary>
                Form40_BELSAVEX = 20700,
            }
        }
    }
}
