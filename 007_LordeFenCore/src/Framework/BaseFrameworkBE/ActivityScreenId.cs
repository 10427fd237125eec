/*
 * Screen ids for the activity module, plus two int constants for callers that need a plain number.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class ActivityScreenId
    {
        public enum Activity
        {
            EventSchedule = 20056,
            Activity = 20059,
            AssignHouse = 20150,
            AssignClub = 20153,
            Placement = 20187,
            PlacementInvite = 20188,
            PlacementRegistration = 20189,
            ViewPlacement = 20190,
            EnrollmentList = 20197,
            MyEventList = 20198,
            ViewEvent = 20199,
            Calender = 20054,
        }

        /// <summary>
        /// Both constants cast the same SupportScreenId member, so they always hold equal values;
        /// const is allowed here because an enum member is a compile-time constant.
        /// </summary>
        public const int HealthLibraryUpload = (int)SupportScreenId.HealthLibrary.HealthDocumentUpload;
        public const int HealthDocumentUpload = (int)SupportScreenId.HealthLibrary.HealthDocumentUpload;
    }
}
