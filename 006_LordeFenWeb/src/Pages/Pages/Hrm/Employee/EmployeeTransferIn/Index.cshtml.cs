/*
 * Razor page model that lists location changes whose destination is the user's current location.
 * GET and POST both run SearchClick, which first fills the two location dropdowns and then builds
 * an EmployeeChangeLocation filter from the posted fields and session values for
 * EmployeeChangeLocationDB.GetChangeLocation. Blank text filters become empty strings and missing
 * dates get defaults, so the data layer always receives a complete filter. The constructor sets
 * the screen title and the Create permission before any handler runs.
 */
using LazyCache;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTransferIn;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTransferIn
{
    public class IndexModel : MasterPageModel
    {

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((HRScreenId.EmployeeManagement.EmployeeTransferIn), strConnectionString);
                GetPermission();
            }


            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // Create permission for the employee-transfer task; the handlers in this file do
                // not read AllowCreate.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.EmployeeTransfer, PermissionType.Create);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
        }
        /// <summary>
        /// A new data-access object is built from the stored options on each access.
        /// </summary>
        private EmployeeChangeLocationDB EmployeeChangeLocationObj
        {

            get
            {
                return new EmployeeChangeLocationDB(strConnectionString);
            }

        }



        [BindProperty]
        public int FromLocationId { get; set; }

        [BindProperty]
        public int ToLocationId { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }
        public int Id { get; set; }

        public List<SelectListItem> ddlFromLocation { get; set; }

        public List<SelectListItem> ddlToLocation { get; set; }

        /// <summary>
        /// Stays null until a search succeeds, so a failed search leaves the page with no list.
        /// </summary>
        public List<EmployeeChangeLocation> EmployeeChangeLocationDataList;


        /// <summary>
        /// On GET the bound properties are not filled from the request, so the first load searches
        /// with defaults: empty names, dates from the earliest date to today, and any origin
        /// location.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await SearchClick();

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
        }
        public  CommonEmployeeTransferIn _Common
        {
            get { return new CommonEmployeeTransferIn(strConnectionString); }
        }
        /// <summary>
        /// POST re-runs the same search with the submitted filters, and the page is re-rendered.
        /// </summary>
        public async Task OnPost()
        {

     

            try
            {
                await SearchClick();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
        }

        public async Task SearchClick()
        {
            
            try
            {

                // The dropdowns are loaded first, so they are already set even if building the
                // filter or running the search below throws.
                await LoadLocation();

                EmployeeChangeLocation employeeChangeLocation = new EmployeeChangeLocation();
                employeeChangeLocation.OrgId = SecuritySession.UserProfile.OrgId;
                // Null names become empty strings, so the data layer always gets text.
                employeeChangeLocation.EmployeeName = EmployeeName == null ? "" : EmployeeName;
                employeeChangeLocation.EmployeeCode = EmployeeCode == null ? "" : EmployeeCode;

                if (FromDate == null)
                {
                    // No start date means DateTime.MinValue, the earliest date the type can hold.
                    employeeChangeLocation.FromDate = DateTime.MinValue;
                }
                else
                {
                    employeeChangeLocation.FromDate = Convert.ToDateTime(FromDate);
                }
                if (ToDate == null)
                {
                    // No end date means today's date at midnight, local time.
                    employeeChangeLocation.ToDate = System.DateTime.Now.Date;
                }
                else
                {
                    employeeChangeLocation.ToDate = Convert.ToDateTime(ToDate);
                }
                // Zero or negative origin ids are sent as 0; for example, -1 becomes 0.
                if (FromLocationId > 0)
                {
                    employeeChangeLocation.FromLocationId = FromLocationId;
                }
                else
                {
                    employeeChangeLocation.FromLocationId = 0;
                }

                // The destination always comes from the session, so the posted ToLocationId does
                // not affect this search.
                employeeChangeLocation.ToLocationId = SecuritySession.UserProfile.LocationId;

                // When the user setting Hrm.IsFilterEmployeeSubLocationWise converts to true, the
                // session's store location is added to the filter; otherwise
                // EmployeeStoreLocationId keeps its default.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    {
                        employeeChangeLocation.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    }


                }


                // OrgId is passed both as an argument and inside the filter object.
                EmployeeChangeLocationDataList = await EmployeeChangeLocationObj.GetChangeLocation(SecuritySession.UserProfile.OrgId, employeeChangeLocation);

 
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Both lists come from two separate queries that use the same session organisation and
        /// location.
        /// </summary>
        private async Task LoadLocation()
        {
            ddlFromLocation = await _Common.GetFromLocationList();
            ddlToLocation = await _Common.GetToLocationList();
  

        }

    }
}
