/*
 * Carries the four ids that tie a permit template to an employee within an organisation and a
 * store location.
 */
using System;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class AssignedTemplateDetails
    {
        public AssignedTemplateDetails() { }        
        public Int64 EmployeeId { get; set; }
        public int PermitTemplateId { get; set; }
        public Int16 OrgId { get; set; }
        public int StoreLocationId { get; set; }

    }
}
