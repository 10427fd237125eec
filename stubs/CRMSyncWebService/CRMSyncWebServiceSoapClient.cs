// Stands in for the generated proxy of the outside CRM SOAP service (CRMSyncWebService.asmx):
// a WCF client that sends each call as a SOAP 1.1 request to the configured endpoint.
namespace CRMSyncWebService
{
    public class CRMSyncWebServiceSoapClient : System.ServiceModel.ClientBase<CRMSyncWebServiceSoap>, CRMSyncWebServiceSoap
    {
        public CRMSyncWebServiceSoapClient(EndpointConfiguration endpointConfiguration) :
            base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public CRMSyncWebServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
            base(GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public System.Threading.Tasks.Task<ArrayOfXElement> GetLicenseDetailsAsync(int License, string CurrentDate)
        {
            return base.Channel.GetLicenseDetailsAsync(License, CurrentDate);
        }

        public System.Threading.Tasks.Task<int> CreateOrUpdateSupportTicketAsync(int Id, int ddlProductId, string LicenseNumber, int OrgId, int ddlOrganisationId, int ddlModuleId, int ddlSupportCategoryId, int ddlSupportPriorityId, string issueDescription, string IssueSteps, string ContactName, string ContactNumber, string AlternateContactNumber, string StartTime, string EndTime, short ddlSupportTicketStatusId, string UserName, long UserId)
        {
            return base.Channel.CreateOrUpdateSupportTicketAsync(Id, ddlProductId, LicenseNumber, OrgId, ddlOrganisationId, ddlModuleId, ddlSupportCategoryId, ddlSupportPriorityId, issueDescription, IssueSteps, ContactName, ContactNumber, AlternateContactNumber, StartTime, EndTime, ddlSupportTicketStatusId, UserName, UserId);
        }

        public System.Threading.Tasks.Task<int> DeleteSupportTicketAsync(int Id)
        {
            return base.Channel.DeleteSupportTicketAsync(Id);
        }

        public System.Threading.Tasks.Task<ArrayOfXElement> GetSupportTicketAsync(int Id, int OrgId, int ddlOrganisationId, int ddlModuleId, int ddlSupportCategoryId, int ddlSupportPriorityId, int SearchStatusId, System.DateTime FromDate, System.DateTime ToDate, int LordefenTicketNumber, int ProductId, string OrgGroupTitle, int LicenseId, int CustomerStatusId, string TicketStatusIds)
        {
            return base.Channel.GetSupportTicketAsync(Id, OrgId, ddlOrganisationId, ddlModuleId, ddlSupportCategoryId, ddlSupportPriorityId, SearchStatusId, FromDate, ToDate, LordefenTicketNumber, ProductId, OrgGroupTitle, LicenseId, CustomerStatusId, TicketStatusIds);
        }

        public System.Threading.Tasks.Task CreateTicketActivityLogAsync(long UserId, string Activity, int TicketId)
        {
            return base.Channel.CreateTicketActivityLogAsync(UserId, Activity, TicketId);
        }

        public System.Threading.Tasks.Task<string> UpdateSupportTicketStatusAsync(int RequestNumber, short statusId, string remarks, System.DateTime closedOn)
        {
            return base.Channel.UpdateSupportTicketStatusAsync(RequestNumber, statusId, remarks, closedOn);
        }

        public System.Threading.Tasks.Task<ArrayOfXElement> UpdateSupportTicketCategoryAsync(int RequestNumber, short categoryId, int OrgId)
        {
            return base.Channel.UpdateSupportTicketCategoryAsync(RequestNumber, categoryId, OrgId);
        }

        public System.Threading.Tasks.Task<ArrayOfXElement> GetLogDetailAsync(int Id)
        {
            return base.Channel.GetLogDetailAsync(Id);
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.CRMSyncWebServiceSoap)
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        // The CRM service is an outside server: the endpoint is read from CRMSyncWebService__Url, else this machine.
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.CRMSyncWebServiceSoap)
            {
                return new System.ServiceModel.EndpointAddress(System.Environment.GetEnvironmentVariable("CRMSyncWebService__Url") ?? "http://127.0.0.1/CRMSyncWebService.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        public enum EndpointConfiguration
        {
            CRMSyncWebServiceSoap,
        }
    }
}
