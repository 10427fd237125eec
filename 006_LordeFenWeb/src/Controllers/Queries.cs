namespace LordeFen.Web.Controllers
{
    public static class Queries
    {
        public const string GetEventTemplate = "select MailSubject,Template,AlertModeId from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = @rEventId and Isautosend=@rIsautosend";
    }
}
