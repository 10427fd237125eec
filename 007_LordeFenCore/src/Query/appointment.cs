namespace LordeFen.Core.Query
{
    /// <summary>
    /// Query texts of the appointment screens. Their text is not in this repository.
    /// </summary>
    public static class appointment
    {
        public static readonly string GetDependentDescription = "";
    }
}
