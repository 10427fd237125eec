/*
 * Defines dropdown items shared by the list responses. These are an id/title pair with a 16-bit
 * approval status, plus dependent and round entries keyed by their own ids.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
    public class DropDownCommon
    {
        public long Id { get; set; }
        public string Title { get; set; }

        public Int16 ApprovalStatusId { get; set; }
    }

    public class DependentList
    {
        public long DependentId { get; set; }
        public string Name { get; set; }
    }
    public class RoundDropdownList
    {
        public long EmployeeId { get; set; }
        public string Name { get; set; }
    }
}
