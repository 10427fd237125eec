using System.Reflection;
using System.Runtime.CompilerServices;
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
        /// Without a sub-location the round list answers the empty list it holds, before any query.
        /// </summary>
        [Theory]
        [InlineData(0)]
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
