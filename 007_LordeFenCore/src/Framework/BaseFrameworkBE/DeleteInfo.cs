/*
 * Describes one generic delete: the organisation, the row id, the table, stored-procedure and
 * id-column names, whether to raise an error, and a status id and text.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class DeleteInfo
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public string DeleteTableName { get; set; }
        public string DeleteSPName { get; set; }
        public string DeleteFieldIdName { get; set; }
        public bool IsRaiseError { get; set; }
        public long StatusId { get; set; }
        public string StatusText { get; set; }
    }
}
