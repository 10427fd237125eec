/*
 * Wraps the CRM sync SOAP service for licence lookups and support tickets. The constructor builds
 * one SOAP client from its named endpoint configuration and, when AppSettings:AutoStopService is
 * true, sets how the server certificate is validated. Each method forwards its arguments to the
 * matching async SOAP operation; results that come back as XML element arrays become a DataSet
 * through TicketMaster.ArrayofXeleToDataSet. Every method catches any exception, logs it through
 * Serilog and returns a default: null, 0 or an empty string.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Serilog;
using System;
using System.Data;
using System.Net.Http;
using System.ServiceModel.Security;
using System.Threading.Tasks;

namespace LordeFen.Web
{
    public class CRMWebServiceClient
    {
        /// <summary>
        /// One SOAP client per instance, shared by all its methods.
        /// </summary>
        CRMSyncWebService.CRMSyncWebServiceSoapClient objCRMSyncWebService;
        IOptions<ConnectionStrings> strConnectionString;

        public CRMWebServiceClient(
                IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration
            )
        {
            strConnectionString = _strConnectionString;
            objCRMSyncWebService = new CRMSyncWebService.CRMSyncWebServiceSoapClient(CRMSyncWebService.CRMSyncWebServiceSoapClient.EndpointConfiguration.CRMSyncWebServiceSoap);

            // ToUpper makes the comparison ignore case, so "true" and "True" both match. The key
            // must be present: a null value makes ToUpper throw and construction fails.
            if (configuration["AppSettings:AutoStopService"].ToUpper() == "TRUE")
            {
                // The server certificate must chain to a trusted root and is checked online for
                // revocation; otherwise these settings are left untouched.
                objCRMSyncWebService.ClientCredentials.ServiceCertificate.SslCertificateAuthentication = new X509ServiceCertificateAuthentication()
                {
                    CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust,
                    RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.Online
                };
            }

        }


        /// <summary>
        /// A new TicketMaster on every access, so each conversion uses a fresh instance.
        /// </summary>
        Pages.Pages.Support.Communication.TicketMaster.TicketMaster TicketMasterObj => new(strConnectionString);

        /// <summary>
        /// Returns null when either the SOAP call or the conversion throws.
        /// </summary>
        public async Task<DataSet?> GetLicenseDetailsAsync(int License, string CurrentDate)
        {
            DataSet? dsLicenceDetail = null;
            try
            {
                var DataArrayofXeleToDataSet = await objCRMSyncWebService.GetLicenseDetailsAsync(Convert.ToInt32(License), CurrentDate);
                dsLicenceDetail = TicketMasterObj.ArrayofXeleToDataSet(DataArrayofXeleToDataSet);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dsLicenceDetail;
        }
        /// <summary>
        /// Returns the service's integer result; 0 also stands for a failed call.
        /// </summary>
        public async Task<int> CreateOrUpdateSupportTicketAsync(int Id, int ddlProductId, string LicenseNumber, int OrgId, int ddlOrganisationId, int ddlModuleId, int ddlSupportCategoryId, int ddlSupportPriorityId, string issueDescription, string IssueSteps, string ContactName, string ContactNumber, string AlternateContactNumber, string StartTime, string EndTime, short ddlSupportTicketStatusId, string UserName, long UserId)
        {
            int Result = 0;
            try
            {
                Result = await objCRMSyncWebService.CreateOrUpdateSupportTicketAsync(Id, ddlProductId, LicenseNumber, OrgId, ddlOrganisationId, ddlModuleId, ddlSupportCategoryId, ddlSupportPriorityId, issueDescription, IssueSteps, ContactName, ContactNumber, AlternateContactNumber, StartTime, EndTime, ddlSupportTicketStatusId, UserName, UserId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Same rule: 0 after any exception.
        /// </summary>
        public async Task<int> DeleteSupportTicketAsync(int Id)
        {
            int Result = 0;
            try
            {
                Result = await objCRMSyncWebService.DeleteSupportTicketAsync(Id);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Null when the call or the conversion fails.
        /// </summary>
        public async Task<DataSet?> GetSupportTicketAsync(int Id, int OrgId, int ddlOrganisationId, int ddlModuleId, int ddlSupportCategoryId, int ddlSupportPriorityId, int SearchStatusId, DateTime FromDate, DateTime ToDate, int LordefenTicketNumber, int ProductId, string OrgGroupTitle, int LicenseId, int CustomerStatusId, string TicketStatusIds)
        {
            DataSet? ds = null;
            try
            {
                var DataArrayofXeleToDataSet = await objCRMSyncWebService.GetSupportTicketAsync(Id, OrgId, ddlOrganisationId, ddlModuleId, ddlSupportCategoryId, ddlSupportPriorityId, SearchStatusId, FromDate, ToDate, LordefenTicketNumber, ProductId, OrgGroupTitle, LicenseId, CustomerStatusId, TicketStatusIds);
                ds = TicketMasterObj.ArrayofXeleToDataSet(DataArrayofXeleToDataSet);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Failures are only logged; the caller gets no signal.
        /// </summary>
        public async Task CreateTicketActivityLogAsync(long UserId, string Activity, int TicketId)
        {
            try
            {
                await objCRMSyncWebService.CreateTicketActivityLogAsync(UserId, Activity, TicketId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Sends the current local time as the closed-on value and an empty string as the third
        /// argument, whatever the status; returns the service's text, or an empty string on
        /// failure.
        /// </summary>
        public async Task<string> UpdateSupportTicketStatus(int RequestNumber, short statusId)
        {
            DateTime? closedOn = DateTime.Now;
            string Result = "";
            try
            {
                Result = await objCRMSyncWebService.UpdateSupportTicketStatusAsync(RequestNumber, statusId, "", Convert.ToDateTime(closedOn));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Calls the category-update operation and converts its XML result to a DataSet; null on
        /// failure.
        /// </summary>
        public async Task<DataSet?> UpdateSupportTickeCategory(int RequestNumber, short categoryId,int OrgId)
        {
            DataSet? DSLicenseNo = null;
            try
            {
                var DataArrayofXeleToDataSet = await objCRMSyncWebService.UpdateSupportTicketCategoryAsync(RequestNumber, categoryId, OrgId);
                DSLicenseNo = TicketMasterObj.ArrayofXeleToDataSet(DataArrayofXeleToDataSet);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DSLicenseNo;
        }

        /// <summary>
        /// Converts the log detail for Id; null on failure.
        /// </summary>
        public async Task<DataSet?> GetLogDetail(int Id)
        {
            DataSet? DSLicenseNo = null;
            try
            {
                var DataArrayofXeleToDataSet = await objCRMSyncWebService.GetLogDetailAsync(Id);
                DSLicenseNo = TicketMasterObj.ArrayofXeleToDataSet(DataArrayofXeleToDataSet);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DSLicenseNo;
        }

        /// <summary>
        /// Created once and shared by all instances for the life of the process.
        /// </summary>
        static readonly HttpClient client = new();

    }

}
