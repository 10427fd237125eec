// Typed DataSets that the web program names in ReportDetail.DataSetType; the report program fills their tables from the report's stored procedures.
using System.Data;

namespace Sapphire.Beltavan.Report.Datasets.Support.Other
{
    public class BioMedicalWaste : DataSet { public BioMedicalWaste() : base("BioMedicalWaste") { Tables.Add("pBioMedicalWasteGet"); } }
    public class BioMedicalWasteDetails : DataSet { public BioMedicalWasteDetails() : base("BioMedicalWasteDetails") { Tables.Add("pRptBioMedicalWasteGet"); } }
}
