/*
 * One adherence row: a task name, its date and an integer status.
 */
#nullable disable
using System;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class ProgramAdherenceData
    {
        public string TaskName { get; set; }
        public DateTime TaskDate { get; set; }
        public int Status { get; set; }
    }
}
