using System.Reflection;
using System.Runtime.CompilerServices;
using LordeFen.Web.Pages.Pages.BaseFramework.Configuration.ImportMaster;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Xunit;
using RoundModel = LordeFen.Web.Pages.Pages.BaseFramework.Security.ExaminationCountForJoin.IndexModel;
using ExamImportModel = LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports.IndexModel;

namespace LordeFen.Tests.Pages
{
    public class BaseFrameworkScreenTests
    {
        /// <summary>
        /// The master import picks its branch by comparing the chosen list value with ImportMasterData:
        /// each kind stands for the list item of its name.
        /// </summary>
        [Theory]
        [InlineData(ImportMasterData.Country, "Country")]
        [InlineData(ImportMasterData.City, "City")]
        [InlineData(ImportMasterData.Grade, "Grade")]
        [InlineData(ImportMasterData.StockSub_Group, "Stock Sub Group")]
        [InlineData(ImportMasterData.Employee_Sub_Type, "Employee Sub Type")]
        public void Master_import_kind_is_the_value_of_its_list_item(ImportMasterData kind, string text)
        {
            var page = (IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(IndexModel));
            typeof(IndexModel).GetMethod("LoadDropDowns", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);

            SelectListItem item = Assert.Single(page.ddlMasterDataList, i => i.Text == text);
            Assert.Equal(((int)kind).ToString(), item.Value);
        }

        /// <summary>
        /// Without a sub-location the round list answers the empty list it holds, before any query.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(-4)]
        public async Task Round_list_without_a_sub_location_is_empty(int subLocationId)
        {
            var page = (RoundModel)RuntimeHelpers.GetUninitializedObject(typeof(RoundModel));
            page.ddlRound = new List<SelectListItem>();

            JsonResult result = await page.OnGetBindRound(subLocationId);

            Assert.Empty(Assert.IsAssignableFrom<List<SelectListItem>>(result.Value));
        }

        /// <summary>
        /// The examination import takes a sheet value as a number only when it is plain decimal
        /// digits (one point, a leading minus) within the bounds, both inclusive.
        /// </summary>
        [Theory]
        [InlineData("10", true)]
        [InlineData("-3.5", false)]
        [InlineData("0", true)]
        [InlineData("10.01", false)]
        [InlineData("3-5", false)]
        [InlineData("1.2.3", false)]
        [InlineData("1e1", false)]
        [InlineData("abc", false)]
        public void Examination_sheet_number_check(string value, bool valid)
        {
            var page = (ExamImportModel)RuntimeHelpers.GetUninitializedObject(typeof(ExamImportModel));
            var check = typeof(ExamImportModel).GetMethod("IsValidNumber", BindingFlags.Instance | BindingFlags.NonPublic);

            Assert.Equal(valid, (bool)check.Invoke(page, new object[] { value, 0d, 10d }));
        }

        /// <summary>
        /// The import's error lines sort by the line number they name; a line naming none sorts last.
        /// </summary>
        [Theory]
        [InlineData("Round is not proper on line 12", 12)]
        [InlineData("line is 7 wrong", 7)]
        [InlineData("Doctor is required.", int.MaxValue)]
        public void Examination_import_error_line_number(string line, int expected)
        {
            var getLine = typeof(ExamImportModel).GetMethod("GetLineNumber", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.Equal(expected, (int)getLine.Invoke(null, new object[] { line }));
        }
    }
}
