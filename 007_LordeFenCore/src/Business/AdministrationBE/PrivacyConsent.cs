/*
 * Describes one consent text for each organisation and consent type, with an optional decimal
 * version and an obsolete flag. CreatedBy, CreatedDate and UpdatedBy are nullable display strings,
 * kept apart from the numeric UserId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class PrivacyConsent
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        public short ConsentTypeId { get; set; }
        public string? ConsentDetail { get; set; }
        public decimal? ConsentVersion { get; set; }
        public bool IsObsolete { get; set; }
        public long UserId { get; set; }
        public string? CreatedBy { get; set; }
        public string? CreatedDate { get; set; }
        public string? UpdatedBy { get; set; }
    }
}
