namespace LordeFen.Web.Pages.Pages.Hrm.Employee.FamilyDetails
{
    /// <summary>
    /// The SQL text the family screen reads for its relation, blood group and gender lists. Its
    /// text is not in this repository, so it holds none.
    /// </summary>
    public static class SelectQueries
    {
        public static readonly string GetEmployeeMasterDropDownList = string.Empty;
    }
}
