/*
 * Wraps a remote CRM web service so the rest of the site can look up licences, manage support
 * tickets and their attachments and activity logs, and send or check login one-time passwords.
 * Every public call follows the same path. GetToken posts the configured credentials for a fresh
 * token. CommonSetHeader puts that token and the configured keys on the request. A single-quoted
 * JSON-like text is built from the arguments, encrypted with Common.EncryptAPIData_unicode and
 * sent as a quoted string body. CommonDeserialize then unwraps the CommonDataOut envelope,
 * decrypts its Data and deserializes the result. The only shared state is the configuration and
 * base URL set in the constructor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using Microsoft.AspNetCore.Authorization;
using System.Data;
using System.Net.Http;
using System.Text;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Resources;
using System.Web;
using static Dapper.SqlMapper;
using System.Net.Mail;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using static LordeFen.Web.Controllers.CRMWebAPIController;
using System.Net.Http.Json;
using System.Security.Cryptography;
using LordeFen.Web.Pages.Pages.Support.Communication.TicketMaster;
using static LordeFen.Web.Pages.Pages.Support.Communication.TicketMaster.TicketMaster;
using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each public method opens its own HttpClient and requests its own token, so one call here
    /// costs two round trips to the service: one for the token and one for the data.
    /// </summary>
    public class CRMWebAPIController : Controller
    {
        /// <summary>
        /// Source for the service credentials, authentication key and organisation id; these are
        /// read on each request rather than cached.
        /// </summary>
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Base address of the service. Relative paths such as "Token/RequestToken" are appended by
        /// plain concatenation, so the configured value must end with a path separator.
        /// </summary>
        private readonly string _Url;

        /// <summary>
        /// Passed on unchanged to each TicketMaster created by TicketMasterObj.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        public CRMWebAPIController(IConfiguration configuration, IOptions<ConnectionStrings> strConnectionString)
        {
            _Configuration = configuration;
            this.strConnectionString = strConnectionString;
            // The URL is fixed for the lifetime of the controller. Credentials and keys, in
            // contrast, are looked up again on every request.
            _Url = Common.CheckNullString(_Configuration["cRMServiceData:Url"]).ToString();
        }

        /// <summary>
        /// Each read builds a new TicketMaster from the injected connection strings, so no instance
        /// is shared between reads.
        /// </summary>
        private TicketMaster TicketMasterObj
        {
            get { return new TicketMaster(strConnectionString); }
        }
        /// <summary>
        /// Fetches a bearer token by posting the configured username, password and organisation id
        /// as JSON. The whole response body is returned as the token text.
        /// </summary>
        public async Task<string> GetToken()
        {
            CRMUser CRMObj = new CRMUser();
            CRMObj.Username = _Configuration["cRMServiceData:Username"];
            CRMObj.Password = _Configuration["cRMServiceData:Password"];
            // Convert.ToInt32 gives 0 when the setting is absent (null) and throws FormatException
            // when it is not numeric.
            CRMObj.orgid = Convert.ToInt32(_Configuration["cRMServiceData:OrgId"]);


            HttpResponseMessage response = null;
            HttpClientHandler clientHandler = new HttpClientHandler();
            using (HttpClient client = new HttpClient(clientHandler))
            {
               response = await client.PostAsJsonAsync(_Url + "Token/RequestToken", CRMObj);
            }
            string strToken = "";
            // EnsureSuccessStatusCode throws HttpRequestException for a non-success status. A
            // failed token request therefore surfaces as an exception in the caller, not as an
            // empty token.
            if (response.EnsureSuccessStatusCode().IsSuccessStatusCode)
            {
                strToken = response.Content.ReadAsStringAsync().Result;
            }
            return strToken;
        }

        /// <summary>
        /// Must be awaited before the request is sent. It adds three headers: the configured
        /// AuthenticationKey, a Bearer Authorization built from a newly fetched token, and the
        /// OrgId setting.
        /// </summary>
        public async Task CommonSetHeader(HttpRequestMessage request)
        {
            string strToken = await GetToken();
            request.Headers.Add("AuthenticationKey", _Configuration["cRMServiceData:AuthenticationKey"]);
            request.Headers.Add("Authorization", "Bearer " + strToken);
            request.Headers.Add("OrgId", _Configuration["cRMServiceData:OrgId"]);
        }

        /// <summary>
        /// Shared decoder for service replies. The body is a CommonDataOut whose Data field holds
        /// encrypted text. That text is decrypted and parsed as T, so the same envelope serves
        /// DataSet, int, string and CommonDataOutV1 results.
        /// </summary>
        public async Task<T> CommonDeserialize<T>(HttpResponseMessage response)
        {
            T myDataSetOut = default(T);
            // A non-success status throws here, so the caller never receives a partly decoded
            // value for a failed call.
            if (response.EnsureSuccessStatusCode().IsSuccessStatusCode)
            {
                //To Sync response str
                var resStr = await response.Content.ReadAsStringAsync();

                CommonDataOut cmObj = JsonConvert.DeserializeObject<CommonDataOut>(resStr);
                // When the envelope has no Data, an empty string is parsed instead. For reference
                // types such as DataSet or string this yields null rather than an exception.
                string objresStr = cmObj.Data != null ? Common.DecryptAPIString_unicode(cmObj.Data) : "";
                myDataSetOut = JsonConvert.DeserializeObject<T>(objresStr);
            }
            return myDataSetOut;
        }
        

        /// <summary>
        /// Lists ticket types. It is the only call that sends an empty body, so only the headers
        /// identify the caller.
        /// </summary>
        public async Task<DataSet> GetTicketTypeAsync()
        {
            DataSet myDataSet = new DataSet();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/GetTicketType";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);

                    // The empty JSON body still carries a content type, so the request is sent as
                    // application/json even with nothing to decrypt.
                    request.Content = new StringContent("", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    myDataSet =await CommonDeserialize<DataSet>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return myDataSet;
        }

        /// <summary>
        /// Looks up licence details for one licence number at a given message date, with the
        /// product id fixed at 2.
        /// </summary>
        public async Task<DataSet> GetLicenseDetailsAsync(string LicenseNo, string CurrentDate)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/GetLicenseDetails";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);
                    // LicenseNo is placed without quotes, so the value is inserted as a bare token
                    // in the payload. MessageDate and ProductId are quoted.
                    string encryptData = "{'LicenseNo':" + LicenseNo + ",'MessageDate':'" + CurrentDate + "','ProductId':'2'}";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    // Encrypted text is wrapped in double quotes so the body is a JSON string
                    // literal rather than an object. Every encrypted call below sends its payload
                    // this way.
                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    myDataSet = await CommonDeserialize<DataSet>(response);

                }
            }
            catch (Exception)
            {
            }

            return myDataSet;
        }
        /// <summary>
        /// Deletes a ticket by id and returns the integer the service reports, decoded through
        /// CommonDeserialize.
        /// </summary>
        public async Task<int> DeleteSupportTicketAsync(int Id)
        {
            int result = 0;
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/DeleteSupportTicket";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);
                    string encryptData = "{'Id':" + Id.ToString() + "}";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    result = await CommonDeserialize<int>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// Creates a ticket when model.Id is new, or updates it otherwise; the service decides
        /// which from the id it receives. Returns the service's integer result.
        /// </summary>
        public async Task<int> CreateOrUpdateSupportTicketAsync(CRMWebAPIModel model)
        {
            int result = 0;
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/CreateOrUpdateSupportTicket";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);

                    // Numeric and dropdown ids are inserted unquoted. Free-text fields such as
                    // description, steps, contact details and times are wrapped in single quotes.
                    // The licence is sent under the key LicenceNo, spelled as the service expects.
                    string encryptData = "{'Id':" + model.Id.ToString() + ",'ProductId':" + model.ddlProductId.ToString() + ",'LicenceNo':'" + model.LicenseNumber + "','OrgGroupId':" + model.OrgGroupId.ToString() + ",'OrgId':" + model.OrgId.ToString() + ",'ModuleId':" + model.ddlModuleId.ToString() + ", 'SupportCategoryId':" + model.ddlSupportCategoryId.ToString() + ",'SupportPriorityId':" + model.ddlSupportPriorityId.ToString() + ",'IssueDescription':'" + model.IssueDescription + "','IssueSteps':'" + model.IssueSteps + "','ContactName':'" + model.ContactName + "','ContactNo':'" + model.ContactNumber + "', 'AlternateContactNo':'" + model.AlternateContactNumber + "','ConvenientStartTime':'" + model.StartTime + "','ConvenientEndTime':'" + model.EndTime + "','SupportTicketStatusId':" + model.ddlSupportTicketStatusId.ToString() + ",'UserName':'" + model.UserName + "','UserId':" + model.UserId.ToString() + "}";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    result = await CommonDeserialize<int>(response);

                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }
        /// <summary>
        /// Same ticket fields as CreateOrUpdateSupportTicketAsync, but sent as multipart form parts
        /// instead of an encrypted string, so an uploaded file can travel with them.
        /// OrgGroupBatchId, SourceId and SourceTypeId are always sent as "0".
        /// </summary>
        public async Task<CommonDataOutV1> CreateOrUpdateSupportTicketWithAttachmentAsync(CRMWebAPIModel model, IFormFile file)
        {

            CommonDataOutV1 myDataSetOut = new CommonDataOutV1();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/CreateOrUpdateSupportTicketWithAttachment";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);
                    // The multipart content is disposed when this block ends, after SendAsync has
                    // completed, so it lives exactly as long as the request needs it.
                    using (var multipartFormContent = new MultipartFormDataContent())
                    {
                        multipartFormContent.Add(new StringContent(model.Id.ToString()), "Id");
                        multipartFormContent.Add(new StringContent(model.ddlProductId.ToString()), "ProductId");
                        // StringContent throws ArgumentNullException on a null string, so every
                        // text field used in these parts must be non-null before calling.
                        multipartFormContent.Add(new StringContent(model.LicenseNumber), "LicenceNo");
                        multipartFormContent.Add(new StringContent(model.OrgGroupId.ToString()), "OrgGroupId");
                        multipartFormContent.Add(new StringContent(model.OrgId.ToString()), "OrgId");
                        multipartFormContent.Add(new StringContent(model.ddlModuleId.ToString()), "ModuleId");
                        multipartFormContent.Add(new StringContent(model.ddlSupportCategoryId.ToString()), "SupportCategoryId");
                        multipartFormContent.Add(new StringContent(model.ddlSupportPriorityId.ToString()), "SupportPriorityId");
                        multipartFormContent.Add(new StringContent(model.IssueDescription), "IssueDescription");
                        multipartFormContent.Add(new StringContent(model.IssueSteps), "IssueSteps");
                        multipartFormContent.Add(new StringContent(model.ContactName), "ContactName");
                        multipartFormContent.Add(new StringContent(model.ContactNumber), "ContactNo");
                        multipartFormContent.Add(new StringContent(model.AlternateContactNumber), "AlternateContactNo");
                        multipartFormContent.Add(new StringContent(model.StartTime), "ConvenientStartTime");
                        multipartFormContent.Add(new StringContent(model.EndTime), "ConvenientEndTime");
                        multipartFormContent.Add(new StringContent(model.ddlSupportTicketStatusId.ToString()), "SupportTicketStatusId");
                        multipartFormContent.Add(new StringContent(model.UserName), "UserName");
                        multipartFormContent.Add(new StringContent(model.UserId.ToString()), "UserId");
                        multipartFormContent.Add(new StringContent(model.IsAttachment.ToString()), "IsAttachment");
                        multipartFormContent.Add(new StringContent("0"), "OrgGroupBatchId");
                        multipartFormContent.Add(new StringContent("0"), "SourceId");
                        multipartFormContent.Add(new StringContent("0"), "SourceTypeId");
                        multipartFormContent.Add(new StringContent(model.TicketTypeId.ToString()), "TicketTypeId");
                        // Content is assigned by reference, so the file part added below still
                        // ends up in the request body.
                        request.Content = multipartFormContent;
                        if (file != null)
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                // The upload is copied fully into memory and then wrapped in a
                                // second MemoryStream. The using block disposes only the first
                                // stream; the second belongs to the StreamContent and is disposed
                                // with the multipart content.
                                file.CopyTo(memoryStream);
                                var fileBytes = memoryStream.ToArray();
                                // The part is named "UploadedFile" and keeps the client's original
                                // file name. With no file, the request carries only the text
                                // fields.
                                multipartFormContent.Add(new StreamContent(new MemoryStream(fileBytes)), name: "UploadedFile", file.FileName);

                            }
                        }
                        response =  await client.SendAsync(request);
                    }
                }
                // Decoding happens after the multipart and client blocks have closed. It reads
                // only the response, which is not disposed with them.
                myDataSetOut = await CommonDeserialize<CommonDataOutV1>(response);


            }
            catch (Exception)
            {
                throw;
            }

            return myDataSetOut;

        }
        /// <summary>
        /// Searches tickets by filters taken from the model and returns the matching rows as a
        /// DataSet.
        /// </summary>
        public async Task<DataSet> GetSupportTicketAsync(CRMWebAPIModel model)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/GetSupportTicket";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);

                    // Dates use the pattern MM/dd/yyyy, so 5 March 2024 becomes 03/05/2024. The
                    // '/' in the pattern is replaced by the current culture's date separator.
                    // ProductId is fixed at 2 and OrgGroupTitle is always sent empty.
                    // TicketStatusIds is passed as one quoted string.
                    string encryptData = "{'Id':" + model.Id.ToString() + ",'OrgGroupId':" + model.OrgGroupId.ToString() + ",'OrgId':" + model.OrgId.ToString() + ",'ModuleId':" + model.ddlModuleId.ToString() + ", 'SupportCategoryId':" + model.ddlSupportCategoryId.ToString() + ",'SupportPriorityId':" + model.ddlSupportPriorityId.ToString() + ",'FromDeadlineDate':'" + model.FromDate.ToString("MM/dd/yyyy") + "','ToDeadlineDate':'" + model.ToDate.ToString("MM/dd/yyyy") + "','SupportTicketStatusId':" + model.ddlSupportTicketStatusId.ToString() + ",'ProductId':" + 2.ToString() + ",'WelnedorTicketNumber':'" + model.WelnedorTicketNumber + "','OrgGroupTitle':'','LicenceId':" + model.licenseId.ToString() + ",'CustomerStatusId':" + model.CustomerStatusId.ToString() + ",'TicketStatusIds':'" + model.TicketStatusIds + "','TicketTypeId':" + model.TicketTypeId.ToString() + "}";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    myDataSet = await CommonDeserialize<DataSet>(response);
                }
            }
            catch (Exception)
            {

                throw;
            }

            return myDataSet;
        }
        /// <summary>
        /// Fetches the log history of one ticket, sending the id as TicketId with the product fixed
        /// at 2.
        /// </summary>
        public async Task<DataSet> GetLogDetail(int Id)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/GetLogDetail";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);

                    string encryptData = "{'TicketId':" + Id.ToString() + ",'ProductId':2}";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    myDataSet = await CommonDeserialize<DataSet>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return myDataSet;
        }

        /// <summary>
        /// Fetches one attachment of a ticket, identified by ticket number, licence and document
        /// name, and returns it as a CommonDataOutFile.
        /// </summary>
        public async Task<CommonDataOutFile> DownloadTicketAttachment(CRMWebAPIModel model)
        {
            string myDataSet = "";
            CommonDataOutFile fileData = new CommonDataOutFile();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/DownloadTicketAttachment";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);
                    string encryptData = "{'OrgGroupId':" + model.OrgGroupId.ToString() + ",'OrgId':" + model.OrgId.ToString() + ",'WelnedorTicketNumber':'" + model.WelnedorTicketNumber + "','ProductId':" + model.ddlProductId.ToString() + ",'LicenceNo':'" + model.LicenseNumber + "','FileName':'" + model.DocumentName + "','OrgGroupBatchId':0}";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    //To Sync response str
                    var resStr = await response.Content.ReadAsStringAsync();

                    CommonDataOut cmObj = JsonConvert.DeserializeObject<CommonDataOut>(resStr);
                    string objresStr = cmObj.Data != null ? Common.DecryptAPIString_unicode(cmObj.Data) : "";
                    fileData = JsonConvert.DeserializeObject<CommonDataOutFile>(objresStr);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return fileData;
        }


        /// <summary>
        /// Records an activity note against a ticket. Nothing is read from the reply, so completion
        /// of the send is the only result the caller gets.
        /// </summary>
        public async Task CreateTicketActivityLogAsync(long UserId,string Activity,int TicketId,string Note)
        {
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/CreateTicketActivityLog";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);
                    string encryptData = "{'UserId':"+ UserId.ToString() + ",'Activity':'" + Activity + "','TicketId':"+ TicketId.ToString() + ",'Note':'"+ Note + "'}";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Sets a ticket's status and stamps today's date as its closing date. Returns the
        /// decrypted reply as a string.
        /// </summary>
        public async Task<string> UpdateSupportTicketStatus(int RequestNumber, short statusId)
        {
            string res = "";
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/UpdateSupportTicketStatus";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);

                    // The closing date is the server's local date in yyyy-MM-dd, e.g. 2024-03-05,
                    // with no time part. WelnedorExecutiveName is always sent empty.
                    string encryptData = "{'Id':" + RequestNumber.ToString() + ",'TicketClosingDateTime':'" + Convert.ToDateTime(DateTime.Now).ToString("yyyy-MM-dd") + "','SupportTicketStatusId':" + statusId.ToString() + ",'ProductId':2,'WelnedorExecutiveName':'' }";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    
                    res = await CommonDeserialize<string>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return res;
        }

        /// <summary>
        /// Moves a ticket to another category. The OrgId argument is sent under the key OrgGroupId.
        /// </summary>
        public async Task<DataSet> UpdateSupportTickeCategory(int RequestNumber, short categoryId, int OrgId)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "CRMSyncWebService/UpdateSupportTicketCategory";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);

                    string encryptData = "{'Id':" + RequestNumber.ToString() + ",'OrgGroupId':" + OrgId.ToString() + ",'SupportTicketCategoryId':" + categoryId.ToString() + ",'ProductId':2 }";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    myDataSet = await CommonDeserialize<DataSet>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return myDataSet;
        }

        /// <summary>
        /// Asks the service to issue a one-time password to either a mobile number or an email
        /// address. Which one is decided locally by CheckUsernameType.
        /// </summary>
        public async Task<CommonDataOutV1> OTPGet(string licenseNo, string MobileOrEmail, string Username, int OrgId, bool IsAlert)
        {
            CommonDataOutV1 myDataSetOut = new CommonDataOutV1();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "LoginAuthentication/WelnedorOTPGet";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);


                    // The early return below gives StatusCode 0 and a message without calling the
                    // service for the OTP. By this point the token has already been requested by
                    // CommonSetHeader.
                    string inputType = CheckUsernameType(MobileOrEmail);
                    if (inputType == "Unknown")
                    {
                        return new CommonDataOutV1
                        {
                            StatusCode = 0,
                            Message = "Please Enter valid Email/MobileNo"
                        };
                    }
                    string strEmail = "";
                    string strMobile = "";
                    // Exactly one of the two fields is filled. For "9876543210" MobileNumber gets
                    // the value and EmailId stays empty; for an address matching the email pattern
                    // it is the reverse.
                    strMobile = inputType == "MobileNumber" ? MobileOrEmail : "";
                    strEmail = inputType == "Email" ? MobileOrEmail : "";

                    // IsAlert is sent as bool.ToString(), i.e. the quoted text 'True' or 'False',
                    // not a JSON boolean.
                    string encryptData = "{'CRMLicenceId':'" + licenseNo + "','OrgGroupId':" + OrgId.ToString() + ",'MobileNumber':'" + strMobile + "','EmailId':'" + strEmail + "','UserName':'" + Username + "','IsAlert':'" + IsAlert.ToString() + "','ProductId':2 }";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    myDataSetOut = await CommonDeserialize<CommonDataOutV1>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return myDataSetOut;
        }


        /// <summary>
        /// Checks an OTP against the same licence, organisation and contact the code was sent to.
        /// It classifies MobileOrEmail exactly as OTPGet does, so both calls must receive the
        /// contact in the same form.
        /// </summary>
        public async Task<CommonDataOutV1> VerifyOTP(string licenseNo, string MobileOrEmail, string OTP, int OrgId, bool IsAlert)
        {
            CommonDataOutV1 myDataSetOut = new CommonDataOutV1();
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();

                HttpResponseMessage response = null;
                using (HttpClient client = new HttpClient(clientHandler))
                {
                    var URL = _Url + "LoginAuthentication/VerifyWelnedorOTP";
                    var request = new HttpRequestMessage(HttpMethod.Post, URL);
                    await CommonSetHeader(request);


                    string inputType = CheckUsernameType(MobileOrEmail);
                    if (inputType == "Unknown")
                    {
                        return new CommonDataOutV1
                        {
                            StatusCode = 0,
                            Message = "Please Enter valid Email/MobileNo"
                        };
                    }
                    string strEmail = "";
                    string strMobile = "";
                    strMobile = inputType == "MobileNumber" ? MobileOrEmail : "";
                    strEmail = inputType == "Email" ? MobileOrEmail : "";

                    // Same payload as OTPGet, except that the OTP is sent in place of the user
                    // name.
                    string encryptData = "{'CRMLicenceId':'" + licenseNo + "','OrgGroupId':" + OrgId.ToString() + ",'MobileNumber':'" + strMobile + "','EmailId':'" + strEmail + "','OTP':'"+ OTP + "','IsAlert':'" + IsAlert.ToString() + "','ProductId':2 }";
                    var strData = Common.EncryptAPIData_unicode(encryptData);

                    request.Content = new StringContent("\"" + strData + "\"", Encoding.UTF8, "application/json");
                    response = await client.SendAsync(request);

                    myDataSetOut = await CommonDeserialize<CommonDataOutV1>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return myDataSetOut;
        }
        /// <summary>
        /// CheckUsernameType returns these member names as strings, and OTPGet and VerifyOTP
        /// compare against the literals "Email", "MobileNumber" and "Unknown". Renaming a member
        /// would break those comparisons.
        /// </summary>
        public enum UsernameType
        {
            Email,
            MobileNumber,
            Unknown
        }
        /// <summary>
        /// Classifies input by pattern, trying email first and then mobile. Regex.IsMatch throws
        /// ArgumentNullException on null input, so callers must pass a string.
        /// </summary>
        public string CheckUsernameType(string input)
        {
            string emailPattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$";
            // Exactly ten digits with nothing else. "9876543210" matches, while "+919876543210",
            // "98765 43210" and an 11-digit number all give Unknown.
            string mobilePattern = @"^\d{10}$";

            if (Regex.IsMatch(input, emailPattern))
            {
                return UsernameType.Email.ToString();
            }
            else if (Regex.IsMatch(input, mobilePattern))
            {
                return UsernameType.MobileNumber.ToString();
            }
            else
            {
                return UsernameType.Unknown.ToString();
            }
        }
    

    }

}
