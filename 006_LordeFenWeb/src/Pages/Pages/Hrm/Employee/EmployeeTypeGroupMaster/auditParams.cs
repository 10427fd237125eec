namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTypeGroupMaster
{
    public static class auditParams
    {
        public enum Parameters { Create, Update, Delete }
    }
    // DeleteRecord answers 1 when the record was found and removed (the other screens read 1 the same way).
    public enum CustomStaus { RecordExists = 1 }
}
