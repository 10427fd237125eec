namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Query texts the export jobs read by name. Their text is not in this repository.
    /// </summary>
    public static class sel
    {
        public static readonly string SelectEmailSMSConfigSubject = "";
    }
}
