/*
 * Deserialises an AI suggestion reply with Newtonsoft.Json into diagnoses and recommendations as
 * string lists, a risk assessment of conditions with probabilities, and model and token metadata.
 * Two JsonIgnore members let calling code mark a rate-limited or failed call on the same object,
 * and they never reach the JSON. The nested metadata classes are also used by
 * DiagnosisAnalysisAIResponse.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace LordeFen.Core.Business.AIBE
{
    public class ExaminationAiSuggestionResponse
    {
        [JsonProperty("diagnoses")]
        public List<string> Diagnoses { get; set; }

        [JsonProperty("recommendations")]
        public List<string> Recommendations { get; set; }

        [JsonProperty("response_metadata")]
        public ResponseMetadata Response_Metadata { get; set; }

        [JsonProperty("risk_assessment")]
        public RiskAssessment Risk_Assessment { get; set; }

        [JsonProperty("usage_metadata")]
        public UsageMetadata Usage_Metadata { get; set; }

        /// <summary>
        /// This is set by code, not by the reply. JsonIgnore keeps it out of both reading and
        /// writing, and it starts false.
        /// </summary>
        [JsonIgnore]
        public bool IsRateLimited { get; set; } = false;

        /// <summary>
        /// This is nullable and starts null, so null means that no error text was recorded.
        /// </summary>
        [JsonIgnore]
        public string? ErrorMessage { get; set; } = null;
    }

    public class ResponseMetadata
    {
        [JsonProperty("finish_reason")]
        public string Finish_Reason { get; set; }

        [JsonProperty("model_name")]
        public string Model_Name { get; set; }

        [JsonProperty("prompt_feedback")]
        public PromptFeedback Prompt_Feedback { get; set; }

        /// <summary>
        /// Safety ratings stay as untyped objects, so their inner fields are not bound to any
        /// class.
        /// </summary>
        [JsonProperty("safety_ratings")]
        public List<object> Safety_Ratings { get; set; }
    }

    public class PromptFeedback
    {
        [JsonProperty("block_reason")]
        public int Block_Reason { get; set; }

        [JsonProperty("safety_ratings")]
        public List<object> Safety_Ratings { get; set; }
    }

    public class RiskAssessment
    {
        [JsonProperty("possible_conditions")]
        public List<PossibleCondition> Possible_Conditions { get; set; }
    }

    public class PossibleCondition
    {
        [JsonProperty("condition")]
        public string Condition { get; set; }

        /// <summary>
        /// This is a plain double with no range check, so its scale is whatever the reply sends.
        /// </summary>
        [JsonProperty("probability")]
        public double Probability { get; set; }
    }

    public class UsageMetadata
    {
        [JsonProperty("input_token_details")]
        public InputTokenDetails Input_Token_Details { get; set; }

        /// <summary>
        /// These three counts are separate ints read from the reply. Total_Tokens is not computed
        /// from the other two here.
        /// </summary>
        [JsonProperty("input_tokens")]
        public int Input_Tokens { get; set; }

        [JsonProperty("output_tokens")]
        public int Output_Tokens { get; set; }

        [JsonProperty("total_tokens")]
        public int Total_Tokens { get; set; }
    }

    public class InputTokenDetails
    {
        [JsonProperty("cache_read")]
        public int Cache_Read { get; set; }
    }
}
