/*
 * Each query takes @rIsObsolete, and some also narrow by organisation or location, so the caller
 * must bind exactly the parameters each text names.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ServiceCostParameterWise
{
    /// <summary>
    /// Dropdown queries of the parameter-wise service cost screen: rows come back as Value/Text.
    /// </summary>
    public static class Query
    {
        /// <summary>
        /// Gender rows are shared across organisations.
        /// </summary>
        public const string GetPatientGenderMasterBindToDropDown = "SELECT Id AS Value, Title AS Text FROM sCommon.tGenderMaster WHERE IsObsolete = @rIsObsolete ORDER BY Title";
        public const string GetTierMasterBindToDropDown = "SELECT Id AS Value, Title AS Text FROM sCommon.tTierMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId AND LocationId = @rLocationId ORDER BY Title";
        /// <summary>
        /// Like gender, this list is not filtered by organisation.
        /// </summary>
        public const string GetPersonTypeMasterBindToDropDown = "SELECT Id AS Value, Title AS Text FROM sCommon.tPersonTypeMaster WHERE IsObsolete = @rIsObsolete ORDER BY Title";
        public const string GetLabServiceItemMasterBindToDropDown = "SELECT Id AS Value, Title AS Text FROM sLab.tLabServiceItemMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        /// <summary>
        /// Templates of the caller's organisation.
        /// </summary>
        public const string GetRadiologyReportTemplateMasterBindToDropDown = "SELECT Id AS Value, Title AS Text FROM sRadiology.tRadiologyReportTemplateMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
    }
}
