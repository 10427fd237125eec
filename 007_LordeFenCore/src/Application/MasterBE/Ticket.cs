/*
 * Data holder for a support ticket: ids for product, organisation, module, category, priority,
 * status, customer, mode and type, the matching display strings, issue description and steps,
 * contact details, licence numbers, resolution and closing fields, and two Welnedor fields. Dates
 * and times, including the creation and closing times, are kept as strings, so no parsing or
 * validation takes place in this type.
 */
namespace LordeFen.Core.Application.MasterBE;

public class Ticket
{
        public int Id { get; set; }
        public string LocationName { get; set; }
        public int ProductId { get; set; }
        public int OrgGroupId { get; set; }
        public int OrgId { get; set; }
        public int ModuleId { get; set; }
        public int SupportCategoryId { get; set; }
        public int SupportPriorityId { get; set; }
        /// <summary>
        /// The deadline is split across three separate strings for date, hour and minute; nothing
        /// here checks that together they form a valid moment.
        /// </summary>
        public string DeadlineDate { get; set; }
        public string DeadlineHour { get; set; }
        public string DeadlineMinute { get; set; }
        public string IssueDescription { get; set; }
        public string ContactName { get; set; }
        public string ContactNo { get; set; }
        public int SupportTicketStatusId { get; set; }
        public string UserName { get; set; }
        public string CreatedDateTime { get; set; }
        public string Module { get; set; }
        public string SupportCategory { get; set; }
        public string SupportPriority { get; set; }
        public string SupportTicketStatus { get; set; }

        public string IssueSteps { get; set; }
        public string AlternateContactNo { get; set; }
        public string LicenseNo { get; set; }
        public string FromConvenientTime { get; set; }
        public string ToConvenientTime { get; set; }
        public string WelnedorTicketNumber { get; set; }
        public string WelnedorExecutiveName { get; set; }
        public string TicketClosingDateTime { get; set; }
        public int CustomerId { get; set; }
        public string CRMLicenceTitle { get; set; }
        /// <summary>
        /// LicenseNo1 is a second string beside LicenseNo; the two are not linked in this type.
        /// </summary>
        public string LicenseNo1 { get; set; }
        public string CustomerStatus { get; set; }
        public int TicketModeId { get; set; }
        public int TicketTypeId { get; set; }
        public string ResolutionTime { get; set; }
        public string ActionRemark { get; set; }
        public string OrgShortTitle { get; set; }
        public string TicketType { get; set; }

}
