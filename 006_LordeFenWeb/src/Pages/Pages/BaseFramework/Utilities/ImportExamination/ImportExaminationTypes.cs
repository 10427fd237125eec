using System.Data;
using LordeFen.Core.Common;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportExamination
{
    // The sub-location, round-group and round lists of the examination import; their texts are not
    // in this repository.
    public class QueryBuild
    {
        public string StoreLocationQuery => "";
        public string RoundGroupQuery => "";
        public string RoundQuery => "";
        public string RoundGroupChangeQuery => "";
    }

    // The disease (104) and doctor (106) checks of the examination import; their texts are not in
    // this repository.
    public static class Examination
    {
        public static string GetQuery(string queryId) => "";
    }

    // One row of the template import's answer: a parameter of an employee's examination.
    public class HCMLExamImportDetails
    {
        public string SlNo { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Setup { get; set; }
        public string ExamParameterName { get; set; }
        public string MissingParameterName { get; set; }
        public bool HasCommentsFlag { get; set; }
        public string StoreLocation { get; set; }
        public string _Value { get; set; }
        public bool HasValueFlag { get; set; }
    }

    public static class ImportExaminationConnExtensions
    {
        /// <summary>
        /// A JSON object of arrays (or one array) as a DataSet of tables.
        /// </summary>
        public static DataSet ConvertJSONToDataSet(this clConn conn, string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return new DataSet();
            if (json.TrimStart().StartsWith("["))
            {
                var ds = new DataSet();
                ds.Tables.Add(JsonConvert.DeserializeObject<DataTable>(json));
                return ds;
            }
            return JsonConvert.DeserializeObject<DataSet>(json);
        }
    }
}
