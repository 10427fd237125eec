namespace LordeFen.Web.Pages.Pages.Hrm.Employee.SectorMaster
{
    // Audit-log arguments the sector master screens hand on; the ids are not in the repository,
    // so each carries a negative placeholder.
    public static class UserActivity
    {
        public static class ActivityType
        {
            public const string Create = "Create";
            public const string Update = "Update";
            public const string Delete = "Delete";
        }
        public enum DataType { Nvarchar = -1 }
        public enum SystemModule { HR = -1 }
    }
}
