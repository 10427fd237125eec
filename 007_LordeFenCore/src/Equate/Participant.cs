namespace LordeFen.Core.Equate
{
    /// <summary>
    /// Participant groups the MIS dashboard offers; their ids are not in this repository
    /// (placeholders below 0).
    /// </summary>
    public enum Participant
    {
        Employee = -1,
        EmployeeWithDependent = -2,
        Other = -3
    }
}
