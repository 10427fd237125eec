/*
 * Lists, searches and exports a generic master list picked by menu id and screen id kept in the
 * session. The constructor resolves the menu id and screen the same way the Create page does.
 * OnGet loads the screen's master definition into CommonSession.CommonMasterObject, which the
 * Create page later reads, and fills the grid. OnPost reloads that definition, adds the trimmed
 * search values and the user's org, stores it in the session, rebinds the grid and logs a Search
 * audit entry. OnPostExport ignores the current list and downloads disease codes and titles as a
 * two-column spreadsheet file.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IHttpContextAccessor httpContextAccessor;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Set from the query string in the constructor; a missing value converts to 0.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string SearchCodeDescription { get; set; }
        [BindProperty]
        public string SearchDescriptionValue { get; set; }
        [BindProperty]
        public int SearchFunctionId { get; set; }
        [BindProperty]
        public string MenuID_ { get; set; }
        /// <summary>
        /// Working copy for one request; both handlers replace it and mirror it into the session.
        /// </summary>
        private LordeFen.Core.Framework.UtilityBE.CommonMaster CommonMasterObject = new LordeFen.Core.Framework.UtilityBE.CommonMaster();
        public IList<LordeFen.Core.Framework.UtilityBE.CommonMaster> _CommonMasterDataList { get; set; }
        /// <summary>
        /// Backed by the session; the getter trims the stored value.
        /// </summary>
        public string DescriptionValue
        {
            get
            { return Convert.ToString(CommonSession.DescriptionValue).Trim(); }
            set
            { CommonSession.DescriptionValue = value; }
        }
        public string CodeDescription
        {
            get
            { return Convert.ToString(CommonSession.CodeDescription).Trim(); }
            set
            { CommonSession.CodeDescription = value; }
        }
        public string Condition
        {
            get { return Convert.ToString(CommonSession.Condition); }
            set { CommonSession.Condition = value; }
        }
        
        public int ScreenID
        {
            get { return Convert.ToInt32(CommonSession.ScreenID); }
            set { CommonSession.ScreenID = value; }
        }
        /// <summary>
        /// A new instance is created on every access.
        /// </summary>
        public CommonNavigationMaster commonNavigationMaster
        {
            get { return new CommonNavigationMaster(strConnectionString, httpContextAccessor); }
        }
        public SecurityCommonFunctionsDB securityCommonFunctionsDB => new SecurityCommonFunctionsDB(strConnectionString, httpContextAccessor);
        public CommonMasterDB commonMasterDB => new CommonMasterDB(strConnectionString);
        
        /// <summary>
        /// Unlike the Create page, reads no permission here; the handlers do that.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor _httpContextAccessor) : base(_httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            httpContextAccessor = _httpContextAccessor;
            MenuID_ = _httpContextAccessor.HttpContext.Request.Query["MenuID"];
            if (string.IsNullOrEmpty(MenuID_))
            {
                MenuID_ = commonNavigationMaster.GetMenuIdByScreenId(CommonSession.ScreenID).Result;
            }
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Screen _screen = securityCommonFunctionsDB.GetScreenByMenuId(Convert.ToInt32(MenuID_), 0).Result;
            CommonSession.ScreenID = _screen.ScreenId;
            ScreenName = SetScreenTitle(_screen.ScreenId, strConnectionString);
        }
        /// <summary>
        /// Read only by OnPostExport.
        /// </summary>
        private DiseaseMasterDB DiseaseMasterdb => new DiseaseMasterDB(strConnectionString);
        public async Task OnGet()
        {
            // Uses the screen id that the constructor has just stored in the session.
            CommonMasterObject = await commonNavigationMaster.GetMasterScreenData(CommonSession.ScreenID, Convert.ToInt32(MenuID_));
            // Stored so the Create page's constructor can read TableTitle and its OnPost can fill
            // in this object.
            CommonSession.CommonMasterObject = CommonMasterObject;
            var permission = commonNavigationMaster.GetPermission();
            AllowCreate = permission.Item1;
            CommonSession.Condition = Condition;
            _CommonMasterDataList = await commonNavigationMaster.GetAvailableReason(CommonMasterObject);

        }
        public async Task OnPost()
        {
            try
            {
                // Reloading on each search makes the filters start from the screen's base
                // definition instead of an earlier search.
                CommonMasterObject = await commonNavigationMaster.GetMasterScreenData(CommonSession.ScreenID,Convert.ToInt32(MenuID_));
                CommonSession.CommonMasterObject = CommonMasterObject;
                var permission = commonNavigationMaster.GetPermission();
                AllowCreate = permission.Item1;
                // AllowEdit is set only in this handler, from the third item of the permission
                // tuple.
                AllowEdit = permission.Item3;
                // When RemarkField is null the definition is replaced by GetMasterDetails and
                // filtered; the filters are applied again below and the object is stored in the
                // session at the end, so the final session value carries them.
                if (CommonMasterObject.RemarkField == null)
                {
                    CommonMasterObject = await commonMasterDB.GetMasterDetails(CommonSession.CommonMasterObject);
                    CommonSession.CommonMasterObject = CommonMasterObject;

                    if (!string.IsNullOrEmpty(SearchCodeDescription))
                    {
                        // Trims first, then turns each apostrophe into a space, so " O'Neil "
                        // becomes "O Neil".
                        CommonSession.CommonMasterObject.MasterCode = SearchCodeDescription.Trim().Replace("'", " ");
                    }
                    if (!string.IsNullOrEmpty(SearchDescriptionValue))
                    {
                        CommonSession.CommonMasterObject.MasterDescription = SearchDescriptionValue.Trim().Replace("'", " ");
                    }
                    CommonSession.CommonMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
                }
                if (!string.IsNullOrEmpty(SearchCodeDescription))
                {
                    CommonMasterObject.MasterCode = SearchCodeDescription.Trim().Replace("'", " ") ;
                }
                if (!string.IsNullOrEmpty(SearchDescriptionValue))
                {
                    CommonMasterObject.MasterDescription = SearchDescriptionValue.Trim().Replace("'", " ");
                }
                // A search always uses the user's own org, while a create uses 0 unless
                // VisibilityField is "OrgId".
                CommonMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
                CommonSession.CommonMasterObject = CommonMasterObject;
                // Writes the session's screen id back through the property, as an int.
                CommonSession.ScreenID = ScreenID;
                CommonSession.Condition = Condition;
               
                // The grid rows come from the filtered object.
                _CommonMasterDataList = await commonNavigationMaster.SearchGridViewDataBind(CommonMasterObject); 
                // The audit entry records a Search with the posted code filter, which may be null.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, CommonSession.ScreenID, enumActivityTypes.Search.ToString(), 0, "code: " + SearchCodeDescription, (int)enumModule.Admin, 2023);
                
            }
            catch (Exception ex)
            {
              
                // If the failure happens before the grid is bound, _CommonMasterDataList stays
                // unassigned and the page renders without rows.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnPostExport()
        {
            List<DiseaseMaster> completeBillHistoryList = new List<DiseaseMaster>();

            try
            {
                // The rows come from the disease master, whatever screen this page is showing.
                var completeBillHistory =  await DiseaseMasterdb.ExportToExcelStaticDiseaseSystem();
                completeBillHistoryList = completeBillHistory;

               
                // Keeps only Code and Title from each row.
                var groupedData = completeBillHistoryList
                 .Select(disease => new
                 {
                     Code = disease.Code, 
                     Title = disease.Title
                 })
                 .ToList();

                
                // Title is written to a column named "Name".
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("Code");
                dataTable.Columns.Add("Name");

                foreach (var item in groupedData)
                {
                    DataRow row = dataTable.NewRow();
                    row["Code"] = item.Code;
                    row["Name"] = item.Title;
                    dataTable.Rows.Add(row);
                }

                var ds = new DataSet();
                ds.Tables.Add(dataTable);

                // The set always holds one table here, so this tests whether any rows were read;
                // an empty result redirects with "No Records Found".
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        // Both branches below return the same download, named with a
                        // day_month_year_hour_minute_second timestamp in which hh is the 12-hour
                        // clock.
                        var s = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        if (s != null && s.Length > 0)
                        {
                            return File(s, "application/text", "DiseaseList" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                        else
                        {
                            return File(s, "application/text", "DiseaseList" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors while building the file bytes redirect to Index with a message.
                        Serilog.Log.Error(e, e.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
               
            }
            catch (Exception ex)
            {
                // Errors while reading or building the table reach this catch, which logs the
                // exception and redirects to Index with the same message.
                Serilog.Log.Error(ex, ex.Message);

                // Handle exceptions and set TempData accordingly
                TempData["ErrorMessage"] = "Error on loading data";

                // Redirect to the index page
                return RedirectToPage("./Index");
            }
        }
    }
}
