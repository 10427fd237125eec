/*
 * Master row for a feedback item. IsObsolete and IsActive are separate flags that both default to
 * false.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class FeedbackMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title{ get; set; }
        public bool IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime{ get; set; }
        public int OrgId { get; set; }
		/// <summary>
		/// IsActive is not derived from IsObsolete, so each must be set on its own.
		/// </summary>
		public bool IsActive { get; set; }

	}
}
