namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria
{
    /// <summary>
    /// Dropdown queries of the CSR report criteria: rows come back as Value/Text.
    /// </summary>
    public static class SQLConstants
    {
        public const string SELECT_PARTICIPANT_TYPE = "SELECT Id AS Value, Title AS Text FROM sCommon.tParticipantTypeMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        public const string SELECT_EXAMINATION = "SELECT Id AS Value, Title AS Text FROM sExamination.vExtSetupMaster WITH (NOLOCK) WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId AND MainTypeId = 7 AND (StoreLocationId = 0 OR StoreLocationId = @rStoreLocationId) ORDER BY Title";
    }
}
