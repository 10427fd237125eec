/*
 * Records a program an employee took part in, with its category text, its title, an optional
 * action timestamp and a separate preformatted update date.
 */
#nullable disable
using System;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class EmployeePastProgram
    {
        public long Id { get; set; }
        public string MHICategory { get; set; }
        public long EmployeeId { get; set; }
        public int ProgramId { get; set; }
        public string Title { get; set; }
        public DateTime? ActionDateTime { get; set; }
        public string UpdatedDate { get; set; }
    }
}
