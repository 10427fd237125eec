using System.Reflection;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class PageEndpointTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public PageEndpointTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Every page model that the build compiles is the model of a page endpoint of the running
        /// program, so its screen opens at its route (a page model without its view has none).
        /// </summary>
        [Fact]
        public void Every_compiled_page_model_of_the_screens_has_a_page_endpoint()
        {
            var endpoints = factory.Services.GetRequiredService<EndpointDataSource>().Endpoints;
            var models = endpoints
                .Select(e => e.Metadata.GetMetadata<Microsoft.AspNetCore.Mvc.RazorPages.CompiledPageActionDescriptor>()?.ModelTypeInfo?.AsType()
                    ?? e.Metadata.OfType<object>().Select(m => m.GetType().GetProperty("ModelType")?.GetValue(m) as Type).FirstOrDefault(t => t != null))
                .Where(t => t != null)
                .ToHashSet();

            var pageModels = typeof(LordeFen.Web.Startup).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(PageModel).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("LordeFen.Web.Pages.Pages."))
                .ToList();

            Assert.NotEmpty(pageModels);
            Assert.Equal("", string.Join("\n", pageModels.Where(t => !models.Contains(t)).Select(t => t.FullName)));
        }
    }
}
