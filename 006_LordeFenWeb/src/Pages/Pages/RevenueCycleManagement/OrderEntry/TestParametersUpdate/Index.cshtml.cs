/*
 * Serves a page for searching test parameters by code, title, sample, main group and sub group,
 * and for editing each parameter's title, code, normal range and unit in a grid. The constructor
 * sets the connection settings, screen title, navigation id, edit permission and a department list
 * before any handler runs. GET fills the sample and main-group lists and then searches, while POST
 * searches first and then refills the lists. SearchClick reads the bound filter properties and
 * fills the two result lists and the sub-group list, and the export handler reuses it. AJAX
 * handlers save flagged rows, reload sub groups for a main group, and return parameter details as
 * JSON.
 */
#pragma warning disable S1481, S1135, S4487, S1854

using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LordeFen.Core.Common;
using System;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using LordeFen.Web.Resources.Resourcefiles;
using Microsoft.Extensions.Localization;
using Serilog;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParametersUpdate
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings behind every data-access object the properties below create. The
        /// constructor assigns them from configuration, not from the injected options.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IConfiguration configuration;


        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        #region Properties

        #region Total Master Page-----------------------------


        [BindProperty]
        public int? HdnNavId { get; private set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public int ddlSubGroupId { get; set; }

        [BindProperty]
        public int ddlMainGroupId { get; set; }

        [BindProperty]
        public int ddlSampleId { get; set; }


        [BindProperty]
        public List<SelectListItem> ddlSampleList { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSubGroupList { get; set; }


        [BindProperty]
        public List<SelectListItem> ddlMainGroupList { get; set; }

        /// <summary>
        /// Each read creates a new TestParameterDB over the current connection settings, so nothing
        /// is cached between calls.
        /// </summary>
        public LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.TestParameterDB testMasterDB
        {
            get { return new LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.TestParameterDB(strConnectionString); }
        }
        /// <summary>
        /// A new clConn is created on each access. BindDropDownLists builds its query parameters on
        /// the same kind of fresh instance it queries through.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }

        [BindProperty]
        public List<TestParameter> TestMasterList { get; set; }

        public List<TestParameter> TestParameterListObjectList { get; set; }

        /// <summary>
        /// Built anew on each access from the lower-case configuration field.
        /// LoadDropDownListValues loads its lists through this property.
        /// </summary>
        private CommonFunction CommonFunction
        {
            get { return new CommonFunction(strConnectionString, configuration); }
        }

        #endregion

        #region Total Master Page-----------------------------

        public List<SelectListItem> ddlFilter { get; set; }

        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }
        #endregion

        public IConfiguration Configuration { get; }

        #endregion
        /// <summary>
        /// Built from the Configuration property. The constructor fills the department list through
        /// this one.
        /// </summary>
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection settings are resolved here, before SetScreenTitle and the
                // data-access properties use them. If any step in this block throws, the catch
                // only logs, and every assignment after the failing step is skipped.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.TestParameter, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // AllowEdit is decided here, once for each page-model instance. OnPostSaveDatas
                // depends on it to refuse saves.
                GetPermission();
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
                this.configuration = configuration;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // True only when the user has Update permission on the order-entry task. If the
                // check throws, AllowEdit keeps its default false, so saves are refused.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Update);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each step catches and logs its own errors, so a failed drop-down load does not stop the
        /// search from filling the grid.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await BindDropDownLists();
                await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }

        /// <summary>
        /// The posted filter properties drive the search. The sample and main-group lists are then
        /// rebuilt so the re-rendered page still has their options.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await SearchClick();
                await BindDropDownLists();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }

        private async Task BindDropDownLists()
        {
            try
            {

                // The fragments appended below extend this statement. The code then reads
                // Tables[0] as samples and Tables[1] as main groups, so the combined text must
                // return two result sets in that order, each with Value and Text columns.
                string strSQL = "select Id as Value,Title as Text from sExamination.tSampleMaster where IsObsolete = @rIsObsolete";
                strSQL = strSQL + global::LordeFen.Web.Resources.SQLStringsResource.IsObsoleteFalse;
                strSQL = strSQL + global::LordeFen.Web.Resources.SQLStringsResource.OrgIdCheckWithParam;

                // The organisation is bound three ways: the raw OrgId, and two values that
                // IdHelper.GetIntIdForOrg derives from it with arguments 1 and 2.
                var ds = await clConnObj.getDataSetAsync(
                                           strSQL,
                                           CommandType.Text,
                              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 1).ToString()), clConnObj.GetSqlParam("@rOrgId1", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2).ToString()),
                    clConnObj.GetSqlParam("@rOrgIdMain", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                List<SelectListItem> lstEmployee;
                lstEmployee = new List<SelectListItem>();

                // Each row becomes one option, with both columns converted to strings. An empty
                // table gives an empty list.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    lstEmployee.Add(new SelectListItem { Value = ds.Tables[0].Rows[i]["Value"].ToString(), Text = ds.Tables[0].Rows[i]["Text"].ToString() });
                }
                ddlSampleList = lstEmployee;

                List<SelectListItem> lstEmployee2;
                lstEmployee2 = new List<SelectListItem>();

                // If the query returned only one table, this access throws. The catch logs it, and
                // the sample list set above is kept.
                for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                {
                    lstEmployee2.Add(new SelectListItem { Value = ds.Tables[1].Rows[i]["Value"].ToString(), Text = ds.Tables[1].Rows[i]["Text"].ToString() });
                }
                ddlMainGroupList = lstEmployee2;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }

        public async Task SearchClick()
        {
            try
            {
                // Filter ids that are zero or negative become 0. For example, a posted
                // ddlMainGroupId of -1 searches with MainGroupId 0, and the sub-group list comes
                // back empty.
                int MainGroupId = 0;
                // The parameter value type sent to the search is always 0.
                const int ParameterTypeforNumericIds = 0;
                int SubGroupId = 0;
                if (ddlMainGroupId > 0)
                    MainGroupId = ddlMainGroupId;
                if (ddlSubGroupId > 0)
                    SubGroupId = ddlSubGroupId;
                TestParameter TestMaster = new TestParameter();
                TestMaster.Id = 0;
                TestMaster.OrgId = SecuritySession.UserProfile.OrgId;
                // A null code or title is sent as an empty string rather than null.
                TestMaster.Code = Code ?? "";
                TestMaster.Title = Title ?? "";
                TestMaster.ServiceSubGroupId = SubGroupId > 0 ? SubGroupId : 0;
                TestMaster.ServiceMainGroupId = MainGroupId > 0 ? MainGroupId : 0;
                TestMaster.SampleId = ddlSampleId > 0 ? ddlSampleId : 0;
                TestMaster.ParameterValueTypeId = ParameterTypeforNumericIds;
                var data = await testMasterDB.GetTestParameterListN(TestMaster);

                if (data != null || data.Count > 0)
                {
                    // Both properties hold the same list. The grid binds TestMasterList, and the
                    // export reads TestParameterListObjectList.
                    TestMasterList = data;
                    TestParameterListObjectList = data;
                }


                // The sub-group options are reloaded for the selected main group, so the list
                // matches the filter after a postback.
                ddlSubGroupList = await FillSubGrp(MainGroupId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        #region Grid Functions

        /// <summary>
        /// The body must be a JSON array whose first element is an array of row objects. It returns
        /// an empty string when editing is not allowed or an error occurs, and "Success" otherwise,
        /// even when no row was flagged.
        /// </summary>
        public async Task<JsonResult> OnPostSaveDatas([FromBody] dynamic Obj)
        {
            try
            {
                if (!AllowEdit)
                {
                    return new JsonResult("");
                }
                // The dynamic body is serialized back to text and re-parsed, so that the items can
                // be read as dynamic JSON tokens.
                dynamic jsonArray = JsonConvert.DeserializeObject(Obj.ToString());
                TestParameter TestMaster;

                List<TestParameter> TestMasterDatas = new List<TestParameter>();
                // Only rows with HdnFlag above 0 are collected. For example,
                // [[{Id:5,HdnFlag:1},{Id:6,HdnFlag:0}]] saves only row 5.
                foreach (dynamic iv in jsonArray[0])
                {
                    if (iv.HdnFlag > 0)
                    {
                        TestMaster = new TestParameter();
                        TestMaster.Id = iv.Id;
                        TestMaster.Title = iv.Title;
                        TestMaster.Code = iv.Code;
                        // The client's Range and UOM fields map onto NormalRange and ClinicalUOM.
                        TestMaster.NormalRange = iv.Range;
                        TestMaster.ClinicalUOM = iv.UOM;
                        TestMasterDatas.Add(TestMaster);
                    }
                }
                if (TestMasterDatas.Count > 0)
                {
                    testMasterDB.SaveTestParameterDatas(TestMasterDatas);

                    // One "Update" audit entry is written for each save call, not for each row,
                    // and only when the session id is present.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, ScreenId: (int)ClinicalInformationScreenId.Diagnostic.TestParameter, 
                            Activity: "Update", 0);
                    }

                }



                return new JsonResult("Success");

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostExportEvent()
        {
            try
            {
                // The search is re-run with the posted filters, so the export matches what the
                // grid would show for those filters.
                await SearchClick();
                if (TestParameterListObjectList != null || TestParameterListObjectList.Count > 0)
                {
                    DataSet ds1 = ConvertDatasetFromList.ToDataSet(TestParameterListObjectList);
                    DataTable dtReport = ds1.Tables[0];
                    DataTable dt = new DataTable();
                    DataSet ds = new DataSet();

                    string filename = "TestParametersUpdateList" + DateTime.Now + ".xls";

                    // These headers are the exported column names. The loop below copies
                    // StaticCode, Code, Title, ClinicalUOM and NormalRange into them, trimmed, in
                    // this order.
                    dt.Columns.Add("StaticTestCode", typeof(string));
                    dt.Columns.Add("Code", typeof(string));
                    dt.Columns.Add("Parameter Name", typeof(string));
                    dt.Columns.Add("UOM", typeof(string));
                    dt.Columns.Add("Normal Range", typeof(string));

                    if (dtReport != null || dtReport.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtReport.Rows.Count; i++)
                        {
                            DataRow dr;
                            dr = dt.NewRow();
                            dr["StaticTestCode"] = dtReport.Rows[i]["StaticCode"].ToString().Trim();
                            dr["Code"] = dtReport.Rows[i]["Code"].ToString().Trim();
                            dr["Parameter Name"] = dtReport.Rows[i]["Title"].ToString().Trim();
                            dr["UOM"] = dtReport.Rows[i]["ClinicalUOM"].ToString().Trim();
                            dr["Normal Range"] = dtReport.Rows[i]["NormalRange"].ToString().Trim();
                            dt.Rows.Add(dr);
                        }

                        ds.Tables.Add(dt);

                        // A file is produced only when at least one row was copied. Otherwise
                        // control falls through to the page re-render at the end.
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            // The export bytes are built from the five-column table, not from the
                            // raw list.
                            var ObjData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);

                            if (SecuritySession.UserProfile != null)
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, ScreenId: (int)ClinicalInformationScreenId.Diagnostic.TestParameter,
                            Activity: "Export", 0);
                            }

                            if (LordeFen.Core.Common.Common.CheckNullString(ObjData) != string.Empty)
                            {
                                if (ObjData.Length > 0)
                                {
                                    // The download name carries a timestamp in dd_MM_yyyy_hh_mm_ss
                                    // form, where hh is the 12-hour clock.
                                    return File(ObjData, "application/text", "TestParametersUpdateList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".csv");
                                }
                            }
                        }
                    }
                    else
                    {
                        TempData["ValidationMessage"] = "No Records Found";
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the error message goes into TempData, and the redirect keeps hdnNavId
                // so the page reopens in the same navigation context.
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            // Reached when no file was returned, for example when the search produced no rows.
            return Page();
        }

        /// <summary>
        /// A null MainGroupId converts to 0 and yields an empty list. A non-numeric value throws,
        /// and the handler returns an empty string instead of a list.
        /// </summary>
        public async Task<JsonResult> OnGetFillSubGroup(string MainGroupId)
        {
            List<SelectListItem> lstSubGrp = new List<SelectListItem>();
            List<SelectListItem> TemplateList = new List<SelectListItem>();
            try
            {
                lstSubGrp = await FillSubGrp(Convert.ToInt32(MainGroupId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(lstSubGrp);
        }

        public async Task<List<SelectListItem>> FillSubGrp(int ddlMainGroupId)
        {
            List<SelectListItem> lstTemplateList;

            lstTemplateList = new List<SelectListItem>();

            // Sub groups are loaded only for a positive main-group id. For id 7 the condition is
            // "IsObsolete = 0 AND OrgId = <current org> AND ServiceMainGroupId = 7", sorted
            // ascending, with the default entry shown as All.
            if (ddlMainGroupId > 0)
            {
                var list = await LoadDropDownListValues("sOrderEntry.tServiceSubGroupMaster", "Id", "Title", "IsObsolete = 0 AND OrgId = " + SecuritySession.UserProfile.OrgId + " AND ServiceMainGroupId = " + ddlMainGroupId, 0, LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.OrderByAsc, true);

                lstTemplateList = list;
            }
            return lstTemplateList;
        }

        public JsonResult OnPostBindParameterDetails([FromBody] dynamic Obj)
        {
            try
            {
                // The body must carry flag and ParamterId properties, spelled as here. If either
                // is missing, the .Value access throws, and an empty string is returned.
                dynamic jsonObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                int flag = Convert.ToInt32(jsonObj.flag.Value);
                int BIntId = Convert.ToInt32(jsonObj.ParamterId.Value);

                var dsVitalsView = testMasterDB.BindParameterDetails(flag, BIntId);
                // Only the first table of the result is converted to a JSON array for the client.
                return new JsonResult(clConnObj.DataTableToJSONArray(dsVitalsView.Tables[0], false));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        #endregion

        /// <summary>
        /// The arguments are copied one-to-one into a LoadDropDown request, and loading is
        /// delegated to CommonFunction.LoadDropDownList. Any filtering beyond Condition and
        /// IncludeId happens there.
        /// </summary>
        private async Task<List<SelectListItem>> LoadDropDownListValues(string TableName, string KeyFieldName, string FieldName, string Condition, int IncludeId, LordeFen.Core.Framework.BaseFrameworkBE.SortOrder SortOrderObj, bool ShowAll)
        {
            LoadDropDown listObj = new LoadDropDown();
            listObj.TableName = TableName;
            listObj.KeyFieldName = KeyFieldName;
            listObj.FieldName = FieldName;
            listObj.Condition = Condition;
            listObj.IncludeId = IncludeId;
            listObj.SortOrderObject = SortOrderObj;
            listObj.DisplayDefaultTextAsAll = ShowAll;
            List<SelectListItem> resultList = await CommonFunction.LoadDropDownList(listObj);
            return resultList;
        }
    }
}
