namespace LordeFen.Core
{
    /// <summary>
    /// Modules as notification events; the appointment service sends 4 for the front office.
    /// </summary>
    public enum Modules : short
    {
        FRONT_OFFICE = 4,
        Employee = 2,
        // The id of this module is not in the repository: a value below 0 matches none.
        Common = -1
    }
}
