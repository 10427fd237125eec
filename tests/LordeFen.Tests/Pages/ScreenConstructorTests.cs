using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ScreenConstructorTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ScreenConstructorTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// A page model is built by dependency injection when its route is opened: it has one public
        /// constructor and every parameter of it is a registered service.
        /// </summary>
        [Fact]
        public void Page_models_have_one_constructor_that_dependency_injection_can_call()
        {
            var isService = factory.Services.GetRequiredService<IServiceProviderIsService>();
            var pageModels = typeof(LordeFen.Web.Startup).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(PageModel).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("LordeFen.Web.Pages"))
                .ToList();

            Assert.NotEmpty(pageModels);
            var faults = pageModels
                .Select(t => (t, ctors: t.GetConstructors()))
                .Where(x => x.ctors.Length != 1 || x.ctors[0].GetParameters().Any(p => !isService.IsService(p.ParameterType)))
                .Select(x => x.t.FullName);
            Assert.Equal("", string.Join("\n", faults));
        }
    }
}
