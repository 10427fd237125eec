/*
 * Holds one calendar event type with its code, title, type name, a task flag, obsolete state and
 * audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.CalenderEventTypeBE
{
    public class CalenderEventType
    {
        public CalenderEventType() { }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string TypeName { get; set; }
        public Boolean IsTask { get; set; }
        public Boolean IsObsolete { get; set; }
        /// <summary>
        /// IsObsoleteStatus is a string kept beside the IsObsolete bool, and nothing here derives
        /// one from the other.
        /// </summary>
        public string IsObsoleteStatus { get; set; }
        public short OrgId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }

    }
}
