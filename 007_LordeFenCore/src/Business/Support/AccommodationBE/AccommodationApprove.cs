/*
 * Holds only one integer, MyProperty, and nothing else.
 */
namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class AccommodationApprove
    {
        public AccommodationApprove() { }
        public int MyProperty { get; set; }
    }
}
