/*
 * Search criteria for choosing employees to assign a survey to. Every criterion is an int
 * defaulting to zero, except EmployeeId (long) and Code (string).
 */
namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class AssignCustomSearchEmployee
    {
		public int AssignSurveyId { get; set; }
		public int OrgId { get; set; }
		public string Code { get; set; }
        public int DepartmentGroupId { get; set; }
		public int DepartmentId { get; set; }
		public int EmployeeTypeId { get; set; }
		public int TargetGroupId { get; set; }
		public int BusinessId { get; set; }
		public int VerticalId { get; set; }
		public int CompanyGroupId { get; set; }
		public int DesignationId { get; set; }
		public int CompanyId { get; set; }
		public int GenderId { get; set; }
		public int ProcessTypeId { get; set; }
		/// <summary>
		/// EmployeeId is long, wider than the other int criteria.
		/// </summary>
		public long EmployeeId { get; set; }
		public int SetupId { get; set; }
    }
}
