/*
 * Lists the signed-in employee's stored documents and returns links to Azure-held files. OnGet and
 * OnPost both run GetDocuments, which first resolves the employee code through GetEmployeeCode. It
 * then runs the stored procedure that matches the upload configuration read in the constructor and
 * keeps the first result cell in EmployeeDocuments. The JSON handlers report the organisation id
 * and the upload configuration. OnPostGetAzureFile uses the same employee code to build a blob
 * path from checked segments.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using Microsoft.Extensions.Primitives;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearchEmployee
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Read once per page instance in the constructor; it picks the stored procedure in
        /// GetDocuments and is the value reported by OnPostGetConfiguration.
        /// </summary>
        public readonly string UploadConfiguration;
        public readonly string StorageConnection;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        [BindProperty]
        public string DocumentName { get; set; }

        /// <summary>
        /// Holds the first cell of the search result as a string; it stays null when the search
        /// fails or CheckDsIsNull returns false.
        /// </summary>
        public string EmployeeDocuments { get; set; }

        /// <summary>
        /// The injected options go only to the base class; this class's own connection string is
        /// rebuilt from configuration through getconnectionstring.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.MRO.DocumentSearchEmployee, strConnectionString);
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            StorageConnection = configuration["appSettings:StorageConnection"];
        }

        /// <summary>
        /// Each read builds a new clConn, so every clConnObj reference in one statement gets its
        /// own instance over the same connection string.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Exceptions are only logged, so the page still renders, with EmployeeDocuments left
        /// unset.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetDocuments();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public JsonResult OnPostGetSession()
        {
            try
            {
                // Returns "0" rather than failing when there is no profile. The other handlers
                // dereference UserProfile without this check.
                var val = SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0";
                return new JsonResult(val);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostGetConfiguration()
        {
            try
            {
                var ConfVal = string.Empty;
                // A null configuration is reported as "Local Drive", which matches how
                // GetDocuments treats null.
                if (UploadConfiguration == null)
                {
                    ConfVal = "Local Drive";
                }
                else
                {
                    ConfVal = UploadConfiguration;
                }
                // Writes an audit entry labelled "Download" on every call, before the
                // configuration value is returned.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20339, "Download", 0, "", 3, 2023, false, false);
                return new JsonResult(ConfVal);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Runs the search again, this time with the DocumentName posted from the form.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetDocuments();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Page();
        }

        private async Task GetDocuments()
        {
            var code = await GetEmployeeCode();
            string EmployeeCode = code;

            string employeeMastercode = EmployeeCode;
            string employeeMasterName = string.Empty;
            // An unposted or empty DocumentName is sent as "" rather than null.
            var selectedDocName = !string.IsNullOrEmpty(DocumentName) ? DocumentName.ToString() : "";
            // The main type and setup ids are always sent as 0 from this page.
            var EmployeeMainTypeId = 0;
            var EmployeeSetupId = 0;
            var StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // Both flags reach the procedure as the strings "True" or "False" in bit parameters.
            bool readpermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearchEmployee, PermissionType.Read);
            bool deleteermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearchEmployee, PermissionType.Delete);

            string sp_Name = "";
            // Null or "Local Drive" gives the local procedure and "Different Drive" gives the
            // outside one. Any other value, including an empty string, falls through to the Azure
            // procedure.
            if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
            {
                sp_Name = "prc_getDocuments_newsearch";

            }
            else if (UploadConfiguration == "Different Drive")
            {
                sp_Name = "prc_getOutSideDocuments_newsearch";


            }
            else
            {
                sp_Name = "prc_getAzureDocuments_newsearch";


            }

            DataSet ds = await clConnObj.getDataSetAsync
                                        (sp_Name, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, EmployeeMainTypeId.ToString()),
                                        clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, EmployeeSetupId.ToString()),
                                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, employeeMastercode),
                                        clConnObj.GetSqlParam("@Name", SqlDbType.VarChar, 300, employeeMasterName),
                                        clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                                        clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deleteermission.ToString()),
                                        clConnObj.GetSqlParam("@DocName", SqlDbType.VarChar, 300, selectedDocName),
                                        clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, 300, StoreLocationId.ToString()),
                                         clConnObj.GetSqlParam("@ruserid", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())



                                        );
            // The "Search" audit entry is written only after the query returns, so a failed query
            // logs no search.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20339, "Search", 0, "", 3, 2023, false, false);

            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
            {

                // Only the first column of the first row of the first table is kept.
                EmployeeDocuments = ds.Tables[0].Rows[0][0].ToString();
            }



        }

        /// <summary>
        /// Looks up the Code of the employee whose Id equals the user's UserSourceId within the
        /// user's organisation, so the code never comes from request data.
        /// </summary>
        private async Task<string> GetEmployeeCode()
        {
            var query = @"select Code from sHrm.tEmployeeMaster where OrgId = @rOrgId and Id=@empId";

            return await clConnObj.ExecuteSQLScalarAsync
            (query, CommandType.Text,
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@empId", SqlDbType.Int, SecuritySession.UserProfile.UserSourceId.ToString()));
        }

        public JsonResult OnPostGetAzureFile([FromBody] object Obj)
        {
            try
            {
                // If MainType, SetupId or Title is missing, the dynamic .Value access throws, and
                // the catch turns that into an empty result.
                dynamic dyn = JObject.Parse(Obj.ToString());
                string MainType = dyn.MainType.Value;
                // This handler is synchronous, so it blocks on the async lookup.
                string EmployeeCode = GetEmployeeCode().GetAwaiter().GetResult();
                string SetupId = dyn.SetupId.Value;
                string filename = dyn.Title.Value;
                string filePath = string.Empty;

                // Each value must be a single path segment. For example, "a/b", "a\b" or ".."
                // makes the handler return "" before any storage call.
                if (!IsPathSegment(MainType) || !IsPathSegment(EmployeeCode) || !IsPathSegment(SetupId) || !IsPathSegment(filename))
                {
                    return new JsonResult("");
                }

                CloudStorageAccount storageaccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient containerblob = storageaccount.CreateCloudBlobClient();
                // The container reference is only created when missing; the file URL itself comes
                // from AzureStorageProvider.GetAzureFile.
                CloudBlobContainer blobcontainer = containerblob.GetContainerReference("lordefencontainer");
                blobcontainer.CreateIfNotExists();
                string OrgId = SecuritySession.UserProfile.OrgId.ToString();
                // With OrgId 5, MainType "M", SetupId "7", code "E1" and Title "x.pdf", the path
                // is "Content/5/HistoryData/M/7/E1/x.pdf".
                filePath = AzureStorageProvider.GetAzureFile("Content"+"/"+OrgId + "/HistoryData/" + MainType + "/" + SetupId + '/' + EmployeeCode + '/' + filename);


                    return new JsonResult(filePath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Null or empty counts as acceptable, so such a value leaves an empty segment between two
        /// slashes in the built path.
        /// </summary>
        private static bool IsPathSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            return value != "." && value != ".." && value.IndexOfAny(new[] { '/', '\\' }) < 0;
        }

    }
}
