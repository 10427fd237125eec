/*
 * Reads report filters from the query string, fetches a diagnosis analysis report through the
 * medical business layer, and exposes the resulting DataSet to the Razor page. OnGet first parses
 * column_ids with ParseColumnIds. Fewer than four ids selects the plain report call. Four or more
 * select the _ColumnShown call and set IsColumnShown. Within either branch, short_type picks a
 * top-five request or a Not_In_5 request. A non-empty first table is then handed to objclTemplate
 * before the page is rendered.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using System.Data;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard { 
public class DiagnosisAnalysisReport : MasterPageModel
{
    /// <summary>
    /// Filled once in the constructor from the MIS examination dashboard screen id.
    /// </summary>
    public string ScreenName { get; set; }
    private readonly IWebHostEnvironment Environment;
    public IConfiguration Configuration { get; }
    public IOptions<ConnectionStrings> strConnectionString { get; }
    /// <summary>
    /// Expression-bodied, so every read constructs a new clConn from whatever strConnectionString
    /// holds at that moment.
    /// </summary>
    private clConn clConnObj => new clConn(strConnectionString);
    public bool AllowCreate { get; set; } = false;
    public bool AllowEdit { get; set; } = false;
    /// <summary>
    /// Replaced by OnGet on each request; it stays an empty DataSet when short_type matches neither
    /// recognised value.
    /// </summary>
    public DataSet Result { get; set; }
    public LordeFen.Core.Business.WellnessBE.ProgramBE.GetPhotoList BindPhotoList { get; set; }
    public string RoundGroupName { get; set; }
    public string SubLocationName { get; set; }
    /// <summary>
    /// Becomes true only when four or more column ids parse from the query string.
    /// </summary>
    public bool IsColumnShown { get; set; } = false;
    /// <summary>
    /// Keeps the parsed ids in query order, duplicates included.
    /// </summary>
    public List<int> ColumnIds { get; set; } = new List<int>();
    /// <summary>
    /// ScreenName is computed from the injected options before strConnectionString is overwritten,
    /// so the title lookup and the base class use the injected value rather than the
    /// configuration-derived one.
    /// </summary>
    public DiagnosisAnalysisReport(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        : base(httpContextAccessor, _strConnectionString)
    {
        Environment = _environment;
        ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.MISExaminationDashboard, _strConnectionString);
        Configuration = configuration;
        // From here on strConnectionString, and so clConnObj, comes from configuration instead of
        // the injected options.
        strConnectionString = getconnectionstring(configuration);
    }
    public async Task<IActionResult> OnGet()
    {
        string conn = GetWebConnectionString(getconnectionstring(Configuration));
        // Both business objects are disposed when the using blocks end, including on the return
        // inside them.
        using (clBLLFramework bllFramework = new clBLLFramework(Configuration))
        {
            using (clBLLMedical bllMedical = new clBLLMedical(Configuration))
            {
                var objMISExamination = new clMISExamination(_EnumPortalName, Configuration);
                // StringValues converts to a null string when the key is absent, so these names
                // may be null.
                RoundGroupName = HttpContext.Request.Query["round_group_name"];
                SubLocationName = HttpContext.Request.Query["sub_location_name"];

                string columnIdsStr = HttpContext.Request.Query["column_ids"];
                // For example, "3, 7,x,12" yields [3, 7, 12]: three ids, so the plain branch below
                // is taken.
                ColumnIds = ParseColumnIds(columnIdsStr);

                // The threshold counts parsed ids, not raw entries, so invalid tokens do not push
                // a request into the column-shown branch.
                if (ColumnIds.Count < 4)
                {
                    Result = new DataSet();
                    // ToString on a missing key gives an empty string, so the Equals checks below
                    // never throw and simply fail to match.
                    string shortType = HttpContext.Request.Query["short_type"].ToString();

                    // The comparison ignores case, so "top_5_diagnosis" also selects this branch.
                    if (shortType.Equals("Top_5_Diagnosis", StringComparison.OrdinalIgnoreCase))
                    {
                        // Task.Run moves the synchronous business call onto the thread pool. The
                        // named argument NoOfTopRecords: 5 is the only thing separating this call
                        // from the Not_In_5 one.
                        Result = await Task.Run(() => bllMedical.fetchDiagnosisAnalysisReport(
                            clBase.SafeParseInt(HttpContext.Request.Query["from_date"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["to_date"]),
                            clBase.SafeParseString(HttpContext.Request.Query["username"]),
                            clBase.SafeParseString(HttpContext.Request.Query["job_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["company_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["site_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_name"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["eat"]),
                            clBase.SafeParseString(HttpContext.Request.Query["diagnosis_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["user_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_code"]),
                            clBase.SafeParseString(HttpContext.Request.Query["employee_number"]),
                            clBase.SafeParseString(HttpContext.Request.Query["round_group_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["body_location"]),
                            clBase.SafeParseString(HttpContext.Request.Query["sub_location_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["icd_code"]),
                            NoOfTopRecords: 5
                        ));
                    }
                    else if (shortType.Equals("Not_In_5_Diagnosis", StringComparison.OrdinalIgnoreCase))
                    {
                        // Same sixteen filters in the same order, but TopDownRecords: 5 is set
                        // instead of NoOfTopRecords. Any edit to one call's filter list must be
                        // mirrored here and in both column-shown calls.
                        Result = await Task.Run(() => bllMedical.fetchDiagnosisAnalysisReport(
                            clBase.SafeParseInt(HttpContext.Request.Query["from_date"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["to_date"]),
                            clBase.SafeParseString(HttpContext.Request.Query["username"]),
                            clBase.SafeParseString(HttpContext.Request.Query["job_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["company_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["site_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_name"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["eat"]),
                            clBase.SafeParseString(HttpContext.Request.Query["diagnosis_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["user_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_code"]),
                            clBase.SafeParseString(HttpContext.Request.Query["employee_number"]),
                            clBase.SafeParseString(HttpContext.Request.Query["round_group_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["body_location"]),
                            clBase.SafeParseString(HttpContext.Request.Query["sub_location_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["icd_code"]),
                            TopDownRecords: 5
                        ));
                    }


                    // The template is only assigned when the first table has at least one row;
                    // otherwise objclTemplate.result keeps whatever it already held.
                    if (Result != null && Result.Tables.Count > 0 && Result.Tables[0].Rows.Count > 0)
                    {
                        objclTemplate.result = Result;
                    }
                }
                else
                {
                    // This is set before short_type is checked, so it stays true even when no
                    // report is fetched.
                    IsColumnShown = true;
                    Result = new DataSet();
                    string shortType = HttpContext.Request.Query["short_type"].ToString();


                    if (shortType.Equals("Top_5_Diagnosis", StringComparison.OrdinalIgnoreCase))
                    {
                        // Uses the same filters as the plain call. The parsed ColumnIds only
                        // decide that this variant is used; they are not passed to it.
                        Result = await Task.Run(() => bllMedical.fetchDiagnosisAnalysisReport_ColumnShown(
                            clBase.SafeParseInt(HttpContext.Request.Query["from_date"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["to_date"]),
                            clBase.SafeParseString(HttpContext.Request.Query["username"]),
                            clBase.SafeParseString(HttpContext.Request.Query["job_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["company_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["site_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_name"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["eat"]),
                            clBase.SafeParseString(HttpContext.Request.Query["diagnosis_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["user_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_code"]),
                            clBase.SafeParseString(HttpContext.Request.Query["employee_number"]),
                            clBase.SafeParseString(HttpContext.Request.Query["round_group_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["body_location"]),
                            clBase.SafeParseString(HttpContext.Request.Query["sub_location_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["icd_code"]),
                            NoOfTopRecords: 5
                        ));
                    }
                    else if (shortType.Equals("Not_In_5_Diagnosis", StringComparison.OrdinalIgnoreCase))
                    {
                        // Mirror of the top-five column-shown call, differing only in
                        // TopDownRecords: 5.
                        Result = await Task.Run(() => bllMedical.fetchDiagnosisAnalysisReport_ColumnShown(
                            clBase.SafeParseInt(HttpContext.Request.Query["from_date"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["to_date"]),
                            clBase.SafeParseString(HttpContext.Request.Query["username"]),
                            clBase.SafeParseString(HttpContext.Request.Query["job_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["company_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["site_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_name"]),
                            clBase.SafeParseInt(HttpContext.Request.Query["eat"]),
                            clBase.SafeParseString(HttpContext.Request.Query["diagnosis_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["user_title"]),
                            clBase.SafeParseString(HttpContext.Request.Query["department_code"]),
                            clBase.SafeParseString(HttpContext.Request.Query["employee_number"]),
                            clBase.SafeParseString(HttpContext.Request.Query["round_group_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["body_location"]),
                            clBase.SafeParseString(HttpContext.Request.Query["sub_location_name"]),
                            clBase.SafeParseString(HttpContext.Request.Query["icd_code"]),
                            TopDownRecords: 5
                        ));
                    }

                    // Same non-empty guard as the plain branch, applied to the column-shown
                    // result.
                    if (Result != null && Result.Tables.Count > 0 && Result.Tables[0].Rows.Count > 0)
                    {
                        objclTemplate.result = Result;
                    }
                }
                // Every path ends here, so an unrecognised short_type still renders the page with
                // an empty Result.
                return Page();
            }
        }
    }
    /// <summary>
    /// A null or empty input returns an empty list. Otherwise the string is split on commas, and
    /// each token is trimmed and kept only if it parses as an int. For example, "1,1, 2,,abc" gives
    /// [1, 1, 2].
    /// </summary>
    private List<int> ParseColumnIds(string columnIdsStr)
    {
        var polyList = new List<int>();
        if (!string.IsNullOrEmpty(columnIdsStr))
        {
            string[] polynomialColumnValue = columnIdsStr.Split(',');
            foreach (string l_polyYearColumn in polynomialColumnValue)
            {

                // Empty tokens, non-numeric text and values outside the int range fail TryParse
                // and are dropped without an error.
                if (int.TryParse(l_polyYearColumn.Trim(), out int l_polynomailColumn))
                {
                    polyList.Add(l_polynomailColumn);
                }
            }
        }
        // A new list is returned on every call and is never shared, so the caller may keep or
        // change it freely.
        return polyList;
    }
}
}
