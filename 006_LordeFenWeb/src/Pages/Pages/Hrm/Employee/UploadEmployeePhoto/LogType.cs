namespace LordeFen.Web.Pages.Pages.Hrm.Employee.UploadEmployeePhoto
{
    // The audit-log kind this screen hands on; the id is not in the repository, so it carries a
    // negative placeholder.
    public static class LogType
    {
        public const int UpdateLog = -1;
    }
}
