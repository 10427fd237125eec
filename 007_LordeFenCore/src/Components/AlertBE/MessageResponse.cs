/*
 * Maps the JSON reply to a message send with Newtonsoft.Json: a list of per-message results, each
 * with a message id, the destination and a status block holding an id, group id, names and a
 * description. Only the JsonProperty keys decide binding, so the lowercase C# names can be renamed
 * without affecting parsing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LordeFen.Core.Components.AlertBE
{
   public class MessageResponse
   {
      [JsonProperty(PropertyName = "messages")]
      public List<ResponseMessageDetails> Messages { get; set; }
   }

   public class ResponseMessageDetails
   {
      [JsonProperty(PropertyName = "status")]
      public ResponseStatusDetails status { get; set; }

      [JsonProperty(PropertyName = "messageId")]
      public string messageId { get; set; }

      [JsonProperty(PropertyName = "to")]
      public string to { get; set; }
   }

   public class ResponseStatusDetails
   {
      [JsonProperty(PropertyName = "description")]
      public string description { get; set; }

      [JsonProperty(PropertyName = "groupId")]
      public int groupId { get; set; }

      [JsonProperty(PropertyName = "groupName")]
      public string groupName { get; set; }

      [JsonProperty(PropertyName = "id")]
      public int Id { get; set; }

      [JsonProperty(PropertyName = "name")]
      public string name { get; set; }
   }
}
