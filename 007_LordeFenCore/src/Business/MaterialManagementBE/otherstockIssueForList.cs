/*
 * One row of an other-stock issue listing: number and issue date, issuer and recipient, detail,
 * disease and disease system, first aid, remark, employee code, cause and gender ids, other name
 * and source type. The descriptive members are display strings, while cause, gender and source
 * type stay as ids.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class otherstockIssueForList
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public DateTime IssueDate { get; set; }
        public string IssuedByName { get; set; }
        public string IssuedTo { get; set; }
        public string IssueToName { get; set; }
        public string Detail { get; set; }
        public string Disease { get; set; }
        public string DiseaseSystem { get; set; }
        public string FirstAid { get; set; }
        public string Remark { get; set; }
        public string Employeecode { get; set; }
        public int CauseId { get; set; }
        public int GenderId { get; set; }
        public string OtherName { get; set; }
        public int SourceTypeId { get; set; }
    }
}
