/*
 * SickLeaveRequest carries a sick leave request with its text, status, last action, several
 * from/to date pairs, doctor and validation ids, folder names and an e-mail to send.
 * SickLeaveRequestDocument holds each attached file, linked by SickLeaveReqId. Some values are
 * kept twice in different forms, such as status as both id and name.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class SickLeaveRequest
    {
        public SickLeaveRequest() { }
        public string? RequestNo { get; set; }
        public short SickLeaveStatusId { get; set; }
        public string? SickLeaveStatus { get; set; }
        public string? EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public string? RequestDescription { get; set; }
        public string? RequestRemark { get; set; }
        public string ?RequestDocumentXml { get; set; }
        public short ActionId { get; set; }
        public string? ActionName { get; set; }
        public DateTime LastActionDate { get; set; }
        public int DepartmentId { get; set; }
        public Int64 DoctorId { get; set; }
        public long EmployeeId { get; set; }
        public int Id { get; set; }
        public int SickLeaveRequestId { get; set; }
        /// <summary>
        /// The Request, Action and plain From/To pairs are separate values. Nothing here derives
        /// one from another or checks that each start comes before its end.
        /// </summary>
        public DateTime ActionFromDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime RequestFromDate { get; set; }
        public DateTime RequestToDate { get; set; }
        public DateTime ActionToDate { get; set; }
        public Int64 UserId { get; set; }
        public Int64 ValidationTypeId { get; set; }
        public Int64 ReferralHospitalValue { get; set; }
        public short SourceType { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public string? EncodedId { get; set; }
        public string? TempFolderName { get; set; }
        public string? OriginalFolderName { get; set; }
        /// <summary>
        /// The formatted dates are strings held beside FromDate and ToDate, not computed from them,
        /// so changing one does not change the other.
        /// </summary>
        public string? FormattedToDate { get; set; }
        public string? FormattedFromDate { get; set; }
        public int month { get; set; }
        public string? Remark { get; set; }
        public long EmployeeIdLog { get; set; }
        /// <summary>
        /// Starts null, so code that iterates the documents needs a null check.
        /// </summary>
        public List<SickLeaveRequestDocument> SickLeaveRequestDocuments { get; set; } = null;

        // Fields used to send an e-mail
        public string? Subject { get; set; }
        public string? MsgText { get; set; }
        /// <summary>
        /// When DataAnnotations validation runs, a non-null value that is not a valid e-mail
        /// address fails with this message, and a null value passes.
        /// </summary>
        [EmailAddress(ErrorMessage = "Invalid email address")]
        public string ?ToEmailid { get; set; }
        public string? AttachMent { get; set; }
        public string OrgGroupId { get; set; }
        /// <summary>
        /// A System.Data.DataSet, which is a whole in-memory set of tables rather than a single
        /// value. It starts null.
        /// </summary>
        public DataSet DataSet { get; set; } = null;
    }

    public class SickLeaveRequestDocument
    {
        public SickLeaveRequestDocument() { }
        public int Id { get; set; }
        public int SickLeaveReqId { get; set; }
        public string FileName { get; set; }
        public string FolderName { get; set; }
        public int OrgId { get; set; }
        public int ConfigurationTypeId { get; set; }
        public Boolean IsObsolete { get; set; }
    }
}
