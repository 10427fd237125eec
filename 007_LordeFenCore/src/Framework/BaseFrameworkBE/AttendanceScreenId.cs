/*
 * Screen ids for attendance screens, all explicit values between 20073 and 20168, so a new member
 * needs a number that no other member uses.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class AttendanceScreenId
    {
        public enum Attendance
        {
            ApplicableAttendanceType = 20073,
            StudentRegister = 20075,
            SetWorkingDays = 20159,
            MonthlyRegister = 20161,
            QuickPresentEntry = 20163,
            SubjectBatch = 20165,
            StudentAttendance = 20167,
            StudentBatch = 20168,
        }
    }
}
