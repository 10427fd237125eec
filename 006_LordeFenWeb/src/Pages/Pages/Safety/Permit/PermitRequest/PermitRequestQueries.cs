namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitRequest
{
    /// <summary>
    /// The SQL texts the permit request screen reads. Their texts are not in this repository, so
    /// each holds none.
    /// </summary>
    public static class PermitRequestQueries
    {
        public static readonly string DraftDateByRequestId = string.Empty;
        public static readonly string DraftDateByWorkerAndTemplate = string.Empty;
        public static readonly string AnswerListByParameter = string.Empty;
        public static readonly string WorkerProfileName = string.Empty;
        public static readonly string PermitTemplateTextById = string.Empty;
        public static readonly string PermitTemplateDropDown = string.Empty;
        public static readonly string PermitTemplateList = string.Empty;
    }

    /// <summary>
    /// The alert events the permit request raises; their ids are not in the repository
    /// (placeholders).
    /// </summary>
    public static class IModuleEvent
    {
        public enum Permit { PermitApproval = -1, PermitRequestInvite = -2 }
    }
}
