namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    /// <summary>
    /// An employee enrolled in a diet-connect programme, with the consultations counted for them.
    /// </summary>
    public class EmployeeListDetail
    {
        public int Id { get; set; }
        public long DietConnectId { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int ConsultationCount { get; set; }
        public DateTime ConsultationDate { get; set; }
    }
}
