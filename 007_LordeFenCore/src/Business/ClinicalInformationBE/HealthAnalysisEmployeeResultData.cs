/*
 * Holds one row of an employee health analysis, extending DataTableSearchModel. It carries
 * employee code, name and grade, total and earned points, health index and indicator. After these
 * comes one string for each test or measure, from BMI and FBS through HB, Audiometry and
 * Pulmonary, along with habit and existing disease text.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
   public class HealthAnalysisEmployeeResultData: DataTableSearchModel
    {
            /// <summary>
            /// Every field is a string, so results may hold numbers or free text, with no parsing
            /// or unit checks here.
            /// </summary>
            public string Code { get; set; }
            public string Name { get; set; }
            public string Grade { get; set; }
            public string TotalPoints { get; set; }
            public string EarnedPoints { get; set; }
            public string HealthIndex { get; set; }
            public string Indicator { get; set; }
            public string BMI { get; set; }
            public string FBS { get; set; }
            public string Cholesterol { get; set; }
            public string Triglyceride { get; set; }
            public string LDL { get; set; }
            public string HDL { get; set; }
            public string SGPT { get; set; }
            public string SerumCreatinine { get; set; }
            public string PSA { get; set; }
            public string UricAcid { get; set; }
            public string Sonography { get; set; }
            public string ECHO { get; set; }
            public string ECG { get; set; }
            public string TMT { get; set; }
            public string Habit { get; set; }
            public string ExistingDisease { get; set; }
            public string BloodPressureDiastolic { get; set; }
            public string BloodPressureSystolic { get; set; }
            public string WaistCircumference { get; set; }
            public string HB { get; set; }
            public string Audiometry { get; set; }
            public string Pulmonary { get; set; }
            /// <summary>
            /// Header sits on each row alongside the result fields.
            /// </summary>
            public string Header { get; set; }


     }     
}
