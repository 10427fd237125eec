// Stands in for the Microsoft.Graph 4.x client: sends mail and creates calendar events through the
// Graph REST API (POST {BaseUrl}/users/{id}/sendMail, POST {BaseUrl}/users/{id}/events) with the caller's authentication.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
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

        public Task AuthenticateRequestAsync(HttpRequestMessage request) => authenticate(request);
    }

    public class GraphServiceClient
    {
        private static readonly HttpClient Http = new HttpClient();

        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters = { new StringEnumConverter(new CamelCaseNamingStrategy()) }
        };

        public GraphServiceClient(IAuthenticationProvider authenticationProvider, string baseUrl = "https://graph.microsoft.com/v1.0")
        {
            AuthenticationProvider = authenticationProvider;
            BaseUrl = baseUrl;
        }

        public IAuthenticationProvider AuthenticationProvider { get; }
        public string BaseUrl { get; }

        public UsersCollectionRequestBuilder Users => new UsersCollectionRequestBuilder(this);

        internal async Task<T> PostAsync<T>(string path, object body)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, BaseUrl.TrimEnd('/') + path))
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, Json), Encoding.UTF8, "application/json");
                await AuthenticationProvider.AuthenticateRequestAsync(request).ConfigureAwait(false);
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        throw new ServiceException((int)response.StatusCode + " " + response.ReasonPhrase + ": " + text);
                    return JsonConvert.DeserializeObject<T>(text, Json);
                }
            }
        }
    }

    /// <summary>
    /// Here the exception carries only a message made of the status code, the reason phrase and the
    /// response body; the Graph SDK's ServiceException also exposes the parsed Error and the
    /// StatusCode.
    /// </summary>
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

        public UserRequestBuilder this[string id] => new UserRequestBuilder(client, "/users/" + Uri.EscapeDataString(id));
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

        public UserEventsCollectionRequestBuilder Events => new UserEventsCollectionRequestBuilder(client, path + "/events");

        public UserSendMailRequestBuilder SendMail(Message Message, bool? SaveToSentItems = null)
        {
            return new UserSendMailRequestBuilder(client, path + "/sendMail", new SendMailBody { Message = Message, SaveToSentItems = SaveToSentItems });
        }
    }

    internal class SendMailBody
    {
        public Message Message { get; set; }
        public bool? SaveToSentItems { get; set; }
    }

    public class UserSendMailRequestBuilder
    {
        private readonly GraphServiceClient client;
        private readonly string path;
        private readonly SendMailBody body;

        internal UserSendMailRequestBuilder(GraphServiceClient client, string path, SendMailBody body)
        {
            this.client = client;
            this.path = path;
            this.body = body;
        }

        /// <summary>
        /// Request returns this builder itself, whereas in the Graph SDK it builds a separate
        /// request object that can also take request options.
        /// </summary>
        public UserSendMailRequestBuilder Request() => this;

        public Task PostAsync() => client.PostAsync<object>(path, body);
    }

    public class UserEventsCollectionRequestBuilder
    {
        private readonly GraphServiceClient client;
        private readonly string path;

        internal UserEventsCollectionRequestBuilder(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public UserEventsCollectionRequestBuilder Request() => this;

        public Task<Event> AddAsync(Event eventToAdd) => client.PostAsync<Event>(path, eventToAdd);
    }
}
