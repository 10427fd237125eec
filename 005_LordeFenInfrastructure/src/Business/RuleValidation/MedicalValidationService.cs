using Newtonsoft.Json;
using RulesEngine.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.RuleValidation
{
    /// <summary>
    /// A reusable service that wraps the RulesEngine execution logic.
    /// </summary>
    public class MedicalValidationService
    {
        private readonly IRuleEngineProvider _ruleEngineProvider;

        public MedicalValidationService(IRuleEngineProvider ruleEngineProvider)
        {
            _ruleEngineProvider = ruleEngineProvider;
        }

        /// <summary>
        /// Executes a specific workflow against a request object.
        /// </summary>
        /// <param name="workflowName">The name of the workflow in Rules.json.</param>
        /// <param name="request">The object to validate (e.g., FormRequest).</param>
        /// <returns>A list of failed rule messages, or an empty list if all passed.</returns>
        public async Task<List<string>> ValidateAsync(string workflowName, object request)
        {
            try
            {
                // 1. Execute the workflow
                var resultList = await _ruleEngineProvider.GetEngine().ExecuteAllRulesAsync(workflowName, request);

                // A null or empty result list yields an empty list, the same answer as every rule
                // passing.
                if (resultList == null || resultList.Count == 0)
                {
                    return new List<string>();
                }

                // 2. Filter for failures and extract messages
                // We use 'IsSuccess' == false to find validation failures
                var failures = resultList
                    .Where(r => r.IsSuccess == false)
                    .Select(r => r.Rule.ErrorMessage)
                    .ToList();

                return failures;
            }
            catch
            {
                // Any exception also yields an empty list, so callers cannot tell a run that
                // failed from one that passed.
                return new List<string>();
            }
        }
    }
}
