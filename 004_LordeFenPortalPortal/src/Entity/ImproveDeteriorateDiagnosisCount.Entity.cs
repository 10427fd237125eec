/*
 * Request and response shapes for counts of improvement and deterioration between two setups. The
 * input holds two setup ids with a flag, an IsCurrent value and nullable string filters. Each
 * output row is an Up and Down pair of ints.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ImproveDeteriorateDiagnosisCountIn
    {
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? StateId { get; set; }
        public int Setup1Id { get; set; }
        public int Setup2Id { get; set; }
        public int Flag { get; set; }
        public int IsCurrent { get; set; }
    }
    public class ImproveDeteriorateDiagnosisCountOut
    {
        public int Up { get; set; }
        public int Down { get; set; }
    }
    public class ImproveDeteriorateDiagnosisCountList
    {
        /// <summary>
        /// The list starts empty, so it is never null unless replaced.
        /// </summary>
        public ImproveDeteriorateDiagnosisCountList()
        {
            ImproveDeteriorateDiagnosisCountOut = new List<ImproveDeteriorateDiagnosisCountOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ImproveDeteriorateDiagnosisCountOut> ImproveDeteriorateDiagnosisCountOut { get; set; }

    }
}
