// Stands in for Microsoft.Graph 4.x: the members that the mail senders call (a message sent through
// POST {BaseUrl}/users/{id}/sendMail with the caller's authentication).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Microsoft.Graph
{
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public class DelegateAuthenticationProvider : IAuthenticationProvider
    {
        private readonly Func<HttpRequestMessage, Task> authenticate;

        public DelegateAuthenticationProvider(Func<HttpRequestMessage, Task> authenticateRequestAsyncDelegate)
        {
            authenticate = authenticateRequestAsyncDelegate;
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            return authenticate(request);
        }
    }

    public class GraphServiceClient
    {
        private static readonly HttpClient Http = new HttpClient();

        public GraphServiceClient(IAuthenticationProvider authenticationProvider, string baseUrl = "https://graph.microsoft.com/v1.0")
        {
            AuthenticationProvider = authenticationProvider;
            BaseUrl = baseUrl;
        }

        public IAuthenticationProvider AuthenticationProvider { get; }
        public string BaseUrl { get; }

        public UsersCollectionRequestBuilder Users
        {
            get { return new UsersCollectionRequestBuilder(this); }
        }

        internal async Task PostAsync(string path, object body)
        {
            var settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver(), NullValueHandling = NullValueHandling.Ignore };
            using (var request = new HttpRequestMessage(HttpMethod.Post, BaseUrl.TrimEnd('/') + path))
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, settings), Encoding.UTF8, "application/json");
                await AuthenticationProvider.AuthenticateRequestAsync(request).ConfigureAwait(false);
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ServiceException((int)response.StatusCode + " " + response.ReasonPhrase + ": " + text);
                    }
                }
            }
        }
    }

    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message) { }
    }

    public class UsersCollectionRequestBuilder
    {
        private readonly GraphServiceClient client;

        internal UsersCollectionRequestBuilder(GraphServiceClient client)
        {
            this.client = client;
        }

        public UserRequestBuilder this[string id]
        {
            get { return new UserRequestBuilder(client, "/users/" + Uri.EscapeDataString(id)); }
        }
    }

    public class UserRequestBuilder
    {
        private readonly GraphServiceClient client;
        private readonly string path;

        internal UserRequestBuilder(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public UserSendMailRequestBuilder SendMail(Message Message, bool? SaveToSentItems = null)
        {
            return new UserSendMailRequestBuilder(client, path + "/sendMail", new SendMailBody { Message = Message, SaveToSentItems = SaveToSentItems });
        }
    }

    public class UserSendMailRequestBuilder
    {
        private readonly UserSendMailRequest request;

        internal UserSendMailRequestBuilder(GraphServiceClient client, string path, SendMailBody body)
        {
            request = new UserSendMailRequest(client, path, body);
        }

        public UserSendMailRequest Request()
        {
            return request;
        }
    }

    public class UserSendMailRequest
    {
        private readonly GraphServiceClient client;
        private readonly string path;
        private readonly SendMailBody body;

        internal UserSendMailRequest(GraphServiceClient client, string path, SendMailBody body)
        {
            this.client = client;
            this.path = path;
            this.body = body;
        }

        public Task PostAsync()
        {
            return client.PostAsync(path, body);
        }
    }

    internal class SendMailBody
    {
        public Message Message { get; set; }
        public bool? SaveToSentItems { get; set; }
    }

    public class Message
    {
        public string Subject { get; set; }
        public ItemBody Body { get; set; }
        public IEnumerable<Recipient> ToRecipients { get; set; }
        public IEnumerable<Recipient> CcRecipients { get; set; }
        public IEnumerable<Recipient> BccRecipients { get; set; }
        public MessageAttachmentsCollectionPage Attachments { get; set; }
    }

    public enum BodyType
    {
        Text,
        Html
    }

    public class ItemBody
    {
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter), true)]
        public BodyType? ContentType { get; set; }
        public string Content { get; set; }
    }

    public class Recipient
    {
        public EmailAddress EmailAddress { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    public class Attachment
    {
        [JsonProperty("@odata.type")]
        public string ODataType { get; set; }
        public string Name { get; set; }
    }

    public class FileAttachment : Attachment
    {
        public byte[] ContentBytes { get; set; }
    }

    public class MessageAttachmentsCollectionPage : List<Attachment>
    {
    }
}
