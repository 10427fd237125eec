/*
 * Alert delivery mode; Counselling takes -1, apart from the positive channel codes.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum AlertMode
    {
        Email = 1,
        SMS = 2,
        Counselling = -1
    }
}
