/*
 * Criteria for a time-slot request: appointment date, main type, setup, doctor and slot id.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class RequestTimeSlot
    {
        public DateTime AppointmentDate { get; set; }
        public int MainTypeId { get; set; }
        public int SetupId { get; set; }
        public long DoctorEmployeeId { get; set; }
        public int TimeSlotId { get; set; }
    }
}
