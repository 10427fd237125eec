namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ChangeVisitPurpose
{
    // The visit-purpose change and the function and department lists; their texts are not in this repository.
    public static class Altatra
    {
        public static class ChangeProgramVisitPurpose
        {
            public const string ExamChangeVisitPurpose = "";
        }

        public static class FunctionMaster
        {
            public const string FunctionMasterListByFunctionId = "";
        }

        public static class DepartmentMaster
        {
            public const string DepartmentMasterListByDepartmentGroup = "";
        }
    }
}
