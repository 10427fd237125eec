/*
 * Despite the class name Procedures, this constant holds a plain select text that needs
 * @rIsObsolete and @rOrgId.
 */
namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentLog
{
    public static class DatabaseObjects
    {
        public static class Procedures
        {
            public const string OccuStaticDataGetIncidentTypeList = "select Id as Value, Title as Text from sSafety.tIncidentTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        }
    }
}
