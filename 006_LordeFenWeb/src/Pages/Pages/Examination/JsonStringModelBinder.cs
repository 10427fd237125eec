using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace LordeFen.Web.Pages.Pages
{
    /// <summary>
    /// Binds a handler argument to the raw JSON text sent for it: the named query or form value, or else the request body.
    /// </summary>
    public class JsonStringModelBinder : IModelBinder
    {
        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            var value = bindingContext.ValueProvider.GetValue(bindingContext.ModelName).FirstValue;
            if (value == null)
            {
                using var reader = new StreamReader(bindingContext.HttpContext.Request.Body);
                value = await reader.ReadToEndAsync();
            }
            bindingContext.Result = string.IsNullOrEmpty(value) ? ModelBindingResult.Failed() : ModelBindingResult.Success(value);
        }
    }
}
