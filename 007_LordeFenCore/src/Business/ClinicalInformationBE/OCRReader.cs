/*
 * Carries four strings: an employee code, a request id, a file name and JSON text.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class OCRReader
    {
        public string EmpCode { get; set; }
        public string RequestId { get; set; }
        public string FileName { get; set; }

        public string Jsondata { get; set; }
    }
}
