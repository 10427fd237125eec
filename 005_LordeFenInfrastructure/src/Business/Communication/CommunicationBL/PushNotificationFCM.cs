/*
 * Declares an internal class, visible only inside this assembly, whose only member is an empty
 * parameterless constructor, so it holds no state.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationBL
{
    internal class PushNotificationFCM
    {
        public PushNotificationFCM()
        {
        }
    }
}
