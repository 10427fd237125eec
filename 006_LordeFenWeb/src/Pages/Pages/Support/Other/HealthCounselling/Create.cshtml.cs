/*
 * Razor page model behind the health counselling create screen. The constructor resolves the
 * connection string, the screen title and the create permission. OnGet fills the doctor, connect
 * type and employee type dropdowns through CommonHealthCounselling. Three client-called handlers
 * then take an Excel upload, save a record, and look up a person by code. Every handler catches
 * its own exceptions, logs them with Serilog and returns a fallback JSON value rather than an
 * error page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Support.Other.HealthCounselling;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.HealthCounselling
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Set from configuration in the constructor; the injected options go only to the base
        /// class, and every database helper below is built from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        [BindProperty]
        public long ConnectId { get; set; }
        [BindProperty]
        public long DoctorId { get; set; }
        [BindProperty]
        public List<SelectListItem> Doctor { get; set; }
        [BindProperty]
        public long ConnectTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ConnectType { get; set; }
        [BindProperty]
        public string Faculty { get; set; }
        [BindProperty]
        public string EmployeeNo { get; set; }
        [BindProperty]
        public string Duration { get; set; }
        [BindProperty]
        public string ConnectDate { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// An int array, so several values posted under this name, as from a multi-select, all
        /// bind.
        /// </summary>
        [BindProperty]
        public int[] EmployeeTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeType { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        /// <summary>
        /// These lack [BindProperty], so form posts leave them at their defaults.
        /// </summary>
        public long OtherId { get; set; }
        public string EmployeeCode { get; set; }
        public string OtherCode { get; set; }
        public string EmployeeName { get; set; }
        public string OtherName { get; set; }
        /// <summary>
        /// Row shape with Id, Title and Count; it is the element type of WellnessTypeList.
        /// </summary>
        public class GetSelectList
        {
            public int Id { get; set; }
            public string Title { get; set; }

            public int Count { get; set; }
        }
        [BindProperty]
        public List<GetSelectList> WellnessTypeList { get; set; }
        /// <summary>
        /// Row shape that both branches of OnGetChangeCode read their single result into.
        /// </summary>
        public class GetEmployee
        {
            public Int64 EmployeeId { get; set; }
            public string EmployeeName { get; set; }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
       : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // If any call in this block throws, the exception is only logged and AllowCreate
                // stays false, so OnPostSaveDetails then returns 0.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.Other.HealthCounselling, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each reference builds a new clConn, so in OnGetChangeCode every GetSqlParam call and the
        /// execute call use separate instances.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Also built fresh on each access, so the three FillDropDowns calls each get their own
        /// CommonHealthCounselling.
        /// </summary>
        public CommonHealthCounselling _Common
        {
            get
            {
                return new CommonHealthCounselling(strConnectionString);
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
                await FillDropDowns();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The awaits run one after another, so the three lists load in sequence; if one throws,
        /// the later lists stay null and OnGet logs the error.
        /// </summary>
        public async Task FillDropDowns()
        {
            Doctor = await _Common.FillDoctorList();
            ConnectType = await _Common.FillConnectTypeList();
            EmployeeType = await _Common.FillEmployeeTypeList();
        }



        /// <summary>
        /// Replies with the serialized result of UploadExcel on success and a plain message string
        /// otherwise, so the caller must handle both shapes.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel()
        {
            string Message = "";
            if (Request.Form.Files.Count > 0)
            {
                try
                {
                    // Only the first posted file is read; any further files are ignored.
                    IFormFile file = Request.Form.Files[0];
                    // Both checks take only the file name and must both pass before the content is
                    // read.
                    if (Core.Common.Common.ValidateDefaultExtension(file.FileName) && Core.Common.Common.ValidateExcel(file.FileName))
                    {
                        var ResultJson = await _Common.UploadExcel(file);
                        return new JsonResult(ResultJson);
                    }
                    else
                    {
                        return new JsonResult("File is not valid");
                    }

                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    Message = "Some Error Occured";
                    return new JsonResult(Message);
                }
            }
            else
            {
                Message = "Please Import File";
                return new JsonResult(Message);
            }
        }

        /// <summary>
        /// Returns 0 when creation is not allowed or anything throws, and the dictionary from
        /// CreateOrUpdateHC on success. The body stays an untyped object and is passed through
        /// unchanged.
        /// </summary>
        public async Task<ActionResult> OnPostSaveDetails([FromBody] object str)
        {
            if (!AllowCreate)
            {
                return new JsonResult(0);
            }
            try
            {
                // The audit entry is written before the save. If it throws, no save happens. If
                // the save throws, the audit entry is already written.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.Other.HealthCounselling, "Creasste", 0, "", 3, 2023, false, false, null);
                IDictionary<string, string> retResult = null;
                retResult = await _Common.CreateOrUpdateHC(str);
                return new JsonResult(retResult);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }


        /// <summary>
        /// Type 1 searches employees by code. Any other Type value takes the second branch. Both
        /// return the first row, or JSON null when nothing matches or an error was logged.
        /// </summary>
        public async Task<JsonResult> OnGetChangeCode(string Code, int Type)
        {
            try
            {
                if (Type == 1)
                {
                    // Only the code and the session's location, org and store location filter the
                    // search; the name, mobile and date filters are empty and the id filters zero.
                    var query = await clConnObj.ExecuteSQLAsync<GetEmployee>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, Code),
                           clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, string.Empty),
                           clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, string.Empty),
                           clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, string.Empty),
                           clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, string.Empty),
                           clConnObj.GetSqlParam("@rDOB", SqlDbType.DateTime, string.Empty),
                           clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                           clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, "0"),
                           clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, "0"),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                           clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0"));
                    var Data = query.FirstOrDefault();
                    return new JsonResult(Data);
                }
                else
                {
                    string strSQL = "Count.aukl";

                    // Runs the strSQL text with the code, a zero type, an empty description and
                    // the session location as parameters.
                    var query = await clConnObj.ExecuteSQLAsync<GetEmployee>(strSQL, CommandType.Text,
                          clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                          clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, "0"),
                          clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, ""),
                          clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
                    var Data = query.FirstOrDefault();
                    return new JsonResult(Data);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
    }
}
