/*
 * Serves the Razor Page for creating a first-aid inspection. OnGet loads the first-aid list and,
 * when a configuration flag for the user's organisation is set, prefills an additional remark. The
 * browser then calls named POST handlers with JSON bodies to save, to look up inspections, detail
 * rows, medicines, documents, employees and freeze data, and to process a report request. Most of
 * the work goes to FirstAidInspectionCommon and DB helper classes. Each helper is built anew on
 * every property read from the connection string resolved in the constructor, so no helper state
 * carries between calls. Most handlers log exceptions through Serilog and return an empty JSON
 * string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using System.Data.Common;
using Microsoft.IdentityModel.Tokens;
using ESESessionHelper = LordeFen.SessionHelper.SecuritySession;

using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Business;
using LordeFen.Infrastructure.Helper;
using ISESessionHelper = LordeFen.SessionHelper.SecuritySession;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.FirstAidInspection
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options. Every helper property and SetScreenTitle read this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IWebHostEnvironment environment;

        #region "Screen Properties"
        /// <summary>
        /// Each read builds a new clConn, so OnPostLoadSettings works with two separate instances
        /// for its query and its JSON conversion.
        /// </summary>
        private clConn clConnObj { get => new clConn(strConnectionString); }
        public String ScreenName { get; set; }
        /// <summary>
        /// Because this is expression-bodied, every handler gets a fresh helper and nothing cached
        /// in it survives between requests.
        /// </summary>
        public FirstAidInspectionCommon _FirstAidInspectionCommon =>
           new FirstAidInspectionCommon(strConnectionString, environment, configuration);

        /// <summary>
        /// The four permission flags are filled once, by GetPermission at the end of the
        /// constructor.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowPrint { get; set; }
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, configuration);
        private FirstAidInspectionDB _firstAidInspectionDB { get => new FirstAidInspectionDB(strConnectionString); }
        EmployeeSearchDB _employeeSearchDB { get => new EmployeeSearchDB(strConnectionString); }
        #endregion

        #region "Bind Propterties"

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty]
        public long hdnReferenceEmployeeId { get; set; }

        /// <summary>
        /// Bound from the posted form and passed to the save call. OnPostProcessRequest does not
        /// use this property and reads its own value from the JSON body.
        /// </summary>
        [BindProperty]
        public String FirstAidInspectionHiddenField { get; set; }

        [BindProperty]
        public string hdnDependentNameText { get; set; }
        #endregion
        /// <summary>
        /// Order matters here: strConnectionString must be assigned before SetScreenTitle uses it,
        /// and GetPermission runs last. The base class receives the injected options unchanged.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _environment) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            this.environment = _environment;
            ScreenName = SetScreenTitle((int)MaterialManagementScreenId.Procurement.FirstAidInspection, strConnectionString);
            GetPermission();
        }

        [BindProperty]
        public string txtReference { get; set; }

        [BindProperty]
        public String InspectionNo { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public string AdditionalRemark { get; set; }
        [BindProperty]
        public string EmpName { get; set; }

        /// <summary>
        /// Nullable, so an empty input leaves it null rather than failing binding. It displays as a
        /// two-digit day, a two-digit month and a four-digit year, separated by slashes, in both
        /// view and edit mode.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? InspectionDate { get; set; }
        /// <summary>
        /// Asks SecurityHelper about the same FirstAidInspection task id four times, once per
        /// permission type, and stores each answer in its own flag.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Procurement.FirstAidInspection, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Procurement.FirstAidInspection, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Procurement.FirstAidInspection, PermissionType.Delete);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Procurement.FirstAidInspection, PermissionType.Print);
        }
        [BindProperty]
        public List<FirstAidMaster> FirstAidMasterList { get; set; }

        public async Task OnGet()
        {
            try
            {
                // The list is assigned before the configuration lookup, so a later failure still
                // leaves it populated.
                FirstAidMasterList = await _FirstAidInspectionCommon.GetFirstAidList(0);
                Helper helper = new Helper(strConnectionString);
                // Reads "FirstAid.AutoFetchAdditionalRemark" for the session's organisation. If
                // the conversion to bool throws, the catch below logs the error and sets the
                // TempData message, and AdditionalRemark stays unset.
                var isAdditionalRemark = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(ESESessionHelper.UserProfile.OrgId, Convert.ToInt64(0), "FirstAid.AutoFetchAdditionalRemark", 0));
                if (isAdditionalRemark == true)
                {
                    AdditionalRemark = await _FirstAidInspectionCommon.LoadAdditionalRemark();
                }
            }
            catch (Exception e) { Serilog.Log.Error(e, e.Message); TempData["ErrorMessage"] = "Error on loading data"; }
        }

        /// <summary>
        /// The body is treated as a JSON array and re-parsed from its string form. On success the
        /// returned dictionary is the one the helper produced. On any exception the error entry is
        /// added and the dictionary is still returned as JSON.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] object Obj)
        {
            Dictionary<String, String> dictionary = new Dictionary<string, string>();
            try
            {
                dictionary = await _FirstAidInspectionCommon.OnPostSaveDatas(JArray.Parse(Obj.ToString()), FirstAidInspectionHiddenField);

                // Runs only if the save did not throw, so failed saves are not written to the
                // audit log.
                AuditHelper.CreateAuditActivityLogsync(ESESessionHelper.UserProfile.OrgId, ESESessionHelper.UserProfile.UserId, ESESessionHelper.UserProfile.SessionId,
                                                 (int)MaterialManagementScreenId.Procurement.FirstAidInspection, "Save", 0, "", (int)FirstAidInspectionDetails.First_Aid_Inspection_Detail);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Saving data";
                // If the save itself threw, the dictionary is still the empty one created above,
                // so this is its only entry.
                dictionary.Add("-10101", "Error on Saving data");
            }
            return new JsonResult(dictionary);
        }

        public async Task<IActionResult> OnPostLoadInspectionDetail([FromBody] object Obj)
        {
            try
            {
                // Needs FId and FNumber in the body. If either is missing, the dynamic member is
                // null, so reading .Value throws, and the catch returns an empty string.
                dynamic parameter = JObject.Parse(Obj.ToString());
                FirstAidMaster _FirstAidMaster = new FirstAidMaster();

                _FirstAidMaster.Id = Convert.ToInt64(parameter.FId.Value);
                _FirstAidMaster.DocumentNumber = Convert.ToString(parameter.FNumber.Value);
                _FirstAidMaster.OrgId = ESESessionHelper.UserProfile.OrgId;
                // The lookup is scoped to the session's organisation in addition to the posted id
                // and document number.
                List<FirstAidMaster> _FirstAidInspectionList = await _firstAidInspectionDB.GetFirstAidInspection(_FirstAidMaster);
                return new JsonResult(_FirstAidInspectionList);
            }
            catch (Exception e) { Serilog.Log.Error(e, e.Message); return new JsonResult(""); }
        }
        public async Task<IActionResult> OnPostLoadSettings([FromBody] object Obj)
        {
            try
            {
                dynamic parameter = JObject.Parse(Obj.ToString());
                // Requires an EmployeeId property whose value converts to a 64-bit integer, such
                // as 42 or "42".
                long EmpId = Convert.ToInt64(parameter.EmployeeId.Value);

                // The id goes to the stored procedure as a string but is declared BigInt. Only the
                // first result table is returned below.
                DataSet _DataSetMaster = await clConnObj.getDataSetAsync("[sExamination].[pLoadPeriodicFreezeDatasByEmpId]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmpId", SqlDbType.BigInt, EmpId.ToString()));

                return new JsonResult(clConnObj.DataTableToJSONArray(_DataSetMaster.Tables[0], false));
            }
            catch (Exception e) { Serilog.Log.Error(e, e.Message); return new JsonResult(""); }
        }
        public async Task<IActionResult> OnPostLoadInspectionDataDetail([FromBody] object Obj)
        {
            try
            {
                dynamic parameter = JObject.Parse(Obj.ToString());
                FirstAidMaster _FirstAidMaster = new FirstAidMaster();

                // Here FId fills FirstAidInspectionId, whereas OnPostLoadInspectionDetail puts the
                // same key into Id. The rows are then narrowed to the session's organisation and
                // store location.
                _FirstAidMaster.FirstAidInspectionId = Convert.ToInt64(parameter.FId.Value);
                _FirstAidMaster.OrgId = ESESessionHelper.UserProfile.OrgId;
                _FirstAidMaster.StoreLocationId = ESESessionHelper.UserProfile.StoreLocationId;
                List<FirstAidMaster> _FirstAidInspectionDetailList = await _firstAidInspectionDB.GetFirstAidInspectionDetail(_FirstAidMaster);
                return new JsonResult(_FirstAidInspectionDetailList);
            }
            catch (Exception e) { Serilog.Log.Error(e, e.Message); return new JsonResult(""); }
        }


        public async Task<IActionResult> OnPostFetchFirstAidMedicine([FromBody] Object Obj)
        {
            try
            {
                dynamic parameter = JObject.Parse(Obj.ToString());
                // These keys are all lower case, unlike the other handlers, and both values are
                // passed on as strings without numeric conversion.
                var firstAidInspectionId = Convert.ToString(parameter.firstaidinspectionid.Value);
                var firstAidId = Convert.ToString(parameter.firstaidid.Value);

                DataSet _dsFirstAidInspectionDetail = await _FirstAidInspectionCommon.FetchFirstAidMedicine(firstAidInspectionId, firstAidId);

                // Only the first table of the returned DataSet is serialised. Any further tables
                // are ignored.
                return new JsonResult(clConnObj.DataTableToJSONArray(_dsFirstAidInspectionDetail.Tables[0], false));

            }
            catch (Exception e) { Serilog.Log.Error(e, e.Message); return new JsonResult(""); }
        }

        public async Task<IActionResult> OnPostFetchEmployeeDetails([FromBody] Object Obj)
        {
            try
            {
                dynamic parameter = JObject.Parse(Obj.ToString());
                EmployeeSearch _EmployeeSearch = new EmployeeSearch();
                // Looks employees up by the posted Code within the session's organisation and
                // location, so a code that exists only elsewhere returns an empty list.
                _EmployeeSearch.EmployeeCode = Convert.ToString(parameter.Code.Value);
                _EmployeeSearch.OrgId = ESESessionHelper.UserProfile.OrgId;
                _EmployeeSearch.EmployeeLocationId = ESESessionHelper.UserProfile.LocationId;

                List<EmployeeSearch> _EmployeeDetails = await _employeeSearchDB.GetEmployeeDetails(_EmployeeSearch);

                return new JsonResult(_EmployeeDetails);
            }
            catch (Exception e) { Serilog.Log.Error(e, e.Message); return new JsonResult(""); }
        }

        /// <summary>
        /// Parses FId and returns the first table of the document data. Unlike its neighbours, it
        /// has no try/catch of its own.
        /// </summary>
        public async Task<IActionResult> OnPostLoadInspectionDocument([FromBody] Object Obj)
        {
            dynamic parameter = JObject.Parse(Obj.ToString());

            DataSet _dsFirstAidInspectionDocDetail = await _FirstAidInspectionCommon.GetDocumentDatas(Convert.ToInt64(parameter.FId.Value));

            return new JsonResult(clConnObj.DataTableToJSONArray(_dsFirstAidInspectionDocDetail.Tables[0], false));
        }

        public IActionResult OnPostGetSession()
        {
            try
            {
                // Takes no body and returns whatever the helper's session method produces,
                // serialised as JSON.
                return new JsonResult(_FirstAidInspectionCommon.OnPostGetSession());
            }
            catch (Exception e) { Serilog.Log.Error(e.Message, e); return new JsonResult(""); }
        }

        public async Task<IActionResult> OnPostProcessRequest([FromBody] Object Obj)
        {
            try
            {
                dynamic parameter = JObject.Parse(Obj.ToString());
                // All three values come from the JSON body, including the hidden field, and are
                // passed to the helper in this order.
                var inspectionNo = parameter.InspectionNo.Value.ToString();
                var hiddenField = parameter.FirstAidInspectionHiddenField.Value.ToString();
                var _reportType = parameter.ReportType.Value.ToString();
                var result = await _FirstAidInspectionCommon.OnPostProcessRequest(inspectionNo, hiddenField, _reportType);
                return new JsonResult(result);

            }
            catch (Exception e) { Serilog.Log.Error(e.Message, e); return new JsonResult(""); }
        }
    }
}
