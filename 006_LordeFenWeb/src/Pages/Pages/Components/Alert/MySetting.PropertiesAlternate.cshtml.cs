/*
 * Razor page model holding only state for its page, with no handlers: a title, status messages,
 * dropdown option lists, the chosen values, and contact lists.
 */
using Autofac;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using static LordeFen.Infrastructure.Models.Constants.HelperTypes;

namespace LordeFen.Web.Pages.Pages.Components.Alert
{
    public class MySettingModel : PageModel
    {
        #region public Parameter 
        public string ScreenName { get; set; } = "My Setting";
        /// <summary>
        /// Message and ErrorMessage start empty rather than null.
        /// </summary>
        public string Message { get; set; } = "";
        public string ErrorMessage { get; set; } = "";
        public IEnumerable<SelectListItem> _ManagerTypeList { get; set; }
        /// <summary>
        /// A public field rather than a property, false by default.
        /// </summary>
        public bool AllowCreate = false;
        /// <summary>
        /// Holds 0 until something assigns it.
        /// </summary>
        public int ddlEvent { get; set; }
        public IEnumerable<SelectListItem> ddlEventList { get; set; }
        public string IsSave { get; set; }
        public string EmailIds { get; set; }
        public string MobileIds { get; set; }
        public string EmployeeCodes { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public int[] ManagerType { get; set; }
        #endregion
    }
}
