/*
 * Builds the data a client needs to join or start a Zoom meeting. GetZoomMeetingRedirectUrl
 * chooses a path by request type and integration type. The web SDK path signs a JWT through
 * GenerateSignature, with role 0 for joining or 1 for starting. The app path fills a join or start
 * URL template with the meeting id, password and, for joining, the user name. The resulting object
 * is serialised to JSON and passed through Common.EncryptAPIData_unicode before it is returned.
 */
using LazyCache;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
namespace LordeFen.Portal.Portal.Service
{
    public class ZoomMeetingService
    {
        readonly IOptions<Core.ConnectionStrings> strConnectionString;
        readonly IOptions<Core.AppSettings> appSettings;
        readonly IConfiguration configuration;
        /// <summary>
        /// Sets the signature lifetime in minutes. The constructor sets it to 60, and it feeds both
        /// the exp claim and the token's expiry.
        /// </summary>
        private readonly Int32 SignatureExpiry;

        public ZoomMeetingService(
         IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration _configuration, IOptions<Core.AppSettings> _appSettings
        )
        {
           
            strConnectionString = _strConnectionString;
            configuration = _configuration;
            appSettings = _appSettings;
            SignatureExpiry = Convert.ToInt32(60);
        }

        public Core.Common.clConn clOnnObj
        {
            get
            {
                // Each read builds a new clConn from the injected connection strings, so separate
                // reads do not share an instance.
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Contains no await, so it runs synchronously and returns an already completed task.
        /// </summary>
        public async Task<CommonDataOut> GetZoomMeetingRedirectUrl(ZoomMeetingRedirectIn zoomMeetingRedirectIn)
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            ZoomMeetingRedirectOut zoomMeetingRedirectOut = new ZoomMeetingRedirectOut();

            ZoomSignature zoomSignature = new ZoomSignature
            {
                ApiKey = zoomMeetingRedirectIn.APIKey,
                ApiSecret = zoomMeetingRedirectIn.APISecret,
                MeetingNumber = Convert.ToInt64(zoomMeetingRedirectIn.MeetingId)
            };

            // If Type matches neither Join nor Start, or IntegrationType matches neither branch,
            // the output object stays empty but is still serialised, encrypted and returned.
            if (zoomMeetingRedirectIn.Type == Convert.ToString("Join"))
            {
                if (zoomMeetingRedirectIn.IntegrationType == "Web SDK")
                {
                    zoomSignature.Role = Convert.ToInt32(0);
                    zoomMeetingRedirectOut.Signature = GenerateSignature(zoomSignature);
                    zoomMeetingRedirectOut.APIKey = zoomMeetingRedirectIn.APIKey;
                }
                else if (zoomMeetingRedirectIn.IntegrationType == "APP")
                {
                    string UserJoinMeetint = "https://us05web.zoom.us/j/{MeetingId}?pwd={MeetingPassword}&uname={UserName}";
                    // The placeholders are replaced by plain string substitution, so the id,
                    // password and name are inserted without URL encoding.
                    zoomMeetingRedirectOut.RedirectUrl = UserJoinMeetint.Replace("{MeetingId}", zoomMeetingRedirectIn.MeetingId).Replace("{MeetingPassword}", zoomMeetingRedirectIn.MeetingPassword).Replace("{UserName}", zoomMeetingRedirectIn.UserName);
                }
            }

            if (zoomMeetingRedirectIn.Type == Convert.ToString("Start"))
            {
                if (zoomMeetingRedirectIn.IntegrationType == "Web SDK")
                {
                    zoomSignature.Role = Convert.ToInt32(1);
                    zoomMeetingRedirectOut.Signature = GenerateSignature(zoomSignature);
                    zoomMeetingRedirectOut.APIKey = zoomMeetingRedirectIn.APIKey;
                }
                else if (zoomMeetingRedirectIn.IntegrationType == "APP")
                {
                    string DoctorStartMeeting = "https://us05web.zoom.us/s/{MeetingId}?pwd={MeetingPassword}";
                    zoomMeetingRedirectOut.RedirectUrl = DoctorStartMeeting.Replace("{MeetingId}", zoomMeetingRedirectIn.MeetingId).Replace("{MeetingPassword}", zoomMeetingRedirectIn.MeetingPassword);
                }
            }

            commonDataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(zoomMeetingRedirectOut));

            return commonDataOut;
        }
        public string GenerateSignature(ZoomSignature zoomSignature)
        {
            // The UTF-8 bytes of the API secret form the HMAC-SHA256 key that signs the claims
            // below.
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(zoomSignature.ApiSecret));
            var credentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);
            var token = new System.IdentityModel.Tokens.Jwt.JwtSecurityToken(
                claims: new Claim[]
                {
                    new Claim("sdkKey", zoomSignature.ApiKey),
                    new Claim("iat", Convert.ToString(Convert.ToUInt64((DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds))),
                    new Claim("exp", Convert.ToString(Convert.ToUInt64(DateTime.UtcNow.AddMinutes(SignatureExpiry).Subtract(new DateTime(1970, 1, 1)).TotalSeconds))),
                    new Claim("mn", Convert.ToString(zoomSignature.MeetingNumber)),
                    new Claim("role", Convert.ToString(zoomSignature.Role))
                },
                expires: DateTime.UtcNow.AddMinutes(SignatureExpiry),
                signingCredentials: credentials
            );

            // Returns the compact header.payload.signature string, which the Web SDK branch places
            // in Signature alongside the API key.
            return new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().WriteToken(token);
        }
    }
}
