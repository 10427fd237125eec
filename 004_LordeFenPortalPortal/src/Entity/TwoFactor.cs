/*
 * Request and reply for a two-factor step: the request names the user, organisation, method and
 * entered code; the reply carries a status, a setup code and a barcode image URL.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class TwoFactor
    {
        public long UserId { get; set; }
        public string Username { get; set; }
        public int OrgId { get; set; }
        public string TwoFactorType { get; set; }
        public string InputCode { get; set; }
        public string UniqueId { get; set; }
    }

    public class TwoFactorOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string SetupCode { get; set; }
        public string BarcodeImageUrl { get; set; }
        /// <summary>
        /// Shares the UniqueId field with the TwoFactor request.
        /// </summary>
        public string UniqueId { get; set; }
    }
}
