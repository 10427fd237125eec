// Stands in for the Microsoft.Graph 4.x model classes that the callers fill: mail messages and calendar events.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Microsoft.Graph
{
    public enum BodyType { Text, Html }

    public enum AttendeeType { Required, Optional, Resource }

    public enum OnlineMeetingProviderType { Unknown, SkypeForBusiness, SkypeForConsumer, TeamsForBusiness, UnknownFutureValue }

    public class ItemBody
    {
        public BodyType? ContentType { get; set; }
        public string Content { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    public class Recipient
    {
        public EmailAddress EmailAddress { get; set; }
    }

    public class Attachment
    {
        [JsonProperty("@odata.type")]
        public string ODataType { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// This stub leaves ODataType unset, so the caller must fill it; the Graph SDK's FileAttachment
    /// constructor sets it to #microsoft.graph.fileAttachment.
    /// </summary>
    public class FileAttachment : Attachment
    {
        public byte[] ContentBytes { get; set; }
    }

    public class MessageAttachmentsCollectionPage : List<Attachment>
    {
    }

    public class Message
    {
        public string Subject { get; set; }
        public ItemBody Body { get; set; }
        public IEnumerable<Recipient> ToRecipients { get; set; }
        public IEnumerable<Recipient> CcRecipients { get; set; }
        public IEnumerable<Recipient> BccRecipients { get; set; }
        public MessageAttachmentsCollectionPage Attachments { get; set; }
    }

    public class DateTimeTimeZone
    {
        public string DateTime { get; set; }
        public string TimeZone { get; set; }
    }

    public class Location
    {
        public string DisplayName { get; set; }
    }

    public class Attendee
    {
        public EmailAddress EmailAddress { get; set; }
        public AttendeeType? Type { get; set; }
    }

    public class OnlineMeetingInfo
    {
        public string JoinUrl { get; set; }
    }

    public class Event
    {
        public string Id { get; set; }
        public string Subject { get; set; }
        public ItemBody Body { get; set; }
        public DateTimeTimeZone Start { get; set; }
        public DateTimeTimeZone End { get; set; }
        public Location Location { get; set; }
        public IEnumerable<Attendee> Attendees { get; set; }
        public bool? IsOnlineMeeting { get; set; }
        public OnlineMeetingProviderType? OnlineMeetingProvider { get; set; }
        public OnlineMeetingInfo OnlineMeeting { get; set; }
        public string WebLink { get; set; }
    }
}
