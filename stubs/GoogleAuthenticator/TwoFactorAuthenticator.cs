// Stands in for Google.Authenticator's TwoFactorAuthenticator (package not served):
// TOTP codes through Otp.NET, the setup QR code through QRCoder.
using OtpNet;
using QRCoder;
using System;
using System.Text;

namespace Google.Authenticator
{
    public class TwoFactorAuthenticator
    {
        private static readonly TimeSpan DefaultClockDriftTolerance = TimeSpan.FromMinutes(5);
        private const int TimeStepSeconds = 30;

        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, string accountSecretKey, bool secretIsBase32, int qrPixelsPerModule = 3)
        {
            string encodedSecretKey = Base32Encoding.ToString(KeyBytes(accountSecretKey, secretIsBase32)).Trim('=');
            string account = accountTitleNoSpaces.Replace(" ", "");
            string provisionUrl = $"otpauth://totp/{Uri.EscapeDataString(issuer)}:{Uri.EscapeDataString(account)}?secret={encodedSecretKey}&issuer={Uri.EscapeDataString(issuer)}";

            using var generator = new QRCodeGenerator();
            using QRCodeData data = generator.CreateQrCode(provisionUrl, QRCodeGenerator.ECCLevel.Q);
            byte[] png = new PngByteQRCode(data).GetGraphic(qrPixelsPerModule);

            return new SetupCode(account, encodedSecretKey, "data:image/png;base64," + Convert.ToBase64String(png));
        }

        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient)
        {
            return ValidateTwoFactorPIN(accountSecretKey, twoFactorCodeFromClient, DefaultClockDriftTolerance);
        }

        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient, bool secretIsBase32)
        {
            return ValidateTwoFactorPIN(accountSecretKey, twoFactorCodeFromClient, DefaultClockDriftTolerance, secretIsBase32);
        }

        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient, TimeSpan timeTolerance, bool secretIsBase32 = false)
        {
            if (string.IsNullOrEmpty(twoFactorCodeFromClient))
            {
                return false;
            }
            int steps = (int)(timeTolerance.TotalSeconds / TimeStepSeconds);
            var totp = new Totp(KeyBytes(accountSecretKey, secretIsBase32), TimeStepSeconds);
            return totp.VerifyTotp(twoFactorCodeFromClient.Trim(), out _, new VerificationWindow(steps, steps));
        }

        private static byte[] KeyBytes(string accountSecretKey, bool secretIsBase32)
        {
            return secretIsBase32 ? Base32Encoding.ToBytes(accountSecretKey) : Encoding.UTF8.GetBytes(accountSecretKey);
        }
    }

    public class SetupCode
    {
        public SetupCode(string account, string manualEntryKey, string qrCodeSetupImageUrl)
        {
            Account = account;
            ManualEntryKey = manualEntryKey;
            QrCodeSetupImageUrl = qrCodeSetupImageUrl;
        }

        public string Account { get; }
        public string ManualEntryKey { get; }
        public string QrCodeSetupImageUrl { get; }
    }
}
