namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    /// <summary>
    /// Named SQL texts that this screen reads. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class SQL
    {
        public static readonly string miJj = string.Empty;
        public static readonly string mizP = string.Empty;
        public static readonly string miiG = string.Empty;
        public static readonly string mirJ = string.Empty;
        public static readonly string miuN = string.Empty;
    }
}
