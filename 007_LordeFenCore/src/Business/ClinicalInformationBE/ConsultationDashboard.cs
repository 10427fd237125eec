namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Filter of the consultation dashboard: the OPD dashboard's filter over several sub-locations.
    /// </summary>
    public class ConsultationDashboard : OPDDashboard
    {
        public List<int> SubLocationIds { get; set; }
    }
}
