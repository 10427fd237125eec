// Stands in for CorePush.Google (CorePush is not served): posts the payload as JSON to the FCM HTTP
// endpoint named in FcmSettings.FcmUrl with the server key, and reads FCM's answer into FcmResponse.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CorePush.Google
{
    public class FcmSettings
    {
        public string ServerKey { get; set; }
        public string SenderId { get; set; }
        public string FcmUrl { get; set; }
    }

    public class FcmResult
    {
        [JsonProperty("message_id")]
        public string MessageId { get; set; }

        [JsonProperty("registration_id")]
        public string RegistrationId { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }
    }

    public class FcmResponse
    {
        [JsonProperty("multicast_id")]
        public long MulticastId { get; set; }

        [JsonProperty("canonical_ids")]
        public int CanonicalIds { get; set; }

        [JsonProperty("success")]
        public int Success { get; set; }

        [JsonProperty("failure")]
        public int Failure { get; set; }

        [JsonProperty("results")]
        public List<FcmResult> Results { get; set; }

        public bool IsSuccess() => Success > 0 && Failure == 0;
    }

    public class FcmSender
    {
        private readonly FcmSettings settings;
        private readonly HttpClient http;

        public FcmSender(FcmSettings settings, HttpClient http)
        {
            this.settings = settings;
            this.http = http;
        }

        public Task<FcmResponse> SendAsync(string deviceId, object payload, CancellationToken cancellationToken = default)
        {
            var json = JObject.FromObject(payload);
            json.Remove("to");
            json.Add("to", deviceId);
            return SendAsync(json, cancellationToken);
        }

        public async Task<FcmResponse> SendAsync(object payload, CancellationToken cancellationToken = default)
        {
            var serialized = JsonConvert.SerializeObject(payload);
            using var request = new HttpRequestMessage(HttpMethod.Post, settings.FcmUrl);
            request.Headers.TryAddWithoutValidation("Authorization", "key=" + settings.ServerKey);
            if (!string.IsNullOrEmpty(settings.SenderId))
                request.Headers.TryAddWithoutValidation("Sender", "id=" + settings.SenderId);
            request.Content = new StringContent(serialized, Encoding.UTF8, "application/json");

            using var response = await http.SendAsync(request, cancellationToken);
            var responseText = await response.Content.ReadAsStringAsync(cancellationToken);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException("FCM answered " + (int)response.StatusCode + ": " + responseText);
            return JsonConvert.DeserializeObject<FcmResponse>(responseText);
        }
    }
}
