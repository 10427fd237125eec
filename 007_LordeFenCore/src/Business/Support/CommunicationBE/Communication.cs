/*
 * Carries one communication's settings: its subject, its short and detailed text, and the window
 * in which it is published. The window is held as separate date and time parts, plus optional from
 * and to dates.
 */
using System;

namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class Communication
    {
        public int Id { get; set; }
        public long CommunicationTypeId { get; set; }
        public short OrgId { get; set; }
        public short ViewTypeId { get; set; }
        public short SourceTypeId { get; set; }
        public DateTime PublishDate { get; set; }
        public TimeSpan PublishTime { get; set; }
        public DateTime UptoDate { get; set; }
        public TimeSpan UptoTime { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string Subject { get; set; }
        public bool IsStopAlert { get; set; }
        public string SmallDescription { get; set; }
        public string DetailDescription { get; set; }
        public string TempFolderName { get; set; }        
        /// <summary>
        /// System.Text.Json skips CreatedUserId in both directions, so a client can neither see it
        /// nor set it through that serializer.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public long CreatedUserId { get; set; }
    }
}
