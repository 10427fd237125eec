/*
 * Turns the D8 discipline and four permission kinds into int constants. Enum casts are
 * compile-time values, so each constant is fixed when built.
 */
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.PreventOccurrence
{
    // The discipline and permissions this screen asks InitialIncidentLogDB for, as ints.
    public static class Sessions
    {
        public const int PreventOccurrence = (int)InitialIncidentLogEnums.Disciplines.D8;
        /// <summary>
        /// Same D8 number as PreventOccurrence, so documents and the main screen share one
        /// discipline.
        /// </summary>
        public const int PreventOccurrenceDocuments = (int)InitialIncidentLogEnums.Disciplines.D8;
        public const int Create = (int)PermissionType.Create;
        /// <summary>
        /// View carries the number of the Read permission.
        /// </summary>
        public const int View = (int)PermissionType.Read;
        public const int Update = (int)PermissionType.Update;
        public const int Delete = (int)PermissionType.Delete;
    }
}
