/*
 * Master row for a wellness beneficiary type, with code, title, obsolete flag, audit user ids,
 * organisation and store location.
 */
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.Support.OtherBE
{
    public class WellnessBeneficiaryTypeMaster
    {      
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
    }
}
