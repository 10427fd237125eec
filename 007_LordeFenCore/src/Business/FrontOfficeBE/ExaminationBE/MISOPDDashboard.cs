/*
 * Carries selection values for a dashboard query: ids for organization units, employee attributes
 * and visit details. It also holds an age range, a date range as strings and an employee code.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE.ExaminationBE
{
    public class MISOPDDashboard
    {
        public Int32 SubLocationId { get; set; }
        public Int64 UserId { get; set; }
        public Int32 BusinessId { get; set; }
        public Int32 VerticalId { get; set; }
        public Int32 CompanyGroupId { get; set; }
        public Int32 ParticipantTypeId { get; set; }
        public Int32 VisitPurposeId { get; set; }
        public Int32 VisitTypeId { get; set; }
        public Int32 ShiftId { get; set; }
        public Int32 LocationId { get; set; }
        public Int32 FunctionId { get; set; }
        public Int32 DepartmentGroupId { get; set; }
        public Int32 DepartmentId { get; set; }
        public Int32 GradeId { get; set; }
        public Int32 DesignationId { get; set; }
        public Int32 JobTitleId { get; set; }
        public Int32 EmployeeTypeId { get; set; }
        public Int32 CompanyId { get; set; }
        public Int32 ContractorId { get; set; }
        public Int32 GenderId { get; set; }
        public Int32 FurtherActionId { get; set; }
        /// <summary>
        /// AgeFrom and AgeTo are plain Int32 values that both default to 0. Nothing checks that
        /// AgeFrom is not above AgeTo.
        /// </summary>
        public Int32 AgeFrom { get; set; }
        public Int32 AgeTo { get; set; }
        public Int32 OrgId { get; set; }
        /// <summary>
        /// FromDate and ToDate are strings, not DateTime, so their format is whatever the caller
        /// supplies.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string EmployeeCode { get; set; }
        /// <summary>
        /// TargetGroupIds is one string, not a list, so any separator is left to the code that
        /// fills it.
        /// </summary>
        public string TargetGroupIds { get; set; }


    }
}
