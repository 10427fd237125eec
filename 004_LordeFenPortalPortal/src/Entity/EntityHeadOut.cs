/*
 * A row of organisational ids, from sector to age group, mostly held as text, plus its own status
 * code and message.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EntityHeadOut
    {
		public string SectorId { get; set; }
		public string VerticalId { get; set; }
		public string CompanyGroupId { get; set; }
		public string CompanyId { get; set; }
		public string FunctionId { get; set; }
		public string StoreLocationId { get; set; }
		public string CompnyInformationId { get; set; }
		public string DepartmentGroupId { get; set; }
		public string DepartmentId { get; set; }
		public string GradeId { get; set; }
		public string AgeGroupId { get; set; }
		/// <summary>
		/// SetupGroupId is the only id typed as int; the rest are strings.
		/// </summary>
		public int SetupGroupId { get; set; }
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }

	}
}
