/*
 * Lists disease master records with search filters, and exports them to a spreadsheet download.
 * GET and POST both build a filter object from the bound search fields and the session
 * organisation. They query the data layer and load the disease-system drop-down; POST also writes
 * a "Search" audit entry. The export handler ignores the filters: it fetches its own list and
 * copies Code, Title and system name into a one-table DataSet. It converts that to bytes through
 * the shared export helper and returns it as a file. Empty results and failures redirect back to
 * the index with a TempData message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Data;
using static LordeFen.Core.Common.Common;
using LordeFen.Core.Business.ClinicalInformationBE;


namespace LordeFen.Web.Pages.Pages.Examination.DiseaseMaster
{
    /// <summary>
    /// The constructor mirrors the create page's, but keeps Item1 as AllowCreate and Item2 as
    /// AllowEdit from the permission tuple.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        public readonly IConfiguration Configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;




        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        /// <summary>
        /// These bound search fields are filled only on POST; on GET they keep their defaults (null
        /// strings, 0 and false), so the first listing runs with an empty filter.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string SearchCode { get; set; }
        [BindProperty]
        public string SearchName { get; set; }
        [BindProperty]
        public int SearchDiseaseSystem { get; set; }
        public List<SelectListItem> ddlSearchDiseaseSystem { get; set; }
        [BindProperty]
        public bool IsGenetic { get; set; }
        [BindProperty]
        public bool IsCommon { get; set; }
        [BindProperty]
        public bool IsCommonForExamination { get; set; }
        [BindProperty]
        public bool IsCarryForward { get; set; }
        [BindProperty]
        public bool IsForOPD { get; set; }


        /// <summary>
        /// Filled by GetAvailableDisease; it stays null if the query throws, because that method
        /// logs and swallows the error.
        /// </summary>
        public List<Core.Business.ClinicalInformationBE.DiseaseMaster> DieseaseMasterList { get; set; }


        private DiseaseMasterDB DiseaseMasterDB
        {
            get { return new DiseaseMasterDB(strConnectionString); }
        }
        private CommonDiseaseMaster CommonDiseaseMasterObj
        {
            get { return new CommonDiseaseMaster(strConnectionString, Configuration); }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(Convert.ToInt32(ClinicalInformationScreenId.Examination.Disease), _strConnectionString);
            Configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            strConnectionString = getconnectionstring(configuration);
            Tuple<bool, bool, bool> permissions = CommonDiseaseMasterObj.GetPermission();
            AllowCreate = permissions.Item1;
            AllowEdit = permissions.Item2;
        }
        /// <summary>
        /// Loads the list before the drop-down; a failure in the drop-down load is logged and
        /// leaves the list already filled.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAvailableDisease();
                ddlSearchDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Re-runs the search with the posted filters, rebuilds the drop-down and then writes the
        /// audit entry. This audit call has no session-id guard, unlike the ones in the create
        /// helper. Its display text holds only the searched code, so a null SearchCode gives
        /// "Code-".
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await GetAvailableDisease();
                ddlSearchDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
                await AuditHelper.CreateAuditActivityLog(orgId: SecuritySession.UserProfile.OrgId, userId: SecuritySession.UserProfile.UserId, sessionId: SecuritySession.UserProfile.SessionId, taskId: Convert.ToInt32(TaskId.Examination.DiseaseMaster), activity: "Search", displayText: "Code-" + SearchCode, apId: (int)ApIdEnum.OccupationalHealth);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Copies every bound filter into a fresh DiseaseMaster and passes it with true to
        /// GetDiseaseList; the organisation always comes from the session.
        /// </summary>
        private async Task GetAvailableDisease()
        {
            try
            {
                Core.Business.ClinicalInformationBE.DiseaseMaster Diseasedata = new Core.Business.ClinicalInformationBE.DiseaseMaster();

                Diseasedata.Code = SearchCode;

                Diseasedata.Title = SearchName;

                Diseasedata.OrgId = SecuritySession.UserProfile.OrgId;

                Diseasedata.IsCommon = IsCommon;

                Diseasedata.IsCommonForExamination = IsCommonForExamination;

                Diseasedata.IsGenetic = IsGenetic;

                Diseasedata.IsForOPD = IsForOPD;

                Diseasedata.IsCarryForward = IsCarryForward;

                // Any value of 0 or below is sent as 0, so a posted -1 becomes 0, the same as no
                // disease-system filter.
                if (SearchDiseaseSystem > 0)
                {
                    Diseasedata.DiseaseSystemId = SearchDiseaseSystem;
                }
                else
                {
                    Diseasedata.DiseaseSystemId = 0;
                }

                DieseaseMasterList = await DiseaseMasterDB.GetDiseaseList(Diseasedata, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The export uses ExportToExcelStaticDisease rather than the on-screen search, so it does
        /// not depend on the bound search fields.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {

            List<Core.Business.ClinicalInformationBE.DiseaseMaster> DiseaseMasterList = new List<Core.Business.ClinicalInformationBE.DiseaseMaster>();
            try
            {
                DiseaseMasterList = await DiseaseMasterDB.ExportToExcelStaticDisease();
                // The projection keeps just three fields; the DataTable columns rename Title to
                // "Name" and DiseaseSystemName to "Disease System", and those headers are what the
                // exported file shows.
                var data1 = DiseaseMasterList.Select(disease => new { disease.Code, disease.Title, disease.DiseaseSystemName }).ToList();
                var dataTable = new DataTable();
                dataTable.Columns.Add("Code");
                dataTable.Columns.Add("Name");
                dataTable.Columns.Add("Disease System");
                foreach (var item in data1)
                {
                    var dataRow = dataTable.NewRow();
                    dataRow["Code"] = item.Code;
                    dataRow["Name"] = item.Title;
                    dataRow["Disease System"] = item.DiseaseSystemName;
                    dataTable.Rows.Add(dataRow);
                }
                var dataSetResult = new DataSet();
                dataSetResult.Tables.Add(dataTable);
                // The DataSet always has one table here, so in practice this checks for at least
                // one row; zero rows give the "No Records Found" redirect.
                if (dataSetResult.Tables.Count > 0 && dataSetResult.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        DataSet data = dataSetResult;
                        var dataByteResult = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(data);
                        // The audit entry is written once the bytes are built, before the file is
                        // returned.
                        await AuditHelper.CreateAuditActivityLog(orgId: SecuritySession.UserProfile.OrgId, userId: SecuritySession.UserProfile.UserId, sessionId: SecuritySession.UserProfile.SessionId, taskId: Convert.ToInt32(TaskId.Examination.DiseaseMaster), activity: "Export", displayText: "", apId: (int)ApIdEnum.OccupationalHealth);
                        if (dataByteResult != null && dataByteResult.Length > 0)
                        {
                            // The file name ends in a timestamp using a 12-hour "hh" field and no
                            // AM/PM marker.
                            return File(dataByteResult, "application/text", "DiseaseList" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }
                        else
                            return File(dataByteResult, "application/text", "DiseaseList" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {
                        // This inner catch covers the byte conversion, the audit and the file
                        // result; the outer catch covers fetching and building the table, and both
                        // redirect with the same message.
                        Log.Error(ex, ex.Message);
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

                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }

        }
    }
}
