/*
 * Lookup entry for an injury type: code, title, obsolete state, organisation and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Safety.InjuryTypeBE
{
    public class InjuryType
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// A text form of IsObsolete, set separately and not derived from the bool.
        /// </summary>
        public string IsObsoleteStatus { get; set; }
        /// <summary>
        /// An Int16 here, while most other OrgId fields in these namespaces are int.
        /// </summary>
        public Int16 OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
