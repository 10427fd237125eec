/*
 * The caller binds every parameter, and only the setup group list narrows by organisation.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.ExecutiveSetup
{
    /// <summary>
    /// Dropdown queries of the executive setup screen: rows come back as Value/Text.
    /// </summary>
    public static class Query
    {
        public const string getCommonPickListValue = "SELECT Id AS Value, Title AS Text FROM sExamination.tSetupGroupMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId AND MainTypeId = @rMainTypeId ORDER BY Title";
        /// <summary>
        /// Sub-types follow the chosen main type, with no organisation filter.
        /// </summary>
        public const string getSubType = "SELECT Id AS Value, Title AS Text FROM sExamination.tSubTypeMaster WHERE IsObsolete = @rIsObsolete AND MainTypeId = @rMainTypeId ORDER BY Title";
        public const string getGender = "SELECT Id AS Value, Title AS Text FROM sCommon.tGenderMaster WHERE IsObsolete = @rIsObsolete ORDER BY Title";
        /// <summary>
        /// Same shape as the gender list.
        /// </summary>
        public const string getProcessType = "SELECT Id AS Value, Title AS Text FROM sCommon.tProcessTypeMaster WHERE IsObsolete = @rIsObsolete ORDER BY Title";
    }
}
