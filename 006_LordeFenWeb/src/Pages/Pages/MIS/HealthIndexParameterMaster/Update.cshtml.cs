/*
 * Serves a Razor page for editing one existing health index parameter record and its detail rows,
 * each row holding a gender, a from/to value range, points and a diagnosis remark. GET takes an
 * encoded id, reads that record's code, reloads the master data by that code, and fills the
 * dropdowns and the non-obsolete detail rows. The AJAX handlers exchange JSON: save sends the
 * header and all detail rows, and sends back as deleted any stored row the client left out. The
 * others return field name options for a parameter type, look up a record by code, or drop a
 * detail row. The delete handler removes the whole record and redirects. Every helper property
 * builds a new object from strConnectionString on each read, so the constructor must set that
 * field before any of them is used.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor.Internal;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Filters;
using LordeFen.Core.Business;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Net.Http.Headers;
using LordeFen.Infrastructure.Helper;
using System.Diagnostics;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using System.Reflection.PortableExecutable;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Extensions.Configuration;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using Microsoft.Identity.Client;
using Microsoft.AspNetCore.Components.Forms;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Security.Cryptography;
using System.Web;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.MIS.HealthIndexParameterMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring(configuration). Every
        /// helper property reads this field, not the injected options.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Filled in the constructor from SetScreenTitle. It stays null if the constructor's try
        /// block fails before that call.
        /// </summary>
        public string? ScreenName { get; set; }
        /// <summary>
        /// AllowEdit and AllowDelete are set by GetPermission. When GetPermission fails they keep
        /// their default of false.
        /// </summary>
        public Boolean AllowEdit { get; set; }
        public Boolean AllowDelete { get; set; }
        public Boolean AllowCreate { get; set; }

        /// <summary>
        /// OnGet fills this from the stored Code. OnPostCodeChanged sets it only when no record
        /// matches the submitted code.
        /// </summary>
        [BindProperty]
        [Required]
        public string? tCode { get; set; }

        [BindProperty]
        [Required]
        public string? Title { get; set; }

        [BindProperty]
        [Required]
        public int ParameterTypeId { get; set; }

        [BindProperty]
        public string? MandatoryTextSpan { get; set; }

        /// <summary>
        /// DropDowns fills this from table 0 of LoadAllDropDown.
        /// </summary>
        [BindProperty]
        [Required]
        public List<SelectListItem> ParameterTypeList { get; set; }

        [BindProperty]
        [Required]
        public int FieldNameId { get; set; }

        /// <summary>
        /// DropDowns first fills this from table 3. OnGet then replaces it with the field names for
        /// the loaded record's parameter type.
        /// </summary>
        [BindProperty]
        [Required]
        public List<SelectListItem> FieldNameList { get; set; }

        /// <summary>
        /// OnGet sets this to the record's id and the form posts it back. OnPostDelete does nothing
        /// but redirect when the value is 0 or less.
        /// </summary>
        [BindProperty]
        public int IdHiddenField { get; set; }

        [BindProperty]
        public string? FromValue { get; set; }

        [BindProperty]
        public string? ToValue { get; set; }

        [BindProperty]
        public int GenderId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public List<SelectListItem> GenderList { get; set; }

        [BindProperty]
        [Required]
        public int Points { get; set; }

        [BindProperty]
        public string? DiagnosisRemark { get; set; }

        /// <summary>
        /// Read from the request query string in the constructor. Only this class can change it.
        /// </summary>
        public int? hdnNavId { get;  private set; }

        /// <summary>
        /// Holds the detail rows shown for the loaded record. OnGet leaves out rows marked
        /// obsolete.
        /// </summary>
        [BindProperty]
        public List<Core.Business.ClinicalInformationBE.HealthIndexParameter> HealthIndexParameterList { get; set; }
        /// <summary>
        /// Each read creates a new CommonHealthIndexParameterMaster from the current connection
        /// settings and configuration. Nothing is cached between calls.
        /// </summary>
        public CommonHealthIndexParameterMaster _Common
        {
            get
            {
                return new CommonHealthIndexParameterMaster(strConnectionString, configuration);
            }
        }
        /// <summary>
        /// Holds the dictionary that SaveOrUpdate returns. OnPostSaveDatas sends it back to the
        /// client as JSON.
        /// </summary>
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();


        

        /// <summary>
        /// configuration and strConnectionString are assigned before the title and permission
        /// lookups, which need them. Any exception is logged and swallowed, so the page still
        /// builds with default values.
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.configuration = configuration;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MISScreenId.Master.HealthIndexParameterMaster, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// A new clConn is created per access, bound to the current connection settings.
        /// LoadDetails uses it to run its query.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        /// <summary>
        /// A new HealthParameterMasterDB is created on each read. OnPostDelete uses it for the
        /// delete.
        /// </summary>
        private HealthParameterMasterDB HealthIndexParameterServiceClient
        {
            get
            {
                return new HealthParameterMasterDB(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Checks Update and Delete rights for this screen only. A failure is logged and both flags
        /// stay false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.Master.HealthIndexParameterMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.Master.HealthIndexParameterMaster, PermissionType.Delete);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Id arrives encoded and is decoded before use. The dropdowns load first, so the page has
        /// its lists even when no Id is given or a later step throws.
        /// </summary>
        public async Task OnGet(string Id)
        {

            try
            {
                await DropDowns();
                // An empty Id leaves the page with only the dropdown lists filled.
                if (Id != "")
                {
                    //Decode
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    IdHiddenField = Convert.ToInt32(Id);
                    // The record's code is used as the search key for the master data. If
                    // LoadDetails fails it returns an empty string, and that empty string becomes
                    // the search key.
                    string HealthIndexParameterCode = await LoadDetails(Convert.ToInt32(Id));
                    string Type = HealthIndexParameterCode;
                    List<Core.Business.ClinicalInformationBE.HealthIndexParameter> HealthIndexParameterdataList = new List<Core.Business.ClinicalInformationBE.HealthIndexParameter>();
                    List<Core.Business.ClinicalInformationBE.HealthIndexParameter> healthIndexParameterList = await _Common.GetHealthIndexParameterMasterdata(Type, "", 0, false);
                    HealthIndexParameterdataList = healthIndexParameterList;
                    if (HealthIndexParameterdataList.Count > 0)
                    {
                        // IdHiddenField is overwritten with the id of the first record returned
                        // for the code.
                        IdHiddenField = HealthIndexParameterdataList[0].Id;
                        tCode = HealthIndexParameterdataList[0].Code;
                        Title = HealthIndexParameterdataList[0].Name;
                        ParameterTypeId = HealthIndexParameterdataList[0].HealthIndexParameterTypeId;
                        IsObsolete = HealthIndexParameterdataList[0].IsObsolete;
                        var TypeId = Convert.ToInt32(ParameterTypeId);
                        // The field name options are reloaded for the record's own parameter type.
                        // This replaces the generic list that DropDowns built.
                        FieldNameList = await _Common.LoadddlField(Convert.ToInt32(TypeId));
                        // The stored FieldName is matched against each option's Text, not its
                        // Value. If nothing matches, the result is null, Convert.ToInt32 turns it
                        // into 0, and FieldNameId becomes 0.
                        string fieldValues = FieldNameList.Where(e => e.Text == HealthIndexParameterdataList[0].FieldName).Select(e => e.Value).FirstOrDefault();
                        FieldNameId = Convert.ToInt32(fieldValues);
                        List<HealthIndexParameter> HealthDetailList = await _Common.GetHealthIndexParameterDetail(IdHiddenField);
                        // Rows whose IsObsolete is true are left out of the grid. Any other value
                        // keeps the row.
                        HealthDetailList = (from e in HealthDetailList where e.IsObsolete != true select e).ToList();
                        HealthIndexParameterList = HealthDetailList;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Returns the Code from the first row whose Id matches. If there is no row, Rows[0]
        /// throws, the exception is logged, and the method returns an empty string.
        /// </summary>
        public async Task<string> LoadDetails(int Id)
        {
            string FieldList = string.Empty;
            try
            {
                Boolean IsObsolete = false;
                string qry = "select Code from sExamination.tHealthIndexParameterMaster where Id= @rId";
                DataSet dsVl = await clConnObj.getDataSetAsync(qry, CommandType.Text, clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()));
                FieldList = dsVl.Tables[0].Rows[0]["Code"].ToString();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return FieldList;

        }

        /// <summary>
        /// Maps the delete result code to a message. -101 means the record is referenced elsewhere,
        /// 0 means the delete failed, and 1 means success. Any other value is reported as an
        /// invalid code.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {

                if (IdHiddenField > 0)
                {
                    int ID = await HealthIndexParameterServiceClient.DeleteRecord(IdHiddenField);
                    switch (ID)
                    {

                        case -101:
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                            break;
                        case 0:
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;
                        case 1:
                            // The audit entry records a "Delete" action for this screen, with the
                            // detail text "Id-" followed by the record id.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,SecuritySession.UserProfile.UserId,SecuritySession.UserProfile.SessionId, (int)MISScreenId.Master.HealthIndexParameterMaster, "Delete", 0, "Id-" + IdHiddenField, (int)MISModuleEnum.Master, 2023);
                            TempData["Message"] = "Record Deleted Successfully";
                            // Only a successful delete leaves the page, going to Create.
                            return RedirectToPage("./Create");
                        default:
                            TempData["ErrorMessage"] = "Invalid Code expression";
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Every other path, including exceptions, returns to this page. The id is encoded so
            // that OnGet's Decode can read it back.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(IdHiddenField.ToString()) });
        }

        /// <summary>
        /// The JSON body must hold DetailId and ParameterId. The handler returns "Deleted" whenever
        /// DetailId is positive and nothing throws. A zero or negative DetailId, or an exception,
        /// returns "Error".
        /// </summary>
        public async Task<IActionResult> OnPostDetailDelete([FromBody] object Obj)
        {

            try
            {
                HealthIndexParameter Health_Data = null;
                dynamic vitalReportObject = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                int DetailId = Convert.ToInt32(vitalReportObject.DetailId.Value);
                int _Id = Convert.ToInt32(vitalReportObject.ParameterId.Value);
                if (DetailId > 0)
                {
                    List<HealthIndexParameter> HealthDetailList = await _Common.GetHealthIndexParameterDetail(_Id);
                    // Finds the first non-obsolete stored row with the given detail id. The result
                    // is null when no such row exists.
                    Health_Data = (from e in HealthDetailList where e.HealthIndexParameterDetailId == DetailId && e.IsObsolete != true select e).FirstOrDefault();
                    HealthDetailList.Remove(Health_Data);
                    return new JsonResult("Deleted");
                }
                else
                {
                    return new JsonResult("Error");
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }


        }

        /// <summary>
        /// One DataSet call supplies every list. Table 0 gives parameter types, table 2 gives
        /// genders and table 3 gives field names; table 1 is not read here. Each row must have
        /// Value and Text columns. Exceptions are not caught here, so they reach the caller.
        /// </summary>
        public async Task DropDowns()
        {
            List<SelectListItem> listName = new List<SelectListItem>();
            List<SelectListItem> listName1 = new List<SelectListItem>();
            List<SelectListItem> listName2 = new List<SelectListItem>();
            DataSet VitalDropdownds = await _Common.LoadAllDropDown(null);
            for (int i = 0; i < VitalDropdownds.Tables[0].Rows.Count; i++)
            {
                listName.Add(new SelectListItem
                {
                    Value = VitalDropdownds.Tables[0].Rows[i]["Value"].ToString(),
                    Text = VitalDropdownds.Tables[0].Rows[i]["Text"].ToString()
                });
            }
            ParameterTypeList = listName;

            for (int i = 0; i < VitalDropdownds.Tables[2].Rows.Count; i++)
            {
                listName1.Add(new SelectListItem
                {
                    Value = VitalDropdownds.Tables[2].Rows[i]["Value"].ToString(),
                    Text = VitalDropdownds.Tables[2].Rows[i]["Text"].ToString()
                });
            }
            GenderList = listName1;

            for (int i = 0; i < VitalDropdownds.Tables[3].Rows.Count; i++)
            {
                listName2.Add(new SelectListItem
                {
                    Value = VitalDropdownds.Tables[3].Rows[i]["Value"].ToString(),
                    Text = VitalDropdownds.Tables[3].Rows[i]["Text"].ToString()
                });
            }
            FieldNameList = listName2;
        }
    
/// <summary>
/// The body must be a JSON array with three parts. Element 0 holds the header rows, element 1's
/// first item carries IdHiddenField, and element 2 holds the detail rows. A parse or shape error is
/// logged, and the handler returns an empty string as JSON.
/// </summary>
public async Task<IActionResult> OnPostSaveDatas([FromBody] object formData)
{

            try

            {
                dynamic objectData = JsonConvert.DeserializeObject(formData.ToString());
                // The id is read as a double and converted to int wherever it is used.
                double _IdHiddenField = objectData[1][0].IdHiddenField;
                Core.Business.ClinicalInformationBE.HealthIndexParameter HealthIndexParameterData1 = new Core.Business.ClinicalInformationBE.HealthIndexParameter();
                HealthIndexParameter HealthData = new Core.Business.ClinicalInformationBE.HealthIndexParameter();
                HealthIndexParameter HealthDataList;
                List<Core.Business.ClinicalInformationBE.HealthIndexParameter> HealthIndexParameterDataListCurrent = new List<Core.Business.ClinicalInformationBE.HealthIndexParameter>();

                // Each pass overwrites the same header object, so only the last element of part 0
                // is kept.
                foreach (dynamic dr in objectData[0])
                {

                    HealthIndexParameterData1.Id = Convert.ToInt32(_IdHiddenField);
                    HealthIndexParameterData1.FieldName = dr.FieldName;
                    HealthIndexParameterData1.Code = dr.Code;
                    HealthIndexParameterData1.Name = dr.Title;
                    HealthIndexParameterData1.HealthIndexParameterTypeId = dr.ddlParameterType;
                    HealthIndexParameterData1.IsObsolete = dr.IsObsolete;
                }

                // The stored detail rows are fetched so the code can find which of them the client
                // left out.
                List<HealthIndexParameter> HealthDetailList = await _Common.GetHealthIndexParameterDetail(Convert.ToInt32(_IdHiddenField));

                foreach (dynamic dr in objectData[2])
                {

                    HealthDataList = new HealthIndexParameter();
                    HealthDataList.FieldName = dr.FieldName;
                    HealthDataList.GenderId = dr.Gender;
                    HealthDataList.FromValue = dr.FromValue;
                    HealthDataList.ToValue = dr.ToValue;
                    HealthDataList.Points = dr.Points;
                    HealthDataList.DiagnosisRemark = dr.DiagnosisRemark;
                    // A DetailDatasId of 0 marks a new row. A non-zero value refers to a stored
                    // row.
                    HealthDataList.HealthIndexParameterDetailId = dr.DetailDatasId;
                    HealthIndexParameterDataListCurrent.Add(HealthDataList); 
                  
                }
                // Keeps each stored row whose detail id is not among the submitted non-zero ids.
                // For example, if the stored ids are 5, 6 and 7 and the client submits 5, 0 and 7,
                // then row 6 is selected. The stored list is not filtered by IsObsolete here.
                var originalDataList = HealthDetailList.Where(original => !(HealthIndexParameterDataListCurrent.Where(e => e.HealthIndexParameterDetailId != 0).Any(current => current.HealthIndexParameterDetailId == original.HealthIndexParameterDetailId))).ToList();
                foreach (var originalData in originalDataList)
                {
                    HealthData = new HealthIndexParameter();
                    HealthData.FieldName = originalData.FieldName;
                    HealthData.GenderId = originalData.GenderId;
                    HealthData.FromValue = originalData.FromValue;
                    HealthData.ToValue = originalData.ToValue;
                    HealthData.Points = originalData.Points;
                    HealthData.DiagnosisRemark = originalData.DiagnosisRemark;
                    HealthData.HealthIndexParameterDetailId = originalData.HealthIndexParameterDetailId;
                    // Each row left out is re-sent with both IsDelete and IsObsolete set to true,
                    // so SaveOrUpdate receives the updates, the inserts and the removals in one
                    // list.
                    HealthData.IsDelete = true;
                    HealthData.IsObsolete = true;
                    HealthIndexParameterDataListCurrent.Add(HealthData);
                }

                // The header, the id and the combined detail list go to SaveOrUpdate together.
                keyValuePairs = await _Common.SaveOrUpdate(_IdHiddenField, HealthIndexParameterData1, HealthIndexParameterDataListCurrent);
      
                return new JsonResult(keyValuePairs);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
}

/// <summary>
/// Returns field name options for the chosen parameter type. Type 1 uses the vital list, types 2
/// and 3 use the test list with the type passed on, and types 4 and 5 use the number list. Types 11
/// and 12 get a fixed list, and any other type gets only the placeholder. There is no try block, so
/// a body without ddlParameterTypeId throws to the caller.
/// </summary>
public async Task<IActionResult> OnPostParameterTypeChanged([FromBody] object Obj)
        {

            List<SelectListItem> _FieldNameList = new List<SelectListItem>();
            dynamic vitalReportObject = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            var ddlParameterTypeId = Convert.ToInt32(vitalReportObject.ddlParameterTypeId.ToString());
            if (ddlParameterTypeId == 1)
            {
                _FieldNameList = _Common.LoadFieldNameVitalDropDownList();
            }
            else if(ddlParameterTypeId == 2)
            {
                _FieldNameList = await _Common.LoadFieldNameTestDropDownStatic(2);
            }
            else if (ddlParameterTypeId == 3)
            {
                _FieldNameList = await _Common.LoadFieldNameTestDropDownStatic(3);
            }
            else if (ddlParameterTypeId == 4 || ddlParameterTypeId == 5)
            {
                _FieldNameList = _Common.LoadFieldNameNumberDropDownList();
            }
            else if (ddlParameterTypeId == 11)
            {
                // Builds a two-entry list: the "---Select---" placeholder with value 0, then one
                // option with value 1. The page's Points is set to 5.
                SelectListItem listItem1 = new SelectListItem();
                listItem1.Text = "Shift Duty";
                listItem1.Value = "1";
                SelectListItem listItem = new SelectListItem("---Select---", "0");
                _FieldNameList.Add(listItem);
                _FieldNameList.Add(listItem1);
                Points = 5;
            }
            else if (ddlParameterTypeId == 12)
            {
                SelectListItem listItem2 = new SelectListItem();
                listItem2.Text = "Hazard Process";
                listItem2.Value = "1";
                SelectListItem listItem = new SelectListItem("---Select---", "0");
                _FieldNameList.Add(listItem);
                _FieldNameList.Add(listItem2);
                Points = 5;
            }
            else 
            {
                // An unknown type gets only the placeholder, and Points is reset to 0.
                SelectListItem listItem = new SelectListItem("---Select---", "0");
                _FieldNameList.Add(listItem);
                Points = 0;
            }

            
            // Refills the page's list properties. The JSON response carries only _FieldNameList.
            await DropDowns();
            return new JsonResult(_FieldNameList);
        }
/// <summary>
/// Looks up master data by the submitted code. If matches exist, the response has "HealthData" with
/// every match and "DetailList" with the first match's detail rows. Otherwise it has only "Code",
/// echoing the input.
/// </summary>
public async Task<IActionResult> OnPostCodeChanged([FromBody] object Obj)
{
    try
    {
        Dictionary<string, object> _DictionaryObj = new Dictionary<string, object>();
        dynamic vitalReportObject = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
        var Code = vitalReportObject.Code.ToString();
        var _HealthIndexCode = Code;
        string Type = _HealthIndexCode;
        LordeFen.Core.Business.ClinicalInformationBE.HealthIndexParameter Healthdata1 = new LordeFen.Core.Business.ClinicalInformationBE.HealthIndexParameter();
    
        List<LordeFen.Core.Business.ClinicalInformationBE.HealthIndexParameter> HealthDataList = new List<LordeFen.Core.Business.ClinicalInformationBE.HealthIndexParameter>();
                List<LordeFen.Core.Business.ClinicalInformationBE.HealthIndexParameter> healthIndexParameterList = await _Common.GetHealthIndexParameterMasterdata(Type,"",0,false);
                HealthDataList = healthIndexParameterList;
        if (HealthDataList.Count > 0)
        {
            IdHiddenField = HealthDataList[0].Id;
            _DictionaryObj.Add("HealthData", HealthDataList);
            // Unlike OnGet, this detail list is sent without filtering out obsolete rows.
            List<HealthIndexParameter> HealthDetailList = await _Common.GetHealthIndexParameterDetail(IdHiddenField);
            _DictionaryObj.Add("DetailList", HealthDetailList);
        }
        else
        {
            tCode = _HealthIndexCode;
            _DictionaryObj.Add("Code", tCode);
        }
                return new JsonResult(_DictionaryObj);
            }
    catch (Exception ex)
    {
        Serilog.Log.Error(ex, ex.Message);
        // Any failure, such as a body without a Code property, returns an empty string as JSON.
        return new JsonResult("");
    }
}

    }
}
