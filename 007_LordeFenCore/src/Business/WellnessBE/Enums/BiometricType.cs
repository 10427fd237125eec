namespace LordeFen.Core.Business.WellnessBE.Enums
{
    /// <summary>
    /// represent biometric type
    /// </summary>
    public enum BiometricType
    {
        /// <summary>
        /// bmi
        /// </summary>
        BMI,
        /// <summary>
        /// hba1c
        /// </summary>
        HBA1C,
        /// <summary>
        /// ldl
        /// </summary>
        LDL
    }
}
