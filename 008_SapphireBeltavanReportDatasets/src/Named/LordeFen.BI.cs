// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace LordeFen.Report.Datasets.BI
{
    public class Action : DataSet { public Action() : base("Action") { Tables.Add("pActionDetailGet"); } }
    public class Document : DataSet { public Document() : base("Document") { Tables.Add("pDocumentDetailGet"); } }
    public class Finding : DataSet { public Finding() : base("Finding") { Tables.Add("pFindingDetailGet"); } }
    public class QuestionResponse : DataSet { public QuestionResponse() : base("QuestionResponse") { Tables.Add("pQuestionResponseDetailGet"); } }
}
