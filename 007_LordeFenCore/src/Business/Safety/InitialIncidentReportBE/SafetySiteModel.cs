/*
 * Flattens one site's organisation chain into a single row. There are four levels (site, division,
 * department and unit), and each has an id, a name, a head user id, a supervisor id and an active
 * flag.
 */
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class SafetySiteModel
    {
        /// <summary>
        /// Each level's fields follow the same five-field pattern, so code that walks the chain can
        /// treat the levels alike.
        /// </summary>
        public int SiteId { get; set; }
        public string SiteName { get; set; }
        public long SiteHeadUserId { get; set; }
        public long SiteSupervisorId { get; set; }
        /// <summary>
        /// Each level has its own active flag. An active unit can sit under an inactive division,
        /// because nothing here links the flags.
        /// </summary>
        public bool SiteIsActive { get; set; }
        public int DivisionId { get; set; }
        public string DivisionName { get; set; }
        public long DivisionHeadUserId { get; set; }
        public long DivisionSupervisorId { get; set; }
        public bool DivisionIsActive { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public long DepartmentHeadUserId { get; set; }
        public long DepartmentSupervisorId { get; set; }
        public bool DepartmentIsActive { get; set; }
        public int UnitId { get; set; }
        public string UnitName { get; set; }
        public long UnitHeadUserId { get; set; }
        public long UnitSupervisorId { get; set; }
        public bool UnitIsActive { get; set; }
    }
}
