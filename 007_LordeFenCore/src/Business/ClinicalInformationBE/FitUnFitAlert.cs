namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of Fit And UnFit Alert
    /// </summary>
    public class FitUnFitAlert
    {
        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the value of Title
        /// </summary>
        public string Title { get; set; }
    }
}
