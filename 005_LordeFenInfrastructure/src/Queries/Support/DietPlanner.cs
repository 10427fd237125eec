namespace LordeFen.Infrastructure.Queries.Support
{
    /// <summary>
    /// Query texts of the diet planner. Their text is not in this repository.
    /// </summary>
    public static class DietPlanner
    {
        public static readonly string GetEmployeeDetailsByCoode = "";
    }
}
