using System.Net.Http;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationBL
{
    /// <summary>
    /// FCM sender of the organisation: the server key and sender id come from the user configuration,
    /// the endpoint from the setting Push:FcmUrl (appsettings.json of the working folder).
    /// </summary>
    public class FcmSender : CorePush.Google.FcmSender
    {
        private static readonly HttpClient httpClient = new HttpClient();

        public FcmSender(IOptions<ConnectionStrings> strConnectionString)
            : base(GetSettings(new Core.Helper(strConnectionString)), httpClient)
        {
        }

        private static CorePush.Google.FcmSettings GetSettings(Core.Helper helper)
        {
            var configuration = new ConfigurationBuilder()
                .SetBasePath(System.IO.Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json", optional: true)
                .Build();
            return new CorePush.Google.FcmSettings
            {
                ServerKey = helper.GetUserConfigurationValue("Alert.ServerKeyPushNotificationFCM"),
                SenderId = helper.GetUserConfigurationValue("Alert.AndroidAPISenderId"),
                FcmUrl = configuration["Push:FcmUrl"] ?? "http://127.0.0.1:8095/fcm/send"
            };
        }
    }
}
