/*
 * Describes one event: its id and name, module id, remark, title resource key, view name and an
 * IsShowRoleBasedOnFunctionality flag.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class Event
   {
      public int EventId { get; set; }
      public string EventName { get; set; }
      public bool IsShowRoleBasedOnFunctionality { get; set; }
      public int ModuleId { get; set; }
      public string Remark { get; set; }
      public int TitleResourceKey { get; set; }
      public string ViewName { get; set; }
   }
}
