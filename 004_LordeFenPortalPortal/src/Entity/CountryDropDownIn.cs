/*
 * Country lookup request: the organisation plus the isBloodBankDirectory flag.
 */
namespace LordeFen.Portal.Portal.Entity
{
	public class CountryDropDownIn
	{
		public int OrgId { get; set; }
		public bool isBloodBankDirectory { get; set; }
	}
}
