/*
 * Carries the org, location, user, template and work profile ids, an employee photo and a site
 * dropdown tree. DropdownItem nests itself through Children, which stays null on a leaf unless it
 * is set.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class PermitRequest
    {
        public class PermitTemplateListItem
        {
            public string Value { get; set; }
            public string Text { get; set; }
            public string ImageUrl { get; set; }
        }

        public class DropdownItem
        {
            public string Label { get; set; }
            public string Value { get; set; }
            public List<DropdownItem> Children { get; set; }
        }

        public int? OrgId { get; set; }
        public int? StoreLocationId { get; set; }
        public long? UserId { get; set; }
        public string PermitTemplateId { get; set; }
        public string WorkProfileId { get; set; }
        public string EmployeePhoto { get; set; }
        public string RequestId { get; set; }
        public List<DropdownItem> SiteDropDownData { get; set; }
        /// <summary>
        /// This is a public field, not a property, so tools that bind only properties skip it.
        /// </summary>
        public string? UploadConfiguration;

    }
}
