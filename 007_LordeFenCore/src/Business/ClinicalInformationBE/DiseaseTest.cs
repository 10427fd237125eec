/*
 * Links a test id to a disease for an organisation and location, with a remark and the creating
 * user and employee ids.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DiseaseTest
    {
        public long Id { get; set; }
        public int DisaeseId { get; set; }
        public int OrgId { get; set; }
        public int LocationId { get; set; }
        public long CreatedUserId { get; set; }
        public long TestId { get; set; }
        public string Remark { get; set; }
        public long EmployeeId { get; set; }
    }
}
