/*
 * Request shapes for editing and adding similar names and list parameters under one parameter id.
 * The update classes identify existing rows by SimilarParamId and ListParamId, while the add
 * classes carry only names and no row ids.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class UpdateTestParameterForOCR
    {
        public int paramId { get; set; }
        public List<UpdateSimilarNameForOCR> updateSimilarNameForOCRs { get; set; }
        public List<UpdateParamListForOCR> updateParamListForOCRs { get; set; }
    }

    public class UpdateSimilarNameForOCR
    {
        public int SimilarParamId { get; set; }
        public string SimilarName { get; set; }
    }

    public class UpdateParamListForOCR
    {
        public int ListParamId { get; set; }
        public string ListStandardParam { get; set; }
        public List<string> ListParamName { get; set; }
    }


    public class AddTestParameterForOCR
    {
        public int paramId { get; set; }
        /// <summary>
        /// Both add lists are nullable, so a request may add only similar names, only list
        /// parameters, or neither.
        /// </summary>
        public List<string>? addSimilarNameForOCRs { get; set; }
        public List<AddParamListForOCR>? addParamListForOCRs { get; set; }
    }

    /// <summary>
    /// Each entry pairs one standard name with the list of names mapped to it.
    /// </summary>
    public class AddParamListForOCR
    {
        public string ListStandardParam { get; set; }
        public List<string> ListParamName { get; set; }
    }
}
