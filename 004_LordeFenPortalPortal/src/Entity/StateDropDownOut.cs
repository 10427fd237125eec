/*
 * One state option: its id, its display name and its CountryId.
 */
namespace LordeFen.Portal.Portal.Entity
{
	public class StateDropDownOut
	{
		public int StateId { get; set; }
		public string StateName { get; set; }
		public int CountryId { get; set; }
	}
}
