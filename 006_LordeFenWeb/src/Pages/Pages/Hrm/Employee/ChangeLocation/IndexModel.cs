/*
 * Razor page model that lists employee location-change records. GET and POST both run SearchClick.
 * SearchClick fills the drop-downs and builds a filter from the bound fields, with defaults for
 * anything left blank. It always fixes the from-location to the user's session location and loads
 * the matching rows into EmployeeChangeLocationDataList. Exceptions are logged and leave the list
 * unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ChangeLocation
{
    public class IndexModel : MasterPageModel
    {
        [BindProperty]
        public int FromLocationId { get; set; }
        [BindProperty]
        public int ToLocationId { get; set; }
        /// <summary>
        /// Dates are shown and edited as day/month/year.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }

        public int Id { get; set; }

        #region "Properties"


        public List<EmployeeChangeLocation> EmployeeChangeLocationDataList;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public List<SelectListItem> ddlFromLocation { get; set; }
        public List<SelectListItem> ddlToLocation { get; set; }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

        #region "Object Creation"

        
        public CommonChangeLocation _Common {
            get { return new CommonChangeLocation(strConnectionString); } }
        private LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeChangeLocationDB EmployeeChangeLocationObj { get { return new LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeChangeLocationDB(strConnectionString); } }
        #endregion

        #region "Constructor"
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
             : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.Transfer, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.Transfer, PermissionType.Create);
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// [BindProperty] does not bind on GET, so the first load searches with all defaults: no
        /// name or code, dates up to today and any destination.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                
                await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// POST binds the filter fields from the form and reruns the same search.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                
                await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task SearchClick()
        {
            try
            {
                
                await LoadLocation();
                EmployeeChangeLocation Search = new EmployeeChangeLocation();
                Search.OrgId = SecuritySession.UserProfile.OrgId;
                Search.EmployeeName = EmployeeName is null ? "" : EmployeeName;
                Search.EmployeeCode = EmployeeCode is null ? "" : EmployeeCode;
                // A missing FromDate becomes DateTime.MinValue, so there is no lower bound, and a
                // missing ToDate becomes today. For example, a FromDate of 01/03 alone searches
                // from that date through today.
                if (FromDate.HasValue == false)
                {
                    Search.FromDate = DateTime.MinValue;
                }
                else
                {
                    Search.FromDate = Convert.ToDateTime(FromDate);
                }
                if (ToDate.HasValue == false)
                {
                    Search.ToDate = System.DateTime.Now.Date;
                }
                else
                {
                    Search.ToDate = Convert.ToDateTime(ToDate);
                }
                
                // The search is always limited to transfers from the user's own location; the
                // bound FromLocationId is not used.
                Search.FromLocationId = SecuritySession.UserProfile.LocationId;
                // A zero or negative destination selection is sent as 0.
                if (ToLocationId > 0)
                {
                    Search.ToLocationId = ToLocationId;
                }
                else
                {
                    Search.ToLocationId = 0;
                }
                  
                // When this configuration value converts to true, results are further limited to
                // the user's store location, the same way as in CreateModel.OnGet.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    Search.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                // If anything above throws, this assignment is skipped and
                // EmployeeChangeLocationDataList stays null for the view.
                EmployeeChangeLocationDataList = await EmployeeChangeLocationObj.GetChangeLocation(SecuritySession.UserProfile.OrgId, Search);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// The lists are loaded before the filter is built, so the drop-downs are filled even when
        /// the search itself fails.
        /// </summary>
        private async Task LoadLocation()
        {
            ddlFromLocation = await _Common.GetFromLocationList();
            ddlToLocation = await _Common.GetToLocationList();
        }
        #endregion

    }
}
