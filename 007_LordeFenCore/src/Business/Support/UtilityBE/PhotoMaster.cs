/*
 * Holds a photo's name, path and category within an organisation, with the user who created it.
 */
namespace LordeFen.Core.Business.Support.UtilityBE
{
    public class PhotoMaster
    {
        public long Id { get; set; }
        public int OrgId { get; set; }
        public int CategoryId { get; set; }
        public string PhototName { get; set; }
        public string PhotoPath { get; set; }
        public long CreatedUserId { get; set; }
    }
}
