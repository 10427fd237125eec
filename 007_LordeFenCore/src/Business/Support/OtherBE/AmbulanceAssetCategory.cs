/*
 * Holds one ambulance asset category record: a code and title, an obsolete flag, the owning
 * organisation, and who created and last updated it and when.
 */
using System;

namespace  LordeFen.Core.Business.Support.OtherBE
{
	public class AmbulanceAssetCategory
	{
		public int Id { get; set; }
		public string Code { get; set; } = null!;
		public string Title { get; set; } = null!;
		public bool IsObsolete { get; set; }
		public short OrgId { get; set; }
		public long CreatedUserId { get; set; }
		public DateTime CreatedDateTime { get; set; }
		public long UpdatedUserId { get; set; }
		public DateTime UpdatedDateTime { get; set; }
	}
}
