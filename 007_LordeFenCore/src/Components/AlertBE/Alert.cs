namespace LordeFen.Core.Components.AlertBE
{
    /// <summary>
    /// Alert events (sAlert event ids) that the portal raises; 35 is the OTP alert, as sign-up sends it.
    /// </summary>
    public enum Alert : short
    {
        MobileOtpgeneration = 35,
        DIAGNOSIS_UPDATE = -1
    }
}
