/*
 * Holds one row of an employee's consultation history: a numeric status, the consultation number,
 * and the date, department and consultant as text.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class EmployeeConsultionHistory
    {
        public long Id { get; set; }
        public int StatusId { get; set; }
        public string ConsultationNumber { get; set; }
        public string ConsultationDate { get; set; }
        public string DepartmentName { get; set; }
        public string ConsultedBy { get; set; }
    }
}
