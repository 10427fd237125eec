/*
 * Models export results nested three deep: a mapping holds a list of employees, each with a detail
 * record and a list of test results given as code, standard name and result text. The request type
 * carries every field as a string, including RequestID, which EmployeeDetail holds as an int, so a
 * caller must parse it.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.OcrBE
{
    public class ExportParameterMapping
    {
        public List<EmployeeMedicalDetail> Data { get; set; }
    }

    public class EmployeeMedicalDetail
    {
        public EmployeeDetail EmployeeDetail { get; set; }
        public List<MedicalData> MedicalData { get; set; }
    }

    public class EmployeeDetail
    {
        public string EmployeeCode { get; set; }
        public string FileName { get; set; }
        public int RequestID { get; set; }
    }

    public class MedicalData
    {
        public string TestImportCode { get; set; }
        public string TestStdName { get; set; }
        public string Result { get; set; }
    }


    public class ExportParameterRequest
    {
        public string EmployeeID { get; set; }
        public string RequestID { get; set; }
        public string FileName { get; set; }
        public string IsFormated { get; set; }
    }
}
