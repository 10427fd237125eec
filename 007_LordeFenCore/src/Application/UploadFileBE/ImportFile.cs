
/*
 * Holds values for a file import: examination, round and doctor ids, the EmployeeNotFound and
 * EmployeeAlreadyExists texts, two status codes, and height, age, gender and stock item fields.
 */
namespace LordeFen.Core.Application.UploadFileBE
{
    public class ImportFile
    {
        public int ExaminationTypeId { get; set; }
        public int RoundId { get; set; }
        public long DoctorEmployeeId { get; set; }
        public string EmployeeNotFound { get; set; }
        public string EmployeeAlreadyExists { get; set; }
        public int StatusCode { get; set; }
        public int DeleteStatusCode { get; set; }

        public int Height { get; set; }
        public int Age { get; set; }
        public int GenderId { get; set; }

        public string StockItem { get; set; }
    }
}
