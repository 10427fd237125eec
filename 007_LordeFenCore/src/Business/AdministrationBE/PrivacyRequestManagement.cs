/*
 * Holds one privacy request raised for a participant, identified by source id and source type,
 * with its request type, status, description and response remark. ResponseRemark is nullable but
 * starts empty, and the employee name and code also start empty, so a new object gives "" rather
 * than null for them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class PrivacyRequestManagement
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        public short RequestType { get; set; }
        public long ParticipantSourceId { get; set; }
        public short ParticipantSourceTypeId { get; set; }
        public String? RequestDescription { get; set; }
        public short RequestStatus { get; set; } 
        public String? ResponseRemark { get; set; } = string.Empty;
        public short DataRequestTypeId { get; set; }
        public long UserId { get; set; }
        public string EmployeeName { get; set; } = string.Empty;
        public string EmployeeCode { get; set; } = string.Empty;
    }
}
