/*
 * One employee's survey result, with earned points, total points, percentage and an indicator
 * name.
 */
namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class SurveyAnalysis
    {
        public int Id { get; set; }
		public int AssignSurveyId { get; set; }
		public long EmployeeId { get; set; }
		public string EmployeeCode { get; set; }
		public string EmployeeName { get; set; }
		public string Title { get; set; }
		public string Department { get; set; }
		/// <summary>
		/// Percentage is stored, not computed from EarnedPoint and TotalPoint here, so the three
		/// can disagree.
		/// </summary>
		public decimal EarnedPoint { get; set; }
		public decimal TotalPoint { get; set; }
		public decimal Percentage { get; set; }
		public string IndicatorName { get; set; }
	}
}
