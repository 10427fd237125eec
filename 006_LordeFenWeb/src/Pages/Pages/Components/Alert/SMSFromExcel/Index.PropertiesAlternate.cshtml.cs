/*
 * Holds the form state of a Razor page for sending SMS or email messages: recipient and message
 * fields, an other-group choice, employee code and name fields, and a chain of organisational
 * filters, each paired with a dropdown list. Every property carries [BindProperty], so model
 * binding fills it from the posted form on POST requests only, and on GET it keeps its default
 * value. Each integer id stores the value selected from the list declared just after it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using LordeFen.Application.Enums;
using LordeFen.Application.Interfaces.Repositories;
using LordeFen.Application.Interfaces.Services.Alert;
using LordeFen.Application.Interfaces.Services.Master;
using LordeFen.Application.Interfaces.Services.Utilities;
using LordeFen.Domain.Entities.Alert;
using LordeFen.Domain.Entities.NewPortalUsers;
using LordeFen.Infrastructure.Repositories.Tenancy;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSFromExcel
{
    /// <summary>
    /// Page model derived from BasePageModel; this part declares only bound properties and no
    /// handlers.
    /// </summary>
    public class IndexModel : BasePageModel
    {
        #region Properties
        /// <summary>
        /// A non-nullable int, so it binds to 0 when the form sends no value.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }
        [BindProperty]
        public string? ScreenName { get; set; }
        [BindProperty]
        public bool IsSMS_Custom { get; set; }
        [BindProperty]
        public bool IsEmail_Custom { get; set; }
        [BindProperty]
        public string? Subject { get; set; }
        [BindProperty]
        public string? Message { get; set; }
        [BindProperty]
        public string? MobileNo { get; set; }
        [BindProperty]
        public string? EmailId { get; set; }

        /// <summary>
        /// Like the other ids below, this stays 0 when nothing was selected or the field is
        /// missing.
        /// </summary>
        [BindProperty]
        public int OtherGroupId { get; set; }
        /// <summary>
        /// Dropdown items are bound too, but a POST that does not send their entries leaves them
        /// null.
        /// </summary>
        [BindProperty]
        public List<SelectListItem>? OtherGroupList { get; set; }
        /// <summary>
        /// A list of ListOtherGroup entries, bound from indexed form fields when the form posts
        /// them.
        /// </summary>
        [BindProperty]
        public List<ListOtherGroup>? ListOtherGroup { get; set; }
        [BindProperty]
        public bool IsCreateOtherGroup { get; set; }


        [BindProperty]
        public string? EmpCode { get; set; }
        [BindProperty]
        public string? EmpFName { get; set; }
        [BindProperty]
        public string? EmpLName { get; set; }

        [BindProperty]
        public int SubLocationId { get; set; }

        [BindProperty]
        public List<SelectListItem>? SubLocationList { get; set; }

        [BindProperty]
        public int BussinessId { get; set; }

        [BindProperty]
        public List<SelectListItem>? BussinessList { get; set; }
        /// <summary>
        /// Holds the selected value of VerticalList.
        /// </summary>
        [BindProperty]
        public int VericalId { get; set; }

        [BindProperty]
        public List<SelectListItem>? VerticalList { get; set; }

        [BindProperty]
        public int CompanyGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem>? CompanyGroupList { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public List<SelectListItem>? CompanyList { get; set; }
        [BindProperty]
        public int LocationMainId { get; set; }

        [BindProperty]
        public List<SelectListItem>? LocationMainList { get; set; }
        [BindProperty]
        public int LocSubGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem>? LocSubGroupList { get; set; }
        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public List<SelectListItem>? LocationList { get; set; }
        [BindProperty]
        public int FunctionId { get; set; }

        [BindProperty]
        public List<SelectListItem>? FunctionList { get; set; }
        [BindProperty]
        public int DepartmentGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem>? DepartmentGroupList { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem>? DepartmentList { get; set; }
        /// <summary>
        /// The second pair of channel flags, bound separately from IsSMS_Custom and IsEmail_Custom.
        /// </summary>
        [BindProperty]
        public bool IsSMS_filter { get; set; }
        [BindProperty]
        public bool IsEmail_filter { get; set; }
        #endregion
    }
}
