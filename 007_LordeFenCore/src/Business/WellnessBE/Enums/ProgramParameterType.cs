namespace LordeFen.Core.Business.WellnessBE.Enums
{
    /// <summary>
    /// represents wellness parameter type
    /// </summary>
    public enum ProgramParameterType
    {
        /// <summary>
        /// vital parameter, which can be maped only to weight, height and temperature
        /// </summary>
        Vital=1,
        /// <summary>
        /// general parameter
        /// </summary>
        General=2,
        /// <summary>
        /// test paramter
        /// </summary>
        Test=3,
        EmbeddedTest = Test,
        ExternalTest = General
    }
}
