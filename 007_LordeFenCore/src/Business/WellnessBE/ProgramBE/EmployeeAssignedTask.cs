/*
 * Describes one task assigned to an employee for a numbered week, with the week bounds held as
 * text, an optional target value with its unit, and a status string.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class EmployeeAssignedTask
    {
        public string CategoryName { get; set; }

        public string ActivityName { get; set; }
        public string TaskName { get; set; }
        public string ConsultedBy { get; set; }
        public short WeekNo { get; set; }
        public string WeekStart { get; set; }
        public string WeekEnd { get; set; }
        public decimal? TargetValue { get; set; }
        public string UnitName { get; set; }
        public string Status { get; set; }
    }
}
