/*
 * Holds a read, create, update, delete and alert flag set for one EventId and JobId pairing.
 */
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class InitialIncidentSafetyPermission
    {
        public int EventId { get; set; }
        public int JobId { get; set; }
        public bool Read { get; set; }
        public bool Create { get; set; }
        public bool Update { get; set; }
        public bool Delete { get; set; }
        public bool Alert { get; set; }
    }
}
