using System.Data;
using System.Text;
using Xunit;
using ExportExaminationAllDetail = LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail.IndexModel;

namespace LordeFen.Tests.Pages
{
    public class ExportExaminationAllDetailTests
    {
        /// <summary>
        /// The examination export keeps a negative reading's sign and takes every leading formula character off a
        /// text cell, not just the first.
        /// </summary>
        [Fact]
        public void Export_keeps_negative_numbers_and_strips_every_leading_formula_character()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Change", typeof(string));
            table.Columns.Add("Note", typeof(string));
            table.Rows.Add("Asha", "-12", "--5");
            var ds = new DataSet();
            ds.Tables.Add(table);

            var text = Encoding.Unicode.GetString(ExportExaminationAllDetail.GetByteData_FromDataSet_ForExport(ds));

            Assert.Equal("Name\tChange\tNote\t\r\nAsha\t-12\t5\t\r\n", text);
        }
    }
}
