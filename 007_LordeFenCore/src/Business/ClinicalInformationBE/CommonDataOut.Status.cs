namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public partial class CommonDataOut
    {
        /// <summary>
        /// The status codes the controllers answer with: 1 success, 0 failure or nothing found (as sibling code answers).
        /// </summary>
        public enum Status
        {
            Success = 1,
            Error = 0,
            NoRecordsFound = 0,
            IncorrectMessage = 0
        }
    }
}
