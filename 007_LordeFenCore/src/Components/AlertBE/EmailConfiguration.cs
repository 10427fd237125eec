/*
 * Holds the outgoing mail settings of an organisation or org group: mail type id, SMTP server,
 * port, SSL switch, sender user name and password, from address, and an API key and secret key.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class EmailConfiguration
   {
      public int OrgId { get; set; }
      public short MailTypeId { get; set; }
      public string SMTPServer { get; set; }
      public int SMTPPort { get; set; }
      public bool EnableSSL { get; set; }
      public string SendUserName { get; set; }
      public string SendPassword { get; set; }
      public string FromMail { get; set; }
      public int OrgGroupId { get; set; }
      public bool IsAllOrg { get; set; }
      public string APIKey { get; set; }
      public string SecretKey { get; set; }
   }
}
