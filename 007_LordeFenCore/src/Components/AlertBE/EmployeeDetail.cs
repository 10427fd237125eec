/*
 * Holds an employee's id, code and title with the department, location and organisation ids.
 */
namespace LordeFen.Core.Components.AlertBE
{
   public class EmployeeDetail
   {
      public long Id { get; set; }
      public int DepartmentId { get; set; }
      public int LocationId { get; set; }
      public int OrgId { get; set; }
      public string Code { get; set; }
      public string Title { get; set; }
   }
}
