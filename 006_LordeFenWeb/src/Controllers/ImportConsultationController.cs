/*
 * Runs a two-step spreadsheet import of consultation records through a versioned API that requires
 * a bearer token. ValidateConsultation_Click saves an uploaded workbook under the web root and
 * reads its first sheet. It checks the required columns, and each row against lookup datasets
 * loaded for the signed-in user, and gathers HTML-separated error lines. When no errors are found,
 * meargeDataTable resolves names to ids and keeps the result in session under "DetailDS" and
 * "CodeDs". ImportConsultation_Click must come later in the same session: it reads those entries
 * back, builds an XML string of Consultation elements and hands it to ImportConsultationDB.
 */
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using static LordeFen.Core.Business.ClinicalInformationBE.Examination;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using System.Threading.Tasks;
using static LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using System.Net.Http.Headers;
using LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA;
using Microsoft.Extensions.Options;
using System.IO;
using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached at api/v{version}/ImportConsultation/{action name} under API version
    /// 1.0, need a Bearer-scheme token, and also carry the DecryptAPIRequest attribute.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ImportConsultationController : ControllerBase
    {
        /// <summary>
        /// One set of connection-string options is shared by every data-access wrapper the
        /// properties below create.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment _hostingEnvironment;
        readonly IOptions<AppSettings> appSetting;

        /// <summary>
        /// Keeps only the connection strings, app settings and hosting environment; the context
        /// accessor and configuration arguments are not stored.
        /// </summary>
        public ImportConsultationController(
            IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor context,
            IConfiguration configuration,
            IOptions<AppSettings> _appSetting,
            IWebHostEnvironment hostingEnvironment)
        {
            strConnectionString = _strConnectionString;
            appSetting = _appSetting;
            _hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// Each read builds a fresh DrugDispenseAllDB over the stored connection strings; nothing
        /// is cached between reads.
        /// </summary>
        private DrugDispenseAllDB DrugDispenseAllobj
        {
            get
            {
                return new DrugDispenseAllDB(strConnectionString);
            }
        }


        /// <summary>
        /// A new ImportConsultationDB is created on every access; ImportConsultation_Click uses it
        /// for the final write of the XML batch.
        /// </summary>
        private ImportConsultationDB ImportConsultation
        {
            get
            {
                return new ImportConsultationDB(strConnectionString);
            }
        }
        /// <summary>
        /// Unlike the other wrappers, ExaminationDB also receives the app settings options.
        /// </summary>
        private ExaminationDB objExam
        {
            get
            {
                return new ExaminationDB(strConnectionString, appSetting);
            }
        }


        /// <summary>
        /// Lower height bound used by the row checks, set by ParseHeightRange from the
        /// configuration-range query. If no range row comes back, the bound keeps the value it had
        /// before validation began.
        /// </summary>
        [BindProperty]
        public int HeightMin { get; set; }

        /// <summary>
        /// Upper height bound paired with HeightMin. When both stay 0, any non-blank height other
        /// than 0 is reported, for example 170 &gt; 0.
        /// </summary>
        [BindProperty]
        public int HeightMax { get; set; }

        /// <summary>
        /// Lower weight bound, rounded to a whole number by ParseWeightRange even when the
        /// configured minimum has a fraction.
        /// </summary>
        [BindProperty]
        public int WeightMin { get; set; }

        /// <summary>
        /// Upper weight bound. Weight cells are compared to it as decimals, so 80.25 passes a bound
        /// of 80 only if the bound is 81 or more.
        /// </summary>
        [BindProperty]
        public int WeightMax { get; set; }

        /// <summary>
        /// Every access yields a new clConn, so each lookup query in validation runs through its
        /// own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Saves and reads the uploaded sheet and checks it row by row, then either returns the
        /// collected errors or stages the merged rows in session. It returns "Done" inside the
        /// encrypted Data on success. The staged rows are what ImportConsultation_Click imports.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ValidateConsultation_Click()
        {
            // These lookup datasets are filled inside the upload branch and later passed to
            // meargeDataTable, so the same lookups serve both validation and id resolution.
            DataSet SubLocationDs = new DataSet();
            DataSet CodeDs = new DataSet();
            DataSet VisitDs = new DataSet();
            DataSet CoachDs = new DataSet();
            DataSet TypeDs = new DataSet();
            DataSet rangeDs = new DataSet();
            // Holds the message from ExportToExcelCommon.ValidateImportFile. An empty string lets
            // the per-row checks run, and anything else becomes the whole error text.
            string Validate = string.Empty;
            // Accumulates every error line, each ending in "<br />". It must still be empty after
            // all checks for the rows to be merged.
            string str = "";
            // Comma-terminated list of code and type pairs for the bulk code lookup. For example,
            // rows (E1, Staff) and (E2, Staff) give "E1&&Staff,E2&&Staff,".
            string CodeStr = "";
            // Stays null until the upload path is built, so the finally block deletes a file only
            // when one may have been written.
            string fullPath = null;

            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // With no file in the form, control skips to the else branch, which returns status
                // 1 with the still-empty Validate text as its message.
                if (Request.Form.Files.Count > 0)
                {
                    #region Validate file
                    // The upload folder is resolved under WebRootPath, so the saved sheet briefly
                    // sits under the site's web root until it is deleted below.
                    string uploadDirectory = Common.CommonUploadDirectory();
                    string contentRootPath = _hostingEnvironment.WebRootPath;
                    string newPath = Path.Combine(contentRootPath, uploadDirectory);
                    var formFile = Request.Form.Files[0];
                    // The name comes from the Content-Disposition header with surrounding quotes
                    // trimmed, and Path.GetFileName keeps only the last path segment of what the
                    // client sent.
                    string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(formFile.ContentDisposition).FileName.Trim('"'));


                    // The extension is checked before anything is written; a rejected name returns
                    // -1 without saving the file.
                    if (Common.ValidateDefaultExtension(fileName))
                    {
                        var common = new Common(strConnectionString, null);
                        await common.UploadImage(fileName, formFile, newPath);
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = -1,
                            StatusMessage = "File is not valid"
                        };
                    }

                    // The sheet is read back from the combined folder and file name that were used
                    // for the save.
                    fullPath = Path.Combine(newPath, fileName);

                    // If the file is not found, ds keeps zero tables, and the next check answers
                    // "File is Empty".
                    if (System.IO.File.Exists(fullPath))
                    {
                        // Only the first sheet's table is examined and merged; any further tables
                        // in the dataset are ignored here.
                        ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
                        dt = ds.Tables[0];
                    }

                    // The file-level check runs only when the reader produced at least one table.
                    if (ds.Tables.Count > 0)
                    {
                        Validate = ExportToExcelCommon.ValidateImportFile(dt);
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = -1,
                            StatusMessage = "File is Empty"
                        };
                    }

                    // A sheet with a header but no data rows is rejected here, before any lookup
                    // query runs.
                    if (dt == null || dt.Rows.Count <= 0)
                    {
                        return new CommonDataOut
                        {
                            StatusCode = -1,
                            StatusMessage = "File is Empty"
                        };
                    }

                    // Participant types are loaded without filters. Visit purposes, coaches and
                    // active sub-locations (Status <> 0) are loaded for the user's OrgId through a
                    // bound parameter.
                    TypeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetParticipantType]", CommandType.StoredProcedure);
                    VisitDs = await clConnObj.getDataSetAsync("[sWellness].[pGetWellnessVisitPurposeDataset]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    CoachDs = await clConnObj.getDataSetAsync("[sWellness].[pGetWellnessCoachDataset]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    SubLocationDs = await clConnObj.getDataSetAsync("select LocationId SubLocationId,LocationName Title from shrm.location where OrgId = @rOrgId and Status <> 0", CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    // ranges and rangeDs end up referring to the same dataset returned by the
                    // range query.
                    var ranges = rangeDs =await clConnObj.getDataSetAsync("[sExamination].[pGetConfigurationRanges]", CommandType.StoredProcedure); 
                   

                    // Parse valid height/weight ranges once (independent from Height/Weight columns existence)
                    if (ranges != null && ranges.Tables.Count > 0 && ranges.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row of the range result is read; its HeightRange and
                        // WeightRange text feeds the two parsers.
                        var row0 = ranges.Tables[0].Rows[0];
                        string weightRange = row0["WeightRange"]?.ToString();
                        string heightRange = row0["HeightRange"]?.ToString();                  
                        // Malformed range text resets that pair of bounds to 0, and from then on
                        // every non-blank height or weight cell fails its row check.
                        ParseHeightRange(heightRange);
                        ParseWeightRange(weightRange);
                    }


                    // Retrieve columns and compare with known
                    var columns = dt.Columns;
                    // When the file-level check fails, the row checks are skipped and its message
                    // is returned as the error text.
                    if (Validate == "")
                    {
                        // The limit is inclusive: a sheet of exactly 500 data rows passes, 501 is
                        // refused.
                        if (dt.Rows.Count > 500)
                        {
                            return new CommonDataOut
                            {
                                StatusCode = -1,
                                StatusMessage = "You can not import more then 500 consultation data",
                            };
                        }
                        // Each missing required column adds its own message, but the row loop
                        // still runs for the columns that are present.
                        if (!columns.Contains("SubLocation")) { str = str + "SubLocation Column must be required !" + "<br />"; }
                        if (!columns.Contains("Type")) { str = str + "Type Column must be required !" + "<br />"; }
                        if (!columns.Contains("Code")) { str = str + "Code Column must be required !" + "<br />"; }
                        if (!columns.Contains("ConsultationDate")) { str = str + "ConsultationDate Column must be required !" + "<br />"; }
                        if (!columns.Contains("CoachName")) { str = str + "CoachName Column must be required !" + "<br />"; }
                        if (!columns.Contains("VisitPurpose")) { str = str + "VisitPurpose Column must be required !" + "<br />"; }
                        if (!columns.Contains("ConsultationNotes")) { str = str + "ConsultationNotes Column must be required !" + "<br />"; }


                        int colCount = columns.Count;
                        // Collects every row's code and type for one batched lookup instead of a
                        // query per row. Single quotes are doubled in the values.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (columns.Contains("Code") && columns.Contains("Type"))
                            {
                                CodeStr += dt.Rows[i]["Code"].ToString().Replace("'", "''") + "&&" + dt.Rows[i]["Type"].ToString().Replace("'", "''") + ",";
                            }
                        }
                        // The code lookup is scoped by the user's LocationId, not OrgId. Its first
                        // table is matched on Code and EmpType here and in meargeDataTable, and
                        // ImportConsultation_Click later reads a second table with a t_Code
                        // column.
                        CodeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetCodeDataset]", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, CodeStr));

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (columns.Contains("SubLocation"))
                            {
                                // Quotes are doubled because the value is embedded in a
                                // DataTable.Select filter, where a single quote ends a literal.
                                // The doubling is undone before the exact comparison below.
                                string subloc = dt.Rows[i]["SubLocation"].ToString().Replace("'", "''");
                                if (subloc == string.Empty)
                                {
                                    str = str + $"SubLocation could not be empty, on line {(i + 2)} !<br />";
                                }
                                else
                                {
                                    // Select locates a candidate. The follow-up check then
                                    // requires the cell, with quotes restored, to equal the
                                    // trimmed second column (Title) character for character, so a
                                    // Select hit can still be reported.
                                    var rows = SubLocationDs.Tables[0].Select("Title = '" + subloc + "'");
                                    if (rows.Length != 0)
                                    {
                                        if (subloc.Replace("''", "'") != rows[0].ItemArray[1].ToString().Trim())
                                        {
                                            str = str + $"SubLocation is not proper on line {(i + 2)} !<br />";
                                        }
                                    }
                                    else
                                    {
                                        str = str + $"SubLocation is not proper on line {(i + 2)} !<br />";
                                    }
                                }
                            }


                            if (columns.Contains("Type"))
                            {
                                // Type is checked the same way against the participant-type
                                // lookup, comparing exactly with its second column.
                                string type = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                                if (type == string.Empty)
                                {
                                    str = str + $"Type could not be empty, on line {(i + 2)} !<br />";
                                }
                                else
                                {
                                    var rows = TypeDs.Tables[0].Select("Title = '" + type + "'");
                                    if (rows.Length != 0)
                                    {
                                        if (type.Replace("''", "'") != rows[0].ItemArray[1].ToString().Trim())
                                        {
                                            str = str + $"Type is not proper on line {(i + 2)} !<br />";
                                        }
                                    }
                                    else
                                    {
                                        str = str + $"Type is not proper on line {(i + 2)} !<br />";
                                    }
                                }
                            }


                            if (columns.Contains("ConsultationDate"))
                            {
                                var consultationDate = dt.Rows[i]["ConsultationDate"].ToString();
                                consultationDate = consultationDate.Replace("'", "''");
                                if (consultationDate == string.Empty)
                                {
                                    str = str + $"ConsultationDate could not be empty, on line {(i + 2)} it is empty !<br />";
                                }
                                else
                                {
                                    DateTime parsedDate;
                                    // Only two-digit day, two-digit month and four-digit year
                                    // separated by slashes are accepted under the invariant
                                    // culture; text with a time part or dashes fails.
                                    bool isValidDate = DateTime.TryParseExact(consultationDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate);
                                    if (!isValidDate)
                                    {
                                        str = str + $"Consultation Date is not proper, on line {(i + 2)} !<br />";
                                    }
                                    else if (parsedDate > DateTime.Now)
                                    {
                                        str = str + $"Consultation Date should not be a Future Date, on line {(i + 2)} !<br />";
                                    }
                                }
                            }


                            if (columns.Contains("Code"))
                            {
                                string code = dt.Rows[i]["Code"].ToString().Replace("'", "''");
                                if (code == string.Empty)
                                {
                                    str = str + $"Code could not be empty, on line {(i + 2)} !<br />";
                                }
                                else
                                {
                                    // If the Type column is absent, the code is matched against an
                                    // empty EmpType.
                                    string type = "";
                                    if (columns.Contains("Type"))
                                    {
                                        type = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                                    }
                                    // A code is valid only when it exists for the same participant
                                    // type. The same code under a different type gives no rows and
                                    // is reported.
                                    var rows = CodeDs.Tables[0].Select("Code = '" + code + "' and EmpType = '" + type + "'");
                                    if (rows.Length != 0)
                                    {
                                        // Unlike SubLocation and Type, the code comparison ignores
                                        // case on both sides.
                                        if (code.Replace("''", "'").ToLower() != rows[0].ItemArray[1].ToString().ToLower().Trim())
                                        {
                                            str = str + $"Code is not proper on line {(i + 2)} !<br />";
                                        }
                                    }
                                    else
                                    {
                                        str = str + $"Code is not proper on line {(i + 2)} !<br />";
                                    }
                                }
                            }

                            if (columns.Contains("ConsultationDate") && columns.Contains("Code") && columns.Contains("Type"))
                            {
                                var consultationDate = dt.Rows[i]["ConsultationDate"].ToString();
                                consultationDate = consultationDate.Replace("'", "''");
                                string code = dt.Rows[i]["Code"].ToString().Replace("'", "''");
                                string Type = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                                if ((consultationDate != string.Empty && code != string.Empty) && Type != string.Empty)
                                {
                                    var rows = dt.Select("Code = '" + code + "' and ConsultationDate = '" + consultationDate + "' and Type = '" + Type + "'");
                                    if (rows.Length > 1)
                                    {
                                        str = str + $"Same Code and ConsultationDate on line {(i + 2)} !<br />";
                                    }
                                }
                            }

                            if (columns.Contains("CoachName"))
                            {
                                string coachName = dt.Rows[i]["CoachName"].ToString().Replace("'", "''");
                                if (coachName == string.Empty)
                                {
                                    str = str + $"CoachName could not be empty, on line {(i + 2)} it is empty !<br />";
                                }
                                else
                                {
                                    // The lookup uses the trimmed, uppercased name. The follow-up
                                    // comparison does not uppercase the stored Title, so only a
                                    // Title that is itself uppercase can match.
                                    var rows = CoachDs.Tables[0].Select("Title = '" + coachName.ToUpper().ToString().Trim() + "'");
                                    if (rows.Length != 0)
                                    {
                                        if (coachName.Replace("''", "'").ToUpper().Trim() != rows[0].ItemArray[1].ToString().Trim())
                                        {
                                            str = str + $"CoachName is not proper on line {(i + 2)} !<br />";
                                        }
                                    }
                                    else
                                    {
                                        str = str + $"CoachName is not proper on line {(i + 2)} !<br />";
                                    }
                                }
                            }

                            if (columns.Contains("VisitPurpose"))
                            {
                                string VisitPurpose = dt.Rows[i]["VisitPurpose"].ToString().Replace("'", "''");
                                if (VisitPurpose == string.Empty)
                                {
                                    str = str + $"VisitPurpose could not be empty, on line {(i + 2)} it is empty !<br />";
                                }
                                else
                                {
                                    // Visit purposes follow the coach pattern: the cell is
                                    // uppercased (not trimmed) and compared with the trimmed
                                    // stored Title as it is.
                                    var rows = VisitDs.Tables[0].Select("Title = '" + VisitPurpose.ToUpper() + "'");
                                    if (rows.Length != 0)
                                    {
                                        if (VisitPurpose.Replace("''", "'").ToUpper() != rows[0].ItemArray[1].ToString().Trim())
                                        {
                                            str = str + $"VisitPurpose is not proper on line {(i + 2)} !<br />";
                                        }
                                    }
                                    else
                                    {
                                        str = str + $"VisitPurpose is not proper on line {(i + 2)} !<br />";
                                    }
                                }
                            }
                            if (columns.Contains("InTime"))
                            {
                                string InTime = dt.Rows[i]["InTime"].ToString();
                                InTime = InTime.Replace("'", "''");
                                if (InTime != string.Empty)
                                {
                                    try
                                    {
                                        // Convert.ToDateTime reads the cell with the server's
                                        // current culture, and its time of day is taken. Text it
                                        // cannot read throws and is reported by the catch below.
                                        InTime = Convert.ToDateTime(InTime.ToString()).TimeOfDay.ToString();
                                        if (!(TimeSpan.TryParse(InTime, out _)))
                                        {
                                            str = str + $"In-Time is not proper, on line {(i + 2)} !<br />";
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Serilog.Log.Error(ex, ex.Message);
                                        str = str + $"In-Time is not proper, on line {(i + 2)} !<br />";
                                    }
                                }
                            }

                            if (columns.Contains("OutTime"))
                            {
                                string OutTime = dt.Rows[i]["OutTime"].ToString();
                                OutTime = OutTime.Replace("'", "''");
                                if (OutTime != string.Empty)
                                {
                                    try
                                    {
                                        // OutTime is checked like InTime; a conversion exception
                                        // is logged and turned into a line error.
                                        OutTime = Convert.ToDateTime(OutTime.ToString()).TimeOfDay.ToString();
                                        if (!(TimeSpan.TryParse(OutTime, out _)))
                                        {
                                            str = str + $"Out-Time is not proper, on line {(i + 2)} !<br />";
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Serilog.Log.Error(ex.ToString());
                                        str = str + $"Out-Time is not proper, on line {(i + 2)} !<br />";
                                    }
                                }
                            }

                            // This comparison works on the raw cell text, not the normalised times
                            // above. It runs only when both cells parse as TimeSpan, e.g. In 10:00
                            // and Out 09:30 gives an error, while "9:30 AM" skips the comparison.
                            if (columns.Contains("InTime") && columns.Contains("OutTime"))
                            {
                                string inTime = dt.Rows[i]["InTime"].ToString();
                                inTime = inTime.Replace("'", "''");
                                string outTime = dt.Rows[i]["OutTime"].ToString();
                                outTime = outTime.Replace("'", "''");
                                if ((outTime != string.Empty && inTime != string.Empty))
                                {
                                    TimeSpan convertToTime;
                                    bool outTimeValue = TimeSpan.TryParse(outTime, out convertToTime);
                                    bool inTimeValue = TimeSpan.TryParse(inTime, out convertToTime);
                                    if (outTimeValue && inTimeValue)
                                        if (Convert.ToDateTime(outTime) < Convert.ToDateTime(inTime))
                                        {
                                            str = str + $"Out-Time should be less than In-Time, on line {(i + 2)} !<br />";
                                        }
                                }
                            }

                            if (columns.Contains("ConsultationNotes"))
                            {
                                // Notes are the only required free-text column; any non-empty text
                                // passes.
                                string consultationNotes = dt.Rows[i]["ConsultationNotes"].ToString().Replace("'", "''");
                                if (consultationNotes == string.Empty)
                                {
                                    str = str + $"ConsultationNotes could not be empty, on line {(i + 2)} !<br />";
                                }
                            }

                            if (columns.Contains("Height"))
                            {
                                string raw = dt.Rows[i]["Height"].ToString()
                                               .Trim()
                                               .Replace("'", "''");
                                // A blank Height cell is allowed; only a non-blank value has to be
                                // valid.
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    // Height must be a whole number within the inclusive bounds,
                                    // so "170.5" fails int.TryParse even when it lies between the
                                    // bounds.
                                    if (!int.TryParse(raw, out int heightVal)
                                        || heightVal < HeightMin
                                        || heightVal > HeightMax)
                                    {
                                        str += $"Height is not valid (must be between {HeightMin} and {HeightMax}), on line {i + 2}!<br />";
                                    }
                                }
                            }
                            if (columns.Contains("Weight"))
                            {
                                string raw = dt.Rows[i]["Weight"].ToString()
                                               .Trim()
                                               .Replace("'", "''");
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    decimal weightVal;

                                    // Weight may have up to two decimals, tested by rounding.
                                    // 72.55 equals its rounded value and passes, while 72.555
                                    // becomes 72.56 and is reported.
                                    if (!(decimal.TryParse(raw, out weightVal)
                                          && weightVal >= WeightMin
                                          && weightVal <= WeightMax
                                          && decimal.Round(weightVal, 2) == weightVal))
                                    {
                                        str += $"Weight is not valid (allowed range {WeightMin} - {WeightMax} with up to 2 decimal places), on line {i + 2}!<br />";
                                    }
                                }
                            }

                            if (columns.Contains("BPSys"))
                            {
                                string raw = dt.Rows[i]["BPSys"].ToString()
                                               .Replace("'", "''").Trim();
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    // Systolic pressure must be an integer from 0 to 300 inclusive
                                    // when present.
                                    if (!int.TryParse(raw, out int value) || value < 0 || value > 300)
                                        str += $"Blood Pressure Systolic (BPSys) is not valid, on line {i + 2}!<br />";
                                }
                            }

                            // BPDia: 0-200
                            if (columns.Contains("BPDia"))
                            {
                                string raw = dt.Rows[i]["BPDia"].ToString()
                                               .Replace("'", "''").Trim();
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    // Diastolic pressure must be an integer from 0 to 200
                                    // inclusive when present.
                                    if (!int.TryParse(raw, out int value) || value < 0 || value > 200)
                                        str += $"Blood Pressure Diastolic (BPDia) is not valid, on line {i + 2}!<br />";
                                }
                            }

                            // HBA1C: 0-999.99, 2 decimal places
                            if (columns.Contains("HBA1C"))
                            {
                                string raw = dt.Rows[i]["HBA1C"].ToString()
                                               .Replace("'", "''").Trim();
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    // Decimal places come from the stored scale, not the value.
                                    // "5.500" has scale 3 and is rejected, though "5.5" passes;
                                    // the Weight check above would accept both.
                                    if (!decimal.TryParse(raw, out decimal num) || num < 0 || num > 999.99m || GetDecimalPlaces(num) > 2)
                                        str += $"HBA1C is not valid (max 999.99 with 2 decimal places), on line {i + 2}!<br />";
                                }
                            }

                            // LDL: 0-999.99, 2 decimal places
                            if (columns.Contains("LDL"))
                            {
                                string raw = dt.Rows[i]["LDL"].ToString()
                                               .Replace("'", "''").Trim();
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    // LDL uses the same 0 to 999.99 range and scale rule as HBA1C.
                                    if (!decimal.TryParse(raw, out decimal num) || num < 0 || num > 999.99m || GetDecimalPlaces(num) > 2)
                                        str += $"LDL is not valid (max 999.99 with 2 decimal places), on line {i + 2}!<br />";
                                }
                            }

                            // Lifestyle: 0-999.99, 2 decimal places
                            if (columns.Contains("Lifestyle"))
                            {
                                string raw = dt.Rows[i]["Lifestyle"].ToString()
                                               .Replace("'", "''").Trim();
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    // Lifestyle shares the 0 to 999.99 range and two-place scale
                                    // rule.
                                    if (!decimal.TryParse(raw, out decimal num) || num < 0 || num > 999.99m || GetDecimalPlaces(num) > 2)
                                        str += $"Lifestyle is not valid (max 999.99 with 2 decimal places), on line {i + 2}!<br />";
                                }
                            }

                            // Stress: 0-999.99, 2 decimal places
                            if (columns.Contains("Stress"))
                            {
                                string raw = dt.Rows[i]["Stress"].ToString()
                                               .Replace("'", "''").Trim();
                                if (!string.IsNullOrWhiteSpace(raw))
                                {
                                    // Stress shares the 0 to 999.99 range and two-place scale
                                    // rule.
                                    if (!decimal.TryParse(raw, out decimal num) || num < 0 || num > 999.99m || GetDecimalPlaces(num) > 2)
                                        str += $"Stress is not valid (max 999.99 with 2 decimal places), on line {i + 2}!<br />";
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed file-level check replaces all row-level feedback with its own
                        // message.
                        str = Validate;
                    }

                    // The uploaded file is removed before merging because only the in-memory
                    // tables are needed from here on; the finally block covers the early-return
                    // and exception paths.
                    System.IO.File.Delete(fullPath);
                    #endregion

                    if (str == "")
                    {
                        // Merging runs only for an error-free sheet. It stages the resolved rows
                        // in session, and its empty return turns into "Done" below.
                        str = meargeDataTable(CodeDs, ds, TypeDs, VisitDs, SecuritySession.UserProfile.OrgId, CoachDs, SubLocationDs);
                    }
                    if (str == "")
                    {
                        str = "Done";
                    }
                    // Status 1 is returned both for "Done" and for a list of row errors. The
                    // caller tells them apart by the decrypted Data text, which is the
                    // JSON-serialized message.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(str)),

                        StatusCode = 1,
                        StatusMessage = "Success",
                    };

                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 1,
                        StatusMessage = Validate,
                    };
                }
            }
            catch (Exception ex)
            {
                // The reader's signature error is recognised only by this exact message text and
                // is answered with a hint to use .xlsx; other exceptions are logged with a generic
                // message.
                if (ex.Message == "Invalid file signature.")
                {
                    return new CommonDataOut
                    {
                        StatusCode = -1,
                        StatusMessage = "Invalid file signature, Please try using .xlsx format"
                    };
                }
                else
                {
                    Serilog.Log.Error(ex, ex.Message);
                    return new CommonDataOut
                    {
                        StatusCode = -1,
                        StatusMessage = "Error on loading data"
                    };
                }
            }
            finally
            {
                // Runs on every exit path so an uploaded sheet does not stay in the web-root
                // folder after a rejection or exception.
                if (fullPath != null && System.IO.File.Exists(fullPath))
                {
                    System.IO.File.Delete(fullPath);
                }
            }
        }
        /// <summary>
        /// Second step of the import. It depends on the session entries staged by a successful
        /// ValidateConsultation_Click and returns any unmatched codes as encrypted JSON in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImportConsultation_Click()
        {
            StringBuilder strConsultationXML = new StringBuilder();
            DataSet CodeDs = new DataSet();
            DataTable dtMissingCode = new DataTable();
            string str = "";
            EmployeeSearchIn Inputdata = new EmployeeSearchIn();
            try
            {
                // The whole request body is read and deserialized from JSON. Malformed JSON
                // throws, and the catch answers -1 with "Error on Loading".
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var extenalData = body;
                    Inputdata = JsonConvert.DeserializeObject<EmployeeSearchIn>(extenalData.ToString());
                }

                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // A missing "DetailDS" entry means validation did not complete in this session.
                // The message is set, the XML stays just the empty root, and no database call is
                // made.
                DataSet DsExcel = HttpContext.Session.GetObject<DataSet>("DetailDS");
                if (DsExcel == null)
                {
                    str = "File not exists, Please import file again";
                }
                else
                {
                    DataSet dsExcel = HttpContext.Session.GetObject<DataSet>("DetailDS");
                    CodeDs = HttpContext.Session.GetObject<DataSet>("CodeDs");
                    // Filtering happens only when the code lookup has a second table with rows;
                    // otherwise every staged row goes into the XML.
                    if (CodeDs != null && CodeDs.Tables.Count > 1 && CodeDs.Tables[1] != null && CodeDs.Tables[1].Rows.Count > 0)
                    {
                        // A missing code is a t_Code in the second table with no Code in the first
                        // table after trimming and lowercasing. For example " E9 " is missing if
                        // the first table holds only "E1" and "E2".
                        EnumerableRowCollection<DataRow> missingRows = CodeDs.Tables[1].AsEnumerable().Where(r => !CodeDs.Tables[0].AsEnumerable().Any(r2 => r["t_Code"].ToString().Trim().ToLower() == r2["Code"].ToString().Trim().ToLower()));
                        if (missingRows.AsEnumerable().Count() > 0)
                        {
                            // CopyToDataTable throws on an empty sequence, which is why the count
                            // is checked first; with no missing codes, dtMissingCode stays an
                            // empty table.
                            dtMissingCode = missingRows.AsEnumerable().CopyToDataTable();
                        }
                        // Only rows whose ParticipantSourceId was resolved (not "0") are imported.
                        // A value that is not numeric makes Convert.ToInt64 throw into the catch.
                        EnumerableRowCollection<DataRow> rangeRows = dsExcel.Tables[0].AsEnumerable().Where(r => Convert.ToInt64(r["ParticipantSourceId"].ToString()) != 0);
                        // The working dataset is replaced by one holding only the kept rows. If
                        // none remain, an empty table with no columns is added, so the loop below
                        // adds no elements.
                        dsExcel = new DataSet();
                        DataTable NewtempExcel3 = new DataTable();
                        if (rangeRows.AsEnumerable().Count() > 0)
                        {
                            NewtempExcel3 = rangeRows.AsEnumerable().CopyToDataTable();
                        }
                        dsExcel.Tables.Add(NewtempExcel3);
                    }
                    // Optional free-text and time columns are tested against this collection
                    // before being read.
                    DataColumnCollection columns = dsExcel.Tables[0].Columns;

                    // Each staged row becomes one self-closing Consultation element with
                    // single-quoted attributes inside a Consultations root.
                    strConsultationXML.Append("<Consultations>");
                    for (int i = 0; i < dsExcel.Tables[0].Rows.Count; i++)
                    {
                        strConsultationXML.Append($"<Consultation");
                        string ParticipantSourceId = dsExcel.Tables[0].Rows[i]["ParticipantSourceId"].ToString();
                        strConsultationXML.Append($" ParticipantSourceId='{ParticipantSourceId}'");
                        string ParticipantSourceTypeId = dsExcel.Tables[0].Rows[i]["ParticipantSourceTypeId"].ToString();
                        strConsultationXML.Append($" ParticipantSourceTypeId='{ParticipantSourceTypeId}'");
                        string ConsultationDate = dsExcel.Tables[0].Rows[i]["ConsultationDate"].ToString();
                        strConsultationXML.Append($" ConsultationDate='{ConsultationDate}'");
                        string VisitPurposeId = dsExcel.Tables[0].Rows[i]["VisitPurposeId"].ToString();
                        strConsultationXML.Append($" VisitPurposeId='{VisitPurposeId}'");
                        string CoachId = dsExcel.Tables[0].Rows[i]["CoachId"].ToString();
                        strConsultationXML.Append($" CoachId='{CoachId}'");
                        string SetupId = dsExcel.Tables[0].Rows[i]["SetupId"].ToString();
                        strConsultationXML.Append($" SetupId='{SetupId}'");
                        // MainTypeId is the fixed value 17, the same number meargeDataTable passes
                        // to IdHelper.GetIntIdForOrg for SetupId.
                        strConsultationXML.Append($" MainTypeId='{17}'");
                        // Free-text fields go through SecurityElement.Escape, which turns &, <, >,
                        // double and single quotes into XML entities. A quote in a note therefore
                        // cannot end the single-quoted attribute.
                        string ConsultationNotes = columns.Contains("ConsultationNotes") ? SecurityElement.Escape(dsExcel.Tables[0].Rows[i]["ConsultationNotes"].ToString()) : "";
                        strConsultationXML.Append($" ConsultationNotes='{ConsultationNotes}'");
                        string ConsultationRemarks = columns.Contains("ConsultationRemarks") ? SecurityElement.Escape(dsExcel.Tables[0].Rows[i]["ConsultationRemarks"].ToString()) : "";
                        strConsultationXML.Append($" ConsultationRemarks='{ConsultationRemarks}'");
                        string OtherName = columns.Contains("OtherName") ? SecurityElement.Escape(dsExcel.Tables[0].Rows[i]["OtherName"].ToString()) : "";
                        strConsultationXML.Append($" OtherName='{OtherName}'");
                        // The default is midnight formatted by ToShortTimeString, so its text
                        // follows the server culture. An empty or "00:00" cell also maps to it,
                        // and other values are parsed with DateTime.Parse.
                        var InTime = DateTime.Parse("12:00 AM").ToShortTimeString();
                        if (columns.Contains("InTime"))
                        {
                            InTime = string.IsNullOrEmpty(dsExcel.Tables[0].Rows[i]["InTime"].ToString()) || dsExcel.Tables[0].Rows[i]["InTime"].ToString() == "00:00" ? DateTime.Parse("12:00 AM").ToShortTimeString() : DateTime.Parse(dsExcel.Tables[0].Rows[i]["InTime"].ToString()).ToShortTimeString();
                        }
                        strConsultationXML.Append($" InTime='{InTime}'");
                        var OutTime = DateTime.Parse("12:00 AM").ToShortTimeString();
                        if (columns.Contains("OutTime"))
                        {
                            OutTime = string.IsNullOrEmpty(dsExcel.Tables[0].Rows[i]["OutTime"].ToString()) || dsExcel.Tables[0].Rows[i]["OutTime"].ToString() == "00:00" ? DateTime.Parse("12:00 AM").ToShortTimeString() : DateTime.Parse(dsExcel.Tables[0].Rows[i]["OutTime"].ToString()).ToShortTimeString();
                        }
                        strConsultationXML.Append($" OutTime='{OutTime}'");
                        // SubLocationId may be empty here when meargeDataTable found no matching
                        // location for the row.
                        string SubLocationId = dsExcel.Tables[0].Rows[i]["SubLocationId"].ToString();
                        strConsultationXML.Append($" SubLocationId='{SubLocationId}'");
                        // Measurement attributes are written only for non-blank cells, so a
                        // missing column or blank cell leaves the attribute out rather than
                        // sending an empty value.
                        string height = GetColumnValue(dsExcel.Tables[0], i, "Height");       // helper to handle missing column
                        if (!string.IsNullOrEmpty(height))
                        {
                            strConsultationXML.Append($" Height='{height}'");
                        }

                        string weight = GetColumnValue(dsExcel.Tables[0], i, "Weight");
                        if (!string.IsNullOrEmpty(weight))
                        {
                            strConsultationXML.Append($" Weight='{weight}'");
                        }

                        string bpsys = GetColumnValue(dsExcel.Tables[0], i, "BPSys");
                        if (!string.IsNullOrEmpty(bpsys))
                        {
                            strConsultationXML.Append($" BPSys='{bpsys}'");
                        }

                        string bpdia = GetColumnValue(dsExcel.Tables[0], i, "BPDia");
                        if (!string.IsNullOrEmpty(bpdia))
                        {
                            strConsultationXML.Append($" BPDia='{bpdia}'");
                        }

                        string hba1c = GetColumnValue(dsExcel.Tables[0], i, "HBA1C");
                        if (!string.IsNullOrEmpty(hba1c))
                        {
                            strConsultationXML.Append($" HBA1C='{hba1c}'");
                        }

                        string ldl = GetColumnValue(dsExcel.Tables[0], i, "LDL");
                        if (!string.IsNullOrEmpty(ldl))
                        {
                            strConsultationXML.Append($" LDL='{ldl}'");
                        }

                        string lifestyle = GetColumnValue(dsExcel.Tables[0], i, "Lifestyle");
                        if (!string.IsNullOrEmpty(lifestyle))
                        {
                            strConsultationXML.Append($" Lifestyle='{lifestyle}'");
                        }

                        string stress = GetColumnValue(dsExcel.Tables[0], i, "Stress");
                        if (!string.IsNullOrEmpty(stress))
                        {
                            strConsultationXML.Append($" Stress='{stress}'");
                        }
                        strConsultationXML.Append($" />");
                    }
                }
                // The root is closed even when no session data existed, giving a well-formed but
                // empty document.
                strConsultationXML.Append("</Consultations>");
                string strConsultation = strConsultationXML.ToString();
                // The batch is written only when session data exists and Common.CheckDsIsNull
                // accepts the code lookup. The write receives the user, org, store location and
                // user source from the session profile, and an empty reply becomes "Done".
                if (DsExcel != null && Common.CheckDsIsNull(CodeDs))
                {
                    var xyz = await ImportConsultation.ImportConsultation(
                        strConsultation,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.StoreLocationId,
                        SecuritySession.UserProfile.UserSourceId
                    );
                    str = xyz;
                    if (str == "")
                    {
                        str = "Done";
                    }
                }
                else if (DsExcel != null)
                {
                    // Session rows existed but the code lookup failed the CheckDsIsNull test, so
                    // nothing is written.
                    str = "Employee codes does not exists";
                }
                // Data always carries the missing-code table, empty when every code matched.
                // StatusCode is 1 whenever a message was set and 0 only for an empty one.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtMissingCode)),
                    StatusCode = str != "" ? 1 : 0,
                    StatusMessage = str,
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Error on Loading"
                };
            }
        }
        /// <summary>
        /// Maps the five XML special characters to #-prefixed tokens, e.g. "a&lt;b" becomes
        /// "a#lt;b". Ampersand is replaced first so the other tokens are not touched again.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        /// <summary>
        /// Copies the validated sheet into an all-text table with six extra id columns and fills
        /// those ids from the lookups. It then stores the table and the code lookup in session. The
        /// returned text is the error report, and ValidateConsultation_Click turns an empty one
        /// into "Done".
        /// </summary>
        private string meargeDataTable(
    DataSet CodeDs,
    DataSet dtExcelData,
    DataSet TypeDs,
    DataSet VisitDs,
    int OrgId,
    DataSet CoachDs,
    DataSet SubLocationDs)
        {
            string str = "";
            DataSet dsxl = new DataSet();
            DataTable dtDetail = new DataTable();

            foreach (DataColumn excelColumn in dtExcelData.Tables[0].Columns)
            {
                // Every column, copied or added, is typed as string, so the ids and sheet values
                // are held as text when serialized into session.
                dtDetail.Columns.Add(new DataColumn(excelColumn.ColumnName, typeof(string)));
            }

            DataColumn participantSourceIdColumn = new DataColumn("ParticipantSourceId", typeof(string));
            // The "0" default marks a participant that could not be resolved;
            // ImportConsultation_Click later drops rows still carrying it.
            participantSourceIdColumn.DefaultValue = "0";
            dtDetail.Columns.Add(participantSourceIdColumn);
            dtDetail.Columns.Add(new DataColumn("ParticipantSourceTypeId", typeof(string)));
            dtDetail.Columns.Add(new DataColumn("SetupId", typeof(string)));
            dtDetail.Columns.Add(new DataColumn("VisitPurposeId", typeof(string)));
            dtDetail.Columns.Add(new DataColumn("CoachId", typeof(string)));
            dtDetail.Columns.Add(new DataColumn("SubLocationId", typeof(string)));

            foreach (DataRow excelRow in dtExcelData.Tables[0].Rows)
            {
                // ItemArray fills only the leading sheet columns; the appended id columns start at
                // their defaults ("0" for ParticipantSourceId, null for the rest).
                dtDetail.Rows.Add(excelRow.ItemArray);
            }

            for (int i = 0; i < dtDetail.Rows.Count; i++)
            {
                DataRow drcollection = dtDetail.Rows[i];

                // Code lookup
                string code = drcollection["Code"].ToString().Replace("'", "''");
                // The match is the same as in validation: code and participant type must both
                // agree. The row's first column is the id and the second is the code.
                var codeRows = CodeDs.Tables[0].Select("Code = '" + code + "' and EmpType = '" + drcollection["Type"].ToString().Replace("'", "''") + "'");

                // The code comparison ignores case; on a miss ParticipantSourceId keeps its "0"
                // default.
                if (codeRows.Length != 0 && code.Replace("''", "'").ToLower() == codeRows[0].ItemArray[1].ToString().ToLower().Trim())
                {
                    drcollection["ParticipantSourceId"] = codeRows[0].ItemArray[0];
                }

                // Type lookup
                string type = drcollection["Type"].ToString().Replace("'", "''");
                var typeRows = TypeDs.Tables[0].Select("Title = '" + type + "'");

                // The type must match the stored Title exactly, as in validation, for its id to be
                // copied.
                if (typeRows.Length != 0 && type.Replace("''", "'") == typeRows[0].ItemArray[1].ToString().Trim())
                {
                    drcollection["ParticipantSourceTypeId"] = typeRows[0].ItemArray[0];
                }

                // VisitPurpose lookup
                string visit = drcollection["VisitPurpose"].ToString().Replace("'", "''");
                var visitRows = VisitDs.Tables[0].Select("Title = '" + visit.ToUpper() + "'");

                // Here both sides are uppercased, which is looser than the validation check that
                // uppercased only the cell.
                if (visitRows.Length != 0 &&
                    visit.Replace("''", "'").ToUpper() == visitRows[0].ItemArray[1].ToString().Trim().ToUpper())
                {
                    drcollection["VisitPurposeId"] = visitRows[0].ItemArray[0];
                }

                // Coach lookup
                string coachName = drcollection["CoachName"].ToString().Trim().Replace("'", "''");
                var coachRows = CoachDs.Tables[0].Select("Title = '" + coachName.ToUpper() + "'");

                if (coachRows.Length != 0 &&
                    coachName.Replace("''", "'").ToUpper() == coachRows[0].ItemArray[1].ToString().Trim().ToUpper())
                {
                    drcollection["CoachId"] = coachRows[0].ItemArray[0];
                }

                // SubLocation lookup
                string subLocation;

                // A blank or absent SubLocation falls back to the user's StoreLocationName, though
                // validation already requires the column and a non-empty value.
                if (dtDetail.Columns.Contains("SubLocation") &&
                    !string.IsNullOrEmpty(drcollection["SubLocation"].ToString().Trim()))
                {
                    subLocation = drcollection["SubLocation"].ToString().Trim();
                }
                else
                {
                    subLocation = SecuritySession.UserProfile.StoreLocationName.ToString();
                }

                subLocation = subLocation.Replace("'", "''");
                // The location is looked up by uppercased title and accepted on a case-insensitive
                // match; on a miss SubLocationId stays null.
                var locRows = SubLocationDs.Tables[0].Select("Title = '" + subLocation.ToUpper() + "'");

                if (locRows.Length != 0 &&
                    subLocation.Replace("''", "'").ToUpper() == locRows[0].ItemArray[1].ToString().Trim().ToUpper())
                {
                    drcollection["SubLocationId"] = locRows[0].ItemArray[0];
                }

                // Setup ID
                drcollection["SetupId"] = IdHelper.GetIntIdForOrg(OrgId, 17);
            }

            if (str == "")
            {
                dsxl.Tables.Add(dtDetail);

                // ImportConsultation_Click reads both entries back under these exact keys;
                // renaming either side breaks the second step.
                HttpContext.Session.SetObject("DetailDS", dsxl);
                HttpContext.Session.SetObject("CodeDs", CodeDs);
            }
            return str;
        }


        /// <summary>
        /// Returns the decimal's scale, which counts stored digits after the point rather than
        /// significant ones. 12.5m gives 1, 12.50m gives 2 and 12.500m gives 3.
        /// </summary>
        int GetDecimalPlaces(decimal number)
        {
            number = Math.Abs(number);            // skip sign for places
            int[] bits = decimal.GetBits(number); // [0..2] = 96‑bit mantissa, [3] = scale
            // The scale sits in bits 16 to 23 of the fourth element returned by GetBits, so a
            // shift of 16 and a mask of 0xFF isolate it.
            int scale = (bits[3] >> 16) & 0xFF;  // extract exponent
            return scale;
        }

        /// <summary>
        /// Counts the characters after the first dot in the text. "98.60" gives 2, "98" gives 0 and
        /// "1.2.3" gives 1, since only the segment after the first dot is measured.
        /// </summary>
        int GetDecimalPlacesspo2(string numberStr)
        {
            if (numberStr.Contains("."))
            {
                var parts = numberStr.Split('.');
                if (parts.Length > 1)
                    return parts[1].Length;
                else
                    return 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads min and max from text shaped like the sample below: the second piece after
        /// splitting on '-' is split on '^'. Blank input leaves the bounds untouched, and any
        /// failure sets both to 0.
        /// </summary>
        private void ParseHeightRange(string range)
        {
            if (string.IsNullOrWhiteSpace(range)) return;

            try
            {
                // Example: "Height (cm)-50.0 ^ 300.0"
                string afterHyphen = range.Split('-')[1];          // "50.0 ^ 300.0"
                // Text with more than one hyphen before the numbers yields the wrong piece, and a
                // piece without '^' makes parts[1] throw, which leads to the 0/0 fallback.
                var parts = afterHyphen.Split('^');                // ["50.0 ", " 300.0"]
                string minStr = parts[0].Trim();
                // Commas are stripped only from the maximum, so "1,000.0" becomes 1000.
                string maxStr = parts[1].Replace(",", "").Trim();

                HeightMin = (int)Math.Round(Convert.ToDouble(minStr));
                HeightMax = (int)Math.Round(Convert.ToDouble(maxStr));
            }
            catch
            {
                HeightMin = 0;
                HeightMax = 0;
            }
        }

        /// <summary>
        /// Same text format and fallback as ParseHeightRange. Because the bounds are rounded to
        /// integers, "2.5 ^ 250.4" yields 2 and 250.
        /// </summary>
        private void ParseWeightRange(string range)
        {
            if (string.IsNullOrWhiteSpace(range)) return;

            try
            {
                string afterHyphen = range.Split('-')[1];
                var parts = afterHyphen.Split('^');
                string minStr = parts[0].Trim();
                string maxStr = parts[1].Replace(",", "").Trim();

                WeightMin = (int)Math.Round(Convert.ToDouble(minStr));
                WeightMax = (int)Math.Round(Convert.ToDouble(maxStr));
            }
            catch
            {
                WeightMin = 0;
                WeightMax = 0;
            }
        }

        /// <summary>
        /// Returns the trimmed cell text, or "" when the column is absent or the cell is DBNull.
        /// Callers can then treat missing and blank values alike.
        /// </summary>
        internal static string GetColumnValue(DataTable dt, int rowIndex, string columnName)
        {
            if (!dt.Columns.Contains(columnName))
                return "";
            return dt.Rows[rowIndex][columnName]?.ToString().Trim() ?? "";
        }



    }

}
