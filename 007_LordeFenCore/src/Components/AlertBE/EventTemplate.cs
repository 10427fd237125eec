/*
 * Holds an organisation's template for one event and alert mode, with a mail subject, body and
 * auto-send flag.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class EventTemplate
   {
      public int OrgId { get; set; }
      public short EventId { get; set; }
      public short AlertModeId { get; set; }
      public bool IsAutoSend { get; set; }
      public string MailSubject { get; set; }
      public string Template { get; set; }
   }
}
