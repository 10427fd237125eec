/*
 * User roles for alerts, numbered from SuperAdmin at 1 to KitchenManager at 6.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum UserRoleEnums
    {
        SuperAdmin = 1,
        Admin = 2,
        Patient = 3,
        Doctor = 4,
        Nurse= 5,
        KitchenManager= 6,
    }
    
}
