namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.InitialProblemDescription
{
    /// <summary>
    /// Activity events the problem-description screen writes to the audit log; their ids are not
    /// in the repository, so each carries a negative placeholder. (Named here, not in a
    /// LordeFen.Framework namespace, which would hide the Framework names other pages use.)
    /// </summary>
    public static class ActivityLog
    {
        public enum ActivityEvents { CansafetyIncidentProblem = -1 }
    }
}
