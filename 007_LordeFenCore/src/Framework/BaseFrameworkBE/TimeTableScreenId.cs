/*
 * Groups four timetable screen ids in a nested enum, used as TimeTableScreenId.TimeTable.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class TimeTableScreenId
    {
        public enum TimeTable
        {
            DivisionWorkLoad = 20177,
            TeacherWorkLoad = 20196,
            DivisionTimeTable = 20200,
            TeacherTimeTable = 20202

        }
    }
}
