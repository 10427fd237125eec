using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace LordeFen.Web.Pages.Pages
{
    /// <summary>
    /// Sends a request whose session has no SessionID to the login page before the handler runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CheckSessionAttribute : Attribute, IPageFilter
    {
        public void OnPageHandlerSelected(PageHandlerSelectedContext context) { }

        public void OnPageHandlerExecuting(PageHandlerExecutingContext context)
        {
            if (string.IsNullOrEmpty(context.HttpContext.Session?.GetString("SessionID")))
            {
                context.Result = new RedirectResult(context.HttpContext.Request.PathBase
                    + (Startup.IsSSOLoginOn ? "/Pages/BaseFramework/Security/SSOLogin" : "/Pages/BaseFramework/Security/Login"), false);
            }
        }

        public void OnPageHandlerExecuted(PageHandlerExecutedContext context) { }
    }

    /// <summary>
    /// Names the permission key of a page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PageInfoAttribute : Attribute
    {
        public string pPermission { get; set; }
    }

    /// <summary>
    /// Names the permission keys any one of which allows a handler.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MultiplePagePermissionAuthorizeAttribute : Attribute
    {
        public MultiplePagePermissionAuthorizeAttribute(string[] permissions) { Permissions = permissions; }

        public string[] Permissions { get; }
    }
}
