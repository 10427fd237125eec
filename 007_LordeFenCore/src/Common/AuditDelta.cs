namespace LordeFen.Core.Common
{
    /// <summary>
    /// One changed field of an audit record: its name and its values before and after.
    /// </summary>
    public class AuditDelta
    {
        public string FieldName { get; set; }
        public object ValueBefore { get; set; }
        public object ValueAfter { get; set; }
    }
}
