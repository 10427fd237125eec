/*
 * Records one user's registration for a calendar event, linked through CalenderEventMasterId, with
 * its date and organisation.
 */
using System;

namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class CalenderRegistration
    {
        public int Id { get; set; }
        public int CalenderEventMasterId { get; set; }
        public DateTime RegistrationDate { get; set; }
        public long UserId { get; set; }
        public short OrgId { get; set; }
    }
}
