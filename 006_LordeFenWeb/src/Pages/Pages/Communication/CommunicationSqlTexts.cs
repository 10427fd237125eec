namespace LordeFen.Web.Pages.Pages.Communication
{
    /// <summary>
    /// Named SQL texts of the communication screens. Their text is not in this repository, so each
    /// holds none.
    /// </summary>
    public static class Scripts
    {
        public static readonly string spCommonRoleDdlGetAll = string.Empty;
    }
}
