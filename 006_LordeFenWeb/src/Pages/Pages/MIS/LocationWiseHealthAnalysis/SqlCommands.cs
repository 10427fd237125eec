namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    /// <summary>
    /// Named SQL texts that this screen reads. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class SqlCommands
    {
        public static class SqlCommands_CodeValue
        {
            public static readonly string Db_Sp_Cl_GetSector = string.Empty;
        }
    }

    public partial class IndexModel
    {
        private static readonly string Sp0414 = string.Empty;
    }
}
