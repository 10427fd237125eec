/*
 * Groups the shapes for assigning monthly tasks to coaches: a stored assignment, a request keyed
 * by coach, year and month, a display row with month and year names, and a coach picker entry.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    /// <summary>
    /// Holds no members of its own and only namespaces the four nested types, so they are
    /// referenced as AssignTaskCoach.WellnessCoachTaskAssignmentModel and so on.
    /// </summary>
    public class AssignTaskCoach
    {
        public class WellnessCoachTaskAssignmentModel
        {
            /// <summary>
            /// Nullable here, unlike the long Id of WellnessCoachTaskAssignmentList, so this model
            /// can be built without an Id.
            /// </summary>
            public int? Id { get; set; }
            public long DoctorEmployeeId { get; set; }
            public short AssignedTaskYear { get; set; }
            public byte AssignedTaskMonth { get; set; }
            public short AssignedTask { get; set; }
            public bool IsObsolete { get; set; }
            public long CreatedUserId { get; set; }
        }
        public class WellnessCoachTaskAssignmentRequest
        {
            public long DoctorEmployeeId { get; set; }
            public short AssignedTaskYear { get; set; }
            public byte AssignedTaskMonth { get; set; }
        }

        public class WellnessCoachTaskAssignmentList
        {
            public long Id { get; set; }
            public string DoctorName { get; set; } = string.Empty;
            public long DoctorEmployeeId { get; set; }
            public string MonthName { get; set; } = string.Empty;
            public string YearName { get; set; } = string.Empty;
            public int AssignedTaskMonth { get; set; }
            public int AssignedTaskYear { get; set; }
            public int AssignedTask { get; set; }
            public bool IsObsolete { get; set; }
        }
        public class WellnessCoachList
        {
            public string DoctorName { get; set; } = string.Empty;
            public long DoctorEmployeeId { get; set; }
        }

    }
}
