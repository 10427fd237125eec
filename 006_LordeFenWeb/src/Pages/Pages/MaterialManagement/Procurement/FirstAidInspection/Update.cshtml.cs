/*
 * Backs an edit page for one saved first-aid inspection record. OnGet decodes the id from the
 * query and copies the stored header values into bound properties for the form. The remaining
 * handlers answer script calls: most parse a JSON body dynamically, add the organisation or
 * location from the user's session, call a data-access or helper object, and return JSON, or an
 * empty string when an exception is caught. Permission flags are set in the constructor, before
 * any handler runs, and they gate saving, record deletion and document deletion. Each helper
 * property builds a new instance every time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Common;
using Encode = LordeFen.Core.Common.Common;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.FirstAidInspection
{
    /// <summary>
    /// Page model for the update screen; the base class receives the injected connection options
    /// and HTTP context accessor.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowPrint { get; set; }
        /// <summary>
        /// Connection settings used by every helper built in this class; it is read from
        /// configuration in the constructor, not taken from the injected parameter.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IWebHostEnvironment environment;
        [BindProperty] public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty] public long HiddenId { get; set; }
        [BindProperty] public long hdnReferenceEmployeeId { get; set; }
        [BindProperty] public string FirstAidInspectionHiddenField { get; set; }
        [BindProperty] public string hdnDependentNameText { get; set; }
        [BindProperty] public string txtReference { get; set; }
        [BindProperty] public string InspectionNo { get; set; }
        [BindProperty] public long HiddenFirstAidId { get; set; }
        [BindProperty] public long HiddenEmployeeId { get; set; }
        [BindProperty] public string Remark { get; set; }
        [BindProperty] public string AdditionalRemark { get; set; }
        [BindProperty] public string EmpName { get; set; }
        /// <summary>
        /// The form shows and reads the date as day/month/year, so day 5 of month 3 appears as
        /// 05/03 followed by the four-digit year.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? InspectionDate { get; set; }
        /// <summary>
        /// Filled by OnGet from the shared helper, separately from the header lookup that fills the
        /// scalar fields.
        /// </summary>
        [BindProperty] public List<FirstAidMaster> FirstAidMasterList { get; set; }
        [BindProperty] public int ActivityId { get; set; }
        public string UploadConfiguration { get; set; }
        /// <summary>
        /// Expression-bodied, so every read creates a new utility object over the same connection
        /// settings.
        /// </summary>
        private CommonUtilityDB CommonUtilityServiceClient => new CommonUtilityDB(strConnectionString);
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, configuration);
        private clConn clConnObj => new clConn(strConnectionString);

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _environment) : base(httpContextAccessor, _strConnectionString)
        {
            // This field must be set first, because the screen title lookup below and every helper
            // property depend on it.
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            environment = _environment;
            #region Upload Configurations
            // The upload setting is read as text for the page to use on the client side.
            UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            #endregion
            ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.FirstAidInspection, strConnectionString);
            // Runs inside the constructor, so the four flags are already set when any handler
            // checks them.
            GetPermission();
        }

        /// <summary>
        /// Asks the security helper about the first-aid inspection task once for each permission
        /// type: create, update, delete and print.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.FirstAidInspection, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create);
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.FirstAidInspection, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.FirstAidInspection, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Delete);
            AllowPrint = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.FirstAidInspection, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Print);
        }

        /// <summary>
        /// Loads the record whose encoded id is in the query. An empty id skips all loading and
        /// renders a blank page. Any exception, such as a bad decode or a non-numeric id, leads to
        /// "Record Not Found" and a redirect to the index page.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                if (Id != "")
                {
                    Id = Encode.Decode(Id);
                    // Keeps the decoded id in a bound hidden field, so later posts from the form
                    // carry it back to this page.
                    HiddenId = Convert.ToInt64(Id);
                    FirstAidMasterList = await _FirstAidInspectionCommon.GetFirstAidList(Convert.ToInt64(Id));
                    FirstAidMaster _FirstAidMaster = new FirstAidMaster();
                    _FirstAidMaster.Id = Convert.ToInt64(Id);
                    // Limits the header lookup to the signed-in user's organisation.
                    _FirstAidMaster.OrgId = SecuritySession.UserProfile.OrgId;
                    var firstAidMasterList = await _firstAidInspectionDB.GetFirstAidInspection(_FirstAidMaster);
                    List<FirstAidMaster> _FirstAidList;
                    _FirstAidList = firstAidMasterList;
                    // Each row overwrites the same fields, so if the lookup returns several rows,
                    // the last row's values are shown. If it returns none, the fields stay unset.
                    foreach (var item in _FirstAidList)
                    {
                        HiddenFirstAidId = item.Id;
                        HiddenEmployeeId = item.EmployeeId;
                        InspectionNo = item.InspectionNo;
                        txtReference = item.EmployeeCode;
                        EmpName = item.EmployeeName;
                        InspectionDate = item.InspectionDate;
                        Remark = item.Remark;
                        AdditionalRemark = item.AdditionalRemark;
                    }
                }
            }
            catch
            {
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }

        private FirstAidInspectionDB _firstAidInspectionDB => new FirstAidInspectionDB(strConnectionString);

        private EmployeeSearchDB _employeeSearchDB => new EmployeeSearchDB(strConnectionString);

        public FirstAidInspectionCommon _FirstAidInspectionCommon => new FirstAidInspectionCommon(strConnectionString, environment, configuration);


        /// <summary>
        /// Returns the header rows for the id in "FId" and the document number in "FNumber". If
        /// either key is missing or has a null value, the dynamic access throws, and the catch
        /// returns an empty string.
        /// </summary>
        public async Task<IActionResult> OnPostLoadInspectionDetail([FromBody] object Obj)
        {
            try
            {
                dynamic JsonObj = JObject.Parse(Obj.ToString());
                List<FirstAidMaster> _FirstAidList;
                FirstAidMaster _FirstAidInspection = new FirstAidMaster()
                {
                    Id = Convert.ToInt64(JsonObj.FId.Value),
                    DocumentNumber = JsonObj.FNumber.Value,
                    OrgId = SecuritySession.UserProfile.OrgId
                };
                var FirstAidList = await _firstAidInspectionDB.GetFirstAidInspection(_FirstAidInspection);
                _FirstAidList = FirstAidList;
                return new JsonResult(_FirstAidList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Returns detail lines for the inspection id in "FId". Unlike the header lookup, it also
        /// filters by the session's store location.
        /// </summary>
        public async Task<IActionResult> OnPostLoadInspectionDataDetail([FromBody] object Obj)
        {
            try
            {
                dynamic JsonObj = JObject.Parse(Obj.ToString());
                List<FirstAidMaster> _FirstAidList;
                FirstAidMaster _FirstAidInspection = new FirstAidMaster()
                {
                    FirstAidInspectionId = Convert.ToInt64(JsonObj.FId.Value),
                    OrgId = SecuritySession.UserProfile.OrgId,
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId
                };
                var FirstAidList = await _firstAidInspectionDB.GetFirstAidInspectionDetail(_FirstAidInspection);
                _FirstAidList = FirstAidList;
                return new JsonResult(_FirstAidList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Looks up employees by the code in "Code". The search is limited to the session's
        /// organisation and its LocationId, not its StoreLocationId.
        /// </summary>
        public async Task<IActionResult> OnPostFetchEmployeeDetails([FromBody] object Obj)
        {
            try
            {
                dynamic JsonObj = JObject.Parse(Obj.ToString());
                EmployeeSearch checkEmployeeBE = new EmployeeSearch()
                {
                    EmployeeCode = Convert.ToString(JsonObj.Code.Value),
                    OrgId = SecuritySession.UserProfile.OrgId,
                    EmployeeLocationId = SecuritySession.UserProfile.LocationId
                };
                List<EmployeeSearch> _StatusList;
                var status = await _employeeSearchDB.GetEmployeeDetails(checkEmployeeBE);
                _StatusList = status;
                return new JsonResult(_StatusList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #region Save 
        /// <summary>
        /// Saves the posted inspection through the shared helper, using the id held in HiddenId.
        /// Without update permission, it only sets an error message and returns an empty
        /// dictionary.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] object Obj)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to modify this record";
                // The message is stored in TempData rather than in the JSON, so it is only seen on
                // a later page load.
                return new JsonResult(dictionary);
            }
            try
            {
                dynamic JsonObj = JsonConvert.DeserializeObject(Obj.ToString());
                // The whole parsed body is handed over as it is; building and checking the result
                // dictionary happens inside the helper.
                dictionary = await _FirstAidInspectionCommon.OnPostSaveDatas(JsonObj, Convert.ToString(HiddenId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(dictionary);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes the inspection whose encoded id is posted. Result starts at 0, so a missing
        /// delete permission or a non-positive id takes the "Error on Deletion" branch without
        /// calling the database.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                int Result = 0;
                if (Id != "")
                {
                    Id = Encode.Decode(Id);
                }
                // An empty id skips decoding, and converting the empty string then throws, which
                // lands in the catch block.
                HiddenId = Convert.ToInt64(Id);
                if (AllowDelete && HiddenId > 0)
                {
                    // The generic delete receives the organisation, the id and a fixed table name;
                    // its return code chooses the message below.
                    var deleteRecord = await CommonUtilityServiceClient.DeleteRecord(SecuritySession.UserProfile.OrgId, HiddenId, "sProcurement.tFirstAidInspection");
                    Result = deleteRecord;
                }
                switch (Result)
                {
                    // A return of -101 means the record is still referred to elsewhere and was
                    // kept.
                    case -101:
                        TempData["ErrorMessage"] = "Record referred can not be Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    // Only a return of 1 counts as success: it writes an audit entry and leaves
                    // the page. Every other code falls through to reload this page.
                    case 1:
                        TempData["Message"] = "Deleted Successfully";
                        // The audit entry is written only when the session has a non-empty session
                        // id; all other audit arguments are fixed values.
                        if (!string.IsNullOrEmpty(Convert.ToString(SecuritySession.UserProfile.SessionId)))
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 282, "Delete", 0L, "", 3, 2023, false, false, null);
                        return RedirectToPage("./Index");
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Re-encodes the id, so a failed or refused delete returns the user to the same
            // record.
            return RedirectToPage("./Update", new { Id = Encode.Encode(HiddenId.ToString()) });
        }
        #endregion

        /// <summary>
        /// Returns the document rows for the given id from the first table of the data set. The
        /// JSON array is converted to a string before it is wrapped, so the client receives a JSON
        /// string, not an array.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long WABId)
        {
            try
            {
                DataSet Dt = await _FirstAidInspectionCommon.GetDocumentDatas(WABId);
                return new JsonResult(clConnObj.DataTableToJSONArray(Dt.Tables[0], false).ToString());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// The body keys "firstaidinspectionid" and "firstaidid" are passed on as strings. The
        /// first table of the result is returned as a JSON array.
        /// </summary>
        public async Task<IActionResult> OnPostFetchFirstAidMedicine([FromBody] object Obj)
        {
            try
            {
                dynamic JsonObj = JObject.Parse(Obj.ToString());
                DataSet Dt = await _FirstAidInspectionCommon.FetchFirstAidMedicine(Convert.ToString(JsonObj.firstaidinspectionid.Value), Convert.ToString(JsonObj.firstaidid.Value));
                return new JsonResult(clConnObj.DataTableToJSONArray(Dt.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #region OnPostLoadInspectionDocument
        /// <summary>
        /// Returns the same document data as OnGetDocument, for the id in "FId", but as an array
        /// object rather than a string. Exceptions from parsing or the lookup are not caught in
        /// this handler.
        /// </summary>
        public async Task<IActionResult> OnPostLoadInspectionDocument([FromBody] object Obj)
        {
            dynamic JsonObj = JObject.Parse(Obj.ToString());
            DataSet Dt = await _FirstAidInspectionCommon.GetDocumentDatas(System.Convert.ToInt64(JsonObj.FId.Value));
            return new JsonResult(clConnObj.DataTableToJSONArray(Dt.Tables[0], false));
        }
        #endregion
        #region  OnPostDeleteDocs
        /// <summary>
        /// Without delete permission, this returns an empty string. With permission, it returns
        /// "Deleted" after the helper call, whatever that call did. A non-numeric id throws during
        /// the integer conversion.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteDocs(string id)
        {
            if (!AllowDelete)
                return new JsonResult("");
            await _FirstAidInspectionCommon.deleteDocs(Convert.ToInt32(id));
            return new JsonResult("Deleted");
        }
        #endregion
        #region ONPOSTGETSESSION
        /// <summary>
        /// Returns whatever the helper's session call gives, or an empty string if that call
        /// throws.
        /// </summary>
        public IActionResult OnPostGetSession()
        {
            try
            {
                return new JsonResult(_FirstAidInspectionCommon.OnPostGetSession());
            }
            catch (Exception ex)
            {
                // Logs with the exception message as the template and the exception as an
                // argument, then returns an empty string.
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        #endregion
        #region ONPOSTGETAzureFile
        /// <summary>
        /// Maps the body keys to the helper's arguments: "LetterTitle" becomes the file name,
        /// "Code" the path, and "Title" the title. A missing key makes the dynamic access throw,
        /// and the catch returns an empty string.
        /// </summary>
        public IActionResult OnPostGetAzureFile([FromBody] object Obj)
        {
            try
            {
                dynamic JsonObj = JObject.Parse(Obj.ToString());
                string FileName = JsonObj.LetterTitle.Value.ToString();
                string FilePath = JsonObj.Code.Value.ToString();
                string letterTitle = JsonObj.Title.Value.ToString();
                return new JsonResult(_FirstAidInspectionCommon.GetAzureFile(FileName, FilePath, letterTitle));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        #endregion
        #region ONPOSTGETCONFIGURATION
        /// <summary>
        /// Passes the helper's configuration result straight back to the page, or an empty string
        /// if the helper throws.
        /// </summary>
        public IActionResult OnPostGetConfiguration()
        {
            try
            {
                return new JsonResult(_FirstAidInspectionCommon.GetConfiguration());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        #endregion
        #region ONPOSTPROCESSREQUEST
        /// <summary>
        /// Reads the inspection number, hidden-field text and report type from the JSON body, not
        /// from the bound properties of the same names. The helper's result is returned as JSON.
        /// </summary>
        public async Task<IActionResult> OnPostProcessRequest([FromBody] object Obj)
        {
            try
            {
                dynamic JsonObj = JObject.Parse(Obj.ToString());
                var id = JsonObj.InspectionNo.Value.ToString();
                var hiddenField = JsonObj.FirstAidInspectionHiddenField.Value.ToString();
                var ReportType = JsonObj.ReportType.Value.ToString();

                var i = await _FirstAidInspectionCommon.OnPostProcessRequest(id, hiddenField, ReportType);

                return new JsonResult(i);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        #endregion
    }
}
