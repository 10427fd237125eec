/*
 * Flattened row that joins a test parameter to a similar test parameter and to a list parameter,
 * carrying both the standard and the similar names.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class OCRTestParameter
    {
        public int TestParamId { get; set; }
        public string TestParamName { get; set; }
        public int SimilarTestId { get; set; }
        public int SimilarTestParamId { get; set; }
        public string SimilarTestName { get; set; }
        public int ListParamId { get; set; }
        public int ListParamTestParamId { get; set; }
        public string StandardParam { get; set; }
        public string SimilarParam { get; set; }
    }
}
