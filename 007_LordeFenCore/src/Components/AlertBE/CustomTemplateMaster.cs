/*
 * Holds one custom template for an organisation: a title, a mail subject and body, SMS text, an
 * obsolete flag, the creating user, and org and org-group ids with IsSearch and IsAllOrg flags.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class CustomTemplateMaster
   {
      public int Id { get; set; }
      public int OrgId { get; set; }
      public string Organization { get; set; }
      public string Title { get; set; }
      public string MailSubject { get; set; }
      public string MailTemplate { get; set; }
      public string SMSTemplate { get; set; }
      public bool IsObsolete { get; set; }
      public long CreatedUserId { get; set; }
      public bool IsSearch { get; set; }
      public int OrgGroupId { get; set; }
      public bool IsAllOrg { get; set; }
   }
}
