/*
 * Razor page model that lists health counselling records, filtered by record number, counselling
 * date range and counselling type. OnGet loads the type and number dropdowns and then calls OnPost
 * directly. Because [BindProperty] does not bind on GET by default, that first search runs with a
 * zero number id, no dates and type 0. On a real post, OnPost turns the chosen number id into its
 * number text, runs the detail procedure and reloads both dropdowns for the re-rendered page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.HealthCounselling
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Kept so that each CommonFunction instance can be built with it.
        /// </summary>
        private readonly IConfiguration configuration;
        [BindProperty]
        public long ConnectNoId { get; set; }
        [BindProperty]
        public string ConnectNoName { get; set; }
        [BindProperty]
        public List<SelectListItem> ConnectNo { get; set; }
        /// <summary>
        /// Shown and edited as day/month/year. A null value stands for no bound and becomes
        /// 1900-01-01 in OnPost.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int HealthCounsellingTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> HealthCounsellingType { get; set; }
        [BindProperty]
        public List<GetSelectList> ConnectList { get; set; }
        /// <summary>
        /// Row shape for the records returned by sSupport.pHealthCounsellingGetDetail.
        /// </summary>
        public class GetSelectList
        {
            public Int64 ConnectId { get; set; }

            public Int64 Id { get; set; }
            public string Number { get; set; }

            public DateTime CounsellingDateTime { get; set; }
            public DateTime CounsellingFromDateTime { get; set; }
            public DateTime CounsellingToDateTime { get; set; }

            public int HealthCounsellingTypeId { get; set; }
            public string HealthCounsellingType { get; set; }
            public string DoctorEmployeeId { get; set; }
            public string Faculty { get; set; }
            public string NoOfEmployee { get; set; }
            public string Duration { get; set; }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
     : base(httpContextAccessor, _strConnectionString)
        {
            // This constructor has no try/catch, so a failure here propagates out of the
            // constructor.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.Other.HealthCounselling, strConnectionString);
            this.configuration = configuration;
            GetPermission();
        }

        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Built fresh on each access from the connection string and the stored configuration.
        /// </summary>
        private CommonFunction _commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, configuration);
            }
        }
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.HealthCounselling, BaseFrameworkBE.PermissionType.Create);
        }
        public async Task OnGet()
        {
            try
            {
                await LoadDropDowns();
                await FillConnetNoDropDown();
                // OnPost reloads both dropdowns again, so a GET queries each list twice.
                await OnPost();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task LoadDropDowns()
        {
            HealthCounsellingType = await _commonFunction.LoadHealthConnectTypeDropDown();
        }
        public async Task FillConnetNoDropDown()
        {
            string sQuery = "sCommon.pConnectNoGet";
            IEnumerable<SelectListItem> ddl = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()));
            // Copies the rows into a List so that ConnectNo holds a list rather than the query
            // result.
            this.ConnectNo = new List<SelectListItem>((ddl));
        }
        public async Task GetConnectNoList(Int64 _Id)
        {
            try
            {
                // The id is written into the SQL text. The "(Id = X or X = 0)" condition means id
                // 0 matches every row. Rows come newest Id first, so for id 0 the number read next
                // is that of the highest Id; for id 7 it is row 7's number.
                string strQuery = "Select * from [sSupport].[vUIHealthCounselling] (Nolock) Where (Id = " + _Id.ToString() + " or " + _Id.ToString() + " = 0) Order By Id DESC ";
                DataSet ds = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()));
                // Indexing Rows[0] throws when no row matches; the catch logs it and ConnectList
                // is left unchanged.
                ConnectNoName = ds.Tables[0].Rows[0]["Number"].ToString();
                var query = await clConnObj.ExecuteSQLAsync<GetSelectList>("sSupport.pHealthCounsellingGetDetail", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()));
                this.ConnectList = new List<GetSelectList>((query));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnPost()
        {
            try
            {
                // When no number is chosen, ConnectNoName keeps whatever value was posted for it,
                // and that value is used as the number filter.
                if (ConnectNoId != 0)
                {
                    // The id is known to be nonzero here, so the "or X = 0" branch never matches
                    // and only that record's number is read.
                    string strQuery = "Select * from [sSupport].[vUIHealthCounselling] (Nolock) Where (Id = " + ConnectNoId.ToString() + " or " + ConnectNoId.ToString() + " = 0) Order By Id DESC ";
                    DataSet ds = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()));
                    ConnectNoName = ds.Tables[0].Rows[0]["Number"].ToString();
                }

                Core.Business.Support.OtherBE.HealthCounselling objLDAPModel = new Core.Business.Support.OtherBE.HealthCounselling();
                // Example: FromDate 5 March 2024 is sent to the procedure as the string built with
                // "MM/dd/yyyy" from that date.
                objLDAPModel.CounsellingFromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
                objLDAPModel.CounsellingToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);
                objLDAPModel.HealthCounsellingTypeId = HealthCounsellingTypeId;
                objLDAPModel.HealthCounsellingNumber = ConnectNoName;
                // Every filter is sent on each search, including the 1900-01-01 dates and type 0
                // when nothing was chosen.
                var query = await clConnObj.ExecuteSQLAsync<GetSelectList>("sSupport.pHealthCounsellingGetDetail", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, objLDAPModel.HealthCounsellingNumber),
                    clConnObj.GetSqlParam("@rCounsellingFromDate", SqlDbType.Date, objLDAPModel.CounsellingFromDate.ToString("MM/dd/yyyy")),
                    clConnObj.GetSqlParam("@rCounsellingToDate", SqlDbType.Date, objLDAPModel.CounsellingToDate.ToString("MM/dd/yyyy")),
                    clConnObj.GetSqlParam("@rHealthCounsellingType", SqlDbType.Int, objLDAPModel.HealthCounsellingTypeId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                this.ConnectList = new List<GetSelectList>((query));
                // Reloads the option lists so the page rendered after the post has its options. If
                // the search above throws, these reloads are skipped.
                await FillConnetNoDropDown();
                await LoadDropDowns();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
