namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// What the forgot-password and sign-in screens hand to the two-factor screen, as encrypted
    /// JSON in its data query value.
    /// </summary>
    public class TwoFactorRedirectData
    {
        public string Type { get; set; }
        public string IsResend { get; set; }
        public long UserId { get; set; }
        public int? OrgId { get; set; }
    }
}
