/*
 * Holds one EXEC text; callers must bind its @rIsObsolete and @rId.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterTypeMaster
{
    public static class Resource
    {
        public const string USP_DROPDOWNTYPECATEGORY = "EXEC USP_DROPDOWNTYPECATEGORY @rIsObsolete = @rIsObsolete, @rId = @rId";
    }
}
