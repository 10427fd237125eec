/*
 * Backs a filter screen for exporting examination data. On GET it sends thirteen dropdown queries
 * to the database as one batch. It maps each result table, by its position in the batch, onto a
 * SelectListItem list, then awaits GetSaveColumnName. Three POST handlers take a JSON body from
 * the page and read one id from it. Each runs one dropdown query and returns JSON pairs, so the
 * page can refill a dependent dropdown. All database work goes through clConn and ExaminationDB
 * objects built from the connection string that the constructor resolves.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using System.Data;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;
using Serilog;
using Microsoft.AspNetCore.SignalR;
using LordeFen.Web.Hubs;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }
        /// <summary>
        /// Assigned in the constructor from getconnectionstring over the configuration, not from
        /// the injected options that go to the base class. Every clConn, ExaminationDB and ChatHub
        /// built below uses this value.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        readonly IOptions<AppSettings> appSetting;
        private readonly IHubContext<ChatHub> hubContext;
        private readonly IConfiguration configuration;
        private readonly IHttpContextAccessor Context;

        /// <summary>
        /// Most filters come as pairs: an int property holds the posted selection and a List
        /// property holds the options rendered for it.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int ddlExaminationtypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationtypeList { get; set; }

        [BindProperty]
        public int ddlRoundGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundGroupList { get; set; }

        [BindProperty]
        public int ddlRoundId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundList { get; set; }

        [BindProperty]
        public int ddlLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocationList { get; set; }

        [BindProperty]
        public int ddlStoreLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStoreLocationList { get; set; }

        [BindProperty]
        public int ddlBusinessId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBusinessList { get; set; }

        [BindProperty]
        public int ddlVerticalId { get; set; }
        [BindProperty]
        public bool IsBussinessWise { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVerticalList { get; set; }

        [BindProperty]
        public int ddlCompnyGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompnyGroupList { get; set; }

        [BindProperty]
        public int ddlCompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompanyList { get; set; }

        [BindProperty]
        public int ddlEmployeeTypeGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroupList { get; set; }

        [BindProperty]
        public int ddlEmployeeTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeList { get; set; }

        [BindProperty]
        public int ddlEmployeeSubTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubTypeList { get; set; }

        /// <summary>
        /// The dd/MM/yyyy display format applies in edit mode too, so date inputs show this pattern
        /// rather than the culture default.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// An array rather than a single int, so several locations can be posted at once.
        /// </summary>
        [BindProperty]
        public int[] RoundGroupWiseLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundGroupWiseLocationList { get; set; }

        [BindProperty]
        public string FromExaminationID { get; set; }
        [BindProperty]
        public string ToExaminationID { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlContractorList { get; set; }
        [BindProperty]
        public int ddlContractorId { get; set; }

        [BindProperty]
        public int ddlStatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> TargetGroupWiseList { get; set; }
        [BindProperty]
        public int ddlTargetGroupId { get; set; }

        [BindProperty]
        public bool IsOtherFilter { get; set; }

        [BindProperty]
        public int FeildId { get; set; }
        [BindProperty]
        public List<SelectListItem> FeildList { get; set; }

        [BindProperty]
        public int ColumnId { get; set; }

        [BindProperty]
        public string? CheckedTestParameter {  get; set; }

        [BindProperty]
        public string? SaveColumnName { get; set; }

        /// <summary>
        /// Expression-bodied, so each read builds a new ChatHub from the current field values.
        /// </summary>
        private ChatHub _chatHub => new ChatHub(strConnectionString, Context, configuration, hubContext);

        /// <summary>
        /// Each read creates a new clConn. LoadDropDowns reads it for the query and again for every
        /// GetSqlParam call, so one request uses several instances.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private ExaminationDB _ExaminationDB => new ExaminationDB(strConnectionString, appSetting);

        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration _Configuration, IOptions<AppSettings> _appSetting, IHubContext<ChatHub> _hubContext)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which takes the resolved connection string as an
            // argument.
            strConnectionString = getconnectionstring(_Configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExportExaminationAllData, strConnectionString);
            appSetting = _appSetting;
            configuration = _Configuration;
            Context = httpContextAccessor;
            hubContext = _hubContext;
        }

        public async Task OnGet()
        {
            // Lists are loaded before the saved column name is fetched, so the page has both once
            // OnGet returns.
            await LoadDropDowns();
            SaveColumnName = await GetSaveColumnName();
        }

        public async Task LoadDropDowns()
        {
            // The batch order fixes the result table indexes read below. Inserting or removing a
            // query shifts every later Tables[n] onto the wrong list.
            string sqlQuery = SqlMain.Select_lm_Location_ForDropDown;
            sqlQuery += SqlMain.Select_Examination_ExaminationType_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_StoreLocation_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_CompanyGroup_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_ExaminationCompany_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_Employee_Type_Group_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_Employee_Type_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_Employee_Sub_Type_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_ExaminationCompanyBusiness_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_ContractorList_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_Vertical_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_ExaminationLocationWise_For_DropDown;
            sqlQuery += SqlMain.Select_Examination_TargetGroupWise_From_DropDown;

            // BindProperty does not bind on GET unless SupportsGet is set, so on OnGet
            // @rSetupGroupId and @rStoreLocationId carry the default 0. Org, location and user ids
            // come from the session profile.
            var ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ddlRoundGroupId.ToString()),
                            clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ddlStoreLocationId.ToString())

                );

            // When ds is null, every ds?.Tables[n] passes null and each list becomes empty rather
            // than throwing. CheckLocationId receives the list only after it has been assigned.
            this.ddlLocationList = ConvertDataTableToList<SelectListItem>(ds?.Tables[0]);
            await CheckLocationId(ddlLocationList);
            this.ddlExaminationtypeList = ConvertDataTableToList<SelectListItem>(ds?.Tables[1]);
            this.ddlStoreLocationList = ConvertDataTableToList<SelectListItem>(ds?.Tables[2]);
            await CheckStoreLocationId(ddlStoreLocationList);
            this.ddlCompnyGroupList = ConvertDataTableToList<SelectListItem>(ds?.Tables[3]);
            this.ddlCompanyList = ConvertDataTableToList<SelectListItem>(ds?.Tables[4]);
            this.ddlEmployeeTypeGroupList = ConvertDataTableToList<SelectListItem>(ds?.Tables[5]);
            this.ddlEmployeeTypeList = ConvertDataTableToList<SelectListItem>(ds?.Tables[6]);
            this.ddlEmployeeSubTypeList = ConvertDataTableToList<SelectListItem>(ds?.Tables[7]);
            this.ddlBusinessList = ConvertDataTableToList<SelectListItem>(ds?.Tables[8]);
            this.ddlContractorList = ConvertDataTableToList<SelectListItem>(ds?.Tables[9]);
            this.ddlVerticalList = ConvertDataTableToList<SelectListItem>(ds?.Tables[10]);
            this.RoundGroupWiseLocationList = ConvertDataTableToList<SelectListItem>(ds?.Tables[11]);
            this.TargetGroupWiseList = ConvertDataTableToList<SelectListItem>(ds?.Tables[12]);
        }

        /// <summary>
        /// Maps rows to objects by matching each column name to a public property name. Columns
        /// without a matching property are ignored. Null or empty tables return an empty list.
        /// </summary>
        private List<T> ConvertDataTableToList<T>(System.Data.DataTable dataTable) where T : new()
        {
            List<T> items = new List<T>();

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dataTable.Rows)
                {
                    T item = new T();

                    foreach (System.Data.DataColumn column in dataTable.Columns)
                    {
                        // GetProperty matches names case-sensitively, so a column named "value"
                        // does not fill SelectListItem.Value.
                        PropertyInfo prop = typeof(T).GetProperty(column.ColumnName);

                        // DBNull cells are skipped, so the property keeps the default value that
                        // new T() gave it.
                        if (prop != null && row[column] != DBNull.Value)
                        {
                            // Converts the cell to the property's type. For example, an int column
                            // Value holding 5 becomes the string "5" on SelectListItem.Value.
                            prop.SetValue(item, Convert.ChangeType(row[column], prop.PropertyType));
                        }
                    }

                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Despite its name, this handler reads the ddlEmployeeType key and returns sub-types
        /// filtered by that employee type id.
        /// </summary>
        public async Task<IActionResult> OnPostEmployeeTypeGroupChanged([FromBody] object Obj)
        {

            // The body arrives as an untyped object, so it is serialised back to text and
            // re-parsed as a JObject for dynamic member access.
            dynamic jObject = JObject.Parse(Obj.ToString());

            // A missing key yields null through ?. and a non-numeric value fails TryParse; both
            // fall back to 0. For example, {"ddlEmployeeType":"12"} gives 12 and "abc" gives 0.
            // This local shadows the bound ddlEmployeeTypeId property.
            var ddlEmployeeTypeId = int.TryParse((string)jObject.ddlEmployeeType?.ToString(),
                out int _ddlEmployeeTypeId) ? _ddlEmployeeTypeId : 0;



            string sqlQuery = SqlMain.Select_Examination_Employee_Sub_Type_For_DropDown;

            var ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int,
                            ddlEmployeeTypeId.ToString())
                );

            // The dictionary value is a string that already holds a JSON array. The response is
            // therefore a list of key/value pairs whose value the client must parse a second time.
            Dictionary<int, string> dtLst = new Dictionary<int, string>();
            // The key is the Drop_Banner_Enum value for the sub-type dropdown, which tells the
            // page which control to refill.
            dtLst.Add((int)CoreEnum.Drop_Banner_Enum.ddlEmployeeSubType, clConnObj.DataTableToJSONArray(ds.Tables[0]));
            return new JsonResult(dtLst.ToList());
        }

        public async Task<IActionResult> OnPostEmployeeTypeChanged([FromBody] object Obj)
        {
            try
            {
                dynamic jObject = JObject.Parse(Obj.ToString());

                // Reads the same ddlEmployeeType key as the group handler, with the same fallback
                // to 0 for missing or non-numeric input.
                var EmployeeTypeGroupId = int.TryParse((string)jObject.ddlEmployeeType?.ToString(),
                    out int _EmployeeTypeGroupId) ? _EmployeeTypeGroupId : 0;

                DataSet ds;
                // A positive id runs the query filtered by @rEmployeeTypeId. Zero or a negative id
                // runs the unfiltered query, which takes only org and obsolete parameters.
                if (EmployeeTypeGroupId > 0)
                {

                    string sqlQuery = SqlMain.Select_lm_Employee_Type_For_DropDown;

                    ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeTypeGroupId.ToString())
                        );
                }
                else
                {
                    string sqlQuery = SqlMain.Select_lm_Employee_Type_All_For_DropDown;

                    ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text,
                                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        );

                }

                Dictionary<int, string> dtLst = new Dictionary<int, string>();
                // This handler keys its single entry with the literal 1 rather than a
                // Drop_Banner_Enum value.
                dtLst.Add(1, clConnObj.DataTableToJSONArray(ds.Tables[0], false));
                return new JsonResult(dtLst.ToList());
            }
            catch (Exception ex)
            {
                // Parse errors and query failures both end here; the client then receives an empty
                // JSON string instead of the pair list.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Reads ddlBusiness, with a fallback to 0 for missing or non-numeric input. The vertical
        /// query itself is run by ExaminationDB.getVerticalListAsync on the clConn passed in.
        /// </summary>
        public async Task<IActionResult> OnPostBusinessChanged([FromBody] object Obj)
        {
            dynamic jObject = JObject.Parse(Obj.ToString());

            var ddlBusinessId = int.TryParse((string)jObject.ddlBusiness?.ToString(),
                out int _ddlBusinessId) ? _ddlBusinessId : 0;

            var ds = await _ExaminationDB.getVerticalListAsync(clConnObj, ddlBusinessId);
            Dictionary<int, string> dtLst = new Dictionary<int, string>();
            // Returned under the ddlVertical key in the same pair-list shape as the sub-type
            // handler, so the page refills the vertical dropdown.
            dtLst.Add((int)CoreEnum.Drop_Banner_Enum.ddlVertical, clConnObj.DataTableToJSONArray(ds.Tables[0]));
            return new JsonResult(dtLst.ToList());

        }
    }
}
