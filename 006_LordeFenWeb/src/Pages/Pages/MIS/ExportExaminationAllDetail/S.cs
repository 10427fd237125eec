namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    /// <summary>
    /// Named SQL texts that this screen reads. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class S
    {
        public static class Script_1
        {
            public static readonly string QryGetCompany = string.Empty;
            public static readonly string QryGetLocationCompany = string.Empty;
            public static readonly string QryddlCompany = string.Empty;
            public static readonly string QryGetRoundGrouplanwise = string.Empty;
            public static readonly string QryGetRoundgroupwise = string.Empty;
            public static readonly string QryGetStoreLocationwise = string.Empty;
            public static readonly string QryddlRound = string.Empty;
        }
    }
}
