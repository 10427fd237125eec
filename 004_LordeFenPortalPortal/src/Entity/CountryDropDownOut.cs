/*
 * One country option: a numeric CountryId and its display name.
 */
namespace LordeFen.Portal.Portal.Entity
{
	public class CountryDropDownOut
	{
		public int CountryId { get; set; }
		public string CountryName { get; set; }
	}
}
