/*
 * Razor page model for an employee document search screen. At construction it resolves connection
 * settings, the screen title and the create permission. OnGet shows one-shot TempData messages,
 * and the page's script calls a set of JSON POST handlers. Most handlers parse the request body
 * into a JObject and scope their query by the organisation and location in the session profile.
 * They run the query through ExaminationDB or a stored procedure via clConn and return the first
 * result table as a JSON array or a scalar. The document search and delete handlers also write an
 * audit entry.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee
{
    public class EmployeeDocumentSearchModel : MasterPageModel
    {

        #region Properties

        /// <summary>
        /// The constructor assigns this from getconnectionstring(configuration), replacing the
        /// injected options passed to the base. clConnObj and _ExaminationDB both read it, so it
        /// must be set before either is used.
        /// </summary>
        public Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionStrings;
        private readonly Microsoft.Extensions.Options.IOptions<Core.AppSettings> appSetting;
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment environment;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }

        [Microsoft.AspNetCore.Mvc.BindProperty]
        public int Id { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string Code { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string Name { get; set; }
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string Document { get; set; }

        /// <summary>
        /// Each access builds a new clConn from the current strConnectionStrings. A handler that
        /// reads this property several times works with several separate instances.
        /// </summary>
        public Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionStrings);
            }
        }

        #region BusinessLogic Class calling

        /// <summary>
        /// Like clConnObj, each access constructs a fresh ExaminationDB with the connection strings
        /// and app settings.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB _ExaminationDB { get { return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionStrings, appSetting); } }
        #endregion

        #endregion
        /// <summary>
        /// OnGet fills Message and ErrorMessage from TempData. The private setters keep them out of
        /// reach of other classes.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string Message { get; private set; } = "";
        [Microsoft.AspNetCore.Mvc.BindProperty]
        public string ErrorMessage { get; private set; } = "";

        #region Constructor

        /// <summary>
        /// Order matters here. strConnectionStrings is assigned before SetScreenTitle, which
        /// receives it, and GetPermission runs once all fields are set.
        /// </summary>
        public EmployeeDocumentSearchModel(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.Extensions.Options.IOptions<Core.AppSettings> appSetting, Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.EmployeeDocumentSearch, strConnectionStrings);
            this.appSetting = appSetting;
            environment = _environment;
            GetPermission();
        }

        #endregion

        /// <summary>
        /// Only AllowCreate is computed here. AllowEdit and AllowDelete keep their default of false
        /// in this class.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeDocumentSearch, Core.Framework.BaseFrameworkBE.PermissionType.Create);
        }

        #region Page Handler

        public void OnGet()
        {
            // After copying a message, the TempData entry is cleared so a later GET does not show
            // it again.
            if (TempData["Message"] != null)
            {
                Message = TempData["Message"].ToString();
                TempData["Message"] = null;
            }

            if (TempData["ErrorMessage"] != null)
            {
                ErrorMessage = TempData["ErrorMessage"].ToString();
                TempData["ErrorMessage"] = null;
            }
        }

        /// <summary>
        /// Returns the session organisation id as a string. The result is "0" when there is no user
        /// profile and an empty string if an exception is logged.
        /// </summary>
        public Microsoft.AspNetCore.Mvc.JsonResult OnPostGetOrgId()
        {
            try
            {
                string result = "0";
                if (SessionHelper.SecuritySession.UserProfile != null)
                {
                    result = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                }
                return new Microsoft.AspNetCore.Mvc.JsonResult(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new Microsoft.AspNetCore.Mvc.JsonResult("");
            }
        }

        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPostBindEmployees([Microsoft.AspNetCore.Mvc.FromBody] dynamic Obj)
        {
            dynamic dynamicObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            // A "?" in the code is turned into a backslash before the search. For example, "AB?12"
            // becomes "AB\12".
            var empcode = dynamicObj.code.ToString().Replace("?", "\\");
            // pageindex arrives as JSON and is converted with Convert.ToInt32, so a non-numeric
            // value throws a FormatException.
            var pageindex = Convert.ToInt32(dynamicObj.pageindex.ToString());
            var name = dynamicObj.name.ToString();

            // The employee list is limited to the organisation and location of the signed-in
            // user's profile.
            System.Data.DataSet dsData = await this._ExaminationDB.BindEmployees(SessionHelper.SecuritySession.UserProfile.OrgId, pageindex, empcode, name, SessionHelper.SecuritySession.UserProfile.LocationId);

            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSONArray(dsData.Tables[0], false));
        }

        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPostGetEmployeeId([Microsoft.AspNetCore.Mvc.FromBody] dynamic Obj)
        {
            dynamic dynamicObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            var empcode = dynamicObj.empcode.ToString();

            System.Data.DataSet dsData = await this._ExaminationDB.GetEmployeeId(empcode, SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.LocationId);
            // Stays 0 when the lookup returns no rows. Otherwise it is the first row's Id column
            // parsed as a long, so an Id of "1057" yields 1057.
            long Ids = 0;
            if (dsData.Tables[0].Rows.Count > 0)
            {
                Ids = (long.Parse(dsData.Tables[0].Rows[0]["Id"].ToString()));
            }
            return new Microsoft.AspNetCore.Mvc.JsonResult(Ids);
        }

        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPostCheckExaminationDone([Microsoft.AspNetCore.Mvc.FromBody] dynamic Obj)
        {
            dynamic dynamicObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            var empid = Convert.ToInt64(dynamicObj.empid.ToString());
            var roundId = Convert.ToInt32(dynamicObj.roundid.ToString());
            // The last two arguments are fixed literals and are passed unchanged to
            // CheckExaminationDone.
            System.Data.DataSet dsData = await this._ExaminationDB.CheckExaminationDone(empid, roundId, 1, 95);

            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSONArray(dsData.Tables[0], false));
        }

        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPostGetAllEmployeeDetailById([Microsoft.AspNetCore.Mvc.FromBody] dynamic Obj)
        {
            dynamic dynamicObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            // empid is read from the body and converted to a long, matching the
            // GetAllEmployeeDetailById parameter.
            var Id = Convert.ToInt64(dynamicObj.empid.ToString());


            System.Data.DataSet dsData = await this._ExaminationDB.GetAllEmployeeDetailById(Id, SessionHelper.SecuritySession.UserProfile.OrgId);

            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSONArray(dsData.Tables[0], false));
        }

        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPostGetDocuments([Microsoft.AspNetCore.Mvc.FromBody] dynamic Obj)
        {
            dynamic dynamicObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            // The code gets the same "?"-to-backslash replacement as OnPostBindEmployees, so both
            // searches treat typed codes alike.
            var sDropDownValue1 = dynamicObj.code.ToString().Replace("?", "\\");
            var sDropDownValue2 = dynamicObj.Name.ToString();
            var sDropDownValue3 = dynamicObj.DocName.ToString();

            // Read and delete rights are checked per request and sent to the procedure as bit
            // parameters. They are built from bool.ToString(), which gives "True" or "False".
            bool readpermission = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeDocumentSearch, Core.Framework.BaseFrameworkBE.PermissionType.Read);
            bool deletepermission = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeDocumentSearch, Core.Framework.BaseFrameworkBE.PermissionType.Delete);

            // Location scoping here uses the profile's StoreLocationId, whereas the ExaminationDB
            // calls use LocationId.
            System.Data.DataSet ds = await clConnObj.getDataSetAsync("[sHrm].[pGetEmployeeDocuments]", System.Data.CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@code", System.Data.SqlDbType.VarChar, 300, sDropDownValue1),
                                   clConnObj.GetSqlParam("@Name", System.Data.SqlDbType.VarChar, 300, sDropDownValue2),
                                    clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, readpermission.ToString()),
               clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deletepermission.ToString()),
               clConnObj.GetSqlParam("@DocName", System.Data.SqlDbType.VarChar, 300, sDropDownValue3),
                clConnObj.GetSqlParam("@StoreLocationId", System.Data.SqlDbType.Int, 300, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                                );
            // The audit entry is written after the query returns, so a failing query records no
            // search activity.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)(Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.EmployeeDocumentSearch), "Search", 0, "");

            return new Microsoft.AspNetCore.Mvc.JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }

        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> OnPostGetdeleteDocs([Microsoft.AspNetCore.Mvc.FromBody] dynamic Obj)
        {
            try
            {
                // Permission is checked before the body is parsed. A denied request gets an empty
                // string, the same response as a caught exception.
                if (!LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeDocumentSearch, Core.Framework.BaseFrameworkBE.PermissionType.Delete))
                {
                    return new Microsoft.AspNetCore.Mvc.JsonResult("");
                }
                dynamic dynamicObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                var sDropDownValue1 = dynamicObj.id.ToString();
                // The procedure deletes the document row by id and returns its EmployeeId, Code
                // and DocumentName. If no row comes back, Rows[0] throws and the catch returns an
                // empty string.
                System.Data.DataSet ds = await clConnObj.getDataSetAsync("[sHrm].[pdeleteEmployeeDocsById]", System.Data.CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, sDropDownValue1)

                                                     );

                Int32 orgid = SessionHelper.SecuritySession.UserProfile.OrgId;
                string ids = ds.Tables[0].Rows[0]["EmployeeId"].ToString();
                string Code = ds.Tables[0].Rows[0]["Code"].ToString();
                string docname = ds.Tables[0].Rows[0]["DocumentName"].ToString();
                string path = "/Content/";
                // ext is the second dot-separated segment of the stored name. "scan.pdf" gives
                // "pdf" and "a.b.pdf" gives "b". A name with no dot throws, and that happens after
                // the row has already been deleted.
                string ext = docname.Split('.')[1];
                string imgpath = "";
                // With orgid 3, EmployeeId 42 and docname "scan.pdf", this yields
                // "/Content/3/EmployeeAllDocuments/42/scan.pdf".
                imgpath = path + orgid + "/EmployeeAllDocuments/" + ids + "/" + docname;

                // For a listed extension the file is left on disk and only an error is logged,
                // while the database row stays deleted. The comparison is case-sensitive, so "JS"
                // is not matched.
                if (ext == "aspx" || ext == "config" || ext == "ashx" || ext == "js" || ext == "css" || ext == "ascx" || ext == "master" || ext == "rpt" || ext == "rdlc" || ext == "cs" || ext == "dll" || ext == "asax" || ext == "xsd")
                {
                    Serilog.Log.Error("InValid Extention");
                }
                else
                {
                    // The relative path already starts with "/", so it is appended directly to
                    // WebRootPath.
                    string Img = environment.WebRootPath + imgpath;
                    // A missing file is skipped without error, so the handler still reports
                    // success.
                    if (System.IO.File.Exists(Img))
                    {
                        System.IO.File.Delete(Img);
                    }
                }

                // The audit entry is logged after the file step, and only then is "Ok" returned to
                // the client.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)(Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.EmployeeDocumentSearch), "Delete", 0, "");

                return new Microsoft.AspNetCore.Mvc.JsonResult("Ok");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult("");
            }
        }
    }

    #endregion
}
