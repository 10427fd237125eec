/*
 * These queries read masters from the sSafety, sExamination, sIp and sHrm schemas. Each filters on
 * the obsolete flag and the organisation and sorts by Title.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    /// <summary>
    /// Dropdown queries of the case report criteria: rows come back as Value/Text.
    /// </summary>
    public static class SQLStatement
    {
        /// <summary>
        /// Reads from sSafety.tFurtherActionMaster, a different schema from the examination lists
        /// beside it.
        /// </summary>
        public const string ddlFurtherActionmastercombobox = "SELECT Id AS Value, Title AS Text FROM sSafety.tFurtherActionMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        public const string ddlassessmentTypemastercombobox = "SELECT Id AS Value, Title AS Text FROM sExamination.tAssessmentTypeMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        /// <summary>
        /// Reads tag titles from sIp.tTagMaster.
        /// </summary>
        public const string ddlTagmastercombobox = "SELECT Id AS Value, Title AS Text FROM sIp.tTagMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        public const string ddlCaseReportVisitPurpose = "SELECT Id AS Value, Title AS Text FROM sExamination.tVisitPurposeMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        public const string ddlOtherSubGroup = "SELECT Id AS Value, Title AS Text FROM sExamination.tOtherSubGroupMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId AND LocationId = @rLocationId ORDER BY Title";
        public const string ddlLegalPointmastercombobox = "SELECT Id AS Value, Title AS Text FROM sSafety.tLegalPointMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        /// <summary>
        /// The Value of each row is the group Id, the value that EmployeeTypeGrpByIdDataSource
        /// filters on.
        /// </summary>
        public const string EmployeeTypeGroupDataSource = "SELECT Id AS Value, Title AS Text FROM sHrm.tEmployeeTypeGroupMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        public const string EmployeeTypeGrpByIdDataSource = "SELECT Id AS Value, Title AS Text FROM sHrm.tEmployeeTypeMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId AND EmployeeTypeGroupId = @rEmployeeTypeGroupId ORDER BY Title";
    }
}
