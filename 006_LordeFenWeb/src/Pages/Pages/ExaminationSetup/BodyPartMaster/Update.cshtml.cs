//-----------------------------------------------------------------------------
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

//-----------------------------------------------------------------------------
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.BodyPartMaster
{
    //---------------------------------------------------------------------------
    public class UpdateModel : MasterPageModel
    {
        //---------------------------------------------------------------------------
        #region Variables
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies WebRootPath, which OnPostDeleteBodyPartImage uses as the base folder for stored
        /// body part images.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Binding a property with a private setter may not fill it from the posted form, so the
        /// value read from the query string in the constructor is the one to rely on.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int BodyPartMasterId { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string MenuID_ { get; set; }
        [BindProperty]
        public string ImageUrl { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string EmployeePhoto { get; set; }
        public int BodyPartGroupId {  get; set; }
        public List<SelectListItem> ddlBodyPartGroupId { get; set; }
        /// <summary>
        /// A new connection helper is built from the connection strings on every access, so
        /// repeated uses within one handler each get their own instance.
        /// </summary>
        Core.Common.clConn clConnObj { get { return new Core.Common.clConn(strConnectionString); } }
        /// <summary>
        /// Like clConnObj, each access creates a new BodyPartMasterCommon, so no state carries over
        /// between calls.
        /// </summary>
        public BodyPartMasterCommon _Common { get { return new (strConnectionString); } }
        #endregion
        /// <summary>
        /// The injected connection strings go to the base class, but the field used by this page is
        /// replaced by the value read from configuration.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString ,IWebHostEnvironment _environment, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
			: base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Environment = _environment;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.BodyPart, strConnectionString);
                // A missing hdnNavId query value reaches Convert.ToInt32 as null and becomes 0; a
                // non-numeric value throws, which skips GetPermission and leaves AllowEdit and
                // AllowDelete false.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        //---------------------------------------------------------------------------
        #region Methods
        //---------------------------------------------------------------------------
        void GetPermission()
        {
            try
            {
                // Edit and delete rights are checked against the same BodyPart task, once for
                // Update and once for Delete; AllowCreate is not set here.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.BodyPart, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.BodyPart, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet(int Id)
        {
            try
            {

                // When Id is zero or negative, nothing is loaded: the bound fields keep their
                // defaults and ddlBodyPartGroupId stays null.
                if (Id > 0)
                {
                    // The search entity is keyed by Id; the other fields are copied from the page
                    // properties as they stand at this point.
                    BodyPartMasterCommon.BodyPartMasterEntity Obj = new BodyPartMasterCommon.BodyPartMasterEntity();
                    Obj.Id = Id;
                    Obj.Code = Code;
                    Obj.Title = Title;
                    Obj.EmployeeTypeId = BodyPartGroupId;
                    Obj.IsObsolete = IsObsolete;
                    var Result = await _Common.GetSpecification(Obj);
                    // If GetSpecification returns no rows, Obj becomes null and the next line
                    // throws; the catch logs it, and the remaining fields and the dropdown stay
                    // unset.
                    Obj = Result.FirstOrDefault();
                    Code = Obj.Code;
                    Title = Obj.Title;
                    BodyPartGroupId = Obj.BodyPartGroupId;
                    IsObsolete = Obj.IsObsolete;
                    // Removes every "../.." segment from the stored image path, so a value like
                    // "../../Content/x.png" becomes "/Content/x.png".
                    EmployeePhoto = Obj.res.Replace("../..", "");
                    ddlBodyPartGroupId = await _Common.LoadDropDownList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Outer catch covers JSON parsing of the body and returns JsonResult(0); failures after
        /// parsing go to the inner catch and return null instead.
        /// </summary>
        public async Task<IActionResult> OnPostSaveSpecifications([FromBody] object Obj)
        {
            int Result = 0;
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                try
                {
                    BodyPartMasterCommon.BodyPartMasterEntity Single_Model = new();

                    Single_Model.Id = Convert.ToInt32(data.BodyPartMasterId); //body part master id,
                    Single_Model.Code = data.Code;
                    Single_Model.Title = data.Title;
                    Single_Model.EmployeeTypeId = data.GroupCode;
                    Single_Model.IsObsolete = data.IsObsolete;
                    // The posted JSON object is passed to SaveSpecifications and its action result
                    // is returned to the caller unchanged.
                    var Results = await _Common.SaveSpecifications(Obj);
                    // The audit entry is written only after SaveSpecifications completes without
                    // throwing.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.BodyPart, "Update", 0, "", 3, 2023);
                    TempData["Message"] = "Specification saved Successfully";
                    return Results;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }

        /// <summary>
        /// Returns the current organisation id as a JSON string, or null when no user profile is in
        /// the session or reading it fails.
        /// </summary>
        public IActionResult OnPostSession()
        {
            try
            {
                if (SecuritySession.UserProfile != null)
                {
                    String orgid = SecuritySession.UserProfile.OrgId.ToString();
                    return new JsonResult(orgid);
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        public async Task<JsonResult> OnPostDeleteBodyPartImage([FromBody] Object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                // The stored procedure is called with the posted MainId; a returned row supplies
                // the file name and title used to locate the image on disk.
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pDeletePhotoById]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, 4, data.MainId.ToString()));
                if (ds.Tables[0].Rows.Count > 0)
                {
                    string root = string.Empty;
                    string rootPath = Environment.WebRootPath;
                    int OrgId = SecuritySession.UserProfile.OrgId;
                    string Name = ds.Tables[0].Rows[0]["Name"].ToString();
                    string Title = ds.Tables[0].Rows[0]["Title"].ToString();
                    root = rootPath + "/Content/";

                    string path = "";
                    // For example, OrgId 5, Title "Knee" and Name "a.png" give WebRootPath +
                    // "/Content/5/BodyPart/Knee/a.png".
                    path = root + OrgId + "/BodyPart/" + Title + "/" + Name;
                    // The file is deleted only if it exists, so a missing file leaves the response
                    // unchanged.
                    if (System.IO.File.Exists(path))
                        System.IO.File.Delete(path);

                }
                // Returns 1 whether or not a row came back or a file was removed; only an
                // exception produces null.
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        public async Task<JsonResult> OnPostDeleteRecord([FromBody] Object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                // A scalar greater than zero means the record was deleted; zero or less is treated
                // as a record still referenced elsewhere.
                var Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDeleteRecordById]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, data.BodyPartMasterId.ToString())));
                if (Result > 0)
                    TempData["Message"] = "Deleted Successfully";
                else
                {
                    TempData["ErrorMessage"] = "Referred Record Can not be Deleted.Please Delete Document First to Proceed Further";
                    // In this case the posted id comes back as a string and no audit entry is
                    // written, so the caller can tell this apart from the "1" returned on success.
                    return new JsonResult(data.BodyPartMasterId.ToString());
                }
                // The Delete audit entry is written only after a successful delete.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.BodyPart, "Delete", 0, "", 3, 2023);
                return new JsonResult("1");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        #endregion
        //---------------------------------------------------------------------------
    }
    //---------------------------------------------------------------------------
}
//-----------------------------------------------------------------------------
