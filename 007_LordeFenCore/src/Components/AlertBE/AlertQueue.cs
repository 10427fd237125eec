/*
 * Holds one queued alert header: the queue id, an event id, a recipient type id and an identifier
 * id, with creating and updating user ids; every field starts at 0.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class AlertQueue
   {
      private long _AlertQueueId = 0;
      private int _EventId = 0;
      private int _RecipientTypeId = 0;
      /// <summary>
      /// IdentifierId is int here but long on AlertQueueDetail, so copying a detail's value into it
      /// needs a cast that overflows past int.MaxValue.
      /// </summary>
      private int _IdentifierId = 0;
      private long _CreatedBy = 0;
      private long _UpdatedBy = 0;

      public long AlertQueueId
      {
         get => _AlertQueueId;
         set => _AlertQueueId = value;
      }
      public int EventId
      {
         get => _EventId;
         set => _EventId = value;
      }
      public int RecipientTypeId
      {
         get => _RecipientTypeId;
         set => _RecipientTypeId = value;
      }
      public int IdentifierId
      {
         get => _IdentifierId;
         set => _IdentifierId = value;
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
