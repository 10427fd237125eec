/*
 * Hospital lookup filter; OrgId is text here, alongside title, country and state.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class HospitalDropDownIn
    {
        public string OrgId { get; set; }
        public string Title { get; set; }
        public int CountryId { get; set; }
        public int StateId { get; set; }
    }
}
