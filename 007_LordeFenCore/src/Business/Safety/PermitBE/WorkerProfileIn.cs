/*
 * WorkerProfileIn wraps the org, the location and a NameDetails of first, middle and last names.
 * UpdateWorkerProfile holds a worker's fuller record keyed by Id, with department and contractor
 * kept both as ids and as names.
 */
using System;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class WorkerProfileIn
    {
        public string OrgId { get; set; }

        public string StoreLocationId { get; set; }

        public NameDetails str{ get; set; }

    }

    public class NameDetails
    {
        public string FName { get; set; }
        public string MName { get; set; }
        public string LName { get; set; }
    }

    public class UpdateWorkerProfile
    {
       
        public long Id { get; set; } = 0;

        public string Name { get; set; }
        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// DoB and DOB differ only by letter case. This one is text and the next is a DateTime, and
        /// nothing here keeps them in step.
        /// </summary>
        public string DoB { get; set; }

        public DateTime DOB { get; set; }

        public long DepartmentId { get; set; }

        public string Department { get; set; }

        public string MobileNo { get; set; }

        public long ContractorId { get; set; }

        public long EmployeeId { get; set; }

        public string Contractor { get; set; }

        public string StoreLocationId { get; set; }
        public string OrgId { get; set; }
        public string UserId { get; set; }
    }
}
