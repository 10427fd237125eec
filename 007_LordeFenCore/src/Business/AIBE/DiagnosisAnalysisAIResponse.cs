/*
 * Maps a JSON message object onto C# properties through Newtonsoft.Json. Each JsonProperty
 * attribute binds a snake_case key to a PascalCase property. The metadata members reuse
 * ResponseMetadata and UsageMetadata, which are declared with ExaminationAiSuggestionResponse, so
 * changing those classes alters both shapes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace LordeFen.Core.Business.AIBE
{
    public class DiagnosisAnalysisAIResponse
    {
        /// <summary>
        /// Extra fields stay as a dictionary of untyped objects, so nested values keep whatever
        /// form the deserialiser gives them.
        /// </summary>
        [JsonProperty("additional_kwargs")]
        public Dictionary<string, object> AdditionalKwargs { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("example")]
        public bool Example { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("invalid_tool_calls")]
        public List<object> InvalidToolCalls { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("response_metadata")]
        public ResponseMetadata ResponseMetadata { get; set; }

        [JsonProperty("tool_calls")]
        public List<object> ToolCalls { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("usage_metadata")]
        public UsageMetadata UsageMetadata { get; set; }
    }
}
