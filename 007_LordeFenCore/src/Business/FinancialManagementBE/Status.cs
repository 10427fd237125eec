/*
 * Asset states with fixed values 121 to 125; zero matches no member.
 */
namespace LordeFen.Core.Business.FinancialManagementBE;

public enum Status
{
    Spare = 121,
    Deployed = 122,
    Maintenance = 123,
    Retired = 124,
    Removed = 125

}
