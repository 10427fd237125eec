/*
 * Gives a fixed set of report kinds an integer code each, by means of an enum nested in a private
 * static class inside the page model. Being private, it can be reached only from code in this
 * partial IndexModel.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Static and private, so it can never be instantiated and acts only as a namespace for the
        /// enum.
        /// </summary>
        private static class ComplianceReportCriteria
        {
            /// <summary>
            /// Every member has an explicit value, so the order in which members are declared does
            /// not change any code. Casting an int that no member holds still compiles but gives a
            /// value with no name.
            /// </summary>
            public enum Report : int
            {
                Periodic = 10024,
                PreEmployeement = 10025,
                Anexture = 10023,
                Form21 = 10021,
                Form21A = 10022,
                healthCardSmall = 10027,
                HealthCardSmallNew = 20547,
                healthCardSmall_1 = 10138,
                healthCardfull = 10119,
                healthCardfull_1 = 10139,
                DiagnosisSummary = 10026,
                Form32Comprehensive = 10114,
                Form33Comprehensive = 10116,
                Form0 = 10142,
                HealthCardFullRDLC = 10207,
                FitnessList = 20492,
                /// <summary>
                /// Every value is distinct, so each code maps back to exactly one member name.
                /// </summary>
                PeriodicComprehensive_HimachalPradesh_New = 20546,
                Eye_Examination = 20550,
                Periodic_Haryana_VELTELOR = 20555,
                PeriodicComprehensive_Gujarat_BVPLOHC = 20578,
                Periodic_Gujarat_BVPLOHC = 20576,
                Periodic_ElbeVex = 20586,
                PreEmployeement_ElbeVex = 20587,
                PreEmployeement_PELMEVEL = 20597,
                Periodic_PELMEVEL = 20598,
                FormJ = 20594,
                PreEmployeement_Bihar_Form32 = 20591,
                PreEmployeement_Bihar_Form33 = 20590,
                PreEmployeement_Bihar = 20589,
                Periodic_HealthRegister_Bihar = 20600,
                Preemployment_Rajasthan_Calterio = 20601,
                Periodic_Odisha_Calterio = 20602,
                AccidentRegister = 20604,
                Record_of_Eye_Examination_PRINOTO = 20609,
                Record_of_Eye_Examination_BRAVADEXEnergy = 20691,
                Periodic_HealthRegister_PRINOTO = 20612,
                PeriodicComprehensive_Form32_ElbeVex = 20626,
                PeriodicComprehensive_Form32_ElbeVex_V2 = 20672,
                /// <summary>
                /// The trailing comma is allowed in C#, so a new member can be appended after this
                /// one without editing this line.
                /// </summary>
                PeriodicComprehensive_Form32_ZalnoTro = 20702,
            }
        }
    }
}
