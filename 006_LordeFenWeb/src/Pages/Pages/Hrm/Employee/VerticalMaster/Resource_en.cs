/*
 * Holds the vertical dropdown query, which returns Id and Title as Value and Text, ordered by
 * Title.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.VerticalMaster
{
    public static class Resource_en
    {
        public const string VerticalMaster = "select Id as Value, Title as Text from sHrm.tVerticalMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }
}
