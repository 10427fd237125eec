/*
 * Requests adherence data for one employee for the week starting at WeekStart.
 */
#nullable disable
using System;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class ProgramAdherenceDataRequest
    {
        public long EmployeeId { get; set; }
        public DateTime WeekStart { get; set; }
    }
}
