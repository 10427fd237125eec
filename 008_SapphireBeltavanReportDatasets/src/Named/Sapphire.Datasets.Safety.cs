// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace Sapphire.Beltavan.Report.Datasets.Safety.Incident
{
    public class Injurie : DataSet { public Injurie() : base("Injurie") { Tables.Add("prc_getInjurie"); } }
}
