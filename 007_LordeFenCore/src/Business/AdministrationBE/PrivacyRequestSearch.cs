/*
 * Filters privacy request lookups by request id, request type, status and participant. RequestId
 * is a nullable string here, unlike the int Id on PrivacyRequestManagement.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class PrivacyRequestSearch
    {
        public String? RequestId { get; set; }
        public short UserTypeId { get; set; }
        public short PrivacyRequestType {  get; set; }
        public short RequestStatusId { get; set; }
        public long ParticipantSourceId { get; set; }
        public short ParticipantSourceTypeId { get; set; }
    }
}
