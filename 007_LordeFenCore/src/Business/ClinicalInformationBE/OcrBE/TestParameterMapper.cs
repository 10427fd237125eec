/*
 * Pairs a standard value with a similar value under an id, plus an int flag.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class TestParameterMapper
    {
        public int Id { get; set; }
        public string StandardValue { get; set; }
        public string SimilarValue { get; set; }
        public int flag { get; set; }
    }
}
