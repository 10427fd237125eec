/*
 * Holds parameterised SQL as constants: an organisation's event template lookup and the setup
 * group type list sorted by title.
 */
namespace LordeFen.Web.Controllers
{
    public static class Queries
    {
        public const string GetEventTemplate = "select MailSubject,Template,AlertModeId from sAlert.tEventTemplate where OrgId=@rOrgId and EventId = @rEventId and Isautosend=@rIsautosend";
        public const string exam_LoadSetupGroupTypeList = "SELECT Id AS Value, Title AS Text FROM sExamination.tSetupGroupTypeMaster WHERE IsObsolete = @rIsObsolete ORDER BY Title";
    }
}
