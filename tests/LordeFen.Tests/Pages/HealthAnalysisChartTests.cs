/*
 * Calls the Health Analysis page model's GetChartInfoData directly, with no web host. Percentage
 * types 5 and 6 should chart a single dataset of each parameter's Percentage. Count type 1 should
 * chart one dataset per grade that has a usable label. An empty parameter list should give an
 * empty chart.
 */
using System.Runtime.CompilerServices;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.UtilityBE;
using HealthAnalysisModel = LordeFen.Web.Pages.Pages.MIS.HealthAnalysis.IndexModel;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class HealthAnalysisChartTests
    {
        private static readonly List<HealthIndexParameter> Parameters = new()
        {
            new HealthIndexParameter { Name = "BMI", VeryPoor = 1, Poor = 2, Fair = 3, Good = 4, Excellent = 5, ClassicWell = 6, Percentage = 40 },
            new HealthIndexParameter { Name = "BP", VeryPoor = 7, Poor = 8, Fair = 9, Good = 10, Excellent = 11, ClassicWell = 12, Percentage = 60 },
        };

        /// <summary>
        /// Builds the page model without running its constructor, so none of its services are
        /// needed. Only TypeId and IndicatorLabels are set, and these are all the tests supply
        /// besides the parameter list.
        /// </summary>
        private static HealthAnalysisModel Model(int typeId, params IndicatorConfiguration[] labels)
        {
            var model = (HealthAnalysisModel)RuntimeHelpers.GetUninitializedObject(typeof(HealthAnalysisModel));
            model.TypeId = typeId;
            model.IndicatorLabels = labels.ToList();
            return model;
        }

        private static IndicatorConfiguration Label(string code, string text, bool obsolete = false) =>
            new IndicatorConfiguration { Code = code, IndicatorLabel = text, IsObsolete = obsolete };

        [Theory]
        [InlineData(5)]
        [InlineData(6)]
        public void Percentage_types_chart_one_percentage_dataset(int typeId)
        {
            var chart = Model(typeId).GetChartInfoData(Parameters);

            Assert.Equal(new[] { "BMI", "BP" }, chart.labels);
            var dataset = Assert.Single(chart.datasets);
            Assert.Equal("Percentage", dataset.label);
            Assert.Equal(new decimal[] { 40, 60 }, dataset.data);
        }

        [Fact]
        public void Count_types_take_configured_or_default_labels_and_grades_by_position()
        {
            // Traced expectation: grade 1 keeps its text "Critical". Grades 2, 5 and 6 drop out
            // because their labels are obsolete, and code 9 matches no grade. Grade 3 has no label
            // and takes "Low Risk", and grade 4's empty text takes "Healthy". That leaves
            // VeryPoor, Fair and Good, each holding BMI's value and then BP's.
            var chart = Model(1,
                Label("1", "Critical"), Label("2", "Moderate", obsolete: true), Label("9", "Wrong code"),
                Label("4", ""), Label("5", "Top", obsolete: true), Label("6", "Classic", obsolete: true)).GetChartInfoData(Parameters);

            Assert.Equal(new[] { "Critical", "Low Risk", "Healthy" }, chart.datasets.Select(d => d.label));
            Assert.Equal(new decimal[] { 1, 7 }, chart.datasets[0].data);
            Assert.Equal(new decimal[] { 3, 9 }, chart.datasets[1].data);
            Assert.Equal(new decimal[] { 4, 10 }, chart.datasets[2].data);
        }

        [Fact]
        public void No_parameters_give_an_empty_chart()
        {
            // Type 1 with no indicator labels and no parameters still has to yield empty labels
            // and datasets.
            var chart = Model(1).GetChartInfoData(new List<HealthIndexParameter>());

            Assert.Empty(chart.labels);
            Assert.Empty(chart.datasets);
        }
    }
}
