/*
 * Builds the JSON body of an outgoing text message request with Newtonsoft.Json. A Message holds a
 * list of MessageDetails, each naming its destinations, sender and text, with optional regional
 * data down to a principal entity id. The JsonProperty attributes fix the lowercase keys, so
 * renaming a C# property leaves the wire format unchanged, while editing an attribute string
 * changes it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LordeFen.Core.Components.AlertBE
{
    public class Message
    {
        [JsonProperty(PropertyName = "messages")]
        public List<MessageDetails> Messages { get; set; }
    }

    public class MessageDetails
    {
        [JsonProperty(PropertyName = "destinations")]
        public List<Destination> Destinations { get; set; }

        [JsonProperty(PropertyName = "from")]
        public string From { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "regional")]
        public Regional Regional { get; set; }
    }

   public class Destination
   {
      [JsonProperty(PropertyName = "to")]
      public string To { get; set; }
   }

   public class Regional
   {
      [JsonProperty(PropertyName = "indiaDlt")]
      public IndiaDlt IndiaDlt { get; set; }
   }

   public class IndiaDlt
   {
      [JsonProperty(PropertyName = "principalEntityId")]
      public string PrincipalEntityId { get; set; }
   }
}
