/*
 * Plain filter bag with org, department, location and designation ids, a code and a name, value
 * and date ranges, and three bool switches, with no logic.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class newlyDiagnosisEntity
    {
        public int OrgId { get; set; }
        public int DepartmentId { get; set; }
        /// <summary>
        /// SetupId and setup are two distinct ints with no link between them.
        /// </summary>
        public int SetupId { get; set; }
        public int setup { get; set; }
        public int LocationId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int DesignationId { get; set; }
        public int StatusId { get; set; }
        public int FromValue { get; set; }
        public int ToValue { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public int EmployeeStoreLocationId { get; set; }

        public int TargetGroupId { get; set; }

        /// <summary>
        /// These bool switches default to false when not set.
        /// </summary>
        public bool NewDiabatic { get; set; }

        public bool IsExport { get; set; }

        public bool NewHyperTension { get; set; }
    }
}
