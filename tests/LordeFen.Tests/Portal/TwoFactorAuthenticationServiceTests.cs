/*
 * Tests the authenticator-app check in TwoFactorAuthenticationService.ValidateTwoFactorPIN by
 * giving it time-based codes built from the same per-user key the service derives. A refused code
 * must come back with status -1, a new setup code and a PNG barcode data URL. An accepted code
 * goes on to a database step that fails here, so that step's failure message is the sign the code
 * was accepted.
 */
using System.Text;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using OtpNet;
using Xunit;

namespace LordeFen.Tests.Portal
{
    public class TwoFactorAuthenticationServiceTests
    {
        private static TwoFactorAuthenticationService Service()
        {
            // Each call builds a new service from empty settings, an empty configuration and an
            // accessor with no HTTP context.
            return new TwoFactorAuthenticationService(Options.Create(new AppSettings()), Options.Create(new ConnectionStrings()), new HttpContextAccessor(), new ConfigurationBuilder().Build());
        }

        private static string CodeAt(long userId, DateTime time)
        {
            // Produces the code an authenticator would show at the given time, from the UTF-8
            // bytes of the key the service makes from the user id.
            return new Totp(Encoding.UTF8.GetBytes(Service().TwoFactorKey(userId.ToString()))).ComputeTotp(time);
        }

        [Fact]
        public void A_wrong_code_is_refused_with_a_new_setup_code_for_the_users_key()
        {
            // A code from an hour ago is far outside the allowed drift, so it must be refused.
            var result = Service().ValidateTwoFactorPIN(new TwoFactor { UserId = 42, Username = "asha", TwoFactorType = "Authenticator App", InputCode = CodeAt(42, DateTime.UtcNow.AddHours(-1)) });

            Assert.Equal(-1, result.StatusCode);
            Assert.Equal("Authentication Failed,Please Try Again", result.StatusMessage);
            // The setup code is the Base32 text of the user's key with its trailing '=' padding
            // trimmed.
            Assert.Equal(Base32Encoding.ToString(Encoding.UTF8.GetBytes("YOUR_TWO_FACTOR_SECRET_KEY42")).TrimEnd('='), result.SetupCode);
            Assert.StartsWith("data:image/png;base64,", result.BarcodeImageUrl);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(-240, true)]
        [InlineData(240, true)]
        [InlineData(-600, false)]
        public void An_authenticator_code_is_accepted_within_five_minutes_of_drift(int secondsOff, bool accepted)
        {
            // The type here is in capitals, so an accepted code also shows the type is matched
            // regardless of case. Codes 240 seconds early or late pass, and one 600 seconds old is
            // refused.
            var result = Service().ValidateTwoFactorPIN(new TwoFactor { UserId = 42, Username = "asha", TwoFactorType = "AUTHENTICATOR APP", InputCode = CodeAt(42, DateTime.UtcNow.AddSeconds(secondsOff)) });

            // An accepted code goes on to mark the account enabled, which fails here (no database).
            Assert.Equal(accepted ? "Request failure, please contact to system administrator." : "Authentication Failed,Please Try Again", result.StatusMessage);
        }
    }
}
