/*
 * Carries one corrective-action validation entry (who verified it, remarks, order and status) plus
 * what a screen needs around it. That includes a list of sibling entries, status and employee
 * choices for drop-downs, and an optional date range for filtering.
 */
using System;
using System.Collections.Generic;

using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.FrontOfficeBE;
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class CorrectiveActionValidation
    {
        public int Id { get; set; }
        public int IncidentId { get; set; }
        public string EmployeeName { get; set; }
        public string Remarks { get; set; }
        public int OrderIndex { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// A list of this same type, so one instance can act as a page model that holds every
        /// validation row. The class never fills it, so it stays null until set.
        /// </summary>
        public List<CorrectiveActionValidation> CorrectiveValidationList { get; set; }
        public List<CommonIDTitle<int, string>> StatusList { get; set; }
        /// <summary>
        /// SelectListItem comes from ASP.NET Core MVC, so this list is shaped for a rendered
        /// drop-down and not for storage.
        /// </summary>
        public List<SelectListItem> EmployeeList { get; set; }
        /// <summary>
        /// Nullable, so a validation that has not been verified yet can have no date.
        /// </summary>
        public DateTime? VarifiedDate { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long EmployeeId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
    }

}
