/*
 * Models filled by the injury view components. Their numeric fields default to 0, the same value
 * those components use when viewflag arrives null.
 */
namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    public class OccupationalAuthorityViewModel
    {
        public int viewflag { get; set; } = 0;
        public string? viewName { get; set; }
        public long LogId { get; set; } = 0;
        public long ReportId { get; set; } = 0;
        public int Status { get; set; } = 0;
        /// <summary>
        /// A bool, so it defaults to false when the caller doesn't set it.
        /// </summary>
        public bool IsViewDetail { get; set; }
        /// <summary>
        /// Held as an int, not a bool, because that is the type the component's parameter carries.
        /// </summary>
        public int IsReportPrepDone { get; set; } = 0;
    }

    /// <summary>
    /// The RoleId, status and UserName fields are filled only by InjuryDetailsByDoctorView.
    /// </summary>
    public class InjuryDetailsByDoctorViewModel
    {
        public int viewflag { get; set; } = 0;
        public string? viewName { get; set; }
        public long EmployeeId { get; set; } = 0;
        public long LogId { get; set; } = 0;
        public long ReportId { get; set; } = 0;
        public int RoleId { get; set; } = 0;
        public int status { get; set; } = 0;
        public string? UserName { get; set; }
    }

    /// <summary>
    /// Holds the same fields as InjuryDetailsByDoctorViewModel without the role, status and user
    /// name.
    /// </summary>
    public class FireRevisitInjuredPersonViewModel
    {
        public int viewflag { get; set; } = 0;
        public string? viewName { get; set; }
        public long EmployeeId { get; set; } = 0;
        public long LogId { get; set; } = 0;
        public long ReportId { get; set; } = 0;
    }
}
