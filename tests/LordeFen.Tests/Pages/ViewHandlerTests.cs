using System.Reflection;
using System.Text.RegularExpressions;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Razor.Hosting;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class ViewHandlerTests
    {
        private static Dictionary<string, Type> BuiltPages() => new RazorCompiledItemLoader().LoadItems(typeof(LordeFen.Web.Startup).Assembly)
            .Where(i => i.Kind == "mvc.1.0.razor-page" && i.Identifier.StartsWith("/Pages/Pages/"))
            .ToDictionary(i => i.Identifier, i => i.Type.GetProperty("Model", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.PropertyType, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Every handler that a built view names (asp-page-handler, data-handler for the shared script, or ?handler= in a
        /// link), on its own page or on the page its asp-page names, is a handler method of that page's model; otherwise
        /// its button, control or link does nothing.
        /// </summary>
        [Fact]
        public void Every_handler_a_built_view_names_is_a_handler_of_its_page_model()
        {
            var pages = BuiltPages();
            var missing = new List<string>();
            foreach (var (identifier, model) in pages)
            {
                string view = File.ReadAllText(WebStartFactory.ContentRoot + identifier);
                string folder = identifier.Substring(0, identifier.LastIndexOf('/'));
                foreach (Match tag in Regex.Matches(view, "<[a-z]+[^<>]*?(?:asp-page-handler=\"(?<h>\\w+)\"|data-handler=\"(?<h>\\w+)\"|[?&]handler=(?<h>\\w+))[^<>]*>", RegexOptions.IgnoreCase))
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

        /// <summary>
        /// Every handler of a built page model that takes a JSON body ([FromBody]) is named by a data-handler of its
        /// view, which the shared script calls; otherwise no user can reach it.
        /// </summary>
        [Fact]
        public void Every_json_handler_is_called_from_its_view()
        {
            var missing = new List<string>();
            foreach (var (identifier, model) in BuiltPages().Where(p => p.Value != null))
            {
                var named = Regex.Matches(File.ReadAllText(WebStartFactory.ContentRoot + identifier), "data-handler=\"(\\w*)\"").Select(m => m.Groups[1].Value.ToLowerInvariant()).ToHashSet();
                foreach (var method in model.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    var handler = Regex.Match(method.Name, "^On(?:Get|Post)(\\w*?)(?:Async)?$", RegexOptions.IgnoreCase);
                    if (handler.Success && method.GetParameters().Any(p => p.IsDefined(typeof(FromBodyAttribute))) && !named.Contains(handler.Groups[1].Value.ToLowerInvariant()))
                        missing.Add(identifier + ": " + handler.Groups[1].Value);
                }
            }
            Assert.True(missing.Count == 0, "JSON handlers no view calls: " + string.Join(", ", missing.Distinct()));
        }

        /// <summary>
        /// A control marked data-method="get" names a GET handler (OnGetName) and one marked "form" a POST handler, and
        /// neither a handler that reads a JSON body ([FromBody]), which the script sends such a call without.
        /// </summary>
        [Fact]
        public void Get_and_form_controls_name_handlers_of_that_form_without_a_json_body()
        {
            var wrong = new List<string>();
            foreach (var (identifier, model) in BuiltPages().Where(p => p.Value != null))
            {
                string view = File.ReadAllText(WebStartFactory.ContentRoot + identifier);
                foreach (Match tag in Regex.Matches(view, "<[a-z]+(?=[^<>]*data-method=\"(?<m>\\w+)\")(?=[^<>]*data-handler=\"(?<h>\\w+)\")[^<>]*>", RegexOptions.IgnoreCase))
                {
                    string verb = tag.Groups["m"].Value == "get" ? "Get" : "Post";
                    var handlers = model.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                        .Where(m => Regex.IsMatch(m.Name, "^On" + verb + tag.Groups["h"].Value + "(Async)?$", RegexOptions.IgnoreCase)).ToList();
                    if (handlers.Count == 0 || handlers.Any(m => m.GetParameters().Any(p => p.IsDefined(typeof(FromBodyAttribute)))))
                        wrong.Add(identifier + ": " + tag.Groups["m"].Value + " " + tag.Groups["h"].Value);
                }
            }
            Assert.True(wrong.Count == 0, "get/form controls with no such handler, or on a JSON handler: " + string.Join(", ", wrong.Distinct()));
        }
    }
}
