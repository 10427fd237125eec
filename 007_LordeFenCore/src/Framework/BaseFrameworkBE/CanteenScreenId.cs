/*
 * Screen ids of the canteen and pantry module, from masters and item allocation to inspection
 * lists, inspection details and the report.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class CanteenScreenId
    {
        public enum Master
        {
            CanteenMaster = 20391,
            CanteenEmployeeAssign = 20392,
            CheckingParameterItem = 20395,
            EmployeeHygieneParameterMaster = 20397,
            PentryMaster = 20398,
            PentryItemAllocation = 20399,
            CanteenInspectionList = 20402,
            CanteenInspectionDetail = 20404,
            PantryInspectionList = 20405,
            PantryInspectionDetail = 20406,
            DiagnosisTrackerTipsMaster = 20414,
            CanteenReport = 20449,
            /// <summary>
            /// EmployeeHygieneParameter (20652) is a separate screen number from
            /// EmployeeHygieneParameterMaster (20397), unlike the aliases below.
            /// </summary>
            EmployeeHygieneParameter = 20652,
            CheckingParameterMaster = 20653,
            CheckingParameterItemMaster = 20654,
            /// <summary>
            /// DignosisTrackerTipMaster and ManageDiagnosistipMaster are aliases of
            /// DiagnosisTrackerTipsMaster, so all three are 20414 and compare equal.
            /// </summary>
            DignosisTrackerTipMaster = DiagnosisTrackerTipsMaster,
            ManageDiagnosistipMaster = DiagnosisTrackerTipsMaster
        }
    }
}
