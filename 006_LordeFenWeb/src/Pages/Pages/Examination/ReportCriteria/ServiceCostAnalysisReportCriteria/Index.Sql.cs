/*
 * Keeps the service list query of the service cost analysis criteria.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ServiceCostAnalysisReportCriteria
{
    public partial class IndexModel
    {
        private const string spSetupMasters = "SELECT Id AS Value, Title AS Text FROM sOrderEntry.tServiceMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
    }
}
