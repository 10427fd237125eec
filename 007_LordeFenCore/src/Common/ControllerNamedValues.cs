namespace LordeFen.Core.Components.AlertBE
{
    // Alert event ids the controllers hand to AlertNotification.SendAlert; their ids are not in the
    // repository, so they carry negative placeholders (no alert setting matches them).
    public enum enumAlertModule
    {
        SickLeave = -1,
        SickLeaveApprovedRequest = -2
    }

    public enum NotificationAlert
    {
        ProviderAppointment = -3
    }

    public class SMSAlertEventCodeEnum
    {
        public enum SMSAlertEventCode
        {
            ProviderAppointmentCreate = -4
        }
    }
}

namespace LordeFen.Core.Common
{
    public class Enums
    {
        /// <summary>
        /// Appointment main types: OPD is 8 as in ExaminationType; IPD is the other type (7) that the
        /// dependent lists treat alike.
        /// </summary>
        public enum MainType
        {
            IPD = 7,
            OPD = 8
        }

        /// <summary>
        /// Audit activities, logged under their screen id.
        /// </summary>
        public enum AuditActivityTypeList
        {
            ExportExamination = (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExportExaminationAllData
        }

        /// <summary>
        /// Portal actions, logged by name; their ids are not in the repository (placeholders).
        /// </summary>
        public enum PortalActionTypeList
        {
            Export = -1
        }
        // Audit arguments of the safety problem-description screen; their ids are not in the
        // repository (placeholders).
        public enum AuditEvents { Delete = -1 }
        public enum Access { Incident = -1 }
        public enum Feature { ProblemDescription = -1 }
    }

    public partial class Common
    {
        /// <summary>
        /// Report format groups; the stock issue group id is not in the repository (placeholder).
        /// </summary>
        public enum ReportFormatGroup
        {
            StockIssue = -1
        }
    }

    public static class ProcedureMasterSchoolHealth
    {
        public const string pMasSchoolGetReportIdMasReportFormatId = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";
    }
}
