/*
 * Carries a store's name and location id as two settable strings.
 */
namespace lordefen.web.Pages
{
    public class GetSelectList
    {
        public string StoreName { get; set; }
        public string StoreLocationId { get; set; }
    }

}
