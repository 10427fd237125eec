/*
 * Declares an attribute that plugs into MVC action filtering, but both hooks have empty bodies, so
 * applying it leaves action execution and results unchanged.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Filters;
using LordeFen.Core.Common;

namespace LordeFen.Portal.Portal.Entity
{
    public class ActionFilterAttribute : System.Attribute, IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext context)
        {
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
        }

    }
}
