/*
 * Combines a photo and its category in one record, with page URLs for both; PhotoCount is a
 * string, so the count arrives as text rather than a number.
 */
namespace LordeFen.Core.Business.Support.UtilityBE
{
    public class PhotoCategoryMaster
    {
        public int Id { get; set; }
        public int PhotoId { get; set; }
        public string PhotoPath { get; set; }
        public string PhotoName { get; set; } 
        public bool IsObsolete { get; set; } 
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public string CategoryName { get; set; }
        public string PhotoCount { get; set; }
        public string PhotoPageUrl { get; set; }
        public string CategoryPageUrl { get; set; }
        
    }
}
