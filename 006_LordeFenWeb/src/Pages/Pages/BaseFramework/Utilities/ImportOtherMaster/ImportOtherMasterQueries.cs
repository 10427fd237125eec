using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportOtherMaster
{
    // The other-master codes, titles and fields texts are not in this repository.
    public static class ImportOtherMasterQueries
    {
        public const string Bg_Sp_LoadImportOtherCode = "";
        public const string LoadImportOtherTitle = "";
    }

    public static class ExcelImportQueries
    {
        public const string SP_ExcelImortDataLoad = ImportFieldQueries.ImportFields;
        public const string SP_GetImpotOtherFields = "";
    }
}
