/*
 * Holds a contact outside the employee records for an organisation: a name, a general contact
 * address, separate email and mobile fields, the creating user and obsolete flags.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class ExternalRecipient
   {
      public int OrgId { get; set; }
      public int Id { get; set; }
      public string Name { get; set; }
      public string ContactAddress { get; set; }
      public string Email { get; set; }
      public string Mobile { get; set; }
      public long CreatedUserId { get; set; }
      public bool IsAbsolete { get; set; }
      public bool IsObsolete { get; set; }
   }
}
