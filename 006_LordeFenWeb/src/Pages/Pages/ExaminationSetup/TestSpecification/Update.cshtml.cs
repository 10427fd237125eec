/*
 * Backs an edit page for one test specification record, where the page's script posts JSON to
 * handlers that fill the test dropdown, load the record by id, save changes and delete it. The
 * constructor resolves the connection string, the screen title, the navigation id from the query
 * string and the user's permission flags. Each handler then builds a fresh helper from that
 * connection string. OnGet only stores the route id so the page can request the record afterwards.
 * Handlers catch and log exceptions but still return JSON, so the client gets an empty or zero
 * result when something fails.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TestSpecification
{
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }


        private readonly IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int TestSpecificationId { get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int TestId { get; set; }

        [BindProperty]
        public string IsObsolete { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }

        /// <summary>
        /// A new helper is built on every access, here and in clConnObj below, so no connection or
        /// state carries over between calls.
        /// </summary>
        public TestSpecificationCommon _Common
        {
            get
            {
                return new TestSpecificationCommon(strConnectionString);
            }
        }

        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }

        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The injected options are passed only to the base class; this field is loaded
                // from configuration, and every later helper uses it.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.TestSpecification, strConnectionString);
                // If this conversion throws, the catch logs it and GetPermission never runs, so
                // all permission flags stay false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// If a permission check throws, the flags keep their default false, so OnPostDelete will
        /// refuse to delete.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.TestSpecification, PermissionType.Deletion);                
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.TestSpecification, PermissionType.Creation);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public JsonResult OnPostGetSession()
        {
            // Sends the user's organisation id, or 0 when it is not positive.
            var rsession = SecuritySession.UserProfile.OrgId > 0 ? SecuritySession.UserProfile.OrgId : 0;
            return new JsonResult(rsession);
        }
        public void OnGet(int Id)
        {
            this.TestSpecificationId = Id;
            return;
        }

        public async Task<IActionResult> OnPostBindDropDownList([FromBody] Object DataList)
        {
            string Result = "";
            try
            {
                // Result stays an empty string when BindDropdown throws, so the client receives
                // "".
                Result = await _Common.BindDropdown();
               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(Result);
        }

        public async Task<IActionResult> OnPostAssignValuesToControls([FromBody] Object DataList)
        {
            List<TestSpecificationEntities> list = new List<TestSpecificationEntities>();
            try
            {
                // The body is turned back into text and parsed dynamically, and it must carry an
                // Id property; for example {"Id":5} loads record 5.
                dynamic json = JsonConvert.DeserializeObject(DataList.ToString());
                list = await _Common.GetSpecificationById(Convert.ToInt32(json.Id));
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(list);
        }

        public async Task<IActionResult> OnPostSaveData([FromBody] Object DataList)
        {
            int Result = 0;
            TestSpecificationEntities entity = new TestSpecificationEntities();

            try
            {
                dynamic json = JsonConvert.DeserializeObject(DataList.ToString());
                entity.Id = Convert.ToInt32(json.Id);
                entity.Title = json.Title.ToString();
                entity.TestId = json.TestId.ToString();
                // Only a literal false maps to 0, and any other value becomes 1; for example true
                // gives 1.
                entity.IsObsolete = (json.IsObsolete == false) ? 0 : 1;

                Result = await _Common.SaveOrUpdate(entity);
                // A positive result means the save worked, and -101 means the title is already
                // taken. Other values set no message but are still returned to the client.
                if (Result > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                }
                else if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Name Already Exists";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }

        public async Task<IActionResult> OnPostDelete([FromBody] Object Datalist)
        {
            string Result = "";
            // Without delete permission the handler returns "" before it touches the database.
            if (!AllowDelete)
            {
                return new JsonResult(Result);
            }
            try
            {
                dynamic json = JsonConvert.DeserializeObject(Datalist.ToString());
                string sSQL = "[sOrderEntry].[pDeleteRecordById]";
                Result = await clConnObj.ExecuteSQLScalarAsync(sSQL, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, Convert.ToInt32(json.Id)));
                // Only a scalar of "1" counts as a delete. Only then is an audit entry written,
                // recording the id as text such as "Id-5".
                if (Result == "1")
                {
                    TempData["Message"] = "Deleted Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, 
                        SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.TestSpecification, "Delete", 0, "Id-" + Convert.ToInt32(json.Id));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Resets the result so that a failure in the delete or in the audit call returns
                // "" rather than "1".
                Result = "";
            }
            return new JsonResult(Result);
        }
    }
}
