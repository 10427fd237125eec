namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using System.Collections.Generic;

    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination Area
    /// </summary>
    public class ExaminationAreaEntity : ExaminationArea
    {
        /// <summary>
        /// Gets or sets the value of FullViewList
        /// </summary>
        public List<FullView> FullViewList { get; set; }
    }
}
