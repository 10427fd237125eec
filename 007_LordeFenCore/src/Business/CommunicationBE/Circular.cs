/*
 * Holds a circular addressed to a target chosen by SourceTypeId and SourceId, with its date window
 * and its obsolete and deleted flags.
 */
using System;

namespace LordeFen.Core.Business.CommunicationBE
{
    public class Circular
    {
        public long CircularId { get; set; }
        public string Title { get; set; } 
        public string Remark { get; set; } 
        public DateTime StartDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string ClassDept { get; set; } 
        public long? UserId { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsDeleted { get; set; }
        public long CreatedUserId { get; set; }
        public string CreatedUserName { get; set; } 
        public int OrgId { get; set; }

        //sending notification
        public long UserSourceId { get; set; }
        public int UserSourceTypeId { get; set; }
        public string Message { get; set; } 

        /// <summary>
        /// Nested enum with one member; an int or short type id can be compared with it only after
        /// a cast.
        /// </summary>
        public enum CircularSourceType
        {
            EmployeeSourceType = 95
        }
    }
}
