/*
 * Drop-down query for disease systems, returned as Value/Text rows.
 */
namespace LordeFen.Web.Pages.Pages.Examination.DiseaseMaster
{
    public static class CommonMasterStoreProcedureNames
    {
        public const string SP_GetRecords_DiseaseSystemMaster = "SELECT Id AS Value, Title AS Text FROM sExamination.tDiseaseSystemMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
    }
}
