/*
 * Plain data holders for a calendar event and the sources it is assigned to. An event carries its
 * dates, flags and owner fields, and owns a list of assignment entries, each of which points back
 * to the event through CalenderEventMasterId. No logic runs beyond the constructor.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class CalenderEventMaster
    {
        public CalenderEventMaster()
        {
            // Starts the assignment list empty, so entries can be added to a new event without a
            // null check. A setter can still replace the list with null.
            CalenderAssignmentSourceList = new List<CalenderAssignmentSource>();
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime EventDate { get; set; }
        public int CalenderEventTypeId { get; set; }
        public string CalenderEventType { get; set; }
        public bool IsRegistrationRequired { get; set; }
        public bool IsSendMail { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsRegistered { get; set; }
        public bool IsTask { get; set; }
        public bool IsHoliday { get; set; }
        public int StatusId { get; set; }
        public short OrgId { get; set; }
        public long UserId { get; set; } 
        public string UserName { get; set; }
        public int StoreLocationId { get; set; }
        public List<CalenderAssignmentSource> CalenderAssignmentSourceList { get; set; }
    }

    public class CalenderAssignmentSource
    {
        public int Id { get; set; }
        /// <summary>
        /// Links the assignment back to its parent event's Id.
        /// </summary>
        public int CalenderEventMasterId { get; set; }
        public int SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string SourceCode { get; set; }
        public string SourceName { get; set; }
        public int StatusId { get; set; }
        public bool IsObsolete { get; set; }
        public long UserId { get; set; }
        public string Email { get; set; }
    }
}
