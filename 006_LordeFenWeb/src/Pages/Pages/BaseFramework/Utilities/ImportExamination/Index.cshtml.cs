/*
 * Serves a page where a user picks a store location, round group and round, downloads the rows
 * from the missing-parameter procedure as an .xls file, and saves missing examination values one
 * record at a time. OnGet fills the round group and store location lists from SQL in QueryBuild.
 * The Round and RoundGroupChanges GET handlers return dependent list items as JSON when the client
 * changes a selection. OnPostTestParameter runs the same procedure as the export and takes the
 * first row matching one client record. It either returns that row as is or first writes its
 * Comments value through pPrimaryExaminationSave. Organization, user and store ids come from
 * SecuritySession.UserProfile, and every database call goes through properties bound to the
 * connection string set in the constructor.
 */
using Autofac;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportExamination
{
    using ExaminationImports = LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports.ExaminationImports;
    public partial class IndexModel : MasterPageModel
    {
        #region Constructors
        /// <summary>
        /// Hides the base member of the same name; it is filled once in the constructor from
        /// SetScreenTitle.
        /// </summary>
        public new string ScreenName { get; set; }
        public bool AllowEdit;
        public bool AllowCreate;
        [BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }
        /// <summary>
        /// new hides an inherited ExaminationTypeId, so code typed as MasterPageModel reads the
        /// base value, not this bound one.
        /// </summary>
        [BindProperty]
        public new int ExaminationTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> storelocationList { get; set; }
        /// <summary>
        /// LoadStoreLoaction preselects this to the session user's store; on a POST it is bound
        /// from the form instead, since BindProperty binds only non-GET requests unless SupportsGet
        /// is set.
        /// </summary>
        [BindProperty]
        public int storeLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundList { get; set; }
        [BindProperty]
        public int RoundId { get; set; }

        [BindProperty]
        public List<SelectListItem> RoundGroupList { get; set; }
        /// <summary>
        /// OnPostExport checks this, and a value of zero or less stops the export before any
        /// database call.
        /// </summary>
        [BindProperty]
        public int RoundGroupId { get; set; }


        [BindProperty]
        public int Examid { get; set; }

        public string Validation { get; set; }
        [BindProperty]
        public string listrecord { get; set; }
        IWebHostEnvironment Env;
        /// <summary>
        /// Holds the result of OnPostBindDropDowns only for that request, because page model
        /// instances are created per request.
        /// </summary>
        [BindProperty]
        public DataSet dtExaminationData { get; set; }

        [BindProperty]
        public DataSet ResultDs { get; set; }
        private readonly IHttpContextAccessor context;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appset;

        [BindProperty]
        public bool isHidden { get; set; }

        private readonly int ImportExaminationMAXLimit;
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IOptions<AppSettings> _appset, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            Env = _environment;
            // Every data-access property below uses this value from
            // getconnectionstring(configuration), not the injected _strConnectionString that goes
            // to the base constructor.
            strConnectionString = getconnectionstring(configuration); ;
            // Must run after the assignment above, because SetScreenTitle reads
            // this.strConnectionString, which would still be null if the lines were swapped.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportExamination, this.strConnectionString);
            context = httpContextAccessor;
            appset = _appset;


            // int.Parse throws, and the page cannot be created, when the configured value is not a
            // whole number.
            ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.ImportExaminationMAXLimit"));
        }
        #endregion
        #region DatabaseAccess
        /// <summary>
        /// Each read of these properties builds a new data-access object over strConnectionString,
        /// so one statement such as getDataSetAsync with GetSqlParam arguments uses several
        /// separate instances and no state is kept between calls.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }
        ExaminationDiagnosisDB EDObject { get { return new ExaminationDiagnosisDB(strConnectionString); } }
        ImportExaminationDB IEObject { get { return new ImportExaminationDB(strConnectionString); } }
        ExaminationDB objExam { get { return new ExaminationDB(strConnectionString, appset); } }
        CommonMasterDB CommonMasterService { get { return new CommonMasterDB(strConnectionString); } }
        LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB SecurityService
        { get { return new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB(strConnectionString, context); } }
        #endregion
        #region Events
        /// <summary>
        /// Loads the two lists one after the other; each query is awaited before the next one
        /// starts.
        /// </summary>
        public async Task OnGet()
        {
            await LoadRoundGroup();
            await LoadStoreLoaction();
        }

        /// <summary>
        /// Calls pExaminationMainTypeGet with the user's organization id and returns its first
        /// result table as JSON; the procedure must return at least one table or Tables[0] throws.
        /// </summary>
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            DataSet dstest  = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGet", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            dtExaminationData = dstest;

            return new JsonResult(clConnObj.DataTableToJSON(dtExaminationData.Tables[0]));
        }

        /// <summary>
        /// Fills the store location list from StoreLocationQuery using organization, user and store
        /// ids, then preselects the entry whose Value equals the session store location.
        /// </summary>
        public async Task LoadStoreLoaction()
        {
            QueryBuild Query = new QueryBuild();

            SqlParameter[] rParam = new SqlParameter[]{
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),                
                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()) };


            string sqry = Query.StoreLocationQuery;
            IEnumerable<SelectListItem> clist = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqry, CommandType.Text, rParam);
            storelocationList = clist.ToList();
            if (storelocationList != null && storelocationList.Count > 0)
            {
                // With Values "3" and "7" and session store 7, storeLocationId becomes 7; with no
                // match it keeps 0. Each Value checked before the match must be numeric for
                // Convert.ToInt32.
                foreach (var store in storelocationList)
                {
                    if (Convert.ToInt32(store.Value) == SecuritySession.UserProfile.StoreLocationId)
                    {
                        storeLocationId = Convert.ToInt32(store.Value);
                        break; //added break here because once the value is assigned..loop processing can be stopped as the first instance is enough to fulfill the condition
                    }

                }
            }

        }

        /// <summary>
        /// The query gets only the organization id, so the round groups shown are not narrowed by
        /// store or user.
        /// </summary>
        public async Task LoadRoundGroup()
        {
            QueryBuild Query = new QueryBuild();

            SqlParameter[] rParam = new SqlParameter[]{
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),             
                 };

            string qry = Query.RoundGroupQuery;
            IEnumerable<SelectListItem> clist = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text, rParam);
            RoundGroupList = clist.ToList();

        }


        /// <summary>
        /// Runs for handler=Round on a GET. Both ids come from the query string, not from the bound
        /// properties, and the result also replaces RoundList for this request only.
        /// </summary>
        public async Task<JsonResult> OnGetRound(int StoreLocationId, int RoundGroupId)
        {
            QueryBuild Query = new QueryBuild();

            SqlParameter[] rParam = new SqlParameter[]{
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundGroupId.ToString()) };

            string qry = Query.RoundQuery;
            IEnumerable<SelectListItem> clist = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text, rParam);
            RoundList = clist.ToList();

            return new JsonResult(RoundList);
        }
        /// <summary>
        /// Reloads the round group list for the chosen group id and returns it as JSON, replacing
        /// RoundGroupList for this request.
        /// </summary>
        public async Task<JsonResult> OnGetRoundGroupChanges( int RoundGroupId)
        {
            QueryBuild Query = new QueryBuild();

            SqlParameter[] rParam = new SqlParameter[]{
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),                
                 clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundGroupId.ToString()) };

            string qry = Query.RoundGroupChangeQuery;
            IEnumerable<SelectListItem> clist = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text, rParam);
            RoundGroupList = clist.ToList();

            return new JsonResult(RoundGroupList);
        }
        #region New Post 
        /// <summary>
        /// Exports for the posted RoundId, RoundGroupId and storeLocationId. Only RoundGroupId is
        /// checked, so an unset round reaches the procedure as 0.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                if (RoundGroupId <= 0)
                {
                    TempData["ErrorMessage"] = "No Record Found";
                    // Page() renders from this request's properties, so both lists are reloaded
                    // here to redisplay the dropdowns with the error.
                    await LoadRoundGroup();
                    await LoadStoreLoaction();
                    return Page();
                }

                DataSet ds = await clConnObj.getDataSetAsync("sExamination.PHelathIndexMissingParameterNew", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, RoundId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, storeLocationId.ToString())
                    );
                // The export runs when CheckDsIsNull returns true; otherwise the user is
                // redirected with a no-records message.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    try
                    {
                       // Moves these five columns into the given order before the data set is
                       // turned into spreadsheet bytes.
                       CommonDataTableExtensions.SetColumnsOrder(ds.Tables[0], new string[] {
    "StoreLocation",
    "EmployeeCode",
    "EmployeeName",
    "MissingParameterName",
    "Setup"
});

                        byte[] lstStreamString = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        string Status = LordeFen.Core.Common.Common.CheckNullString(lstStreamString);
                        // Each path through this check returns the same File result, so the
                        // download does not depend on Status.
                        if (Status != "")
                        {
                            if (lstStreamString.Length == 0)
                            
                               return File(lstStreamString, "application/text", "TestParameter-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                            
                        }
                        // The file name stamps the server's local time using hh, the 12-hour hour
                        // with no AM/PM marker.
                        return File(lstStreamString, "application/text", "TestParameter-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {
                        // A failure during column ordering or conversion is logged and redirects
                        // to Index; TempData keeps the message across that redirect.
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Expects a JSON body with EmployeeData, SetupData, FrequencyData and ProductData arrays.
        /// Only element 0 of each is read, and SetupData needs at least three elements or indexing
        /// throws.
        /// </summary>
        public async Task<JsonResult> OnPostTestParameter([FromBody] dynamic str)
        {
            string[] EmployeeValues = str.EmployeeData.ToObject<string[]>();
            string[] SetupValues = str.SetupData.ToObject<string[]>();
            string[] FrequencyValues = str.FrequencyData.ToObject<string[]>();
            string[] ProductValues = str.ProductData.ToObject<string[]>();

            int setupId = 0;
            int setupGroupId = 0;
            int StoreLocationId = 0;
            // SetupValues[0] and [1] must be integer strings for Convert.ToInt32. SetupValues[2]
            // must hold a dash before the id, so "Main-12" gives 12, while a value without a dash
            // throws.
            if (SetupValues[0] != null)
                setupId = Convert.ToInt32(SetupValues[0].ToString());
            if (SetupValues[1] != null)
                setupGroupId = Convert.ToInt32(SetupValues[1].ToString());
            if (SetupValues[2] != null)
                StoreLocationId = Convert.ToInt32(SetupValues[2].ToString().Split('-')[1]);

            DataSet ds = new DataSet();
            // Without a first employee value the procedure is not called, ds has no tables, and
            // the handler falls through to the empty data response.
            if (EmployeeValues.Length > 0 && EmployeeValues[0]!="")
            {
                ds = await clConnObj.getDataSetAsync("sExamination.PHelathIndexMissingParameterNew", CommandType.StoredProcedure,
  clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, setupId.ToString()),
   clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, setupGroupId.ToString()),
   clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, StoreLocationId.ToString())
   );

            }
            if (ds != null && ds.Tables.Count > 0)
            {
    // Sets CanUpdateFlag on each row that has no comments and whose _Value mentions neither
    // completion marker.
    foreach (DataRow dr in ds.Tables[0].Rows)
    {   
        if (Convert.ToBoolean(dr["HasCommentsFlag"]) == false && 
            dr["_Value"].ToString().Contains("Basic Examination Completed") == false &&
            dr["_Value"].ToString().Contains("BE.TEMPLATEDONE") == false)
        {
            dr["CanUpdateFlag"] = 1;
        }
    }

                // Clone copies the columns only, so __regSetup starts empty and collects the
                // matching rows.
                DataTable __regSetup = ds.Tables[0].Clone();

                String sReqval = "";
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                try { 
                        // A row matches when the employee code, the text before the first '-' of
                        // SetupValues[0], the missing parameter name and the exam parameter name
                        // all equal the request. It must also have no comments or carry a marker;
                        // here the completion text must equal _Value exactly, while the template
                        // marker only needs to be contained.
                        if (Convert.ToString(dr["EmployeeCode"]) == (Convert.ToString(EmployeeValues[0]))
                        && Convert.ToString(dr["Setup"]) == (Convert.ToString(SetupValues[0].Split('-')[0]))
                        && Convert.ToString(dr["MissingParameterName"]) == (Convert.ToString(FrequencyValues[0]))
                        && Convert.ToString(dr["ExamParameterName"]) == (Convert.ToString(ProductValues[0]))
                         && (Convert.ToBoolean(dr["HasCommentsFlag"]) == false || Convert.ToString(dr["_Value"])== "Basic Examination Completed" || Convert.ToString(dr["_Value"]).Contains("BE.TEMPLATEDONE")))
                        {

                                    __regSetup.Rows.Add(dr.ItemArray);
                                    // Only the copied row changes; the row in ds keeps its own
                                    // HasValueFlag.
                                    __regSetup.Rows[__regSetup.Rows.Count - 1]["HasValueFlag"] = false;
                                    // When several rows match, sReqval ends with the ExamType of
                                    // the last one.
                                    sReqval = Convert.ToString(dr["ExamType"]);


                                }
                    }
                            catch (Exception ex)
                            {
                                // A row that fails to convert is logged and skipped, and the loop
                                // goes on with the next row.
                                Log.Error(ex, ex.Message);
                            }

                        }
                   
                        
                        // From here on only the first matching row is used, even if more rows
                        // matched.
                        if (__regSetup.Rows.Count > 0)
                        {
                                    // Given the match rule above, the else branch is reached only
                                    // for rows with no comments and neither marker, the same rows
                                    // flagged CanUpdateFlag. Commented or marked rows are returned
                                    // without saving.
                                    if (__regSetup.Rows[0]["_Value"].ToString().Contains("Basic Examination Completed") 
                                    || __regSetup.Rows[0]["HasCommentsFlag"].ToString() == "True" || __regSetup.Rows[0]["_Value"].ToString().Contains("BE.TEMPLATEDONE"))
                                    {
                                        // The response shows the Comments column under _Value, not
                                        // the row's own _Value.
                                        HCMLExamImportDetails
                                        _registerSetup = new HCMLExamImportDetails
                                        {
                                            SlNo = __regSetup.Rows[0]["SlNo"].ToString(),
                                            EmployeeCode = __regSetup.Rows[0]["EmployeeCode"].ToString(),
                                            EmployeeName = __regSetup.Rows[0]["EmployeeName"].ToString(),
                                            Setup = __regSetup.Rows[0]["Setup"].ToString(),
                                            ExamParameterName = __regSetup.Rows[0]["ExamParameterName"].ToString(),
                                            MissingParameterName = __regSetup.Rows[0]["MissingParameterName"].ToString(),
                                            HasCommentsFlag= Convert.ToBoolean(__regSetup.Rows[0]["HasCommentsFlag"]),
                                            StoreLocation = __regSetup.Rows[0]["StoreLocation"].ToString(),
                                             _Value = __regSetup.Rows[0]["Comments"].ToString(),
                                             HasValueFlag= Convert.ToBoolean(__regSetup.Rows[0]["HasValueFlag"]) ,
                                        };
                                        __regSetup.Rows[0].Delete();
                                        List<HCMLExamImportDetails> _lstregSetup = new List<HCMLExamImportDetails>();
                                            _lstregSetup.Add(_registerSetup);
                                            return new JsonResult(new { data = _lstregSetup });
                                    }
                                    else
                                    {
                                        // Convert.ToString gives an empty string for a null or
                                        // DBNull TemplateID; ExamId then stays 0 and the save is
                                        // called with examination id 0.
                                        string TemplateID = Convert.ToString(__regSetup.Rows[0]["TemplateID"])?? "0";
                                    
                                        int ExamId = 0 ;
                                        if (!string.IsNullOrEmpty(TemplateID))
                                        {
                                        // Finds the examination from template, employee and store
                                        // location ids; TemplateID must be an integer string or
                                        // Convert.ToInt32 throws.
                                        ExamId = IEObject.GetExaminationDetailsBasedOnExteranlParameters(Convert.ToInt32(TemplateID), Convert.ToInt32(__regSetup.Rows[0]["EmployeeID"]), Convert.ToInt32(__regSetup.Rows[0]["StoreLocationId"]));   
                                        }

                                        // Saves the row's Comments as the parameter value under
                                        // the current user. The response below is built from the
                                        // source row, not from what this procedure returns.
                                        DataSet _ds = await clConnObj.getDataSetAsync("sExamination.pPrimaryExaminationSave", CommandType.StoredProcedure,
                                              clConnObj.GetSqlParam("@rExaminationId", SqlDbType.Int, ExamId.ToString()),
                                              clConnObj.GetSqlParam("@rMedicalExamParameterID", SqlDbType.Int, Convert.ToString(__regSetup.Rows[0]["MedicalExamParameterID"])),
                                              clConnObj.GetSqlParam("@rExamValueType", SqlDbType.VarChar, Convert.ToString(__regSetup.Rows[0]["ExamValueType"])),
                                              clConnObj.GetSqlParam("@rParameterValue", SqlDbType.VarChar, Convert.ToString(__regSetup.Rows[0]["Comments"])),
                                              clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                              clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, Convert.ToString(__regSetup.Rows[0]["StoreLocationId"])));


                                        HCMLExamImportDetails
                                _registerSetup = new HCMLExamImportDetails
                                {
                                    SlNo = Convert.ToString(__regSetup.Rows[0]["SlNo"]),
                                    EmployeeCode = __regSetup.Rows[0]["EmployeeCode"].ToString(),
                                    EmployeeName = __regSetup.Rows[0]["EmployeeName"].ToString(),
                                    Setup = __regSetup.Rows[0]["Setup"].ToString(),
                                    ExamParameterName = Convert.ToString(__regSetup.Rows[0]["ExamParameterName"]),
                                    MissingParameterName = Convert.ToString(__regSetup.Rows[0]["MissingParameterName"]),
                                    HasCommentsFlag = Convert.ToBoolean(__regSetup.Rows[0]["HasCommentsFlag"]),                 
                                    StoreLocation = Convert.ToString(__regSetup.Rows[0]["StoreLocation"]),
                                     _Value = __regSetup.Rows[0]["Comments"].ToString(),
                                     HasValueFlag = Convert.ToBoolean(__regSetup.Rows[0]["HasValueFlag"]),
                                };

                                __regSetup.Rows[0].Delete();


                                List<HCMLExamImportDetails> _lstregSetup = new List<HCMLExamImportDetails>();
                                _lstregSetup.Add(_registerSetup);

                                return new JsonResult(new { data = _lstregSetup });

                                    }
                        }
            }

            

            // Reached when no table came back or no row matched. Each return of this handler gives
            // a data array, empty here and with one item otherwise.
            return new JsonResult(new { data = new object[] { } });
            }


    /// <summary>
    /// Maps each row to an ExaminationImports with five string fields. The result is null, not an
    /// empty list, for a null or empty table and when mapping throws, so callers must check for
    /// null.
    /// </summary>
    public List<ExaminationImports> DatasetTolist(DataTable dt)
        {
            List<ExaminationImports> _lstExamRecord = null;

            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    _lstExamRecord = dt.AsEnumerable().Select(r => new ExaminationImports
                    {
                        EmployeeCode = r["EmployeeCode"].ToString(),
                        EmployeeName = r["EmployeeName"].ToString(),
                        Setup = r["Setup"].ToString(),
                        MissingParameterName = r["MissingParameterName"].ToString(),
                        StoreLocation = r["StoreLocation"].ToString()
                    }).ToList();

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return _lstExamRecord;
        }
 

        #endregion
        #endregion




    }
}
