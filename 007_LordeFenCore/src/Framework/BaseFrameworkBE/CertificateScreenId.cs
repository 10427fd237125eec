/*
 * Screen ids of the bonafide, first trial and leaving certificate screens, each paired with a bulk
 * counterpart, within 20061 to 20067.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class CertificateScreenId
    {
        public enum Certificate
        {
            Bonafide = 20061,
            BonafideBulk = 20063,
            FirstTrial = 20064,
            FirstTrialBulk = 20065,
            Leaving = 20066,
            LeavingBulk = 20067
        }
    }
}
