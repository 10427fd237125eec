namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    public partial class HospitalzationSearchDB
    {
    }
}
