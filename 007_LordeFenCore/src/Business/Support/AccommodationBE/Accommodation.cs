/*
 * Holds one accommodation request with its type, remarks, document XML, employee, responsible
 * person, action, status and audit fields, all scoped by organisation and store location.
 */
using System;

namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class Accommodation
    {
        public Accommodation() { }
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string RequestRemark { get; set; }
        public string Remark { get; set; }
        public string RequestDocumentXml { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int ActionId { get; set; }
        public Int64 ResponsibleId { get; set; }
        /// <summary>
        /// ExpiryDate is the only nullable date here. The other DateTime fields read as
        /// DateTime.MinValue until they are set.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// AccommodationType, AccommodationId and AccommodationStatus are ints held beside TypeId
        /// and Id, and nothing here keeps them consistent.
        /// </summary>
        public int AccommodationType { get; set; }
        public string RequestNo { get; set; }
        public int DepartmentId { get; set; }
        public int SourceType { get; set; }
        public int AccommodationId { get; set; }
        public int AccommodationStatus { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime ActionDate { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }

    }
}
