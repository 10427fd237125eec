namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportAllContractEmployees;

public partial class IndexModel
{
    // The SQL texts the screen reads by name (Umrk, Umqb, Uri, Ujwy, Ujwf, Ujwp) are not in this
    // repository: each has no text.
    private static string mrVersion(string name) => "";
}
