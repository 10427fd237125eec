/*
 * Lookup queries of the CSR setup screen.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CSRSetup
{
    public static class Resource
    {
        public static string qLookup1() => "SELECT Id AS Value, Title AS Text FROM sExamination.tSubTypeMaster WHERE IsObsolete = @rIsObsolete AND MainTypeId = 7 ORDER BY Title";

        public static string qCSRGenderLookup() => "SELECT Id AS Value, Title AS Text FROM sCommon.tGenderMaster WHERE IsObsolete = @rIsObsolete ORDER BY Title";
    }
}
