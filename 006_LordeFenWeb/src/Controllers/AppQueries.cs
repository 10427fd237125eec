namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Query texts the import jobs read by name. Their text is not in this repository.
    /// </summary>
    public static class AppQueries
    {
        public static readonly string GetSubLocationList = "";
    }
}
