/*
 * Json.NET binding classes for one feed entry: Entry wraps Content, whose "m:properties" key maps
 * to MProperties, while keys prefixed with "@" bind attribute-style names such as "@type", "@term"
 * and "@scheme".
 */
using Newtonsoft.Json;
using System;

namespace LordeFen.Core.Components.EmployeeImportBE
{
    public class Category
    {
        [JsonProperty("@term")]
        public string Term { get; set; }

        [JsonProperty("@scheme")]
        public string Scheme { get; set; }
    }
    public class Content
    {
        [JsonProperty("@type")]
        public string Type { get; set; }

        [JsonProperty("m:properties")]
        public MProperties MProperties { get; set; }
    }

    public class Entry
    {
        public Content content { get; set; }
    }
}
