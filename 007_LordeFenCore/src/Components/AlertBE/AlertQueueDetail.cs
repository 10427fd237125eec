/*
 * Holds one outgoing message tied to a queue entry. It carries the queue id, the configuration and
 * alert mode ids, duration settings, the text to send, the contact address and attachment details.
 * It also has an IsSent flag and org, identifier and sender ids.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class AlertQueueDetail
   {
      private long _AlertQueueDetailId = 0;
      /// <summary>
      /// AlertQueueId is long, the same type as AlertQueue.AlertQueueId, so that value can be
      /// assigned without a cast.
      /// </summary>
      private long _AlertQueueId = 0;
      private int _AlertConfigurationId = 0;
      private int _AlertModeId = 0;
      private int _DurationFormatId = 0;
      private int _DurationValue = 0;
      private string _MessageToSend;
      private string _ContactAddress;
      /// <summary>
      /// IsSent starts false, so a newly built detail counts as unsent until code sets it.
      /// </summary>
      private bool _IsSent = false;
      private long _CreatedBy = 0;
      private long _UpdatedBy = 0;
      /// <summary>
      /// These auto-properties have no initializer and default to 0, or to null for Attachment;
      /// IdentifierId and SenderId are long, unlike the int ids above.
      /// </summary>
      public int OrgId { get; set; }
      public long IdentifierId { get; set; }
      public long SenderId { get; set; }
      public int AttachmentTypeId { get; set; }
      public string Attachment { get; set; }
      public long AlertQueueDetailId
      {
         get => _AlertQueueDetailId;
         set => _AlertQueueDetailId = value;
      }
      public long AlertQueueId
      {
         get => _AlertQueueId;
         set => _AlertQueueId = value;
      }
      public int AlertConfigurationId
      {
         get => _AlertConfigurationId;
         set => _AlertConfigurationId = value;
      }
      public int AlertModeId
      {
         get => _AlertModeId;
         set => _AlertModeId = value;
      }
      public int DurationFormatId
      {
         get => _DurationFormatId;
         set => _DurationFormatId = value;
      }
      public int DurationValue
      {
         get => _DurationValue;
         set => _DurationValue = value;
      }
      public string MessageToSend
      {
         get => _MessageToSend;
         set => _MessageToSend = value;
      }
      public string ContactAddress
      {
         get => _ContactAddress;
         set => _ContactAddress = value;
      }
      public bool IsSent
      {
         get => _IsSent;
         set => _IsSent = value;
      }
      public long CreatedBy
      {
         get => _CreatedBy;
         set => _CreatedBy = value;
      }
      public long UpdatedBy
      {
         get => _UpdatedBy;
         set => _UpdatedBy = value;
      }
   }
}
