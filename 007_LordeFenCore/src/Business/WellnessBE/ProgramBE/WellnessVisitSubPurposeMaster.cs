/*
 * Holds a wellness visit sub-purpose under a visit purpose: code, title, obsolete flag, creating
 * user, organisation and a search status id.
 */
namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class WellnessVisitSubPurposeMaster
    {
        public int Id { get; set; }
        public int VisitPurposeId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public short SearchStatusId { get; set; }
        public short OrgId { get; set; }
    }
}
