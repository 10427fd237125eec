namespace LordeFen.Web.Pages.Pages.Support.Claim.Claim
{
    /// <summary>
    /// Named SQL texts of the claim drop-downs. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class SQL
    {
        public static string SelectAllPolicyMaster() => string.Empty;
        public static string SelectAllClaimHospitalMaster() => string.Empty;
        public static string SelectAllClaimAilmentMaster() => string.Empty;
    }

    // The dependant look-up's main type id is not in this repository (placeholder below 0).
    public enum DashboardTargetMasterEnums { DepedentDashBoard_Claim = -1 }
}
