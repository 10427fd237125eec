/*
 * Shapes a privacy request for listing. It gives the status twice, as the numeric RequestStatusId
 * and as the text RequestStatus, and gives the creation date as a string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class PrivacyRequestResponse
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string? RequestDescription { get; set; }
        public short RequestStatusId { get; set; } 
        public String? RequestStatus { get; set; }
        public string? CreatedDate { get; set; }
    }
}
