namespace LordeFen.Web.Controllers
{
    public static class SqlConstants
    {
        public const string SCHEMA_EXAMINATION = "sExamination.";
    }

    // Ids and query texts the examination jobs read by name. Their values are not in this repository.
    public static class GlobalEnum
    {
        public enum ExaminationTestName
        {
            ExaminationTest = -1,
            ExaminationTestStatus = -2
        }
    }

    public static class ExaminationQueries
    {
        public static readonly string GetDoctorByName = "";
    }
}
