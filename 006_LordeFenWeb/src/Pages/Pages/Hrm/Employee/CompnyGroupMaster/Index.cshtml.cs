/*
 * Backs the list page for company group records. GET and POST both run OnSearchData. It queries
 * the records for the session's organization, filtered by the bound Code, Title and VerticalId,
 * and then reloads the vertical drop-down. The constructor resolves connection options, hdnNavId,
 * the screen title and the create permission before either handler runs.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using System.Data;
using System;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.Extensions.Logging;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompnyGroupMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Taken from configuration in the constructor. The data and helper properties read it on
        /// every access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        /// <summary>
        /// Property for Create persmission
        /// </summary>
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }


        /// <summary>
        /// Property for CompanyGroupMaster Title
        /// </summary>
        [BindProperty]
        public string Title { get; set; } = default!;

        /// <summary>
        /// The filter properties carry no Required attribute, so an empty search form still posts
        /// and runs the search.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int VerticalId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }

        /// <summary>
        /// Filled by OnSearchData with the rows the view lists.
        /// </summary>
        [BindProperty]
        public List<CompanyGroupMaster> companyGroupMasters { get; set; }



  

        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // Here hdnNavId is read before the title lookup. An exception in any step skips
                // the remaining steps and is only logged.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CompanyGroupMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }


        private void GetPermission()
        {
            try
            {
                // AllowCreate is only computed and exposed here; no handler in this model checks
                // it.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public CompanyGroupMasterDB CompanyGroupMasterDb
        {
            get
            {
                return new CompanyGroupMasterDB(strConnectionString);
            }
        }





        public CommonCompanyGroupMaster _Common
        {
            get
            {
                return new CommonCompanyGroupMaster(strConnectionString);
            }
        }


        /// <summary>
        /// It will support to load default value in Index page.
        /// </summary>
        public async Task OnGet()
        {
            // On GET no properties are bound, so the search runs with empty Code and Title and
            // with VerticalId 0.
            await OnSearchData();
        }

        /// <summary>
        /// It is used to Search the DataTable 
        /// </summary>
        public async Task OnPost()
        {

            // A POST runs the same search with the filter values the user entered.
            await OnSearchData();

        }

        /// <summary>
        /// To Get SearchData
        /// </summary>
        public async Task OnSearchData()
        {
            try
            {
                // Null filters become empty strings, and a VerticalId of zero or below becomes 0;
                // the record id is fixed at 0. For example, a post with only Title "North" sends
                // Code "", Title "North" and VerticalId 0.
                var result = await CompanyGroupMasterDb.GetCompanyGroupMasterMasterDetails(SecuritySession.UserProfile.OrgId, 0, Code == null ? "" : Code, Title == null ? "" : Title,
                      VerticalId > 0 ? VerticalId : 0
                       );
                companyGroupMasters = result;
               
                // The drop-down is loaded after the list. If the search throws, neither property
                // is set, and both stay null for the view.
                ddlVertical = await _Common.DropDownComapnyGroupMaster();
               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
    }
}
