/*
 * Groups the small code sets used by the initial incident log: viewer access, discipline, job
 * title, screen action and whether the incident is reportable.
 */
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public static class InitialIncidentLogEnums
    {
        /// <summary>
        /// AccessType and JobTitleId share names but not numbers (Doctor is 1 here and 2 in
        /// JobTitleId), and Team has no job title, so map between them by name; a cast keeps the
        /// number.
        /// </summary>
        public enum AccessType
        {
            Doctor = 1,
            DepartmentHead = 2,
            Team = 3,
            DepartmentGroupHead = 4,
            Management = 5,
            SafetyHead = 6,
            FunctionHead = 7,
        }

        public enum Disciplines
        {
            D1 = 1,
            D2 = 2,
            D3 = 3,
            D4 = 4,
            D5 = 5,
            D6 = 6,
            D7 = 7,
            D8 = 8,
            D9 = 9
        }

        public enum JobTitleId
        {
            Doctor = 2,
            Management = 5,
            SafetyHead = 8,
            DepartmentHead = 9,
            DepartmentGroupHead = 10,
            FunctionHead = 11,
        }

        public enum ScreenAction
        {
            Index = 1,
            Create = 2,
            Update = 3,
        }


        public enum IIRType
        {
            Reportable = 1,
            NotReportable = 2,
        }

    }
}
