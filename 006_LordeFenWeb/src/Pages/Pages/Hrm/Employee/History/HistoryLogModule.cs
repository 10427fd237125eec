namespace LordeFen.Web.Pages.Pages.Hrm.Employee.History
{
    // The log module the employment history screen hands to the audit log; its id is not in the repository.
    public static class CommonBE
    {
        public enum LogModule { Occuhealth = -1 }
    }
}
