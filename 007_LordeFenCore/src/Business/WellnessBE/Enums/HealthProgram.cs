namespace LordeFen.Core.Business.WellnessBE.Enums
{
    /// <summary>
    /// define the available modes of health programme
    /// </summary>
    public enum HealthProgram
    {
        /// <summary>
        /// on-site session
        /// </summary>
        Onsite = 1,
        /// <summary>
        /// hybrid session with online and offline options
        /// </summary>
        Hybrid = 2,
        /// <summary>
        /// virtual session
        /// </summary>
        Virtual
    }
}
