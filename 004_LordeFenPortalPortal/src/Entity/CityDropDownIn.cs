/*
 * City lookup filter; OrgId is text here, while CountryId and StateId are integers.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class CityDropDownIn
    {
        public string City { get; set; }
        public string OrgId { get; set; }
        public int CountryId { get; set; }
        public int StateId { get; set; }
    }
}
