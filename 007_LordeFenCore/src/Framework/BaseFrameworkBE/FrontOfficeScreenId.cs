/*
 * Screen ids for appointment scheduling and the consultant work bench.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class FrontOfficeScreenId
    {
        //Appointment & Scheduling
        public enum AppointmentScheduling
        {
            /// <summary>
            /// This member shares its enum's name and holds 1, with the list screen at 2.
            /// </summary>
            AppointmentScheduling = 1,
            AppointmentSchedulingList = 2,
            VisitingDoctorMaster = 20410,
            VisitingDoctorAppointmentScheduling = 20411,
            PatientRegister = 20298,
            PatientRegisterAnalysis = 20519,
            TimeSlotMaster = 20532,
            AppointmentSetup = 20542,
            MeetingAccountMaster = 20543
        }
        //Consultant Work Bench
        public enum ConsultantWorkBench
        {
            //Physician WorkBench
            DoctorSchedule = 28, // OPERATE MODULE
            DoctorDashBoard = 29,
            DoctorMaster = 30, // BASIC INFORMATION
            SpecialityMaster = 31, // BASIC INFORMATION

            OperatorDashBoard = 2001,
            /// <summary>
            /// OperatorDashBoard and TechnicianDashBoard are both 2001, so the value cannot tell
            /// them apart, and UserDashBoard (9099) matches
            /// ClinicalInformationScreenId.Diagnostic.USerDashBoard.
            /// </summary>
            TechnicianDashBoard = 2001,
            DoctorsScheduleReport = 9025,
            UserDashBoard = 9099
        }



    }
}
