/*
 * Holds one legal-entity master record with CompanyGroupId and its CompanyGroup text, an
 * IsObsolete flag, and created/updated audit pairs.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class LegalEntitymasterBE
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public int CompanyGroupId { get; set; }

        public bool IsObsolete { get; set; }

        public string CompanyGroup { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// Emailids is a single string, and no list inside it is split or checked here.
        /// </summary>
        public string Emailids { get; set; }
    }
}
