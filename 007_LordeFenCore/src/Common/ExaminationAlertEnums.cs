/*
 * Declares the numeric ids that examination, OPD and alert code compares against or stores, as
 * nested enums of the partial CommonID and CommonEnum and as top-level enums in
 * LordeFen.Core.Common. Some names recur with different values: CommonID.CommonType.OPD is 48
 * while LordeFen.Core.Common.CommonType.OPD is 1002, so the namespace or qualifier at the use site
 * decides which applies. AlertModules.FollowupDateSetSMSEvent casts a CommonID.AlertEvent member
 * to short at compile time, so that member must fit in a short.
 */
namespace LordeFen.Core
{
    /// <summary>
    /// Ids of the master rows that the examination and OPD jobs name. A negative value marks an id that is
    /// not in the repository: it matches no row.
    /// </summary>
    public static partial class CommonID
    {
        public enum LordeFenFamilyMemberType
        {
            Employee = 8
        }

        public enum LordeFenHRType
        {
            Employee = 95,
            /// <summary>
            /// 1009 is also LordeFenDeputation.Deputation, so values from the two enums compare
            /// equal.
            /// </summary>
            Deputation = 1009
        }

        public enum LordeFenDeputation
        {
            Deputation = 1009
        }

        public enum LordeFenPhysician
        {
            Employee = -1
        }

        public enum CauseType
        {
            VaccineCertification = 4
        }

        public enum CommonType
        {
            OPD = 48
        }

        public enum LordeFenQueueTypes
        {
            DoctorsQueue = 1
        }

        public enum AlertEvent
        {
            Examination_OccuAssessFollowUpDate = -1
        }

        public enum AlertMode
        {
            MobileNotification = 3
        }
    }
}

namespace LordeFen.Core.Common
{
    public static partial class CommonEnum
    {
        public enum SourceType
        {
            Employee = 95
        }

        public enum Alert
        {
            ExaminationCounseling = -1
        }
    }

    public static class ExaminationEnum
    {
        public enum ExaminationStatus
        {
            Draft = -1
        }

        public enum FitnessUnFitness
        {
            Fit = -1
        }
    }

    public static class CommonTypes
    {
        public enum EnumStatusType
        {
            Slot = -1
        }
    }

    public static class AlertModules
    {
        /// <summary>
        /// Being const, this follows the CommonID member only when the code is recompiled.
        /// </summary>
        public const short FollowupDateSetSMSEvent = (short)CommonID.AlertEvent.Examination_OccuAssessFollowUpDate;
    }

    public enum CommonType
    {
        OPD = 1002
    }

    public enum AlertEvent
    {
        Fitness = 29
    }

    public enum EmailEventType
    {
        /// <summary>
        /// FitnessAlert equals AlertEvent.Fitness (29), so casting one to the other yields the
        /// matching member.
        /// </summary>
        FitnessAlert = 29,
        OutsourceLab = -1
    }

    public enum ApprovalStatusEnum
    {
        Approved = 548
    }

    public enum MainSource
    {
        /// <summary>
        /// 95 also stands for Employee in SourceType, SourceTypeList, PatientSourceType and
        /// LordeFenHRType, so any of them converts to the same stored number.
        /// </summary>
        Employee = 95
    }

    public enum PersonnelStatusEnum
    {
        Exit = -1
    }

    public enum ExaminationType
    {
        OPD = 8
    }

    public enum EventList
    {
        AccidentAlert = -1
    }

    public enum AlertModeList
    {
        /// <summary>
        /// Mobile is 3, the same as CommonID.AlertMode.MobileNotification.
        /// </summary>
        Email = 1,
        SMS = 2,
        Mobile = 3
    }

    public enum SourceTypeList
    {
        Employee = 95
    }

    public enum DashletTypeMaster
    {
        ClinicalDashlet = 2
    }

    public enum EnumAlertTemplate
    {
        NewCredentialUsers = -1
    }

    public enum PatientSourceType
    {
        Employee = 95
    }
}
