/*
 * Six screen keys numbered 1 to 6; 0 names none of them.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
    public enum ColorLegendScreenEnum
    {
        ProgressNotes =1,
        DoctorMaster=2,
        CSSD=3,
        OT=4,
        Laboratory=5,
        InventoryPlanning =6
    }
}
