namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination
    /// </summary>
    public class ExaminationEntity : Examination
    {
        /// <summary>
        /// Gets or sets the value of fv
        /// </summary>
        public string fv { get; set; }

        /// <summary>
        /// Gets or sets the value of tv
        /// </summary>
        public string tv { get; set; }
    }
}
