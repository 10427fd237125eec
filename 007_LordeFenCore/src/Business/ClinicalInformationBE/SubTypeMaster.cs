/*
 * Holds one sub type master row: its id, organisation, parent main type id and name, title,
 * obsolete flag, and the user and time of creation and last update.
 */
using System;
namespace LordeFen.Core.Business.ClinicalInformationBE
{
	public class SubTypeMaster
	{
		public int Id { get; set; }
		public int OrgId { get; set; }
		public int MainTypeId { get; set; }
		public string Title { get; set; }
		public string MainType { get; set; }
		public bool IsObsolete { get; set; }
		public long CreatedUserId { get; set; }
		public DateTime CreatedDateTime { get; set; }
		public long UpdatedUserId { get; set; }
		public DateTime UpdatedDateTime { get; set; }
    }
}
