/*
 * Store location lookup shapes: nullable string filters plus an int OrgId go in, and id and title
 * rows come out with status fields.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class StoreLocationIn
    {
        /// <summary>
        /// The filter ids are strings, while the returned Id is an int.
        /// </summary>
        public string? VerticalId { get; set; }       
        public string? SectorId { get; set; }
        public string? StoreLocationId { get; set; }
        public string? LocationId { get; set; }
        public string? StateId { get; set; }
        public int OrgId { get; set; }
    }
    public class StoreLocationOut
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
    public class StoreLocationList
    {
        public StoreLocationList()
        {
            // The list starts empty, so it is never null unless assigned.
            StoreLocationOut = new List<StoreLocationOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StoreLocationOut> StoreLocationOut { get; set; }
    }
}
