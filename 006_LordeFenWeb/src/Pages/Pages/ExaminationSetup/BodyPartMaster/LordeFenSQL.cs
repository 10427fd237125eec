/*
 * Keeps the employee type dropdown query of the body part master.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.BodyPartMaster
{
    public static class LordeFenSQL
    {
        public static class sOCC_KnowledgeHub
        {
            public const string pEmployeeTypeDrpDwn = "SELECT Id AS Value, Title AS Text FROM sHrm.tEmployeeTypeMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        }
    }
}
