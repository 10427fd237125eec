using System.Text;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;

namespace LordeFen.Tests.Web
{
    /// <summary>
    /// Sends what the screens' script (wwwroot/js/site.js) sends for a data-handler control of a rendered page:
    /// the named fields of its form as one JSON object (a checkbox true/false, a select its chosen or first
    /// option, a field's data-key too, the fields of a data-rows grid as that list), posted to ?handler=Name
    /// with the form's antiforgery token in the RequestVerificationToken header; or, for data-method="get" and
    /// "form", that body as a query string or a multipart form (with data-text="Name" the body as one JSON text
    /// under Name too).
    /// </summary>
    internal sealed class ScriptCall
    {
        private readonly HtmlDocument page = new HtmlDocument();

        public ScriptCall(string html) => page.LoadHtml(html);

        public string Token => System.Net.WebUtility.HtmlDecode(page.DocumentNode.SelectSingleNode("//input[@name='__RequestVerificationToken']")?.GetAttributeValue("value", ""));

        /// <summary>The control that names the handler (data-handler="Name"), or null.</summary>
        public HtmlNode Control(string handler) =>
            page.DocumentNode.Descendants().FirstOrDefault(n => string.Equals(n.GetAttributeValue("data-handler", null), handler, StringComparison.OrdinalIgnoreCase));

        /// <summary>Types a value into the rendered page's first input of that name, as a user would.</summary>
        public ScriptCall Fill(string name, string value)
        {
            page.DocumentNode.Descendants("input").First(n => n.GetAttributeValue("name", "") == name).SetAttributeValue("value", value);
            return this;
        }

        public JObject Body()
        {
            var body = Collect(Fields(page.DocumentNode).Where(f => !f.Ancestors().Any(a => a.Attributes.Contains("data-rows"))), name => name);
            foreach (var grid in page.DocumentNode.Descendants().Where(n => n.Attributes.Contains("data-rows")))
            {
                var rows = grid.Descendants().Where(n => n.Attributes.Contains("data-row")).ToList();
                if (rows.Count == 0) rows = grid.Descendants("tr").ToList();
                body[grid.GetAttributeValue("data-rows", "")] = new JArray(rows.Where(r => Fields(r).Any())
                    .Select(r => Collect(Fields(r), name => name.Substring(name.LastIndexOf("].", StringComparison.Ordinal) + 1).TrimStart('.')))
                    .Where(r => r.Properties().Any(p => p.Value.Type != JTokenType.Boolean && p.Value.ToString() != "")));
            }
            return body;
        }

        /// <summary>The body for the control of the handler: its data-key and data-body applied to the form's.</summary>
        public JToken BodyFor(string handler, JObject body)
        {
            var control = Control(handler);
            string key = control.GetAttributeValue("data-key", null), members = control.GetAttributeValue("data-body", null);
            string from = control.GetAttributeValue("data-from", null);
            var source = from == null ? control : page.DocumentNode.Descendants().FirstOrDefault(n => n.Id == from || n.GetAttributeValue("name", null) == from);
            if (key != null && source != null)
                foreach (string k in key.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    Put(body, k, Value(source));
            if (members == null) return body;
            var parts = members.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m == "." ? body : body[m]).ToList();
            return parts.Count == 1 ? parts[0] : new JArray(parts.Select(p => p is JArray ? p : new JArray(p)));
        }

        public Task<HttpResponseMessage> Post(HttpClient client, string url, string handler, JToken body)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url + (url.Contains('?') ? "&" : "?") + "handler=" + handler)
            {
                Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json")
            };
            request.Headers.Add("RequestVerificationToken", Token);
            return client.SendAsync(request);
        }

        /// <summary>
        /// Sends the body as the script does for the handler's control: data-method="get" as the query string of a
        /// GET, data-method="form" as multipart/form-data with the token field and the files, else as JSON.
        /// </summary>
        public Task<HttpResponseMessage> Send(HttpClient client, string url, string handler, JToken body, params (string Field, string Name, byte[] Content)[] files)
        {
            string method = Control(handler)?.GetAttributeValue("data-method", null);
            if (method != "get" && method != "form")
                return Post(client, url, handler, body);
            url += (url.Contains('?') ? "&" : "?") + "handler=" + handler;
            // data-text="Name": the body also goes as one JSON text under each name.
            var pairs = Pairs(body, "").Concat(Control(handler).GetAttributeValue("data-text", "").Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(name => new KeyValuePair<string, string>(name, body.ToString(Newtonsoft.Json.Formatting.None)))).ToList();
            if (method == "get")
                return client.GetAsync(url + string.Concat(pairs.Select(p => "&" + Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value))));
            var form = new MultipartFormDataContent();
            foreach (var pair in pairs)
                form.Add(new StringContent(pair.Value), pair.Key);
            foreach (var file in files)
                form.Add(new ByteArrayContent(file.Content), file.Field, file.Name);
            form.Add(new StringContent(Token), "__RequestVerificationToken");
            return client.PostAsync(url, form);
        }

        /// <summary>The body as name/value pairs: a list's records as Key[i].Field, an object's members as A.B.</summary>
        private static IEnumerable<KeyValuePair<string, string>> Pairs(JToken value, string prefix)
        {
            if (value is JArray list)
                return list.SelectMany((v, i) => Pairs(v, list.Any(r => r is JObject) ? prefix + "[" + i + "]" : prefix));
            if (value is JObject record)
                return record.Properties().SelectMany(p => Pairs(p.Value, prefix == "" ? p.Name : prefix + "." + p.Name));
            return new[] { new KeyValuePair<string, string>(prefix, value?.Type == JTokenType.Boolean ? value.ToString().ToLowerInvariant() : value?.ToString() ?? "") };
        }

        private static void Put(JObject body, string key, JToken value)
        {
            var path = key.Split('.');
            foreach (string part in path[..^1])
                body = body[part] as JObject ?? (JObject)(body[part] = new JObject());
            body[path[^1]] = value;
        }

        private static IEnumerable<HtmlNode> Fields(HtmlNode scope) =>
            scope.Descendants().Where(n => (n.Name == "input" || n.Name == "select" || n.Name == "textarea") && n.GetAttributeValue("name", "") != "");

        /// <summary>A field's value as the script reads it: a checkbox true/false, a select its chosen or first option.</summary>
        private static JToken Value(HtmlNode field)
        {
            if (field.GetAttributeValue("type", "") == "checkbox")
                return field.Attributes.Contains("checked");
            if (field.Name == "select")
            {
                var options = field.Descendants("option").ToList();
                var chosen = options.FirstOrDefault(o => o.Attributes.Contains("selected")) ?? options.FirstOrDefault();
                return chosen == null ? "" : System.Net.WebUtility.HtmlDecode(chosen.GetAttributeValue("value", chosen.InnerText));
            }
            return System.Net.WebUtility.HtmlDecode(field.Name == "textarea" ? field.InnerText : field.GetAttributeValue("value", ""));
        }

        private static JObject Collect(IEnumerable<HtmlNode> fields, Func<string, string> keyOf)
        {
            var body = new JObject();
            var checkboxes = new HashSet<string>();
            foreach (var field in fields)
            {
                string name = field.GetAttributeValue("name", ""), type = field.GetAttributeValue("type", "text");
                if (name == "__RequestVerificationToken" || type is "file" or "submit" or "button" or "reset" or "image") continue;
                if ((type == "radio" && !field.Attributes.Contains("checked")) || (type == "hidden" && checkboxes.Contains(name))) continue;
                if (type == "checkbox")
                    checkboxes.Add(name);
                var value = Value(field);
                body[keyOf(name)] = value;
                foreach (string key in field.GetAttributeValue("data-key", "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    Put(body, key, value);
            }
            return body;
        }
    }
}
