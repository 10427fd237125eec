/*
 * Holds one auto-schedule setting, keyed by examination type, setup group, setup and store
 * location. The schedule, the SQL and manual conditions and the employee ids are all kept as plain
 * strings.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE.ExaminationBE
{
    public class AutoScheduleTipsDetail
    {
        public Int32 Id { get; set; }
        public Int32 ExaminationTypeId { get; set; }
        public Int32 SetupGroupId { get; set; }
        public Int32 SetupId { get; set; }
        public Int32 StoreLocationId { get; set; }
        public String Schedule { get; set; }
        public String SqlCondition { get; set; }
        public String ManualCondition { get; set; }
        public String EmployeeIds { get; set; }
    }
}
