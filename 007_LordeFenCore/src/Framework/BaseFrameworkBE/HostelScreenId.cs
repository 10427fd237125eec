/*
 * Screen ids of the hostel master, room master, room list and room assignment screens, 20043 to
 * 20046.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class HostelScreenId
    {
        //Hostel Management
        public enum Hostel
        {
            HostelMaster = 20043,
            RoomMaster = 20044,
            RoomList = 20045,
            AssignRoom = 20046
        }
    }
}
