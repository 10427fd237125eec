namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Texts the asset master page reads for its setup log; they are not in the repository.
    public static partial class StoredProcedures
    {
        public const string spAssetSetupLogList = "";
        public const string spAssetSetupLogListDefault = "";
    }
}
