/*
 * Carries one support-ticket request for a CRM web API: product, licence, organisation, module,
 * category, priority and status selections, issue text and steps, contact details, a time window
 * and attachment details.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class CRMWebAPIModel
    {
        public int OrgGroupId { get; set; }
        public int Id { get; set; }
        public int ddlProductId { get; set; }
        public string LicenseNumber { get; set; }
        public int OrgId { get; set; }
        public int ddlOrganisationId { get; set; }
        public int ddlModuleId { get; set; }
        public int ddlSupportCategoryId { get; set; }
        public int ddlSupportPriorityId { get; set; }
        public int licenseId { get; set; }
        public int CustomerStatusId { get; set; }
        /// <summary>
        /// TicketStatusIds is a string while SearchStatusId is an int, so any set of statuses
        /// arrives as one text value for the reader to parse.
        /// </summary>
        public string TicketStatusIds { get; set; }
        public int SearchStatusId { get; set; }
        public string IssueDescription { get; set; }
        public string IssueSteps { get; set; }
        public string ContactName { get; set; }
        public string ContactNumber { get; set; }
        public string AlternateContactNumber { get; set; }
        /// <summary>
        /// StartTime and EndTime are strings, unlike the DateTime FromDate and ToDate below, so no
        /// time format is enforced here.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        /// <summary>
        /// Int16 holds only -32768 to 32767, a narrower range than the other int ids.
        /// </summary>
        public Int16 ddlSupportTicketStatusId { get; set; }
        public string UserName { get; set; }
        public string Activity { get; set; }
        public long UserId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public Boolean flgData { get; set; }
        public Boolean IsAttachment { get; set; }
        public string DocumentName { get; set; }
        public string WelnedorTicketNumber { get; set; }
        public int TicketTypeId { get; set; }
    }
}
