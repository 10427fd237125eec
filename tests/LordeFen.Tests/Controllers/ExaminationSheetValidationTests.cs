/*
 * Checks that examination sheet validation flags blank and repeated employee codes per line and
 * returns a workbook only when errors exist.
 */
using System.Data;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Web.Controllers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    public class ExaminationSheetValidationTests
    {
        /// <summary>
        /// Messages number lines two above the row index, so the blank second row is Line No 3, and
        /// 'e1' repeats 'E1', so matching ignores case.
        /// </summary>
        [Theory]
        [InlineData(new[] { "E1", "E2" }, "", false)]
        [InlineData(new[] { "E1", "", "e1" }, "Line No 3 - Employee Code is required.<br>Line No 4 - Employee Code 'e1' is repeated in the sheet.", true)]
        public async Task A_sheet_is_refused_line_by_line_for_missing_or_repeated_employee_codes(string[] codes, string errorList, bool workbook)
        {
            var sheet = new DataTable();
            sheet.Columns.Add("EmployeeCode");
            foreach (string code in codes)
                sheet.Rows.Add(code);
            var validation = new CommonExaminationValidation(null, null, null, null, new RuleEngineProvider());

            // Value is serialized to read ErrorList and ExcelBase64 by name.
            var result = JObject.FromObject((await validation.ValidateExaminationAllDetails(sheet, new ValidateExaminationDetail())).Value);

            Assert.Equal(errorList, result["ErrorList"].ToString());
            Assert.Equal(workbook, result["ExcelBase64"].ToString() != "");
        }
    }
}
