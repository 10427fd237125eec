/*
 * Lists the verticals of the user's organisation, filtered by code, title and sector. Both OnGet
 * and OnPost call SearchData, so the first load queries with empty filters and a post applies the
 * filters the user submitted. The constructor resolves the connection string, hdnNavId, the screen
 * title and the Create permission, and AllowCreate is exposed for the page. Failures anywhere are
 * logged rather than shown, which leaves the list or dropdown unset.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.VerticalMaster
{
    public class IndexModel : MasterPageModel
    {
        #region ----Constructor----
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) :
            base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.VerticalMaster, strConnectionString);
            GetPermission();
        }
        #endregion

        #region ----Common----
        public string ScreenName { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        /// <summary>
        /// The list stays null until SearchData succeeds, and it remains null if the query throws.
        /// </summary>
        public List<Core.Business.Hrm.EmployeeBE.VerticalMaster> verticalMastersList;
        /// <summary>
        /// Each access constructs a new VerticalMasterDB from the resolved connection options.
        /// </summary>
        private VerticalMasterDB _CommonDB { get { return new VerticalMasterDB(strConnectionString); } }
        public VerticalMasterCommon _Common { get { return new VerticalMasterCommon(strConnectionString); } }
       
        #endregion


        #region ----Binding Porperties----
        [BindProperty]
        public string SearchCode { get; set; }

        [BindProperty]
        public string SearchTitle { get; set; }

        [BindProperty]
        public int SectorSearchId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSectorSearch { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
       
        [BindProperty]
        public string IsObsolete { get; set; }


        #endregion


        #region ----Methods----
        public async Task SearchData()
        {
            try
            {
                // Filters are normalised before the query: null strings become "" and a sector of
                // zero or less becomes 0. For example, SearchCode null, SearchTitle "Ret" and
                // SectorSearchId -1 are sent as ("", "Ret", 0) with record id 0.
                var systemMaster = await _CommonDB.GetVerticalMasterMasterDetails(SecuritySession.UserProfile.OrgId, 0,SearchCode??"",SearchTitle??"",SectorSearchId>0?SectorSearchId:0);
                verticalMastersList = systemMaster;
                // The dropdown loads after the query, so if the query throws, the dropdown is left
                // unloaded as well.
                ddlSectorSearch=await _Common.LoadDropDown();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion


        #region ----Common Methods----

        private void GetPermission()
        {
            try
            {
                // Unlike Create, a failing check here is logged and swallowed, which leaves
                // AllowCreate false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.VerticalMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// SearchData catches its own exceptions, so this outer catch only sees errors raised
        /// outside it.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await SearchData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// A post re-runs the same search using the bound filter properties.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await SearchData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        #endregion
    }
}
