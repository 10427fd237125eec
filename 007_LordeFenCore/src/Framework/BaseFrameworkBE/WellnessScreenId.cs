namespace LordeFen.Core.Framework.BaseFrameworkBE;

/// <summary>
/// Defines unique screen identifiers for the Wellness module.
/// </summary>
public static class WellnessScreenId
{
    /// <summary>
    /// Enumerates the Wellness Program module screens.
    /// </summary>
    public enum Program
    {
        /// <summary>
        /// Values run 20895 to 20900, then jump to 20939. Each member keeps its explicit number, so
        /// inserting a member does not shift the others.
        /// </summary>
        ProgramTypeMaster = 20895,
        ProgramSetup = 20896,
        ProgramSubTypeMaster = 20897,
        ProgramMaster = 20898,
        ProgramParameter = 20899,
        ProgramAttendance = 20900,
        SessionType = 20939,
        SessionSybType = 20940
    }
}
