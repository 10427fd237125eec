/*
 * Screen ids of the two admission screens, 20079 and 20080.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class AdmissionScreenId
    {
        public enum Admission
        {
            AdmissionForm = 20079,
            AdmissionInquiry = 20080
        }
    }
}
