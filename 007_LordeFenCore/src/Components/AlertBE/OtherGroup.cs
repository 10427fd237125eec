/*
 * Holds a group row and one of its detail entries in a single flat object. It combines group id,
 * code and title with the detail's title, mobile, email and department, plus check, delete and
 * index values and an XML string.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class OtherGroup
   {
      public int OrgGroupId { get; set; }
      public int OrgId { get; set; }
      public int Id { get; set; }
      public string Code { get; set; }
      public string Title { get; set; }
      public bool IsObsolete { get; set; }
      public long CreatedUserId { get; set; }
      public bool IsCheck { get; set; }
      public int OtherGroupId { get; set; }
      public string MobileNo { get; set; }
      public string Department { get; set; }
      public string Email { get; set; }
      public string OtherGroupDetailTitle { get; set; }
      public bool OtherGroupDetailIsObsolete { get; set; }
      public bool IsDeleted { get; set; }
      public int Index { get; set; }
      public string XMLString { get; set; }
   }
}
