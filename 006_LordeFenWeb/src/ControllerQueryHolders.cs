namespace LordeFen.Web
{
    // Holders of texts that the controllers read (one under a hidden name, like mr.Designer.cs) and that
    // are not in this repository: they stay empty, so the jobs reading them can't work as meant.
    internal static class Cresta
    {
        internal static class t
        {
            internal static class e
            {
                internal static class n_
                {
                    internal static readonly string x = string.Empty;
                }
            }
        }
    }

    internal static class ScriptHelper
    {
        internal static readonly string clThirdMasterStcokInwardImportFileValidateOnUpload = string.Empty;
        internal static readonly string clThirdMasterStockInwardImportFileONUpload = string.Empty;
        internal static readonly string clThirdMasterStockItemImportFileONUpload = string.Empty;
        internal static readonly string clThirdMasterStoreLocationIsBatchTrackOnUpload = string.Empty;
        internal static readonly string clgetSpecilizationData = string.Empty;
    }
}
