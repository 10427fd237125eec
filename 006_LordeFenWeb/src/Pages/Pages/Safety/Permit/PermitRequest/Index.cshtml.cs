/*
 * Backs the permit request page by filling three dropdowns and a list of permit request rows, all
 * filtered by the signed-in user's organisation and store location from SecuritySession. The
 * constructor sets the connection string, the screen title and the create, edit and delete flags
 * once per page instance. OnPost takes the chosen template and worker profile from the form, then
 * reloads the dropdowns, looks up the worker's display name and re-runs the stored procedure with
 * those ids. The page is rebuilt from the database on every request, not kept between requests.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using Task = System.Threading.Tasks.Task;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitRequest
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), and every clConn made by
        /// clConnObj is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Set by GetPermission during construction. They stay false if construction throws before
        /// that call, because the exception is only logged.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        #region Properties
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int PermitId { get; set; }
        [BindProperty]
        public int PermiTemplateId { get; set; }
        [BindProperty]
        public bool IsPost { get; set; }
        [BindProperty]
        public int WorkerProfileId { get; set; }
        [BindProperty]
        public string WorkerProfileName { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public List<GetSelectList> PermitSectionList { get; set; }
        [BindProperty]
        public List<SelectListItem> PermitTemplateList { get; set; }
        [BindProperty]
        public List<SelectListItem> WorkerProfileList { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPermitSection { get; set; }
        /// <summary>
        /// Row type that the stored procedure's result is read into through
        /// ExecuteSQLAsync&lt;GetSelectList&gt;.
        /// </summary>
        public class GetSelectList
        {
            public string ParameterTemplate { get; set; }
            public string PermitNumber { get; set; }
            public string PermitSection { get; set; }
            public int ParameterId { get; set; }
            public int TemplateId { get; set; }
            public int WorkerProfileId { get; set; }
            public long RequestId { get; set; }
            public int PermitSectionId { get; set; }
            public string Question { get; set; }
            public string AnswerType { get; set; }
            public string WorkerName { get; set; }
            public int PermitStatusId { get; set; }
            public string PermitStatus { get; set; }
            public bool IsMandatory { get; set; }
            public int AnswerTypeId { get; set; }
      }
        #endregion

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // This has to run first, because SetScreenTitle is passed this field.
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SafetyScreenId.Permit.PermitRequest, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the page is still constructed, possibly without a
                // title or permissions.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private clConn clConnObj
        {
            get
            {
                // A new clConn is built on each read. A method that reads clConnObj several times,
                // as FillPermitSectionList does, therefore works with separate instances.
                return new clConn(this.strConnectionString);
            }
        }
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Permit.PermitRequest, (BaseFrameworkBE.PermissionType)BaseFrameworkBE.PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Permit.PermitRequest, (BaseFrameworkBE.PermissionType)BaseFrameworkBE.PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Permit.PermitRequest, (BaseFrameworkBE.PermissionType)BaseFrameworkBE.PermissionType.Delete);
        }
        public async Task OnGet()
        {
            // Unlike OnPost, there is no try/catch here, so a failing database call is not caught
            // on GET.
            await FillPermitSectionList();
            await LoadDropDown();
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // If a step throws, the later steps are skipped, but Page() is still returned with
                // whatever was already filled.
                await LoadDropDown();
                await FillWorkProfileName(WorkerProfileId);
                await FillPermitSectionList();
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        public async Task FillPermitSectionList()
        {
            List<GetSelectList> selectLists = new List<GetSelectList>();
            // Ids are passed as strings, with SqlDbType.Int alongside; for example, template 7 is
            // sent as "7".
            var dt = await clConnObj.ExecuteSQLAsync<GetSelectList>("[sPermit].[pPermitRequestListGetNew]", CommandType.StoredProcedure,

                    clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, this.PermiTemplateId.ToString()),
                    clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.Int, this.WorkerProfileId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            selectLists = dt.ToList();
            this.PermitSectionList = selectLists;
        }
        public async Task FillWorkProfileName(int WorkProfileId)
        {
            string name = "";
            // The command text comes from mr.auhs.s and runs as CommandType.Text, with the ids
            // supplied as parameters.
            string query = mr.auhs.s;
            // The test reads the bound WorkerProfileId property, not the WorkProfileId argument.
            // When it is 0, no query runs and the name becomes the empty string.
            if (WorkerProfileId != 0)
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(query, CommandType.Text,
                      clConnObj.GetSqlParam("@rWorkProfile", SqlDbType.Int, this.WorkerProfileId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                name = result;

            }
            this.WorkerProfileName = name;
        }
        public async Task LoadDropDown()
        {

            try
            {
                // The three scripts are joined into one batch, so a single round trip returns
                // three result sets. Their order decides which table feeds which list below.
                string script = mr.aupl.s;
                script += mr.aqov.s;
                script += mr.aqow.s;
                var ds = await clConnObj.getDataSetAsync(script, CommandType.Text,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));

                // If the batch returns fewer than three tables, indexing throws and the catch logs
                // it. Any list not yet assigned keeps its earlier value, which is null on a fresh
                // instance.
                PermitTemplateList = DatasetTolist(ds.Tables[0]);
                WorkerProfileList = DatasetTolist(ds.Tables[1]);
                ddlPermitSection = DatasetTolist(ds.Tables[2]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each row must have Value and Text columns. It returns null, not an empty list, when the
        /// table is null, has no rows, or lacks a column.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> holder = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    holder = (from r in dt.AsEnumerable()
                              select new SelectListItem
                              {
                                  // ToString turns a DBNull cell into an empty string, so a null
                                  // value still yields an item.
                                  Value = r["Value"].ToString(),
                                  Text = r["Text"].ToString()
                              }).ToList();

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return holder;
        }





    }
}
