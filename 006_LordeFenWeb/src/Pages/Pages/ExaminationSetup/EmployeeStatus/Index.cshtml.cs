/*
 * Serves a page where a user filters employees' examination records and sets a status on each
 * record. A GET request fills the filter dropdowns, and AJAX handlers then load rounds and setup
 * groups for a chosen examination type, query the employee status list from a JSON filter, and
 * save status changes. Saving turns the posted rows into an XML string through GetXMLData and
 * passes it to ModifyEmployeeExaminationStatus, which writes an audit entry when it succeeds.
 * Database helpers are expression-bodied properties, so each access builds a new instance over
 * strConnectionString. Errors are logged with Serilog and returned as empty or message-bearing
 * JSON instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using LordeFen.Core.Application.MasterBE;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using Serilog;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;
using LordeFen.Web.Pages.Pages.ExaminationSetup.PeriodicSetup_new;
using System.Text;
using LordeFen.Infrastructure.Helper;
using System.Linq;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.EmployeeStatus
{
    using EmployeeStatus = LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.EmployeeStatus;
    using Common = LordeFen.Core.Common.Common;

    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options passed to the base class; every helper property below reads it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IWebHostEnvironment env;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public string ErrorMessage { get; set; }

        #region Filter DropDown
        [BindProperty]
        public long hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public string EmpNameLike { get; set; }

        [BindProperty]
        public string txtEmployeeCode { get; set; }

        [Required]
        [BindProperty]
        public int ddlExaminationTypeId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlExaminationTypeList { get; set; }
        [Required]
        [BindProperty]
        public int ddlddlRoundId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlddlRoundList { get; set; }
        [BindProperty]
        public int ddlddlDepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlddlDepartmentList { get; set; }

        [BindProperty]
        public int ddlddlStatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlddlStatusList { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public List<EmployeeStatus> TableDetails { get; set; }

        public int SearchDepartmentId { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        #endregion
        [BindProperty]
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }

        [BindProperty]
        public int SetupGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSetupGroup { get; set; }
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }

        #region Db Instance Creation
        /// <summary>
        /// Each of these properties builds a new object on every access, so successive clConnObj
        /// calls in one method use separate instances over the same connection strings.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);
        private StaticDataHelper _staticDataHelper => new StaticDataHelper();
        public ExaminationSetupDB _examinationSetupDB => new(strConnectionString);
        public CommonFunction commonFunction => new(strConnectionString, Configuration);
        public PeriodicSetup_newCommon _common => new(strConnectionString);
        #endregion

        #region Constructor

        /// <summary>
        /// Sets the screen title, the create permission, the department-group list and hdnNavId
        /// from the query string. The list is loaded synchronously with .Result. Any exception is
        /// logged and the page model is still constructed, so fields after the failing step stay
        /// unset.
        /// </summary>
        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.EmployeeStatus, strConnectionString);
                GetPermission();

                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
                env = _env;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }
        public CommonController _commonController => new(strConnectionString, _httpContextAccessor, Configuration, env);

        #endregion


        #region Permission
        /// <summary>
        /// Only AllowCreate is computed; AllowEdit, AllowDelete and AllowPrint keep their default
        /// of false.
        /// </summary>
        public void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.EmployeeStatus, PermissionType.Create);
        }
        #endregion

        #region On Get
        public async Task OnGet()
        {
            await BindDropDowns();
        }

        #region Bind DropDown
        /// <summary>
        /// Fills the status, department, round and sub-location lists from the database. It is
        /// rerun after the AJAX handlers so the page properties are repopulated.
        /// </summary>
        public async Task BindDropDowns()
        {
            try
            {
                ddlExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(false, "8");
                // The parameters are a false obsolete flag, a fixed @rId and the signed-in user's
                // organisation id.
                var prms = new[]{
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1,false.ToString()),
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,4,101.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                    };

                var lstName = new List<SelectListItem>();

                // The procedure name is the concatenation of two GenericSP member names, and it is
                // executed as CommandType.Text.
                string strSPName = GenericSP.clcx.ToString();
                strSPName = strSPName + GenericSP.Getgd.ToString();



                // One call returns both lists: table 0 feeds the status dropdown and table 1 the
                // department dropdown, and each row is read by its Id and Title columns.
                DataSet ds = await clConnObj.getDataSetAsync(strSPName, CommandType.Text, prms);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    lstName.Add(new SelectListItem()
                    {

                        Value = ds.Tables[0].Rows[i]["Id"].ToString(),
                        Text = ds.Tables[0].Rows[i]["Title"].ToString()
                    });
                }
                ddlddlStatusList = lstName;
                var lstDepartmentName = new List<SelectListItem>();
                // If the result has fewer than two tables this indexing throws, the catch below
                // takes over, and the departments, rounds and sub-locations stay unset.
                for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                {
                    lstDepartmentName.Add(new SelectListItem()
                    {

                        Value = ds.Tables[1].Rows[i]["Id"].ToString(),
                        Text = ds.Tables[1].Rows[i]["Title"].ToString()
                    });
                }
                ddlddlDepartmentList = lstDepartmentName;

                // Rounds are loaded only when an examination type is already bound. On a plain GET
                // the value is 0, so ddlddlRoundList remains null.
                if (ddlExaminationTypeId > 0)
                {
                    var lst = new List<SelectListItem>();
                    DataSet dsRound = await BindRound(ddlExaminationTypeId);
                    for (int i = 0; i < dsRound.Tables[0].Rows.Count; i++)
                    {
                        lst.Add(new SelectListItem()
                        {

                            Value = dsRound.Tables[0].Rows[i]["Id"].ToString(),
                            Text = dsRound.Tables[0].Rows[i]["Title"].ToString()
                        });
                    }
                    ddlddlRoundList = lst;

                }
                ddlSubLocation = await commonFunction.GetUserStoreLocation(
                    0, (int)StoreLocationType.SubLocation, null);
                // The user's store location from the session preselects the sub-location dropdown.
                StoreLocationId = Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId.ToString());
            }

            catch (Exception ex)
            {
                // Errors are only logged; lists assigned before the failure keep their values.
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #endregion

        #region OnPostBindRounds
        /// <summary>
        /// Expects a JSON body with ddlExaminationTypeId and returns an object holding Rounds, the
        /// round table as a JSON array, and SetupGroups. A missing key or a failed lookup lands in
        /// the catch and returns an empty JSON string.
        /// </summary>
        public async Task<IActionResult> OnPostBindRounds([FromBody] dynamic Obj)
        {
            try
            {
                var obj = JObject.Parse(Obj.ToString());
                var examinationTypeId = obj["ddlExaminationTypeId"].Value;

                DataSet dsRounds = await BindRound(Convert.ToInt32(examinationTypeId));

                List<SelectListItem> setupGroupList;
                // Setup groups are loaded only for the Clinical examination type; every other type
                // gets an empty list.
                if (Convert.ToInt32(examinationTypeId) == (int)SetupType.Clinical)
                {
                    setupGroupList = await _common.BindSetupGroupDropDownListforemployee();
                }
                else
                {
                    setupGroupList = new List<SelectListItem>();
                }

                return new JsonResult(new
                {
                    Rounds = clConnObj.DataTableToJSONArray(dsRounds.Tables[0], false),
                    SetupGroups = setupGroupList
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion

        #region OnPostBindDatas
        /// <summary>
        /// Builds an EmployeeStatus filter from the posted JSON keys and returns the matching rows.
        /// Each key read here must be present, because indexing a missing key yields null and
        /// .Value then throws, which produces the empty JSON string.
        /// </summary>
        public async Task<IActionResult> OnPostBindDatas([FromBody] dynamic Obj)
        {
            try
            {
                var obj = JObject.Parse(Obj.ToString());

                EmployeeStatus tableDetail = new EmployeeStatus();
                tableDetail.EmployeeId = Convert.ToInt64(obj["hdnReferenceEmployeeId"].Value);
                tableDetail.EmployeeCode = obj["txtEmployeeCode"].Value.ToString();
                tableDetail.EmployeeName = obj["EmpName"].Value.ToString();
                tableDetail.EmployeeCodeLike = obj["EmpNameLike"].Value.ToString();
                tableDetail.StoreLocationId = Convert.ToInt32(obj["StoreLocationId"].Value);

                // An empty date string becomes the 1900-01-01 placeholder. For example, ToDate ""
                // is sent as 1900-01-01, while any other value goes through Convert.ToDateTime
                // with the server culture.
                tableDetail.ToDate = Convert.ToString(obj["ToDate"].Value) == "" ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(obj["ToDate"].Value);
                tableDetail.FromDate = Convert.ToString(obj["FromDate"].Value) == "" ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(obj["FromDate"].Value);

                tableDetail.MainTypeId = Convert.ToInt32(obj["ddlExaminationType"].Value);

                // Department and round filters apply only when an examination type is chosen. With
                // type 0, DepartmentId keeps its default and SetupId is forced to 0.
                if (Convert.ToInt32(obj["ddlExaminationType"].Value) > 0)
                {
                    tableDetail.DepartmentId = Convert.ToInt32(obj["ddlDepartment"].Value);
                }
                tableDetail.StatusId = Convert.ToInt32(obj["ddlStatus"].Value);
                if (Convert.ToInt32(obj["ddlExaminationType"].Value) > 0)
                {
                    tableDetail.SetupId = Convert.ToInt32(obj["ddlRound"].Value);
                }
                else
                {
                    tableDetail.SetupId = 0;
                }
                tableDetail.OrgId = SecuritySession.UserProfile.OrgId;
                // The user configuration flag, parsed as a boolean, limits results to the
                // signed-in user's store location; when the flag is false, EmployeeStoreLocationId
                // is left unset.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    tableDetail.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                var EmployeeStatusDataList = await _examinationSetupDB.GetEmployeeStatusList(tableDetail);
                // Runs before returning, but the JSON response contains only the status list.
                await BindDropDowns();
                return new JsonResult(EmployeeStatusDataList);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        #endregion
        #region BindRound

        /// <summary>
        /// Loads the setup master data for an examination type, scoped to the session's
        /// organisation and store location. On failure it returns an empty DataSet with no tables,
        /// so callers that index Tables[0] will throw.
        /// </summary>
        public async Task<DataSet> BindRound(int ddlExaminationTypeId)
        {
            DataSet ds = new DataSet();
            try
            {
                SetupMaster spM = new SetupMaster();
                spM.OrgId = SecuritySession.UserProfile.OrgId;
                spM.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                spM.MainTypeId = Convert.ToInt32(ddlExaminationTypeId);
                CommonMasterDDL common = new(strConnectionString);
                ds = await common.GetSetupMaster(spM);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion
        #region OnPostSaveDatas
        /// <summary>
        /// Expects a JSON array: element 0 holds the edited rows, and element 1 holds an object at
        /// index 0 with ddlExaminationType and ddlRound. If those two values are missing or not
        /// numeric, parsing throws and the UpdateErrorMessage response is returned. The client
        /// tells outcomes apart by the dictionary key: StatusErrorMessage, UpdateSuccessMessage or
        /// UpdateErrorMessage.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDatas([FromBody] dynamic formData)
        {
            Dictionary<string, string> dicmessage = new Dictionary<string, string>();

            try
            {
                List<EmployeeStatus> EmployeeStatusList = new List<EmployeeStatus>();
                dynamic? convertedObject = JsonConvert.DeserializeObject(formData.ToString());
                dynamic ddlExaminationType = Convert.ToInt32(convertedObject[1][0].ddlExaminationType.ToString());
                dynamic ddlRound = Convert.ToInt32(convertedObject[1][0].ddlRound.ToString());
                List<EmployeeStatus> listItem = new List<EmployeeStatus>();
                // Although named orgId, this holds the session's UserId, and that is the value
                // passed to ModifyEmployeeExaminationStatus.
                long orgId = SecuritySession.UserProfile.UserId;
                foreach (var itm in convertedObject[0])
                {
                    EmployeeStatus? convObj = new();
                    convObj.EmployeeCode = itm.EmployeeCode;
                    convObj.EmployeeName = itm.EmployeeName;
                    convObj.InProgress = itm.InProgress;
                    convObj.Approved = itm.Approved;
                    convObj.Completed = itm.Completed;
                    convObj.Pending = itm.Pending;
                    convObj.close = itm.close;
                    convObj.ExaminationId = itm.ExaminationId;
                    #region Save logic requiring a selected status for each Examination
                    // A row with all five status flags false stops the whole save before anything
                    // reaches the database. The response names that row's employee; for example, a
                    // third row with no flag set returns "Select Status " followed by its
                    // EmployeeName, and rows one and two are not saved either.
                    if ((convObj.InProgress == false) && (convObj.Approved == false) && (convObj.Completed == false) && (convObj.Pending == false) && (convObj.close == false))
                    {
                        string StatusErrorMessage = "Select Status " + convObj.EmployeeName;
                        await BindDropDowns();
                        dicmessage.Add("StatusErrorMessage", StatusErrorMessage);
                        return new JsonResult(dicmessage);

                    }
                    #endregion

                    listItem.Add(convObj);

                    // After the loop this points at every accepted row. With zero posted rows it
                    // stays empty and GetXMLData yields just the root element.
                    EmployeeStatusList = listItem;
                }
                var saveList = GetXMLData(EmployeeStatusList);

                var result = await _examinationSetupDB.ModifyEmployeeExaminationStatus(saveList, orgId);
                // Any positive count from the update counts as success, and only then is the
                // update audit entry written.
                if (result > 0)
                {
                    string message = "Update Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.EmployeeStatus, ActivityType.Update.ToString(), 0, "", (int)StoreLocationType.SubLocation, (int)MasterModuleId.ExaminationSetup, false);
                    await BindDropDowns();
                    dicmessage.Add("UpdateSuccessMessage", message);
                    return new JsonResult(dicmessage);

                }
                else
                {
                    string message = "Error On Updatation";
                    dicmessage.Add("UpdateErrorMessage", message);
                    await BindDropDowns();
                    return new JsonResult(dicmessage);
                }
            }
            catch (Exception ex)
            {
                // Errors from parsing, the update call or the audit write all end here with the
                // same generic update error message.
                Log.Error(ex, ex.Message);
                await BindDropDowns();
                string message = "Error On Updatation";
                dicmessage.Add("UpdateErrorMessage", message);
                return new JsonResult(dicmessage);
            }
        }
        #endregion
        #region XML
        /// <summary>
        /// Produces one Examination element per row inside a single Examinations root, carrying
        /// ExaminationId, StatusId and a RequestId that repeats the ExaminationId. Values are
        /// concatenated as they are, and an empty list gives
        /// "&lt;Examinations&gt;&lt;/Examinations&gt;".
        /// </summary>
        private string GetXMLData(List<EmployeeStatus> lists)
        {
            StringBuilder stringBuilder = new StringBuilder();
            int ddlStatusValue = 0;
            stringBuilder.Append("<Examinations>");
            foreach (var item in lists)
            {
                long ExaminationId = item.ExaminationId;
                stringBuilder.Append("<Examination>");
                stringBuilder.Append("<ExaminationId>" + ExaminationId + "</ExaminationId>");

                // When several flags are true, the first one in the order InProgress, Approved,
                // Completed, Pending, Close wins. For example, a row with Approved and Pending
                // both true is saved as Approved.
                if (item.InProgress == true)
                {
                    ddlStatusValue = (int)MasterDetailID.EmployeeExaminationStatus.InProgress;
                }
                else if (item.Approved == true)
                {
                    ddlStatusValue = (int)MasterDetailID.EmployeeExaminationStatus.Approved;

                }
                else if (item.Completed == true)
                {
                    ddlStatusValue = (int)MasterDetailID.EmployeeExaminationStatus.Completed;

                }
                else if (item.Pending == true)
                {
                    ddlStatusValue = (int)MasterDetailID.EmployeeExaminationStatus.Pending;

                }
                else if (item.close == true)
                {
                    ddlStatusValue = (int)MasterDetailID.EmployeeExaminationStatus.Close;

                }
                else
                {
                    // A row with no flag set falls back to InProgress; rows posted through
                    // OnPostSaveDatas never reach this branch because of its earlier check.
                    ddlStatusValue = (int)MasterDetailID.EmployeeExaminationStatus.InProgress;

                }

                stringBuilder.Append("<StatusId>" + ddlStatusValue + "</StatusId>");
                stringBuilder.Append("<RequestId>" + ExaminationId + "</RequestId>");
                stringBuilder.Append("</Examination>");
            }
            stringBuilder.Append("</Examinations>");

            return stringBuilder.ToString();
        }
        #endregion
        #region OnGetRoundDropDown        
        /// <summary>
        /// GET handler that returns the round dropdown items as JSON for the chosen examination
        /// type, sub-location and setup group query values.
        /// </summary>
        public async Task<JsonResult> OnGetRoundDropDown(int intExaminationTypeId, int tempintSubLocationId, int tempintSetupGroupId)
        {


            List<SelectListItem> objResult;
            List<SelectListItem> objRoundList = await LoadRoundDropDownList(intExaminationTypeId, tempintSubLocationId, tempintSetupGroupId);
            objResult = objRoundList;
            return new JsonResult(objResult);
        }
        /// <summary>
        /// Picks one of two queries by examination type. Clinical, Periodic and PostMedical use the
        /// Getomuo suffix and also filter by sub-location; any other positive type uses Getomu
        /// without a sub-location filter. A type of 0 or less returns an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadRoundDropDownList(int intExaminationTypeId, int tempintSubLocationId, int tempintSetupGroupId)
        {
            try
            {
                // Sub-location and setup group values of 0 or less are sent as 0.
                int intSubLocationId = 0, intSetupGropId = 0;
                if (LordeFen.Core.Common.Common.CheckNullInt(tempintSubLocationId) > 0)
                {
                    intSubLocationId = LordeFen.Core.Common.Common.CheckNullInt(tempintSubLocationId);
                }
                if (LordeFen.Core.Common.Common.CheckNullInt(tempintSetupGroupId) > 0)
                {
                    intSetupGropId = LordeFen.Core.Common.Common.CheckNullInt(tempintSetupGroupId);
                }
                // Shared procedure prefix; each branch appends its own GenericSP suffix before
                // executing the query as text.
                string CommonSP = GenericSP.Clcm.ToString() + GenericSP.Getso.ToString();


                if (LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) > 0)
                {
                    if ((Convert.ToInt32(intExaminationTypeId) == (int)SetupType.Clinical) || (Convert.ToInt32(intExaminationTypeId) == (int)SetupType.Periodic) || (Convert.ToInt32(intExaminationTypeId) == (int)SetupType.PostMedical))
                    {
                        var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(CommonSP + GenericSP.Getomuo.ToString(), CommandType.Text,
                            new[]
                            {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, intExaminationTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId",SqlDbType.Int, intSetupGropId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, intSubLocationId.ToString())
                            });

                        return new List<SelectListItem>(list);
                    }
                }

                // Within positive types this check is the exact complement of the one above, so at
                // most one query runs per call.
                if (LordeFen.Core.Common.Common.CheckNullInt(intExaminationTypeId) > 0)
                {
                    if (!(Convert.ToInt32(intExaminationTypeId) == (int)SetupType.Clinical)
                        && !(Convert.ToInt32(intExaminationTypeId) == (int)SetupType.Periodic)
                        && !(Convert.ToInt32(intExaminationTypeId) == (int)SetupType.PostMedical))
                    {
                        var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(CommonSP + GenericSP.Getomu.ToString(), CommandType.Text,
                            new[]
                            {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, intExaminationTypeId.ToString()),
                         clConnObj.GetSqlParam("@rSetupGroupId",SqlDbType.Int, intSetupGropId.ToString())
                            });

                        return new List<SelectListItem>(list);
                    }
                }

                return new List<SelectListItem>();
            }
            catch
            {
                // Exceptions are swallowed without logging, so the caller receives an empty list,
                // the same result as an unknown type.
                return new List<SelectListItem>();
            }

        }
        #endregion
    }
}
