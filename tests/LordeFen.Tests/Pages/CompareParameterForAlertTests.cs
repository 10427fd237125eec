using System.Data;
using System.Text;
using Xunit;
using CompareParameterForAlert = LordeFen.Web.Pages.Pages.MIS.CompareParameterForAlert.IndexModel;

namespace LordeFen.Tests.Pages
{
    public class CompareParameterForAlertTests
    {
        /// <summary>
        /// Compare Parameter For Alert's export keeps a negative value's sign and takes every leading formula
        /// character off a text cell, not just the first.
        /// </summary>
        [Fact]
        public void Export_keeps_negative_numbers_and_strips_every_leading_formula_character()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Change", typeof(string));
            table.Columns.Add("Note", typeof(string));
            table.Rows.Add("Asha", "-12", "--5");

            var text = Encoding.Unicode.GetString(CompareParameterForAlert.GetByteData_FromDataSet_ForExport(table));

            Assert.Equal("Name\tChange\tNote\t\r\nAsha\t-12\t5\t\r\n", text);
        }
    }
}
