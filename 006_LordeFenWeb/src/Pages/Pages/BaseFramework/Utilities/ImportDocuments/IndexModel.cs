/*
 * A Razor page model for an import-documents screen whose POST handlers answer AJAX calls with
 * JSON. The constructor resolves the connection string, the screen title and the
 * upload-with-validate flag, and OnGet copies the user's location. Other handlers read the session
 * user profile to check read permission, load examination drop-downs and load rounds for a store
 * location; each of these returns the first DataTable of a DataSet as JSON. OnPostOrgId checks
 * each uploaded file's employee code against a setup and organisation with a scalar SQL query and
 * reports the codes that come back as "0".
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportDocuments
{
    public class IndexModel : MasterPageModel
    {
        
       public bool AllowEdit;
        public bool AllowCreate;
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IOptions<AppSettings> appset;
        public string ScreenName { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> StoreLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundList { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public int RoundId { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public bool IsDenyMultiple { get; set; }
        [BindProperty]
        public bool IsUploadwithValidate { get; set; }

        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appset,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration
            ) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The stored connection settings come from configuration here, not from the
                // injected options, which only reach the base class.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseframeworkScreenId.Utilities.ImportDocument, strConnectionString);
                appset = _appset;
                // If the setting is missing, or the constructor fails earlier, the flag stays
                // false. A value that is not boolean text throws, which the catch below logs.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsValidateUploadTogether")))
                    this.IsUploadwithValidate = true;
                else
                    this.IsUploadwithValidate = false;
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); }

        }
        /// <summary>
        /// Both properties build a new helper on every access, so each handler call works with its
        /// own instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        private ExaminationDB objExam { get { return new ExaminationDB(strConnectionString, appset); } }
        public void OnGet()
        {        
            // Without a session profile, LocationId keeps its default of 0.
            if (SecuritySession.UserProfile != null)
            {
                LocationId = SecuritySession.UserProfile.LocationId;
            }
        }
        public JsonResult OnPostLoadPermissions()
        {
            bool AllowView = SecurityHelper.IsTaskPermissionAllowed((int)BaseframeworkScreenId.Utilities.ImportDocument, PermissionType.Read);
            // The client gets 1 or 0 rather than a JSON boolean.
            return new JsonResult((AllowView == true ? 1 : 0));
        }
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            // Organisation, user and store location all come from the session profile, and only
            // the first table of the result is sent back.
            DataSet ds = await objExam.BindDropDownsExaminationN(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.StoreLocationId);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]!));
        }

        public async Task<JsonResult> OnPostBindRoundsN([FromBody] object _str)
        {
            // The body must be a JSON object with StoreLocationId and maintype values. Both are
            // read as text and parsed as integers, so a non-numeric value throws.
            dynamic jArray = JObject.Parse(_str.ToString());
            int StorelocationId = 0;
            if (jArray.StoreLocationId.Value.ToString() == "0")
            {
                // StoreLocation Is  = 0 Like for All option , For Circle We have to send orgid also ...bcs circle is view on org and not to store level
                StorelocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            else
            { StorelocationId = Int32.Parse(jArray.StoreLocationId.Value.ToString()); }
            // The last argument is always 0 from this handler.
            DataSet ds = await objExam.BindRounds(Int32.Parse(jArray.maintype.Value.ToString()), SecuritySession.UserProfile.OrgId, StorelocationId, 0);
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]!));
        }
        public async Task<JsonResult> OnPostOrgId([FromBody] object str)
        {
            dynamic jArray = JObject.Parse(str.ToString());
            string orgid = "0";
            if (SecuritySession.UserProfile != null)
            {
                orgid = SecuritySession.UserProfile.OrgId.ToString();
            }
            try {
                string employeecodes = "";
                
           
                int circount = 0;
                // An empty body skips the check, so the reply has count 0 and an empty message.
                if (jArray.ToString()  != "{}")
                {
                    for (int i = 0; i < jArray.filepaths.Count; i++)
                    {
                        string cirname = jArray.filepaths[i].filepath;
                        // A code sent in empcode is used for every file. Otherwise it comes from
                        // each file name: "E1023_scan.pdf" gives "E1023_scan", which splits to
                        // "E1023". A name without "_" is used whole.
                        string employreecode = jArray.empcode;
                        if (string.IsNullOrEmpty(employreecode) && !string.IsNullOrEmpty(cirname))
                        {
                            var filename = Path.GetFileNameWithoutExtension(cirname);
                            employreecode = filename.Split("_")[0];
                        }
                      
                        // This value is run as SQL command text with the setup, organisation and
                        // code parameters below.
                        string proc = mr.aqjw.s;
                        string retval = await clConnObj.ExecuteSQLScalarAsync(proc, CommandType.Text,
                            clConnObj.GetSqlParam("@SetupId", System.Data.SqlDbType.Int, jArray.setup.ToString()),
                            clConnObj.GetSqlParam("@OrgId", System.Data.SqlDbType.BigInt, orgid.ToString()),
                            clConnObj.GetSqlParam("@Code", System.Data.SqlDbType.NVarChar, employreecode ?? ""));
                        // Only a scalar result of exactly "0" marks the code as failing. Any other
                        // result counts as accepted.
                        if (retval == "0")
                        {
                            // Each failing code is followed by ", ", so the list ends with a
                            // trailing separator.
                            employeecodes += employreecode + ", ";
                            circount++;
                        
                        
                        }
                    }
                    // The message is built whenever the body is not empty, even when no code
                    // failed, so the client should decide by count.
                    employeecodes = "Mentioned Employee codes - </br> " + employeecodes + " or round is not proper ";
                   
                }

                return new JsonResult(new { orgid = orgid,empcode = employeecodes,count=circount });

            }
            catch (Exception ex)
            {
                // Any failure is logged and answered with count 0, an empty message and an error
                // status, so it is not taken for a successful result.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { orgid = orgid, empcode = "", count =0}) { StatusCode = StatusCodes.Status500InternalServerError };
        }
    }
}
