using System.Reflection;
using System.Text.RegularExpressions;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Razor.Hosting;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class ViewHandlerTests
    {
        /// <summary>
        /// Every handler that a built view names (asp-page-handler, or ?handler= in a link), on its own page or on the
        /// page its asp-page names, is a handler method of that page's model; otherwise its button or link does nothing.
        /// </summary>
        [Fact]
        public void Every_handler_a_built_view_names_is_a_handler_of_its_page_model()
        {
            var pages = new RazorCompiledItemLoader().LoadItems(typeof(LordeFen.Web.Startup).Assembly)
                .Where(i => i.Kind == "mvc.1.0.razor-page" && i.Identifier.StartsWith("/Pages/Pages/"))
                .ToDictionary(i => i.Identifier, i => i.Type.GetProperty("Model", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.PropertyType, StringComparer.OrdinalIgnoreCase);
            var missing = new List<string>();
            foreach (var (identifier, model) in pages)
            {
                string view = File.ReadAllText(WebStartFactory.ContentRoot + identifier);
                string folder = identifier.Substring(0, identifier.LastIndexOf('/'));
                foreach (Match tag in Regex.Matches(view, "<[a-z]+[^<>]*?(?:asp-page-handler=\"(?<h>\\w+)\"|[?&]handler=(?<h>\\w+))[^<>]*>", RegexOptions.IgnoreCase))
                {
                    string handler = tag.Groups["h"].Value;
                    var target = Regex.Match(tag.Value, "asp-page=\"([^\"@]+)\"");
                    var targetModel = model;
                    if (target.Success)
                    {
                        string path = target.Groups[1].Value.StartsWith("/") ? target.Groups[1].Value : Path.GetFullPath(Path.Combine(folder, target.Groups[1].Value), "/");
                        if (!pages.TryGetValue(path + ".cshtml", out targetModel)) continue;
                    }
                    bool found = targetModel.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                        .Any(m => Regex.IsMatch(m.Name, "^On(Get|Post|Put|Delete|Patch)" + handler + "(Async)?$", RegexOptions.IgnoreCase));
                    if (!found) missing.Add(identifier + ": " + handler);
                }
            }

            Assert.NotEmpty(pages);
            Assert.True(missing.Count == 0, "Named with no handler: " + string.Join(", ", missing.Distinct()));
        }
    }
}
