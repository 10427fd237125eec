/*
 * Gathers in one mutable object the inputs an alert request can use: organization, academic and
 * class ids, contact details, template text, date ranges, channel flags, and extra payloads such
 * as a DataSet, a dynamic value and id lists. Most members are auto-properties with no logic.
 * Value types default to 0, false or DateTime.MinValue when a caller leaves them unset, so an
 * unset id reads the same as an explicit zero.
 */
using System;
using System.Data.SqlTypes;
using System.Data;
using System.Collections.Generic;

namespace LordeFen.Core.Components.AlertBE
{
    public class SMSPredefine
    {
        /// <summary>
        /// This public field is separate from the InitialIncidentTeamFormation property further
        /// down; C# names are case-sensitive, so assigning one leaves the other unchanged.
        /// </summary>
        public object initialIncidentTeamFormation;
        public long ReceiptId { get; set; }
        public short Id { get; set; }
        public short AlertModeId { get; set; }
        public int OrgId { get; set; }
        public int BatchId { get; set; }
        public long UserId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public long AcademicId { get; set; }
        public int ClassId { get; set; }
        public int DivisionId { get; set; }
        public int DepartmentId { get; set; }
        public int ContactTypeId { get; set; }
        public int BusRouteId { get; set; }
        public string MailSubject { get; set; }
        public string Template { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string MobileNo { get; set; }
        public string EmailId { get; set; }
        public bool IsAutoSend { get; set; }
        public short AttendanceTypeId { get; set; }
        public int SubjectId { get; set; }
        public int ReceiptBookId { get; set; }
        public int ExamId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime DateOfBirth { get; set; }
        public DateTime DueDate { get; set; }
        public short ForYear { get; set; }
        public short ForMonth { get; set; }
        public short MessageLength { get; set; }
        public short SMSCount { get; set; }
        public bool IsPresent { get; set; }
        public string ScriptType { get; set; }
        public string SqlQuery { get; set; }
        public string SourceEvent { get; set; }
        /// <summary>
        /// ds holds a whole DataSet, so this object can carry tabular data as well as single ids.
        /// </summary>
        public DataSet ds {get;set;}
        public int OrgGroupBatchId {get;set;}
        public int HostelId {get;set;}
        public int OrgGroupId {get;set;}
        public DateTime ForHostelDate { get; set; }
        public long SourceId { get; set; }
        public short SourceTypeId { get; set; }
        public short LeaveStatusId { get; set; }
        public long LeaveId { get; set; }
        public int StudentGatePassId { get; set; }
        public long FirstAppointmentId { get; set; }
        public long LastAppointmentId { get; set; }
        public long ExaminationId { get; set; }
        public bool IsMobileNotification { get; set; }
        public bool IsEmailSend { get; set; }
        public bool IsSMSSend { get; set; }
        public bool IsChecked { get; set; }
        public string OTP { get; set; }
        public string IIRNo { get; set; }
        /// <summary>
        /// MultipleIds packs several ids into one string; this class does not fix how they are
        /// separated.
        /// </summary>
        public string MultipleIds { get; set; }
        /// <summary>
        /// Typed dynamic, so member access on it is bound at run time and a wrong member name fails
        /// only then.
        /// </summary>
        public dynamic InitialIncidentTeamFormation{ get; set; }
        /// <summary>
        /// Both employee id lists start as null, not empty, until a caller assigns them.
        /// </summary>
        public List<string> TeamMembersEmployeeIds {  get; set; }
        public List<string> ReviewersEmployeeIds { get; set; }
        public string CFTLeaderEmployeeCode { get; set; }
        public string EscalationPoint { get; set; }
        public long PermitTemplateId { get; set; }
        public string DomainName { get; set; }
        public int Step { get; set; }
        public long SickleaveRequestId { get; set; }
        public string strAssignSurveyDetailXml { get; set; }
        /// <summary>
        /// VendorId is the only nullable id here, so null stays distinct from a vendor id of 0.
        /// </summary>
        public int? VendorId { get; set; }
        public long ShiftRoasterId { get; set; }
        public long StoreLocationId { get; set; }
        public long ProgramId { get; set; }
        public string FilePath { get; set; }
        public bool hospitalAssignbutton {  get; set; }
        public long AppointmentId { get; set; }
    }
}
