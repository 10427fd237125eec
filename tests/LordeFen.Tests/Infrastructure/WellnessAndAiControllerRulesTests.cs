/*
 * Checks two rules that can be tested without a database: the line-by-line validation of an MHI
 * score sheet, and the answer given when no AI suggestion service is configured. Sheet builds a
 * three-column table of Employee Code, BMI and Stress from string rows.
 */
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Business.AIBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Wellness;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class WellnessAndAiControllerRulesTests
    {
        private static DataTable Sheet(params string[][] rows)
        {
            var sheet = new DataTable();
            foreach (string column in new[] { "Employee Code", "BMI", "Stress" })
                sheet.Columns.Add(column);
            foreach (string[] row in rows)
                sheet.Rows.Add(row);
            return sheet;
        }

        [Theory]
        [InlineData(new[] { "E1", "24.5", "" }, new[] { "E2", "", "3" }, "")]
        [InlineData(new[] { "E1", "heavy", "" }, new[] { "e1", "20", "" }, "Line No: 2 - BMI 'heavy' is not a number.|Line No: 3 - Employee Code 'e1' is repeated.")]
        [InlineData(new[] { "", "20", "1" }, new[] { "", "", "" }, "Line No: 2 - Employee Code is required.")]
        public void An_MHI_score_sheet_is_refused_line_by_line(string[] first, string[] second, string errors)
        {
            var result = ProgramMHIScoreDA.ConvertAndValidateMHIScore(Sheet(first, second));

            Assert.Equal(errors, string.Join("|", result.Errors));
            // IsSuccess must be true exactly when no errors were gathered.
            Assert.Equal(errors == "", result.IsSuccess);
        }

        [Fact]
        public async Task An_AI_suggestion_is_refused_when_no_service_is_configured()
        {
            // An empty configuration holds no AI service settings, so the call must stop with a
            // fixed message and must not be marked as rate limited.
            var db = new ExaminationAIDB(Options.Create(new ConnectionStrings()), new ConfigurationBuilder().Build());

            var response = await db.GetAiSuggestionForExaminationData(new ExaminationAiSuggestionRequest { EmployeeId = 1 });

            Assert.False(response.IsRateLimited);
            Assert.Equal("The AI suggestion service is not configured.", response.ErrorMessage);
        }
    }
}
