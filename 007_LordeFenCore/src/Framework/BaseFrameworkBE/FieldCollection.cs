/*
 * Names one field of a table and whether it was deleted, as listed in
 * AuditTrail.FieldCollectionData.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class FieldCollection
    {
        public string FieldTitle { get; set; }
        public bool IsDeletedField { get; set; }
        public int TableId { get; set; }
    }
}
