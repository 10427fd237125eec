using Newtonsoft.Json;
using RulesEngine.Models;
using System.IO;
using System.Linq;

namespace LordeFen.Infrastructure.Business.RuleValidation
{
    /// <summary>
    /// Interface for Rule Engine Provider to allow dependency injection.
    /// </summary>
    public interface IRuleEngineProvider
    {
        RulesEngine.RulesEngine GetEngine();
        void Reload();
    }

    /// <summary>
    /// Holds one RulesEngine built from wwwroot/ContentTemplates/Rules/Rules.json under the
    /// application base directory.
    /// </summary>
    public class RuleEngineProvider : IRuleEngineProvider
    {
        private RulesEngine.RulesEngine _engine;
        private readonly object _lock = new object();

        /// <summary>
        /// Every path through LoadRules assigns _engine, so GetEngine never returns null after
        /// construction.
        /// </summary>
        public RuleEngineProvider()
        {
            // Initial load on startup
            LoadRules();
        }

        private void LoadRules()
        {
            try
            {
                // 1. Resolve the path to the Rules.JSON file inside wwwroot
                // Using AppContext.BaseDirectory ensures pathway resolution works correctly in Web/Linux deployments
                var filePath = Path.Combine(AppContext.BaseDirectory, "wwwroot", "ContentTemplates", "Rules", "Rules.json");

                // A missing file gives an engine with no workflows rather than an error.
                if (!File.Exists(filePath))
                {
                    _engine = new RulesEngine.RulesEngine(Array.Empty<Workflow>());
                    return;
                }

                // 2. Read and deserialize the JSON
                var jsonContent = File.ReadAllText(filePath);
                // A JSON body of null becomes an empty array. Workflows with neither rules nor
                // injected workflows are then dropped.
                Workflow[] workflows = JsonConvert.DeserializeObject<Workflow[]>(jsonContent) ?? Array.Empty<Workflow>();

                // 3. Keep only workflows that have rules or injected workflows
                workflows = workflows.Where(w =>
                    (w.Rules?.Any() == true) || (w.WorkflowsToInject?.Any() == true)
                ).ToArray();

                // 4. Configure the engine
                // We pass the list of workflows read from the JSON file
                _engine = new RulesEngine.RulesEngine(workflows, null);
            }
            catch
            {
                // If deserialization fails, we initialize with empty rules to prevent null reference
                _engine = new RulesEngine.RulesEngine(Array.Empty<Workflow>(), null);
            }
        }

        /// <summary>
        /// Reads are not locked. A caller gets whichever engine was assigned last, and a reload in
        /// progress does not block it.
        /// </summary>
        public RulesEngine.RulesEngine GetEngine()
        {
            return _engine;
        }

        /// <summary>
        /// Reloads the rules from the file system. 
        /// </summary>
        public void Reload()
        {
            // The lock only keeps two reloads from running LoadRules at the same time.
            lock (_lock)
            {
                LoadRules();
            }
        }
    }
}
