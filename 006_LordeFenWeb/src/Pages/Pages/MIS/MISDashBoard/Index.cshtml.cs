/*
 * Builds a dashboard page that runs filtered stored procedures and turns their results into HTML
 * summary tables, which the browser receives as JSON. A GET search copies its query arguments into
 * the filter properties. LoadExaminationFeez then runs one stored procedure for every search, and
 * a second one when the main type is 8, 2 or 1. It uses GetDataSet for each query and renders each
 * result with a PrintHtmlReport method into HTML1, HTML2, HTML5 and HTML6. Those four strings are
 * returned through HtmlList and also kept in TempData, so OnGetLinkClick can serve any one of them
 * again by code without querying. Other handlers supply dropdown lists, round lists and values
 * from the user's session.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.MIS.MISDashBoard
{
    /// <summary>
    /// Razor page model whose handlers are called both by the page load and by page script. It
    /// keeps no state between requests except the four HTML strings it places in TempData.
    /// </summary>
    public class IndexModel : MasterPageModel
    {

        #region Variables and Common
        /// <summary>
        /// Assigned in the constructor from getconnectionstring rather than from the injected
        /// options. Every helper created below reads this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;
        private readonly IWebHostEnvironment env;
        private readonly IOptions<Core.AppSettings> appSetting;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// BindProperty binds only on POST requests unless SupportsGet is set, so the GET search
        /// handler receives the filters as parameters and assigns these properties itself.
        /// </summary>
        [BindProperty]
        public int MainTypeId { get; set; }
        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public int RoundId { get; set; }
        /// <summary>
        /// The display format only affects how the date is rendered in the page. SearchClick parses
        /// the incoming date text with Convert.ToDateTime, which follows the server's current
        /// culture and not this format.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        public List<SelectListItem> MainTypeList { get; set; }
        public List<SelectListItem> SubLocationList { get; set; }
        /// <summary>
        /// Filled only by LoadExaminationFeez. It holds the four HTML tables in Text, with Value
        /// "1", "2", "5" and "6", the same codes that OnGetLinkClick accepts.
        /// </summary>
        public List<SelectListItem> HtmlList { get; set; }

        [BindProperty]
        public List<SelectListItem> RoundList { get; set; }
        /// <summary>
        /// HTML1, HTML2, HTML5 and HTML6 each hold a complete table string. Every
        /// LoadExaminationFeez run sets all four, using a "No Record Found" table where no query
        /// applies.
        /// </summary>
        [BindProperty]
        public string HTML1 { get; set; }
        [BindProperty]
        public string HTML2 { get; set; }
        [BindProperty]
        public string HTML5 { get; set; }
        [BindProperty]
        public string HTML6 { get; set; }
        [BindProperty]
        public int ddlRoundGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundGroupList { get; set; }
        /// <summary>
        /// Each read creates a new MISDashBoardCommon from the current connection string, so no
        /// instance is shared between calls.
        /// </summary>
        public MISDashBoardCommon _Common
        {
            get
            {
                return new MISDashBoardCommon(strConnectionString);
            }
        }
        /// <summary>
        /// Each call creates a new ExaminationDB; only OnPostBindRounds uses it.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);
        }
        /// <summary>
        /// Any exception here is logged and swallowed, so the page can still be constructed with
        /// the connection string, title, permission or configuration fields left unset.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration, IWebHostEnvironment _env, IOptions<Core.AppSettings> _appSetting)
        : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come before SetScreenTitle, which receives this connection string as an
                // argument.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MISScreenId.MIS.MISDashBoard, strConnectionString);
                // Must run after the connection string is set because AllowCreate is computed
                // here. A failure inside GetPermission leaves AllowCreate false.
                GetPermission();
                Configuration = configuration;
                env = _env;
                appSetting = _appSetting;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Sets AllowCreate from the create-permission check for the dashboard task and logs,
        /// instead of rethrowing, any failure.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.MISDashBoard, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Like _Common, each access builds a new clConn, so GetDataSet and DataTableToJSON each
        /// work on their own instance.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Built from the same connection string, accessor, configuration and environment on every
        /// read. LoadDropDown uses it for the main type list.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Initial page load fills only the three dropdown lists. The report tables are produced
        /// later by the search handler.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await LoadDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns the session's OrgId as text, or the string "0" when no user profile is in
        /// session.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            return new JsonResult("0");
        }
        /// <summary>
        /// Always returns HtmlList, even when SearchClick failed or stopped early. In those cases
        /// the list can be null, which serializes as JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetSearch(int mainTypeId, int subLocationId, int ddlRound, string idFromDate, string idToDate)
        {
            try
            {
                await SearchClick(mainTypeId, subLocationId, ddlRound, idFromDate, idToDate);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(HtmlList);
        }
        /// <summary>
        /// Reloads the dropdowns and round lists, copies the parameters into the filter properties,
        /// and then decides from MainTypeId whether to build the report tables. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        public async Task SearchClick(int mainTypeId, int subLocationId, int ddlRound, string idFromDate, string idToDate)
        {
            try
            {
                // The round-list calls below read MainTypeId and SubLocationId before these
                // properties are assigned from the parameters a few lines later.
                await LoadDropDown();
                await OnGetMainType(MainTypeId);
                await OnGetSubLocation(MainTypeId, SubLocationId);
                // These assignments must happen before LoadExaminationFeez, because GetDataSet
                // reads its procedure parameters from these properties.
                MainTypeId = mainTypeId;
                SubLocationId = subLocationId;
                RoundId = ddlRound;
                // Text that cannot be parsed throws FormatException, which is caught below, so the
                // reports are not built. A null string gives DateTime.MinValue.
                FromDate = Convert.ToDateTime(idFromDate);
                ToDate = Convert.ToDateTime(idToDate);

                // Positive main types load the reports, for example 3. A value of 0 only sets the
                // error message and leaves HtmlList null. A negative value falls through to the
                // sub-location check.
                if (MainTypeId > 0)
                {
                    await LoadExaminationFeez();
                }
                else if (MainTypeId == 0)
                {
                    // The message is stored in TempData for a later request to show. It is not
                    // part of the JSON this search returns.
                    TempData["ErrorMessage"] = "Select Main Type";
                }
                else if (SubLocationId == 0)
                {
                    TempData["ErrorMessage"] = "Select Sub Location";
                }
                else
                    await LoadExaminationFeez();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Serves a stored table again by code: 1, 2, 5 or 6. Any other code returns an empty
        /// string, and so does a missing TempData entry, because Convert.ToString of null gives "".
        /// </summary>
        public JsonResult OnGetLinkClick(short Code, string Tab)
        {
            string str = string.Empty;
            try
            {
                if (Code == 1)
                {
                    // Peek reads the value without marking it for deletion, so the same table can
                    // be requested repeatedly until a new search overwrites it.
                    str = Convert.ToString(TempData.Peek("HTML1"));
                }
                else if (Code == 2)
                {
                    str = Convert.ToString(TempData.Peek("HTML2"));
                }
                else if (Code == 5)
                {
                    str = Convert.ToString(TempData.Peek("HTML5"));
                }
                else if (Code == 6)
                {
                    str = Convert.ToString(TempData.Peek("HTML6"));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(str);
        }
        /// <summary>
        /// Fills the main type, sub-location and round-group lists. It is called both on page load
        /// and at the start of each search.
        /// </summary>
        private async Task LoadDropDown()
        {
            // The main types are restricted by the comma-separated id list passed as the second
            // argument.
            MainTypeList = await _commonController.ExaminationMainTypeMasterGet(false, "3,4,5,6,7,9");
            SubLocationList = await _Common.GetSubLocation();
            ddlRoundGroupList = await _Common.GetRoundGroup();
        }
        /// <summary>
        /// For any main type except 6 it loads that type's rounds. For type 6 the round list is set
        /// to null, which reaches the client as JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetMainType(int MainTypeId)
        {
            if (MainTypeId != 6)
            {
                RoundList = await _Common.GetRoundList(MainTypeId);

            }
            else
            {
                RoundList = null;
            }
            return new JsonResult(RoundList);
        }
        /// <summary>
        /// Works the same way as OnGetMainType, but narrows the rounds to one sub-location. Type 6
        /// again yields null.
        /// </summary>
        public async Task<JsonResult> OnGetSubLocation(int MainTypeId, int SubLocationId)
        {
            if (MainTypeId != 6)
            {
                RoundList = await _Common.GetSubLocationRoundList(MainTypeId, SubLocationId);
            }
            else
            {
                RoundList = null;
            }
            return new JsonResult(RoundList);
        }
        /// <summary>
        /// Takes a raw JSON body and reads three fields from it, the main type, store location and
        /// round group, together with the session OrgId. It returns the first result table as JSON.
        /// </summary>
        public async Task<JsonResult> OnPostBindRounds([FromBody] object str)
        {
            // The fields are read dynamically and passed to int.Parse through Value. Each field
            // must therefore arrive as a JSON string holding a whole number, for example "12"
            // rather than 12.
            dynamic _jObject = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            DataSet ds = await ExaminationService().BindRounds(int.Parse(_jObject.MainTypeId.Value), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, int.Parse(_jObject.StoreLocationId.Value), int.Parse(_jObject.RoundGroupId.Value));
            // Only the first table of the returned DataSet is sent; any further tables are
            // ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        /// <summary>
        /// Sets all four HTML strings and then publishes them. The types 8, 2 and 1 each select one
        /// extra query, so at most one of HTML6, HTML1 and HTML2 can hold real data. The other two
        /// get the placeholder table.
        /// </summary>
        private async Task LoadExaminationFeez()
        {
            #region Back to Back Employment

            if (MainTypeId == 8)
            {
                DataSet ds;
                // All queries share the same six parameters built by GetDataSet from the current
                // filter properties.
                ds = await GetDataSet("[sExamination].[pMISDashBoardOpdMovement]");
                // GetDataSet returns an empty DataSet with no tables when the query fails, so in
                // that case this check falls through to the placeholder.
                if (ds.Tables.Count > 0)
                {
                    HTML6 = PrintHtmlReport7(ds.Tables[0]);
                }
                else
                {
                    // The placeholder table uses a colspan of 0 and has no header. It is built the
                    // same way in each fallback branch below.
                    int Columncount = 0;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                    sb.Append("<tr>");
                    sb.Append("<td colspan=" + Columncount.ToString() + " style=text-align:center>No Record Found</td>");
                    sb.Append("</tr>");
                    sb.Append("</table>");
                    HTML6 = sb.ToString();

                }
            }
            else
            {
                // Any main type other than 8 gets the placeholder for HTML6.
                int Columncount = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<tr>");
                sb.Append("<td colspan=" + Columncount.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                HTML6 = sb.ToString();
            }
            #endregion
            #region back to back demo

            // Type 2 is the only value that fills HTML1 from a query.
            if (MainTypeId == 2)
            {
                DataSet ds;
                ds = await GetDataSet("[sExamination].[pMISDashBoardPreEmploymentCount]");
                // This branch checks the row count of the first table. An empty first table
                // therefore gets the simple placeholder here instead of the header-only table from
                // PrintHtmlReport8.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    HTML1 = PrintHtmlReport8(ds.Tables[0]);
                }
                else
                {
                    int Columncount = 0;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                    sb.Append("<tr>");
                    sb.Append("<td colspan=" + Columncount.ToString() + " style=text-align:center>No Record Found</td>");
                    sb.Append("</tr>");
                    sb.Append("</table>");
                    HTML1 = sb.ToString();
                }
            }
            else
            {

                int Columncount = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<tr>");
                sb.Append("<td colspan=" + Columncount.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                HTML1 = sb.ToString();
            }
            #endregion
            #region back to back pace..
            // Type 1 is the only value that fills HTML2, using the same row-count check as the
            // type-2 branch.
            if (MainTypeId == 1)
            {
                DataSet ds;
                ds = await GetDataSet("[sExamination].[pMISDashBoardPeriodicCount]");
                if (ds.Tables[0].Rows.Count > 0)
                {
                    HTML2 = PrintHtmlReport9(ds.Tables[0]);
                }
                else
                {
                    int Columncount = 0;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                    sb.Append("<tr>");
                    sb.Append("<td colspan=" + Columncount.ToString() + " style=text-align:center>No Record Found</td>");
                    sb.Append("</tr>");
                    sb.Append("</table>");
                    HTML2 = sb.ToString();
                }
            }
            else
            {

                int Columncount = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<tr>");
                sb.Append("<td colspan=" + Columncount.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                HTML2 = sb.ToString();
            }
            #endregion
            #region X,Y,Z Worker Call...
            // This query runs on every call, whatever the main type, so HTML5 is refreshed on
            // every search that reaches this method.
            DataSet _dsDGServices;
            _dsDGServices = await GetDataSet("[sExamination].[pMISDashBoardHealthConnect]");
            if (_dsDGServices.Tables.Count > 0)
            {
                HTML5 = PrintHtmlReport5(_dsDGServices.Tables[0]);
            }
            else
            {
                int Columncount = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<tr>");
                sb.Append("<td colspan=" + Columncount.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</table>");
                HTML5 = sb.ToString();
            }
            #endregion
            // All four strings are stored in TempData so that OnGetLinkClick can serve any of them
            // on a later request without running the queries again.
            TempData["HTML1"] = HTML1;
            TempData["HTML2"] = HTML2;
            TempData["HTML5"] = HTML5;
            TempData["HTML6"] = HTML6;
            // The Value codes here match the codes OnGetLinkClick checks, so the client can use
            // either source for the same table.
            HtmlList = new List<SelectListItem>()
            {
                new SelectListItem() { Text = HTML1, Value = "1" },
                new SelectListItem() { Text = HTML2, Value = "2" },
                new SelectListItem() { Text = HTML5, Value = "5" },
                new SelectListItem() { Text = HTML6, Value = "6" },
            };
        }
        /// <summary>
        /// Runs the named stored procedure with the current main type, sub-location, session OrgId,
        /// date range and round. On failure it logs the error and returns an empty DataSet, never
        /// null.
        /// </summary>
        private async Task<DataSet> GetDataSet(string SpName)
        {
            // This initial empty DataSet is what callers receive when the call below throws.
            DataSet ds = new DataSet();

            try
            {

                // The session OrgId is read without a null check, so a missing profile throws and
                // this method returns the empty DataSet. The dates are passed as text produced by
                // ConvertDateToString.
                ds = await clConnObj.getDataSetAsync(SpName, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,MainTypeId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SubLocationId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId ),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,LordeFen.Core.Common.Common.ConvertDateToString(FromDate)),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(ToDate)),
                      clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, RoundId)
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;

        }
        /// <summary>
        /// Renders a table with one header per column, with "Title" shown as Employee Type. Each
        /// row gets a row-total cell, and a footer row holds per-column totals and a grand total.
        /// For columns Title, A, B and rows (2,3) and (1, empty), the row totals are 5 and 1, and
        /// the footer is Total, 3, 3, 6.
        /// </summary>
        private string PrintHtmlReport7(DataTable dt)
        {
            decimal Totalstring = 0;
            StringBuilder sb = new StringBuilder();
            // A scratch table of (position, value) pairs, one pair per data cell. The footer sums
            // it by position, so it does not depend on the source column types.
            DataTable dtGrandTotal = new DataTable();
            dtGrandTotal.Columns.AddRange(new DataColumn[2] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            // With no rows, only the header and a message row spanning every column are produced.
            if (dt.Rows.Count > 0)
            {
                dtGrandTotal.Rows.Clear();
                sb.Append("<table class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<thead class='thead-light'>");
                foreach (DataColumn clmn in dt.Columns)
                {
                    // Only the header label changes. The Title cell itself is still written into
                    // each body row below.
                    if (clmn.ToString() == "Title")
                    {
                        sb.Append("<th scope='col' class='p-1'>Employee Type</th>");
                    }
                    else
                    {
                        sb.Append("<th scope='col' class='p-1'>" + clmn.ColumnName.ToString() + "</th>");
                    }

                }
                sb.Append("<th scope='col' class='p-1'>Total</th>");
                sb.Append("</thead><tbody>");
                int Sno = 0;
                int j = 0;
                decimal Total = 0;
                // Each row's total is built from its non-Title cells. The running Total collects
                // these row totals for the grand total cell.
                foreach (DataRow row in dt.Rows)
                {
                    decimal dcm = 0;
                    sb.Append("<tr>");
                    Sno += 1;
                    // Resetting j per row means the same column always gets the same position, 1
                    // to n over the non-Title columns, in every row.
                    j = 0;
                    Totalstring = 0;
                    foreach (DataColumn clm in dt.Columns)
                    {
                        if (clm.ToString() != "Title")
                        {
                            dcm = 0;
                            j += 1;
                            // Empty values count as 0 but still add a pair, so every position gets
                            // exactly one pair per row. The footer's Compute therefore always has
                            // rows to sum. Any non-empty value must be numeric, or
                            // Convert.ToDecimal throws.
                            if (row[clm.ColumnName].ToString() != "" && row[clm.ColumnName].ToString() != null)
                            {
                                Totalstring += Convert.ToDecimal(row[clm.ColumnName]);
                                dcm = Convert.ToDecimal(row[clm.ColumnName]);
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            else
                            {
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            // When the source already has a column named Total, its value replaces
                            // the sum built so far in that row. Columns that come after it are
                            // still added on top of that value.
                            if (clm.ToString() == "Total")
                            {
                                Totalstring = Convert.ToDecimal(row[clm.ColumnName]);
                            }
                        }
                        sb.Append("<td class='p-1'>" + row[clm.ColumnName].ToString() + "</td>");
                    }
                    // The row total is written after all source cells, as the extra column added
                    // to the header.
                    sb.Append("<td class='p-1'><b>" + Totalstring.ToString() + "</b></td>");
                    Total += Totalstring;
                    sb.Append("</tr>");
                }
                // The footer row begins with a "Total" label cell, followed by one cell per
                // non-Title column in the same order as the positions.
                sb.Append("<tr>");
                sb.Append("<td class='p-1'><b>Total</b></td>");
                int i = 0;
                foreach (DataColumn clm in dt.Columns)
                {
                    if (clm.ToString() != "Title")
                    {
                        i += 1;
                        // Sums the pairs for position i. Convert.ToInt32 rounds a fractional sum
                        // to the nearest whole number, with halves going to the even number, so
                        // footer cells show whole numbers. The row and grand totals keep their
                        // decimals.
                        sb.Append("<td class='p-1'><b>" + Convert.ToInt32(dtGrandTotal.Compute("SUM(Total)", "Id = " + i.ToString())) + "</b></td>");
                    }
                }
                // The grand total is the sum of the row totals, so it follows any Total-column
                // replacement made in the rows.
                sb.Append("<td class=' p-1'><b>" + Total.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");
            }
            else
            {

                // The empty-table branch writes the raw column names, including "Title", without
                // renaming them.
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<thead class='thead-light'>");
                int j = 0;
                foreach (DataColumn clmNew in dt.Columns)
                {
                    j += 1;
                    sb.Append("<th>" + clmNew.ColumnName.ToString() + "</th>");
                }
                sb.Append("</thead><tbody>");
                sb.Append("<tr>");
                // Here j counts every column, including Title, so the message cell spans the full
                // header width.
                sb.Append("<td colspan=" + j.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");
            }
            string strHTML = string.Empty;
            strHTML = sb.ToString();
            return strHTML;
        }
        /// <summary>
        /// Produces the same table as PrintHtmlReport7, with identical totals logic and footer.
        /// Only minor class spacing differs. It renders the type-2 result into HTML1.
        /// </summary>
        private string PrintHtmlReport8(DataTable dt)
        {
            decimal Totalstring = 0;
            StringBuilder sb = new StringBuilder();
            DataTable dtGrandTotal = new DataTable();
            dtGrandTotal.Columns.AddRange(new DataColumn[2] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            string strHTML = string.Empty;
            if (dt.Rows.Count > 0)
            {
                dtGrandTotal.Rows.Clear();
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<thead class='thead-light'>");
                foreach (DataColumn clmnNew in dt.Columns)
                {
                    if (clmnNew.ToString() == "Title")
                    {
                        sb.Append("<th scope='col' class='p-1'>Employee Type</th>");
                    }
                    else
                    {
                        sb.Append("<th scope='col' class='p-1'>" + clmnNew.ColumnName.ToString() + "</th>");
                    }
                }
                sb.Append("<th scope='col' class='p-1'><b>Total</b></th>");
                sb.Append("</thead><tbody>");
                int Sno = 0;
                int j = 0;
                decimal Total = 0;
                foreach (DataRow row in dt.Rows)
                {
                    decimal dcm = 0;
                    sb.Append("<tr>");
                    Sno += 1;
                    j = 0;
                    Totalstring = 0;
                    foreach (DataColumn clm in dt.Columns)
                    {
                        if (clm.ToString() != "Title")
                        {
                            dcm = 0;
                            j += 1;
                            if (row[clm.ColumnName].ToString() != "" && row[clm.ColumnName].ToString() != null)
                            {
                                Totalstring += Convert.ToDecimal(row[clm.ColumnName]);
                                dcm = Convert.ToDecimal(row[clm.ColumnName]);
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            else
                            {
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            if (clm.ToString() == "Total")
                            {
                                Totalstring = Convert.ToDecimal(row[clm.ColumnName]);
                            }
                        }
                        sb.Append("<td class=' p-1'>" + row[clm.ColumnName].ToString() + "</td>");
                    }
                    sb.Append("<td class='p-1'><b>" + Totalstring.ToString() + "</b></td>");
                    Total += Totalstring;
                    sb.Append("</tr>");
                }
                sb.Append("<tr>");
                sb.Append("<td class='p-1'><b>Total</b></td>");
                int i = 0;
                foreach (DataColumn clm in dt.Columns)
                {
                    if (clm.ToString() != "Title")
                    {
                        i += 1;
                        sb.Append("<td class=' p-1'><b>" + Convert.ToInt32(dtGrandTotal.Compute("SUM(Total)", "Id = " + i.ToString())) + "</b></td>");
                    }
                }
                sb.Append("<td class='p-1'><b>" + Total.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");
            }
            else
            {

                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<thead class='thead-light'>");
                int j = 0;
                foreach (DataColumn clmNew in dt.Columns)
                {
                    j += 1;
                    sb.Append("<th>" + clmNew.ColumnName.ToString() + "</th>");
                }
                sb.Append("</thead><tbody>");
                sb.Append("<tr>");
                sb.Append("<td colspan=" + j.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");
            }
            strHTML = sb.ToString();
            return strHTML;
        }
        /// <summary>
        /// Same table and totals logic as PrintHtmlReport7, used to render the type-1 result into
        /// HTML2.
        /// </summary>
        private string PrintHtmlReport9(DataTable dt)
        {
            decimal Totalstring = 0;
            StringBuilder sb = new StringBuilder();
            DataTable dtGrandTotal = new DataTable();
            string strHTML = string.Empty;
            dtGrandTotal.Columns.AddRange(new DataColumn[2] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                dtGrandTotal.Rows.Clear();
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<thead class='thead-light'>");
                foreach (DataColumn clmNew in dt.Columns)
                {
                    if (clmNew.ToString() == "Title")
                    {
                        sb.Append("<th scope='col' class='p-1'>Employee Type</th>");
                    }
                    else
                    {
                        sb.Append("<th scope='col' class='p-1'>" + clmNew.ColumnName.ToString() + "</th>");
                    }
                }
                sb.Append("<th scope='col' class='p-1'><b>Total</b></th>");
                sb.Append("</thead><tbody>");
                int Sno = 0;
                int j = 0;
                decimal Total = 0;
                foreach (DataRow row in dt.Rows)
                {
                    decimal dcm = 0;
                    sb.Append("<tr>");
                    Sno += 1;
                    j = 0;
                    Totalstring = 0;
                    foreach (DataColumn clm in dt.Columns)
                    {
                        if (clm.ToString() != "Title")
                        {
                            dcm = 0;
                            j += 1;
                            if (row[clm.ColumnName].ToString() != "" && row[clm.ColumnName].ToString() != null)
                            {
                                Totalstring += Convert.ToDecimal(row[clm.ColumnName]);
                                dcm = Convert.ToDecimal(row[clm.ColumnName]);
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            else
                            {
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            if (clm.ToString() == "Total")
                            {
                                Totalstring = Convert.ToDecimal(row[clm.ColumnName]);
                            }
                        }
                        sb.Append("<td class='p-1'>" + row[clm.ColumnName].ToString() + "</td>");
                    }
                    sb.Append("<td class=' p-1'><b>" + Totalstring.ToString() + "</b></td>");
                    Total += Totalstring;
                    sb.Append("</tr>");
                }
                sb.Append("<tr>");
                sb.Append("<td class='p-1'><b>Total</b></td>");
                int i = 0;
                foreach (DataColumn clm in dt.Columns)
                {
                    if (clm.ToString() != "Title")
                    {
                        i += 1;
                        sb.Append("<td class=' p-1'><b>" + Convert.ToInt32(dtGrandTotal.Compute("SUM(Total)", "Id = " + i.ToString())) + "</b></td>");
                    }
                }
                sb.Append("<td class='p-1'><b>" + Total.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");
            }
            else
            {

                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<thead class='thead-light'>");
                int j = 0;
                foreach (DataColumn clmNew in dt.Columns)
                {
                    j += 1;
                    sb.Append("<th>" + clmNew.ColumnName.ToString() + "</th>");
                }
                sb.Append("</thead><tbody>");
                sb.Append("<tr>");
                sb.Append("<td colspan=" + j.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");

            }
            strHTML = sb.ToString();
            return strHTML;
        }
        /// <summary>
        /// Same totals logic as PrintHtmlReport7, except the label column is named "EmployeeType"
        /// rather than "Title". The populated table also uses a different CSS class. It renders the
        /// result of the query that runs on every search into HTML5.
        /// </summary>
        private string PrintHtmlReport5(DataTable dt)
        {
            decimal Totalstring = 0;
            StringBuilder sb = new StringBuilder();
            DataTable dtGrandTotal = new DataTable();
            string strHTML = string.Empty;
            dtGrandTotal.Columns.AddRange(new DataColumn[2] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                dtGrandTotal.Rows.Clear();
                sb.Append("<table  class='table file-export table-striped table-bordered table-hover misdashboard-index'>");
                sb.Append("<thead class='thead-light'>");
                foreach (DataColumn clmNew in dt.Columns)
                {
                    // Any column named Title is treated here as a numeric column. Every column
                    // other than EmployeeType is summed, so each of them must hold numbers or
                    // empty values.
                    if (clmNew.ToString() == "EmployeeType")
                    {
                        sb.Append("<th scope='col' class='p-1'>Employee Type</th>");
                    }
                    else
                    {
                        sb.Append("<th scope='col' class='p-1'>" + clmNew.ColumnName.ToString() + "</th>");
                    }
                }
                sb.Append("<th scope='col' class='p-1'><b>Total</b></th>");
                sb.Append("</thead><tbody>");
                int Sno = 0;
                int j = 0;
                decimal Total = 0;
                foreach (DataRow row in dt.Rows)
                {
                    decimal dcm = 0;
                    sb.Append("<tr>");
                    Sno += 1;
                    j = 0;
                    Totalstring = 0;
                    foreach (DataColumn clm in dt.Columns)
                    {
                        // Positions and footer cells are counted over the non-EmployeeType
                        // columns. This keeps them in the same order as the header.
                        if (clm.ToString() != "EmployeeType")
                        {
                            dcm = 0;
                            j += 1;
                            if (row[clm.ColumnName].ToString() != "" && row[clm.ColumnName].ToString() != null)
                            {
                                Totalstring += Convert.ToDecimal(row[clm.ColumnName]);
                                dcm = Convert.ToDecimal(row[clm.ColumnName]);
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            else
                            {
                                dtGrandTotal.Rows.Add(new object[] { j, dcm });
                            }
                            if (clm.ToString() == "Total")
                            {
                                Totalstring = Convert.ToDecimal(row[clm.ColumnName]);
                            }
                        }
                        sb.Append("<td class='p-1'>" + row[clm.ColumnName].ToString() + "</td>");
                    }
                    sb.Append("<td class='p-1'><b>" + Totalstring.ToString() + "</b></td>");
                    Total += Totalstring;
                    sb.Append("</tr>");
                }
                sb.Append("<tr>");
                sb.Append("<td class=' p-1'><b>Total</b></td>");
                int i = 0;
                foreach (DataColumn clm in dt.Columns)
                {
                    if (clm.ToString() != "EmployeeType")
                    {
                        i += 1;
                        sb.Append("<td class='p-1'><b>" + Convert.ToInt32(dtGrandTotal.Compute("SUM(Total)", "Id = " + i.ToString())) + "</b></td>");
                    }
                }
                sb.Append("<td class='p-1'><b>" + Total.ToString() + "</b></td>");
                sb.Append("</tr>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");
            }
            else
            {

                sb.Append("<table  class='table file-export table-striped table-bordered table-hover text-center'>");
                sb.Append("<thead class='thead-light'>");
                int j = 0;
                foreach (DataColumn clmNew in dt.Columns)
                {
                    j += 1;
                    sb.Append("<th>" + clmNew.ColumnName.ToString() + "</th>");
                }
                sb.Append("</thead><tbody>");
                sb.Append("<tr>");
                sb.Append("<td colspan=" + j.ToString() + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");
                sb.Append("</tbody></table>");
            }
            strHTML = sb.ToString();
            return strHTML;
        }
        #endregion
        /// <summary>
        /// Returns the session's StoreLocationId as text, or "0" when no user profile is in
        /// session, in the same way as OnPostGetSession.
        /// </summary>
        public JsonResult OnPostStoreLocationId()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            return new JsonResult("0");
        }
    }
}
