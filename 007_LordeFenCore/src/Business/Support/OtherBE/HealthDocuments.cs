/*
 * Links one stored file name to a health document and a configuration type, with an obsolete flag
 * and creator.
 */
namespace LordeFen.Core.Business.Support.OtherBE
{ 
	public class HealthDocuments
	{
		public int Id { get; set; }
		public int HealthDocumentId { get; set; }
		public string? FileName { get; set; } = null!;
		public int ConfigurationTypeId { get; set; }
		public bool IsObsolete { get; set; }
		public long CreatedUserId { get; set; }
	}

}
