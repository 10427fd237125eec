/*
 * Holds a snapshot of an employee's health dashboard and the list response that wraps it.
 * Measurements, scores and their dates are all strings, so their format and units are whatever the
 * data source sends. The four risk indicators are booleans.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeDashboardDetails
    {
        public string Height { get; set; }
        public string Weight { get; set; }
        public string Height1 { get; set; }
        public string Weight1 { get; set; }
        public string BMI { get; set; }
        public string BP { get; set; }
        public string RBS { get; set; }
        public string HBA1C { get; set; }
        public string LDL { get; set; }
        public string OpdCount { get; set; }
        public string HEALTHSCORE { get; set; }
        public string HealthAnalysis { get; set; }
        public string History { get; set; }
        public string FamilyHistory { get; set; }
        public string surgery { get; set; }
        public string LastRecomendation { get; set; }
        public string LastDiagnosis { get; set; }
        /// <summary>
        /// Recommendation and diagnosis each come in a plain variant and an Html variant, so a
        /// consumer picks the one that matches how it renders.
        /// </summary>
        public string LastRecomendationHtml { get; set; }
        public string LastDiagnosisHtml { get; set; }
        public string ExistingDisease { get; set; }
        public string PreviousOPDVisit { get; set; }
        public string LastExaminationdate { get; set; }
        public string AbnormalTest { get; set; }
        public string Haemoglobin { get; set; }
        public string BloodSugar { get; set; }
        public string Cholesterol { get; set; }
        public string HealthScoreDate { get; set; }
        public string BMIDate { get; set; }
        public string BPDate { get; set; }
        public string BloodSugarDate { get; set; }
        public string CholesterolDate { get; set; }
        public string HBDate { get; set; }

        /// <summary>
        /// These risk flags default to false, so a risk that was never set reads the same as one
        /// found absent.
        /// </summary>
        public bool MetabolicSyndrome { get; set; }
        public bool CVDMajorRisk { get; set; }
        public bool CVDMinorRisk { get; set; }
        public bool NCDsRisk { get; set; }
    }
    public class EmployeeDashboardDetailsOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        /// <summary>
        /// Details arrive as a list rather than a single object, so consumers index into it even
        /// for one employee.
        /// </summary>
        public List<EmployeeDashboardDetails> EmployeeDashboardDetailOut { get; set; }
    }
}
