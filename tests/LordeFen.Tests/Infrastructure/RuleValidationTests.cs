/*
 * Checks MedicalValidationService against a RulesEngine workflow that is built in memory.
 * FixedProvider hands the service one prebuilt engine in place of one loaded from a file, and each
 * test reads back the error messages of the rules that failed. An unknown workflow name and a
 * provider with no rules file both give an empty list.
 */
using LordeFen.Infrastructure.Business.RuleValidation;
using RulesEngine.Models;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class RuleValidationTests
    {
        /// <summary>
        /// The rule expressions read Pulse and Systolic from this object under the name input1.
        /// </summary>
        public class VitalsRequest
        {
            public int Pulse { get; set; }
            public int Systolic { get; set; }
        }

        /// <summary>
        /// Reload does nothing, so the engine built in the constructor stays for the provider's
        /// whole lifetime.
        /// </summary>
        private class FixedProvider : IRuleEngineProvider
        {
            private readonly RulesEngine.RulesEngine engine;
            public FixedProvider(params Workflow[] workflows) { engine = new RulesEngine.RulesEngine(workflows); }
            public RulesEngine.RulesEngine GetEngine() => engine;
            public void Reload() { }
        }

        /// <summary>
        /// Pulse must lie between 40 and 180 inclusive, and systolic must stay below 250.
        /// </summary>
        private static MedicalValidationService Service() => new MedicalValidationService(new FixedProvider(new Workflow
        {
            WorkflowName = "Vitals",
            Rules = new[]
            {
                new Rule { RuleName = "Pulse", Expression = "input1.Pulse >= 40 && input1.Pulse <= 180", ErrorMessage = "Pulse out of range" },
                new Rule { RuleName = "Systolic", Expression = "input1.Systolic < 250", ErrorMessage = "Systolic too high" }
            }
        }));

        /// <summary>
        /// Pulse 70 with systolic 120 passes both rules; pulse 20 fails only the pulse rule; 200
        /// and 260 fail both, with the messages expected in rule order.
        /// </summary>
        [Theory]
        [InlineData(70, 120, new string[0])]
        [InlineData(20, 120, new[] { "Pulse out of range" })]
        [InlineData(200, 260, new[] { "Pulse out of range", "Systolic too high" })]
        public async Task ValidateAsync_returns_the_messages_of_the_failed_rules(int pulse, int systolic, string[] expected)
        {
            var failures = await Service().ValidateAsync("Vitals", new VitalsRequest { Pulse = pulse, Systolic = systolic });

            Assert.Equal(expected, failures);
        }

        [Fact]
        public async Task ValidateAsync_of_an_unknown_workflow_gives_no_messages()
        {
            // Pulse 10 would fail the pulse rule, but no workflow named Missing exists, so the
            // service must answer with no messages rather than throw.
            var failures = await Service().ValidateAsync("Missing", new VitalsRequest { Pulse = 10 });

            Assert.Empty(failures);
        }

        [Fact]
        public async Task Provider_without_a_rules_file_gives_an_engine_with_no_workflows()
        {
            // The provider is built with no arguments and finds no rules file, so its engine holds
            // no Vitals workflow.
            var failures = await new MedicalValidationService(new RuleEngineProvider()).ValidateAsync("Vitals", new VitalsRequest { Pulse = 10 });

            Assert.Empty(failures);
        }
    }
}
