using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportDoctor
{
    public enum StoredProc { GetEmployee = -1, GetDetailsByEmployeeId = -2, GetXmlString = -3, ValidateEmployee = -4 }

    // The doctor import's texts; all but the sheet's column list are not in this repository.
    public static class CommonFuction
    {
        public static string GetStoredProcNameById(StoredProc id) => id == StoredProc.GetXmlString ? ImportFieldQueries.ImportFields : "";
    }
}
