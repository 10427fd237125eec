// Stands in for the WCF proxy that was generated for the CRM support SOAP service
// (CRMSyncWebService); neither the proxy nor the service is in this repository. It holds the
// operations that CRMWebServiceClient calls and sends them as SOAP 1.1 over plain HTTP.
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CRMSyncWebService
{
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "CRMSyncWebService.CRMSyncWebServiceSoap")]
    public interface CRMSyncWebServiceSoap
    {
        [OperationContract(Action = "http://tempuri.org/GetLicenseDetails", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<ArrayOfXElement> GetLicenseDetailsAsync(int License, string CurrentDate);

        [OperationContract(Action = "http://tempuri.org/CreateOrUpdateSupportTicket", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<int> CreateOrUpdateSupportTicketAsync(int Id, int ProductId, string LicenseNumber, int OrgId, int OrganisationId, int ModuleId, int SupportCategoryId, int SupportPriorityId, string IssueDescription, string IssueSteps, string ContactName, string ContactNumber, string AlternateContactNumber, string StartTime, string EndTime, short SupportTicketStatusId, string UserName, long UserId);

        [OperationContract(Action = "http://tempuri.org/DeleteSupportTicket", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<int> DeleteSupportTicketAsync(int Id);

        [OperationContract(Action = "http://tempuri.org/GetSupportTicket", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<ArrayOfXElement> GetSupportTicketAsync(int Id, int OrgId, int OrganisationId, int ModuleId, int SupportCategoryId, int SupportPriorityId, int SearchStatusId, DateTime FromDate, DateTime ToDate, int LordefenTicketNumber, int ProductId, string OrgGroupTitle, int LicenseId, int CustomerStatusId, string TicketStatusIds);

        [OperationContract(Action = "http://tempuri.org/CreateTicketActivityLog", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task CreateTicketActivityLogAsync(long UserId, string Activity, int TicketId);

        [OperationContract(Action = "http://tempuri.org/UpdateSupportTicketStatus", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<string> UpdateSupportTicketStatusAsync(int RequestNumber, short StatusId, string Remark, DateTime ClosedOn);

        [OperationContract(Action = "http://tempuri.org/UpdateSupportTicketCategory", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<ArrayOfXElement> UpdateSupportTicketCategoryAsync(int RequestNumber, short CategoryId, int OrgId);

        [OperationContract(Action = "http://tempuri.org/GetLogDetail", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<ArrayOfXElement> GetLogDetailAsync(int Id);
    }

    public class CRMSyncWebServiceSoapClient : ClientBase<CRMSyncWebServiceSoap>, CRMSyncWebServiceSoap
    {
        public enum EndpointConfiguration
        {
            CRMSyncWebServiceSoap,
        }

        /// <summary>
        /// Address of the service; the environment variable CRMSYNCWEBSERVICE_URL overrides it.
        /// </summary>
        public static string Address = Environment.GetEnvironmentVariable("CRMSYNCWEBSERVICE_URL") ?? "http://127.0.0.1/CRMSyncWebService.asmx";

        public CRMSyncWebServiceSoapClient(EndpointConfiguration endpointConfiguration)
            : base(GetBinding(endpointConfiguration), new EndpointAddress(Address))
        {
        }

        /// <summary>
        /// The endpointConfiguration value is ignored here: the binding and the address are the
        /// same for every value. The generated proxy picks both by that value and throws
        /// InvalidOperationException on a value it does not know.
        /// </summary>
        private static Binding GetBinding(EndpointConfiguration endpointConfiguration)
        {
            return new BasicHttpBinding
            {
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                AllowCookies = true
            };
        }

        public Task<ArrayOfXElement> GetLicenseDetailsAsync(int License, string CurrentDate) => Channel.GetLicenseDetailsAsync(License, CurrentDate);

        public Task<int> CreateOrUpdateSupportTicketAsync(int Id, int ProductId, string LicenseNumber, int OrgId, int OrganisationId, int ModuleId, int SupportCategoryId, int SupportPriorityId, string IssueDescription, string IssueSteps, string ContactName, string ContactNumber, string AlternateContactNumber, string StartTime, string EndTime, short SupportTicketStatusId, string UserName, long UserId)
            => Channel.CreateOrUpdateSupportTicketAsync(Id, ProductId, LicenseNumber, OrgId, OrganisationId, ModuleId, SupportCategoryId, SupportPriorityId, IssueDescription, IssueSteps, ContactName, ContactNumber, AlternateContactNumber, StartTime, EndTime, SupportTicketStatusId, UserName, UserId);

        public Task<int> DeleteSupportTicketAsync(int Id) => Channel.DeleteSupportTicketAsync(Id);

        public Task<ArrayOfXElement> GetSupportTicketAsync(int Id, int OrgId, int OrganisationId, int ModuleId, int SupportCategoryId, int SupportPriorityId, int SearchStatusId, DateTime FromDate, DateTime ToDate, int LordefenTicketNumber, int ProductId, string OrgGroupTitle, int LicenseId, int CustomerStatusId, string TicketStatusIds)
            => Channel.GetSupportTicketAsync(Id, OrgId, OrganisationId, ModuleId, SupportCategoryId, SupportPriorityId, SearchStatusId, FromDate, ToDate, LordefenTicketNumber, ProductId, OrgGroupTitle, LicenseId, CustomerStatusId, TicketStatusIds);

        public Task CreateTicketActivityLogAsync(long UserId, string Activity, int TicketId) => Channel.CreateTicketActivityLogAsync(UserId, Activity, TicketId);

        public Task<string> UpdateSupportTicketStatusAsync(int RequestNumber, short StatusId, string Remark, DateTime ClosedOn) => Channel.UpdateSupportTicketStatusAsync(RequestNumber, StatusId, Remark, ClosedOn);

        public Task<ArrayOfXElement> UpdateSupportTicketCategoryAsync(int RequestNumber, short CategoryId, int OrgId) => Channel.UpdateSupportTicketCategoryAsync(RequestNumber, CategoryId, OrgId);

        public Task<ArrayOfXElement> GetLogDetailAsync(int Id) => Channel.GetLogDetailAsync(Id);
    }
}
