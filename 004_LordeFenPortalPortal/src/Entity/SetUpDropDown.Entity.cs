/*
 * Setup dropdown shapes: location and org ids go in, and id and title options come out, wrapped
 * with status fields.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class SetupDropDownIn
    {
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
    }
    public class SetupDropDownOut
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
    public class SetupDropDownList
    {
        public SetupDropDownList()
        {
            // The option list starts empty instead of null.
            SetupDropDownOut = new List<SetupDropDownOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<SetupDropDownOut> SetupDropDownOut { get; set; }
    }
}
