/*
 * Holds a student's id, class, division, organization, batch, title and roll number as plain
 * auto-properties.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public class StudentDetail
    {
        public long Id { get; set; }
        public int ClassId { get; set; }
        public int DivisionId { get; set; }
        public int OrgId { get; set; }
        public int BatchId { get; set; }
        public string Title { get; set; }
        public int RollNo { get; set; }
    }
}
