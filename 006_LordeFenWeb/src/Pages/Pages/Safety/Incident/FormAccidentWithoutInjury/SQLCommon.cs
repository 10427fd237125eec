/*
 * Lists of shifts and incident locations. IsObsolete is fixed to 0 in the text, so callers bind
 * only @rOrgId.
 */
namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithoutInjury
{
    public static class SQLCommon
    {
        public const string getShiftList = "select Id as Value, Title as Text from sSafety.tShiftMaster where IsObsolete = 0 and OrgId = @rOrgId order by Title";
        public const string getPlaceOfAccidentList = "select Id as Value, Title as Text from sSafety.tIncidentLocationMaster where IsObsolete = 0 and OrgId = @rOrgId order by Title";
    }
}
