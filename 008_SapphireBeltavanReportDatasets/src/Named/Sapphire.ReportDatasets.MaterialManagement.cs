// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace Sapphire.Beltavan.Report.ReportDatasets.MaterialManagement.ProcurementManagement
{
    public class InwardRegister : DataSet { public InwardRegister() : base("InwardRegister") { Tables.Add("pRptStockInwardGet"); } }
}
