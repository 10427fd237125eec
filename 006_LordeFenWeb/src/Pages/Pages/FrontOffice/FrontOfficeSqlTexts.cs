namespace LordeFen.Web.Pages.Pages.FrontOffice
{
    /// <summary>
    /// Named SQL texts of the front office screens. Their text is not in this repository, so each
    /// holds none.
    /// </summary>
    public static class Queries
    {
        public static readonly string Availableconsultants = string.Empty;
    }

    public static class DbProperties
    {
        public static readonly string spGetUserLocation = string.Empty;
    }
}
