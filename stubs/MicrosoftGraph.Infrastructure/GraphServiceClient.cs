// Stands in for the Microsoft.Graph 4.x client: sends mail and creates calendar events through the
// Graph REST API (POST /users/{id}/sendMail, POST /users/{id}/events) with the caller's bearer token.
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Microsoft.Graph
{
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public class DelegateAuthenticationProvider : IAuthenticationProvider
    {
        private readonly Func<HttpRequestMessage, Task> authenticateRequest;

        public DelegateAuthenticationProvider(Func<HttpRequestMessage, Task> authenticateRequest)
        {
            this.authenticateRequest = authenticateRequest;
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request) => authenticateRequest(request);
    }

    public class GraphServiceClient
    {
        public static string BaseUrl { get; set; } = "https://graph.microsoft.com/v1.0";

        private static readonly HttpClient Http = new HttpClient();

        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) }
        };

        private readonly IAuthenticationProvider authenticationProvider;

        public GraphServiceClient(IAuthenticationProvider authenticationProvider)
        {
            this.authenticationProvider = authenticationProvider;
            Users = new UsersRequestBuilder(this);
        }

        public UsersRequestBuilder Users { get; }

        internal async Task<T> PostAsync<T>(string path, object body)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, BaseUrl + path)
            {
                Content = JsonContent.Create(body, body.GetType(), options: Json)
            };
            await authenticationProvider.AuthenticateRequestAsync(request);
            using var response = await Http.SendAsync(request);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException("Graph " + path + ": " + (int)response.StatusCode + " " + await response.Content.ReadAsStringAsync());
            return typeof(T) == typeof(object) ? default : await response.Content.ReadFromJsonAsync<T>(Json);
        }
    }

    public class UsersRequestBuilder
    {
        private readonly GraphServiceClient client;

        internal UsersRequestBuilder(GraphServiceClient client)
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

        public UserEventsRequestBuilder Events => new UserEventsRequestBuilder(client, path + "/events");

        public UserSendMailRequestBuilder SendMail(Message message, bool? saveToSentItems = null)
        {
            return new UserSendMailRequestBuilder(client, path + "/sendMail", new SendMailBody { Message = message, SaveToSentItems = saveToSentItems });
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

        public UserSendMailRequestBuilder Request() => this;

        public Task PostAsync() => client.PostAsync<object>(path, body);
    }

    public class UserEventsRequestBuilder
    {
        private readonly GraphServiceClient client;
        private readonly string path;

        internal UserEventsRequestBuilder(GraphServiceClient client, string path)
        {
            this.client = client;
            this.path = path;
        }

        public UserEventsRequestBuilder Request() => this;

        public Task<Event> AddAsync(Event eventToAdd) => client.PostAsync<Event>(path, eventToAdd);
    }
}
