/*
 * Holds named SQL texts for the two-factor, OTP and password-reset flows, plus one alert template
 * text in AlertSQL.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TwoFactorAuthentication
{
    /// <summary>
    /// Named SQL texts of the two-factor screen. Their text is not in this repository, so each
    /// holds none.
    /// </summary>
    public static class BaseFrameworkSQL
    {
        /// <summary>
        /// These are static readonly rather than const, so callers read them at run time and they
        /// cannot serve as switch labels or attribute arguments.
        /// </summary>
        public static readonly string GetTwoFactorExpirySeconds = string.Empty;
        public static readonly string GetForgotPasswordOtpFailedCount = string.Empty;
        public static readonly string GetForgotPasswordUserDetails = string.Empty;
        public static readonly string GetTwoFactorFailedCount = string.Empty;
        public static readonly string GetEmailAndMobileNoForPassword = string.Empty;
        public static readonly string GetServiceUserEmailAndMobileNo = string.Empty;
        public static readonly string OTPUpdateSQL = string.Empty;
        public static readonly string UpdateResetPasswordTokenAndClearOTP = string.Empty;
        public static readonly string GetOTPExpirySecondsOnLogin = string.Empty;
        public static readonly string ClearLoginOtpAfterPasswordChange = string.Empty;
    }

    public static class AlertSQL
    {
        /// <summary>
        /// AlertSQL keeps the alert template query apart from the two-factor texts.
        /// </summary>
        public static readonly string usp_GetAlertEventTemplateDetails_FetchAll_Row = string.Empty;
    }
}
