// Stands in for the generated proxy of the outside CRM SOAP service (CRMSyncWebService.asmx):
// the contract of the operations that LordeFen.Web.CRMWebServiceClient calls.
namespace CRMSyncWebService
{
    [System.ServiceModel.ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "CRMSyncWebService.CRMSyncWebServiceSoap")]
    [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
    public interface CRMSyncWebServiceSoap
    {
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/GetLicenseDetails", ReplyAction = "*")]
        System.Threading.Tasks.Task<ArrayOfXElement> GetLicenseDetailsAsync(int License, string CurrentDate);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/CreateOrUpdateSupportTicket", ReplyAction = "*")]
        System.Threading.Tasks.Task<int> CreateOrUpdateSupportTicketAsync(int Id, int ddlProductId, string LicenseNumber, int OrgId, int ddlOrganisationId, int ddlModuleId, int ddlSupportCategoryId, int ddlSupportPriorityId, string issueDescription, string IssueSteps, string ContactName, string ContactNumber, string AlternateContactNumber, string StartTime, string EndTime, short ddlSupportTicketStatusId, string UserName, long UserId);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/DeleteSupportTicket", ReplyAction = "*")]
        System.Threading.Tasks.Task<int> DeleteSupportTicketAsync(int Id);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/GetSupportTicket", ReplyAction = "*")]
        System.Threading.Tasks.Task<ArrayOfXElement> GetSupportTicketAsync(int Id, int OrgId, int ddlOrganisationId, int ddlModuleId, int ddlSupportCategoryId, int ddlSupportPriorityId, int SearchStatusId, System.DateTime FromDate, System.DateTime ToDate, int LordefenTicketNumber, int ProductId, string OrgGroupTitle, int LicenseId, int CustomerStatusId, string TicketStatusIds);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/CreateTicketActivityLog", ReplyAction = "*")]
        System.Threading.Tasks.Task CreateTicketActivityLogAsync(long UserId, string Activity, int TicketId);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/UpdateSupportTicketStatus", ReplyAction = "*")]
        System.Threading.Tasks.Task<string> UpdateSupportTicketStatusAsync(int RequestNumber, short statusId, string remarks, System.DateTime closedOn);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/UpdateSupportTicketCategory", ReplyAction = "*")]
        System.Threading.Tasks.Task<ArrayOfXElement> UpdateSupportTicketCategoryAsync(int RequestNumber, short categoryId, int OrgId);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/GetLogDetail", ReplyAction = "*")]
        System.Threading.Tasks.Task<ArrayOfXElement> GetLogDetailAsync(int Id);
    }
}
