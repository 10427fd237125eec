namespace LordeFen.Web.Pages.Pages.Safety.Permit.ApprovePermit
{
    /// <summary>
    /// The SQL texts the permit approval screen reads. Their texts are not in this repository, so
    /// each holds none.
    /// </summary>
    public static class PermitScript
    {
        public static string GetPermitTypeForNewPermit() => string.Empty;
        public static string GetNameQuery() => string.Empty;
        public static string GetTotalApprover() => string.Empty;
        public static string GetAfterUpdate() => string.Empty;
        public static string GetApprovePermitTransfer() => string.Empty;
        public static string GetSelectENDDate() => string.Empty;
        public static string GetSelectCurrentStep() => string.Empty;
    }
}
