namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    // One row of the examination import's missing-parameter list.
    public class ExaminationImports
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Setup { get; set; }
        public string MissingParameterName { get; set; }
        public string StoreLocation { get; set; }
    }
}
