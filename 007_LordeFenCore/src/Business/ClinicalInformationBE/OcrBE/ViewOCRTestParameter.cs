/*
 * Display form of a test parameter with its similar names and list parameter pairs, using
 * PascalCase names where TestParameter uses snake_case; each child row carries its own id and a
 * test parameter id.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class ViewOCRTestParameter
    {
        public int TestParamId { get; set; }

        public string TestParamName { get; set; }
        
        public List<ViewSimilarValue> SimilarValue { get; set; }
        
        public List<ViewListParams> ListParam { get; set; }
    }

    public class ViewSimilarValue
    {
        public int SimilarTestId { get; set; }

        public int SimilarTestParamId { get; set; }

        /// <summary>
        /// Child string fields default to empty, while the two lists on ViewOCRTestParameter stay
        /// null until assigned.
        /// </summary>
        public string SimilarTestName { get; set; } = string.Empty;
    }

    public class ViewListParams
    {
        public int ListParamId { get; set; }

        public int ListParamTestParamId { get; set; }

        public string StandardParam { get; set; } = string.Empty;

        public string SimilarParam { get; set; } = string.Empty;
    }
}
