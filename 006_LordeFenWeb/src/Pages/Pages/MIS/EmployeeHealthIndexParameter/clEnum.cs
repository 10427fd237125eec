/*
 * Holds two stored procedure names, given without a schema, nested under clEnum.nameOfSP for the
 * health index parameter screen.
 */
namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public static class clEnum
    {
        public static class nameOfSP
        {
            public const string sprEHExamCategoryGet = "sprEHExamCategoryGet";
            public const string sprEHCategoryItemsGet = "sprEHCategoryItemsGet";
        }
    }
}
