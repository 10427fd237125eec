/*
 * Backs the page that creates and edits visit purpose records. CommonVisitPurposeMaster holds the
 * database work: it fills the dropdown lists, reads and saves records through sExamination
 * procedures, logs audit entries after a successful save, delete or export, and turns a filtered
 * DataSet into tab-separated Unicode bytes. Each of its data methods catches and logs its own
 * exceptions instead of rethrowing. CreateModel loads the four dropdowns on GET. On POST it checks
 * the checkbox combinations before saving, redirects back to itself after a successful save, and
 * otherwise reloads the dropdowns and re-renders with the entered values.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.VisitPurposeMaster;

/// <summary>
/// Shared by the Create and Index page models, which each build a new instance from their
/// connection-string options. The visitPurpose property is not read by any method here.
/// </summary>
public class CommonVisitPurposeMaster
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public VisitPurposeMaster visitPurpose { get; set; }

    public CommonVisitPurposeMaster(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    /// <summary>
    /// Each read builds a new clConn from the stored options, so every query in this class runs on
    /// its own instance.
    /// </summary>
    public clConn clConn
    {
        get { return new clConn(strConnectionString); }
    }

    public DiseaseMasterDB diseaseMaster
    {
        get { return new DiseaseMasterDB(strConnectionString); }
    }

    /// <summary>
    /// Used only by DeleteCauseMaster, for the generic delete by table name.
    /// </summary>
    public CommonUtilityDB commonUtilityDB
    {
        get { return new CommonUtilityDB(strConnectionString); }
    }

    // get Lookup values

    public async Task<List<SelectListItem>> GetSeverityList()
    {
        List<SelectListItem> selectListItems = new List<SelectListItem>();
        try
        {
            // The query text comes from a resource entry. The obsolete filter is sent as the
            // string form of false.
            string query = mr.auwh.s;
            // Rows are mapped onto SelectListItem, so the query must return columns named Value
            // and Text, as the literal query in GetTypeList does.
            var result = await clConn.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                clConn.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
            selectListItems = result.ToList();
        }
        catch (Exception ex)
        {
            // On failure the empty list is returned, so the dropdown renders empty instead of the
            // page failing.
            Log.Error(ex, ex.Message);
        }

        return selectListItems;
    }

    public async Task<List<SelectListItem>> GetTypeList()
    {
        List<SelectListItem> selectListItems = new List<SelectListItem>();
        try
        {
            string query = "select Id as Value,Title as Text from sExamination.tCauseTypeMaster where IsObsolete = @rIsObsolete";
            var result = await clConn.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                clConn.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
            selectListItems = result.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return selectListItems;
    }

    public async Task<List<SelectListItem>> GetDiseaseList()
    {
        List<SelectListItem> selectListItems = new List<SelectListItem>();
        try
        {
            string query = mr.auwj.s;
            var result = await clConn.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                clConn.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            selectListItems = result.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return selectListItems;
    }

    public async Task<List<SelectListItem>> GetFurtherActionList()
    {
        List<SelectListItem> selectListItems = new List<SelectListItem>();
        try
        {
            string query = mr.avav.s;
            var result = await clConn.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                clConn.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            selectListItems = result.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return selectListItems;
    }

    public async Task<List<VisitPurposeMaster>> GetVisitPurposeMasterList(string code, string title, int severityId,
        int typeId)
    {
        List<VisitPurposeMaster> visitPurposes = new List<VisitPurposeMaster>();
        try
        {
            // GetVisitPurposeMaster calls this same procedure with only an id and the
            // organization. Here id 0 is sent together with the code, title, severity and type
            // filters.
            var result = await clConn.ExecuteSQLAsync<VisitPurposeMaster>("sExamination.pVisitPurposeGet",
                CommandType.StoredProcedure,
                clConn.GetSqlParam("@rId", SqlDbType.Int, "0"),
                clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, title),
                clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rCauseSeverityId", SqlDbType.TinyInt, severityId.ToString()),
                clConn.GetSqlParam("@rCauseTypeId", SqlDbType.TinyInt, typeId.ToString())
            );
            visitPurposes = result.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return visitPurposes;
    }

    public async Task<VisitPurposeMaster> GetVisitPurposeMaster(int id)
    {
        VisitPurposeMaster visitPurposeObj = new VisitPurposeMaster();
        try
        {
            var result = await clConn.ExecuteSQLAsync<VisitPurposeMaster>("sExamination.pVisitPurposeGet",
                CommandType.StoredProcedure,
                clConn.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())
            );
            // FirstOrDefault gives null when no row matches. An exception instead leaves the new
            // empty object to be returned.
            visitPurposeObj = result.FirstOrDefault();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return visitPurposeObj;
    }

    public async Task<Dictionary<string, string>> SaveVisitPurposeDetails(VisitPurposeMaster visitPurposeMaster)
    {
        var resultNumber = 0;
        try
        {
            // Every value goes through GetSqlParam as a string. Id is 0 for a new record, and
            // GetResultMessage later uses that to choose between "Created" and "Updated".
            var result = await clConn.ExecuteSQLScalarAsync("sExamination.pVisitPurposeMasterAdd",
                CommandType.StoredProcedure,
                clConn.GetSqlParam("@rId", SqlDbType.Int, visitPurposeMaster.Id.ToString()),
                clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, visitPurposeMaster.Code),
                clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, visitPurposeMaster.Title),
                clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, visitPurposeMaster.IsObsolete.ToString()),
                clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rCreatedUserId", SqlDbType.SmallInt,
                    SecuritySession.UserProfile.UserId.ToString()),
                clConn.GetSqlParam("@rCauseSeverityId", SqlDbType.TinyInt,
                    visitPurposeMaster.CauseSeverityId.ToString()),
                clConn.GetSqlParam("@rCauseTypeId", SqlDbType.TinyInt, visitPurposeMaster.CauseTypeID.ToString()),
                clConn.GetSqlParam("@rIsTrackLog", SqlDbType.Bit, visitPurposeMaster.IsTrackIncidentLog.ToString()),
                clConn.GetSqlParam("@rIsCustomLog", SqlDbType.Bit, visitPurposeMaster.IsCustomLog.ToString()),
                clConn.GetSqlParam("@rIsTrackFitness", SqlDbType.Bit, visitPurposeMaster.IsTrackForFitness.ToString()),
                clConn.GetSqlParam("@rIsDefault", SqlDbType.Bit, visitPurposeMaster.IsDefault.ToString()),
                clConn.GetSqlParam("@rFit", SqlDbType.Bit, visitPurposeMaster.IsFit.ToString()),
                clConn.GetSqlParam("@rDiseaseId", SqlDbType.Int, visitPurposeMaster.DiseaseId.ToString()),
                clConn.GetSqlParam("@rFurtherActionId", SqlDbType.Int, visitPurposeMaster.FurtherActionId.ToString()),
                clConn.GetSqlParam("@rOrderIndex", SqlDbType.NVarChar, visitPurposeMaster.OrderIndex.ToString()),
                clConn.GetSqlParam("@rIsWellness", SqlDbType.Bit, visitPurposeMaster.IsWellness.ToString())
            );
            // Convert.ToInt32 turns a null scalar into 0. Negative codes are turned into messages
            // by GetResultMessage.
            resultNumber = Convert.ToInt32(result);
            if (resultNumber > 0)
            {
                // A scalar of 11 labels the audit entry "Update"; any other positive number labels
                // it "Save".
                var activityComments = ((resultNumber == 11) ? "Update" : "Save");
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)(TaskId.ExaminationSetup.VisitPurposeMaster), activityComments,
                    ((visitPurposeMaster.Id == 0) ? 0 : visitPurposeMaster.Id),
                    ("Id :" + visitPurposeMaster.Code), 3, 2023, false, false);
            }
        }

        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // A zero resultNumber means the failure came before a usable scalar, so the generic
            // error is returned. If only the audit call threw after a positive result, the code
            // falls through and reports success.
            if (resultNumber == 0)
                return new Dictionary<string, string>
                {
                    { "Id", "2" },
                    { "TempData", "Error in Saving Data" }
                };
        }

        return GetResultMessage(visitPurposeMaster.Id, resultNumber);
    }

    /// <summary>
    /// Turns the procedure's scalar into the Id/TempData pair that CreateModel reads: "1" means
    /// success and "2" means error. For example, -102 gives "2" with "Code Already Exists", and 5
    /// with mainId 0 gives "1" with "Created Successfully".
    /// </summary>
    private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
    {
        if (resultNumber == -102)
            return new Dictionary<string, string>
            {
                { "Id", "2" },
                { "TempData", "Code Already Exists" }
            };
        if (resultNumber == -103)
            return new Dictionary<string, string>
            {
                { "Id", "2" },
                { "TempData", "Name Already Exists" }
            };
        if (resultNumber == -104)
            return new Dictionary<string, string>
            {
                { "Id", "2" },
                { "TempData", "Vaccine Already Exist" }
            };
        if (resultNumber == -105)
            return new Dictionary<string, string>
            {
                { "Id", "2" },
                { "TempData", "LSD Counselling Already Exist" }
            };

        // Every value not matched above, including 0 from a save that raised no exception, is
        // reported as success. The wording depends only on whether the record already had an id.
        return mainId != 0
            ? new Dictionary<string, string>
            {
                { "Id", "1" },
                { "TempData", "Updated Successfully" }
            }
            : new Dictionary<string, string>
            {
                { "Id", "1" },
                { "TempData", "Created Successfully" }
            };
    }

    /// <summary>
    /// Deletes through CommonUtilityDB.DeleteRecord with the organization, the id and a table name,
    /// and returns its code unchanged. The delete is audited only when that code is 1.
    /// </summary>
    public async Task<int> DeleteCauseMaster(int id)
    {
        int ReturnCode = 0;
        try
        {
            ReturnCode = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), id,
                "sExamination.tCauseMaster");

            if (ReturnCode == 1)
            {
                // The audit entry is written only when the session has a session id.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) ||
                    SecuritySession.UserProfile.SessionId != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)TaskId.ExaminationSetup.VisitPurposeMaster, "Delete", Convert.ToInt32(id),
                        "Id-" + id.ToString(), 3, 2023, false, false);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return ReturnCode;
    }

    /// <summary>
    /// Runs the same list procedure as GetVisitPurposeMasterList but returns a raw DataSet for
    /// export. The "Export to Excel" audit entry is written only when CheckDsIsNull returns true,
    /// which is the same test Index applies before building the file.
    /// </summary>
    public async Task<DataSet> GetFilteredCauseMasterList(string code, string title, int severityId,
        int typeId)
    {
        var ds = new DataSet();
        try
        {
            ds = clConn.getDataSet("sExamination.pVisitPurposeGet",
                clConn.GetSqlParam("@rId", SqlDbType.Int, "0"),
                clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, title),
                clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rCauseSeverityId", SqlDbType.TinyInt, severityId.ToString()),
                clConn.GetSqlParam("@rCauseTypeId", SqlDbType.TinyInt, typeId.ToString())
            );
            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)TaskId.ExaminationSetup.VisitPurposeMaster,
                    "Export to Excel", 0, "",
                    3, 2023, false, false);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return ds;
    }

    /// <summary>
    /// Builds one header line of four display names, then one line per row holding only the four
    /// listed columns, each cell followed by a tab. The header order is fixed, while data cells
    /// follow the DataSet's column order. The text is encoded with Encoding.Unicode, which is
    /// UTF-16 little-endian with no byte-order mark.
    /// </summary>
    public byte[]? GetByteData_FromDataSet_ForExport(DataSet ds)
    {
        try
        {
            string Myheader = "";
            string Str = "";
            byte[]? result = null;
            string[] ColumnsList = { "Code", "Title", "CauseSeverityName", "CauseTypeName" };

            string[] includeColumns = { "Code", "Title", "Cause Severity", "Cause Type" };

            for (int i = 0; i < includeColumns.Length; i++)
            {
                Str = Str + Convert.ToString(includeColumns[i]) + "\t";
            }

            Myheader = Myheader + Str + "\r\n";

            // A leading =, -, @, % or | is dropped, because spreadsheet programs can read such a
            // character as the start of a formula or command.
            var wantedCharacters = new[] { "=", "-", "@", "%", "|" };

            for (var r = 0; r < ds.Tables[0].Rows.Count; r++)
            {
                string T = "";
                for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                {
                    if (ColumnsList.Contains(Convert.ToString(ds.Tables[0].Columns[i].ColumnName)))
                    {
                        string colname = ds.Tables[0].Columns[i].ColumnName;
                        string value = ds.Tables[0].Rows[r][colname].ToString();
                        if (!string.IsNullOrEmpty(value))
                        {
                            // Only the first character is compared, and the candidates are all
                            // distinct, so at most one character is removed. For example, "--5"
                            // becomes "-5".
                            var firstTwoCharacters = value.Substring(0, 1);
                            for (var w = 0; w < wantedCharacters.Length; w++)
                            {
                                if (firstTwoCharacters == wantedCharacters[w])
                                {
                                    var newPhoneNumber = value;
                                    newPhoneNumber = newPhoneNumber.Remove(0, 1);
                                    // The cleaned value is written back into the caller's DataSet,
                                    // so the read just below picks it up. The caller's table is
                                    // changed by this.
                                    ds.Tables[0].Rows[r][colname] = newPhoneNumber;
                                }
                            }
                        }

                        // Reading by index i gives the same cell as colname. Embedded CRLF pairs
                        // are removed so a value cannot break its line.
                        T = T + Convert.ToString((ds.Tables[0].Rows[r][i].ToString().Replace("\r\n", ""))) +
                            "\t";
                    }
                }

                // A row is appended only when CheckNullString does not reduce its text to empty.
                if (LordeFen.Core.Common.Common.CheckNullString(T) != "")
                {
                    Myheader = Myheader + T + "\r\n";
                }
            }

            if (LordeFen.Core.Common.Common.CheckNullString(Myheader) != "")
            {
                result = System.Text.Encoding.Unicode.GetBytes(Myheader);
            }

            return result;
        }
        catch (Exception ex)
        {
            Log.Error(ex.ToString());
            // On error the method returns an empty byte array, not null.
            return System.Text.Encoding.Unicode.GetBytes("");
        }
    }
}

/// <summary>
/// Razor page model for the create form. It binds VisitPurpose from the posted form and holds the
/// four dropdown lists the view renders.
/// </summary>
public class CreateModel : MasterPageModel
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public string ScreenName { get; set; }

    [BindProperty] public VisitPurposeMaster VisitPurpose { get; set; }

    public List<SelectListItem> SeverityList { get; set; }
    public List<SelectListItem> TypeList { get; set; }
    public List<SelectListItem> DiseaseList { get; set; }
    public List<SelectListItem> FurtherActionList { get; set; }

    public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
        IConfiguration configuration) :
        base(httpContextAccessor, _strConnectionString)
    {
        // Connection options are rebuilt from configuration through getconnectionstring. The
        // injected options are only passed to the base class.
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.VisitPurposeMaster, strConnectionString);
    }

    public CommonVisitPurposeMaster CommonVisitPurpose
    {
        get { return new CommonVisitPurposeMaster(strConnectionString); }
    }

    public async Task OnGet()
    {
        try
        {
            await GetDropdownLists();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error in Loading Data";
        }
    }

    /// <summary>
    /// The four lookups run one after another. They must be called on every path that renders the
    /// page, because the lists are not posted back with the form.
    /// </summary>
    private async Task GetDropdownLists()
    {
        SeverityList = await CommonVisitPurpose.GetSeverityList();
        TypeList = await CommonVisitPurpose.GetTypeList();
        DiseaseList = await CommonVisitPurpose.GetDiseaseList();
        FurtherActionList = await CommonVisitPurpose.GetFurtherActionList();
    }

    public async Task<IActionResult> OnPost()
    {
        // An invalid model skips saving and falls through to reload the dropdowns and re-render.
        if (ModelState.IsValid)
        {
            try
            {
                // The rules are checked in order, and only the first one that fails sets a
                // message. The first test is true whenever both default and fitness are checked,
                // whatever the incident flag. For example, incident checked with fitness and
                // custom log unchecked gives "Select Fitness".
                if (VisitPurpose.IsDefault == true && VisitPurpose.IsTrackForFitness == true &&
                    VisitPurpose.IsTrackIncidentLog == true
                    || (VisitPurpose.IsDefault == true && VisitPurpose.IsTrackForFitness == true))
                {
                    TempData["ErrorMessage"] = "You can not select default and fitness checkbox";
                }
                else if ((VisitPurpose.IsCustomLog == true && VisitPurpose.IsTrackIncidentLog == true))
                {
                    TempData["ErrorMessage"] = "You can not select create incident and custom log checkbox";
                }
                else if (VisitPurpose.IsTrackIncidentLog == true && VisitPurpose.IsTrackForFitness == false)
                {
                    TempData["ErrorMessage"] = "Select Fitness";
                }
                else
                {
                    IDictionary<string, string> resultjson = null;

                    var result = await CommonVisitPurpose
                        .SaveVisitPurposeDetails(VisitPurpose);
                    resultjson = result;


                    if (resultjson != null)
                    {
                        // On success it redirects to a fresh form, and TempData carries the
                        // message across the redirect.
                        if (resultjson["Id"].ToString() == "1")
                        {
                            TempData["Message"] = resultjson["TempData"].ToString();
                            return RedirectToPage("./Create");
                        }

                        // On error the page is re-rendered with the user's entered values and the
                        // message from GetResultMessage.
                        if (resultjson["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = resultjson["TempData"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Saving Data";
            }
        }

        // Reached after a validation error, a rule message, a save error or an exception.
        await GetDropdownLists();
        return Page();
    }
}
