namespace LordeFen.Core
{
    /// <summary>
    /// Modules as notification events; the appointment service sends 4 for the front office.
    /// </summary>
    public enum Modules : short
    {
        FRONT_OFFICE = 4,
        Employee = 2
    }
}
