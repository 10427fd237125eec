using System.Data;
using System.Text;
using Xunit;
using CompareParameterForAlert = LordeFen.Web.Pages.Pages.MIS.CompareParameterForAlert.IndexModel;
using ExportExaminationAllDetail = LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail.IndexModel;

namespace LordeFen.Tests.Pages
{
    public class MISExportTests
    {
        /// <summary>
        /// The examination export and Compare Parameter For Alert's export keep a negative value's sign and take every
        /// leading formula character off a text cell, not just the first.
        /// </summary>
        [Fact]
        public void Exports_keep_negative_numbers_and_strip_every_leading_formula_character()
        {
            const string expected = "Name\tChange\tNote\t\r\nAsha\t-12\t5\t\r\n";
            var ds = new DataSet();
            ds.Tables.Add(Table());

            Assert.Equal(expected, Encoding.Unicode.GetString(CompareParameterForAlert.GetByteData_FromDataSet_ForExport(Table())));
            Assert.Equal(expected, Encoding.Unicode.GetString(ExportExaminationAllDetail.GetByteData_FromDataSet_ForExport(ds)));

            static DataTable Table()
            {
                var table = new DataTable();
                table.Columns.Add("Name", typeof(string));
                table.Columns.Add("Change", typeof(string));
                table.Columns.Add("Note", typeof(string));
                table.Rows.Add("Asha", "-12", "--5");
                return table;
            }
        }
    }
}
