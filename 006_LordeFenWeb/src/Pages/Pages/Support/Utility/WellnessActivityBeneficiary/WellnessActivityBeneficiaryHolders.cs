namespace LordeFen.Web.Pages.Pages.Support.Utility.WellnessActivityBeneficiary
{
    /// <summary>
    /// Named SQL texts of the wellness type and beneficiary type lists. Their text is not in this
    /// repository, so each holds none.
    /// </summary>
    public static class GetSqlEmbeded
    {
        public static readonly string sWellnessTypeGetListNoParam = string.Empty;
    }

    public static class UTILITYSQLS
    {
        public static readonly string pgetAllWellnessActivityBeneficiaryType = string.Empty;
        public static readonly string pgetWellnessActivityBeneficiarytyType = string.Empty;
    }

    // Audit-log arguments of the create screen; not in this repository (placeholders below 0).
    public enum CrudOperations { Createscreen = -1 }

    public enum ApplicationLogDetailid { OHServices = -1 }
}
