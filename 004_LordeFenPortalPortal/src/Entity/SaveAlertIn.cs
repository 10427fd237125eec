/*
 * Two request shapes, each carrying a single string property and nothing else.
 */
namespace LordeFen.Portal.Portal.Entity
{
   public class SaveAlertIn
    {
        public string AlertRecipientImportDetailXml { get; set; }
    }
    public class SaveDashletIn
    {
        public string RoleDashletImportDetailXml { get; set; }
    }
}
