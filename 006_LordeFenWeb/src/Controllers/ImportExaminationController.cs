/*
 * Runs a two-step Excel import of clinic examination (OPD) visits and test results. Each Validate
 * action saves the uploaded workbook under the web root and reads its first sheet into a
 * DataTable. It then checks the columns and every row against lookup datasets loaded from the
 * database, deletes the file, and, if nothing failed, calls a merge helper. The helper resolves
 * codes and titles into ids and stores the prepared DataSet in the session. The matching Import
 * action must run afterwards in the same session. It reads that DataSet back, writes it out as
 * attribute-only XML, and hands the XML to the data-access layer or a stored procedure. Replies
 * are CommonDataOut objects whose payload goes through Common.EncryptAPIData_unicode, and problems
 * come back as HTML list-item fragments numbered by spreadsheet line.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Net.Http.Headers;
using System.Text;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
  /// <summary>
  /// Every action needs a Bearer-authenticated caller and is reached by POST at a route built from
  /// the API version, the controller name and the action name. Request bodies pass through the
  /// DecryptAPIRequest filter with its three numeric arguments before the actions run.
  /// </summary>
  [Authorize(AuthenticationSchemes = "Bearer")]
  [ApiController]
  [ApiVersion("1.0")]
  [Route("api/v{version:apiVersion}/[controller]/[action]")]
  [DecryptAPIRequest(2, 5, 4)]
  public class ImportExaminationController : ControllerBase
  {
    /// <summary>
    /// Connection settings handed to every data-access helper built by the properties below.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;

    /// <summary>
    /// Supplies WebRootPath, under which uploaded workbooks are written and later deleted.
    /// </summary>
    private readonly IWebHostEnvironment _hostingEnvironment;

    /// <summary>
    /// Read only when constructing ExaminationDB for the test-import checks.
    /// </summary>
    private readonly IOptions<AppSettings> appSetting;

    /// <summary>
    /// The accessor and configuration arguments are accepted for dependency injection, but only the
    /// three fields above are kept.
    /// </summary>
    public ImportExaminationController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSetting, IWebHostEnvironment hostingEnvironment)
    {
      strConnectionString = _strConnectionString;
      appSetting = _appSetting;
      _hostingEnvironment = hostingEnvironment;
    }

    /// <summary>
    /// Expression-bodied, so each read builds a new DrugDispenseAllDB over the same connection
    /// options and no instance is shared between calls.
    /// </summary>
    private DrugDispenseAllDB DrugDispenseAllobj => new DrugDispenseAllDB(strConnectionString);

    /// <summary>
    /// A new ImportExaminationDB on every access; its ValidateOPD and ImportOPD methods do the
    /// final checks and the insert for OPD imports.
    /// </summary>
    private ImportExaminationDB ImportExamination => new ImportExaminationDB(strConnectionString);

    /// <summary>
    /// A new ExaminationDB on every access; it supplies the test template, list values and per-test
    /// validity checks used by ValidateTest.
    /// </summary>
    private ExaminationDB objExam => new ExaminationDB(strConnectionString, appSetting);

    /// <summary>
    /// Lower bound for height in ValidateOPDWithoutMedicine. Model binding may fill it from the
    /// request, and ParseHeightRange overwrites it when the configuration row carries a height
    /// range. With no range it keeps its current value, 0 by default, and then only a height of
    /// exactly 0 passes.
    /// </summary>
    [BindProperty]
    public int HeightMin { get; set; }

    /// <summary>
    /// Upper bound for height, set together with HeightMin by ParseHeightRange. It falls back to 0
    /// when parsing fails.
    /// </summary>
    [BindProperty]
    public int HeightMax { get; set; }

    /// <summary>
    /// Lower bound for weight. ParseWeightRange rounds it to a whole number, and it is cast to
    /// decimal for the comparison.
    /// </summary>
    [BindProperty]
    public int WeightMin { get; set; }

    /// <summary>
    /// Upper bound for weight; a configured maximum of 150.6 would round to 151 here.
    /// </summary>
    [BindProperty]
    public int WeightMax { get; set; }

    /// <summary>
    /// A new clConn per access; it runs the stored procedures and text queries used for lookups and
    /// for the test import.
    /// </summary>
    private clConn clConnObj => new clConn(strConnectionString);

    /// <summary>
    /// Second step of the OPD import with medicines. It reads AllowOnlyOPD from a JSON body and
    /// takes the sheet prepared by ValidateOPD and meargeDataTable from session key DetailDS. For
    /// each row it emits an Examination element and, for every filled medicine column, a
    /// Prescription element in a separate XML document. Both documents go to
    /// ImportExamination.ValidateOPD and, if that returns an empty string, to
    /// ImportExamination.ImportOPD.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ImportOPDExcel()
    {
      #region Import OPD  From Excel
      // Collects one self-closing Examination element per sheet row inside an Examinations root.
      StringBuilder strExaminationXML = new StringBuilder();
      // Prescription elements go into their own document under the same root name. They are linked
      // to their examination only through ParticipantSourceId and ExaminationDate, not by nesting.
      StringBuilder strPrescriptionXML = new StringBuilder();
      string exc = string.Empty;
      DataSet StockDs = new DataSet();
      string strResult = "";

      EmployeeSearchIn objrpt = new EmployeeSearchIn();
      try
      {
        // The whole request body is read as text and deserialized. An empty body yields a null
        // objrpt, and the next property access throws into the catch block below.
        using (StreamReader reader = new StreamReader(Request.Body))
        {
          string Inputline;
          Inputline = await reader.ReadToEndAsync();
          string ASKJD = Inputline;
          objrpt = JsonConvert.DeserializeObject<EmployeeSearchIn>(ASKJD.ToString());
        }

        int AllowOnlyOPD = 0;
        // A non-zero value skips the medicine-column pass, so only examination XML with an empty
        // prescription root is produced.
        AllowOnlyOPD = objrpt.AllowOnlyOPD.CheckNullInt();
        DataSet ds = new DataSet();
        DataTable dt = new DataTable();

        // Null when nothing has been stored under this key in the current session, which means
        // ValidateOPD has not completed a merge here.
        DataSet DS = HttpContext.Session.GetObject<DataSet>("DetailDS");

        if (DS == null)
        {
          strResult = "File not exists, Please import file again";
        }
        else
        {
          // A second read of the same key gives the working copy whose first table drives the
          // loops below.
          DataSet dtExcelData = HttpContext.Session.GetObject<DataSet>("DetailDS");
          // Stock lookup saved by meargeDataTable from pGetStockDataset. Its first table is
          // searched by Title to turn medicine column names into stock rows.
          StockDs = HttpContext.Session.GetObject<DataSet>("StockOPD");

          // Column positions matter here: the medicine pass starts at index 11, and the merged
          // table's added id columns sit at the end of this collection.
          DataColumnCollection innerlist = dtExcelData.Tables[0].Columns;

          strExaminationXML.Append("<Examinations>");
          strPrescriptionXML.Append("<Examinations>");

          // Column count, compared with 10 before the medicine pass is attempted.
          int Cnt = innerlist.Count;

          // Attributes are appended in a fixed order and closed with a self-closing tag at the end
          // of each iteration. Values that are not escaped are written between single quotes
          // exactly as they sit in the merged table.
          for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
          {
            strExaminationXML.Append("<Examination");
            string ParticipantSourceId = dtExcelData.Tables[0].Rows[i]["ParticipantSourceId"].ToString();
            // ParticipantSourceId and the other id attributes come from columns filled by
            // meargeDataTable. Those not resolved there are written as stored, for example
            // ParticipantSourceId as 0.
            strExaminationXML.Append(" ParticipantSourceId='" + ParticipantSourceId + "'");
            string ParticipantSourceTypeId = dtExcelData.Tables[0].Rows[i]["ParticipantSourceTypeId"].ToString();
            strExaminationXML.Append(" ParticipantSourceTypeId='" + ParticipantSourceTypeId + "'");
            string ExaminationDate = dtExcelData.Tables[0].Rows[i]["ExaminationDate"].ToString();
            strExaminationXML.Append(" ExaminationDate='" + ExaminationDate + "'");
            string CauseId = dtExcelData.Tables[0].Rows[i]["CauseId"].ToString();
            strExaminationXML.Append(" CauseId='" + CauseId + "'");
            string SetupId = dtExcelData.Tables[0].Rows[i]["SetupId"].ToString();
            strExaminationXML.Append(" SetupId='" + SetupId + "'");
            string DeptId = dtExcelData.Tables[0].Rows[i]["DeptId"].ToString();
            strExaminationXML.Append(" DeptId='" + DeptId + "'");
            // MainTypeId is written as the constant 8 for every row.
            strExaminationXML.Append(" MainTypeId='" + 8.ToString() + "'");
            string Disease = dtExcelData.Tables[0].Rows[i]["DiseaseAll"].ToString();
            // SecurityElement.Escape turns characters such as apostrophes and ampersands into XML
            // entities, so free text cannot end the single-quoted attribute early. For example,
            // O'Brien becomes O&apos;Brien.
            strExaminationXML.Append(" Disease='" + System.Security.SecurityElement.Escape(Disease) + "'");
            string Name = dtExcelData.Tables[0].Rows[i]["Name"].ToString();
            strExaminationXML.Append(" Name='" + System.Security.SecurityElement.Escape(Name) + "'");

            // The time format follows the current culture. If its short time pattern has an AM/PM
            // designator, the code uses the 12-hour "hh:mm tt"; otherwise it uses the 24-hour
            // "HH:mm". For example, 14:05 becomes "02:05 PM" in the first case and "14:05" in the
            // second.
            string timePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            bool ispmbool = timePattern.Contains("tt", StringComparison.OrdinalIgnoreCase);
            if (ispmbool == true)
            {
              timePattern = "hh:mm tt";
            }
            else
            {
              timePattern = "HH:mm";
            }

            #region TimeConversion
            // An empty cell or the literal "00:00" becomes midnight in the chosen format, "12:00
            // AM" or "00:00". Any other text goes through DateTime.Parse under the current
            // culture, so "9:30" becomes "09:30 AM", and unparseable text throws into the catch
            // block.
            var intime = dtExcelData.Tables[0].Rows[i]["InTime"].ToString();
            string formattedInTime = string.IsNullOrEmpty(intime) || intime == "00:00"
              ? DateTime.Parse("00:00").ToString(timePattern)
              : DateTime.Parse(intime).ToString(timePattern);

            // OutTime is normalised the same way; the variable named formattedInOut holds the out
            // time.
            var outtime = dtExcelData.Tables[0].Rows[i]["OutTime"].ToString();
            string formattedInOut = string.IsNullOrEmpty(outtime) || outtime == "00:00"
              ? DateTime.Parse("00:00").ToString(timePattern)
              : DateTime.Parse(outtime).ToString(timePattern);
            #endregion

            strExaminationXML.Append(" InTime='" + formattedInTime + "'");
            strExaminationXML.Append(" OutTime='" + formattedInOut + "'");
            var Complaint = dtExcelData.Tables[0].Rows[i]["Complaint"].ToString();
            // Sheet columns are renamed on output: Complaint is written as ComplaintRemark and
            // AdviceTreatment as VitalRemark, both escaped.
            strExaminationXML.Append(" ComplaintRemark='" + System.Security.SecurityElement.Escape(Complaint) + "'");
            var AdviceTreatment = dtExcelData.Tables[0].Rows[i]["AdviceTreatment"].ToString();
            strExaminationXML.Append(" VitalRemark='" + System.Security.SecurityElement.Escape(AdviceTreatment) + "'");
            var FurtherActionId = dtExcelData.Tables[0].Rows[i]["FurtherActionId"].ToString();
            strExaminationXML.Append(" FurtherActionId='" + FurtherActionId + "'");
            var SubLocationId = dtExcelData.Tables[0].Rows[i]["SubLocationId"].ToString();
            strExaminationXML.Append(" SubLocationId='" + SubLocationId + "'");

            // OPD Vitals
            string vHeight = GetTrimmedCell(dtExcelData.Tables[0], i, "Height");
            // A vital is added only when its trimmed cell is non-empty, so a blank or missing
            // column omits the attribute instead of sending an empty string. These values are
            // written without escaping.
            if (!string.IsNullOrEmpty(vHeight))
            {
              strExaminationXML.Append($" Height='{vHeight}'");
            }
            string vWeight = GetTrimmedCell(dtExcelData.Tables[0], i, "Weight");
            if (!string.IsNullOrEmpty(vWeight))
            {
              strExaminationXML.Append($" Weight='{vWeight}'");
            }
            string vPulse = GetTrimmedCell(dtExcelData.Tables[0], i, "Pulse");
            if (!string.IsNullOrEmpty(vPulse))
            {
              strExaminationXML.Append($" Pulse='{vPulse}'");
            }
            string vTemp = GetTrimmedCell(dtExcelData.Tables[0], i, "Temperature");
            if (!string.IsNullOrEmpty(vTemp))
            {
              strExaminationXML.Append($" Temperature='{vTemp}'");
            }
            string vSpo2 = GetTrimmedCell(dtExcelData.Tables[0], i, "SPO2");
            if (!string.IsNullOrEmpty(vSpo2))
            {
              strExaminationXML.Append($" SPO2='{vSpo2}'");
            }
            string vBpsys = GetTrimmedCell(dtExcelData.Tables[0], i, "BPSys");
            if (!string.IsNullOrEmpty(vBpsys))
            {
              strExaminationXML.Append($" BPSys='{vBpsys}'");
            }
            string vBpdia = GetTrimmedCell(dtExcelData.Tables[0], i, "BPDia");
            if (!string.IsNullOrEmpty(vBpdia))
            {
              strExaminationXML.Append($" BPDia='{vBpdia}'");
            }

            // The medicine pass needs more than 10 columns and AllowOnlyOPD equal to 0. Columns
            // from index 11 on are tried as stock titles, including vitals and the id columns
            // appended by meargeDataTable. Any column without a stock match is simply skipped.
            if (Cnt > 10)
            {
              if (AllowOnlyOPD == 0)
              {
                for (int j = 11; j < Cnt; j++)
                {
                  string ColumnName = innerlist[j].ColumnName;
                  // The column name is upper-cased and trimmed, and apostrophes are doubled so the
                  // name can sit inside the single-quoted literal of the DataTable.Select filter.
                  string Title = ColumnName.ToUpper().Trim().Replace("'", "''");

                  // DataTable.Select compares strings case-insensitively unless CaseSensitive is
                  // set on the table. A header of "Paracetamol" therefore finds a stock title
                  // stored as "PARACETAMOL".
                  DataRow[] Stockdr = StockDs.Tables[0].Select("Title = '" + Title + "'");

                  // A prescription is written only for a stock match with a non-empty quantity
                  // cell in this row, so blank cells mean the medicine was not given to that
                  // person.
                  if (Stockdr.Length != 0 && dtExcelData.Tables[0].Rows[i][ColumnName].ToString() != string.Empty)
                  {
                    // The same default text is used for both the frequency text and the
                    // instruction.
                    string StrDefaultFreQuantity = "As required";
                    // The stock row is read by position: index 0 is taken as the stock id and
                    // indexes 2, 3 and 4 as the flags written below. A value that is not a valid
                    // int or boolean throws into the catch block.
                    int StockId = int.Parse(Stockdr[0].ItemArray[0].ToString());
                    #region Add Prescription
                    strPrescriptionXML.Append("<Prescription");
                    strPrescriptionXML.Append(" ParticipantSourceId='" + ParticipantSourceId + "'");
                    strPrescriptionXML.Append(" ParticipantSourceTypeId='" + ParticipantSourceTypeId + "'");
                    strPrescriptionXML.Append(" StockId='" + StockId.ToString() + "'");
                    // The quantity is copied as the raw cell text. ValidateOPD has already checked
                    // that every filled cell in this column parses as a number.
                    strPrescriptionXML.Append(" StockQty='" + dtExcelData.Tables[0].Rows[i][ColumnName].ToString() + "'");
                    strPrescriptionXML.Append(" IsNotInStore='" + bool.Parse(Stockdr[0].ItemArray[3].ToString()).ToString() + "'");
                    strPrescriptionXML.Append(" IsBatchWise='" + bool.Parse(Stockdr[0].ItemArray[2].ToString()).ToString() + "'");
                    // bool.Parse("False").ToString() always yields the text "False".
                    strPrescriptionXML.Append(" IsDispense='" + bool.Parse("False").ToString() + "'");
                    // DrugFrequencyId, Dosage, DrugQuantity, DrugScheduleId, SourceTypeId and
                    // QueueTypeId are fixed constants written the same way for every prescription.
                    strPrescriptionXML.Append(" DrugFrequencyId='" + 5.ToString() + "'");
                    strPrescriptionXML.Append(" Dosage='" + 1.ToString() + "'");
                    strPrescriptionXML.Append(" DrugQuantity='" + 1.ToString() + "'");
                    strPrescriptionXML.Append(" DrugFrequencyText='" + StrDefaultFreQuantity + "'");
                    strPrescriptionXML.Append(" DrugInstruction='" + StrDefaultFreQuantity + "'");
                    strPrescriptionXML.Append(" DrugScheduleId='" + 6.ToString() + "'");
                    strPrescriptionXML.Append(" SourceTypeId='" + 48.ToString() + "'");
                    strPrescriptionXML.Append(" QueueTypeId = '" + 1.ToString() + "'");
                    // Store and location ids come from the signed-in user's profile in
                    // SecuritySession, not from the sheet.
                    strPrescriptionXML.Append(" StoreLocationId = '" + SecuritySession.UserProfile.StoreLocationId.ToString() + "'");
                    // The configuration value must parse as a boolean; a missing or non-boolean
                    // value throws, and the request ends in the catch block.
                    strPrescriptionXML.Append(" IsAutoDispense = '" + bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAutoDispense")).ToString() + "'");
                    strPrescriptionXML.Append(" LocationId = '" + SecuritySession.UserProfile.LocationId.ToString() + "'");
                    strPrescriptionXML.Append(" IsDirect = '" + bool.Parse("False").ToString() + "'");
                    // Duration is copied verbatim from the Prescription.DefalutMedicineDays
                    // configuration entry.
                    strPrescriptionXML.Append(" Duration = '" + ConfigurationHelper.GetUserConfigurationValue("Prescription.DefalutMedicineDays").ToString() + "'");
                    // An empty direct-issue cell in the stock row is treated as "False" before
                    // parsing, so only a non-empty non-boolean value throws.
                    strPrescriptionXML.Append(" IsAllowDirectIssue = '" + bool.Parse(string.IsNullOrEmpty(Stockdr[0].ItemArray[4].ToString()) ? "False" : Stockdr[0].ItemArray[4].ToString()).ToString() + "'");
                    // OtherName repeats the escaped Name cell of the examination row.
                    strPrescriptionXML.Append(" OtherName = '" + System.Security.SecurityElement.Escape(dtExcelData.Tables[0].Rows[i]["Name"].ToString()) + "'");
                    strPrescriptionXML.Append(" ExaminationDate='" + ExaminationDate + "'");
                    strPrescriptionXML.Append(" />");
                    #endregion

                  }
                }
              }
            }
            // Closes the Examination element. Any prescriptions for this row were appended to the
            // other builder, not inside this element.
            strExaminationXML.Append(" />");
          }
        }

        // Both roots are closed after the loop.
        strExaminationXML.Append("</Examinations>");
        strPrescriptionXML.Append("</Examinations>");

        #region Direct Import
        string strExamination = strExaminationXML.ToString();
        string strPrescription = strPrescriptionXML.ToString();
        // ImportExamination.ValidateOPD gets both XML documents with the user, organisation, store
        // location and AllowOnlyOPD flag. An empty return means the data passed, and only then is
        // ImportOPD called.
        string chk = await ImportExamination.ValidateOPD(strExamination, strPrescription, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, AllowOnlyOPD);
        strResult = chk;
        if (strResult == "")
        {
          // ImportOPD receives UserSourceId where the validation call received AllowOnlyOPD. Its
          // returned text, if any, becomes the result message.
          string sp = await ImportExamination.ImportOPD(strExamination, strPrescription, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.UserSourceId);
          strResult = sp;
        }
        #endregion
        // Empty results from both data-layer calls are reported as "Done".
        if (strResult == "")
        {
          strResult = "Done";
        }

        // strResult cannot be empty here, so StatusCode is 1 and StatusMessage is "Success". The
        // caller has to decrypt Data to tell "Done" from a data-layer message.
        return new CommonDataOut
        {
          Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strResult)),
          StatusCode = strResult != "" ? 1 : 0,
          StatusMessage = strResult != "" ? "Success" : "No record found!!!",
        };
      }
      catch (Exception ex)
      {
        // Any failure ends here, including JSON, parse or missing-column errors, and the caller
        // gets the same sheet-name message whatever the cause.
        Log.Error(ex, ex.Message);
        return new CommonDataOut
        {
          StatusCode = -1,
          StatusMessage = "Please checked sheetName.it's must be Sheet1",
        };
      }
      #endregion
    }

    /// <summary>
    /// Second step of the OPD import without medicines. It uses the session data left by
    /// ValidateOPDWithoutMedicine and drops rows whose participant code was not resolved. It then
    /// sends only examination XML, with an empty prescription root and AllowOnlyOPD fixed at 1, to
    /// the same validate-then-import pair. The codes found missing go back in Data.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ImportOPDWithOutMedicine()
    {
      #region Import OPD With OutMedicine From Excel
      StringBuilder strExaminationXML = new StringBuilder();
      StringBuilder strPrescriptionXML = new StringBuilder();
      string exc = string.Empty;
      DataSet StockDs = new DataSet();
      DataSet CodeDs = new DataSet();
      DataTable dtMissingCode = new DataTable();
      string strResult = "";
      EmployeeSearchIn objrpt = new EmployeeSearchIn();
      try
      {
        using (StreamReader reader = new StreamReader(Request.Body))
        {
          string Inputline;
          Inputline = await reader.ReadToEndAsync();
          string ASKJD = Inputline;
          objrpt = JsonConvert.DeserializeObject<EmployeeSearchIn>(ASKJD.ToString());
        }
        // Fixed at 1 so the data layer treats the batch as examinations only.
        int AllowOnlyOPD = 1;
        DataSet ds = new DataSet();
        DataTable dt = new DataTable();

        DataSet DS = HttpContext.Session.GetObject<DataSet>("DetailDS");

        if (DS == null)
        {
          strResult = "File not exists, Please import file again";
        }
        else
        {
          DataSet dtExcelData = HttpContext.Session.GetObject<DataSet>("DetailDS");
          StockDs = HttpContext.Session.GetObject<DataSet>("StockOPD");
          // CodeDs is the participant lookup saved by meargeDataTable from pGetCodeDataset. The
          // filtering below uses both its first and second tables.
          CodeDs = HttpContext.Session.GetObject<DataSet>("CodeDs");

          #region Get Missing code
          // Runs only when CodeDs has a second table with rows; otherwise the session sheet is
          // used unfiltered.
          if (CodeDs != null && CodeDs.Tables.Count > 1 && CodeDs.Tables[1] != null && CodeDs.Tables[1].Rows.Count > 0)
          {
            // Filter rows in DataTable1 that are missing in DataTable2
            var missingRows = CodeDs.Tables[1].AsEnumerable().Where(row => !CodeDs.Tables[0].AsEnumerable().Any(r2 => row["t_Code"].ToString().Trim().ToLower() == r2["Code"].ToString().Trim().ToLower()));

            // Convert filtered rows to a new DataTable
            if (missingRows.Count() > 0)
            {
              // The rows in the second table whose t_Code, trimmed and lower-cased, matches no
              // Code in the first table become dtMissingCode. For example, t_Code "E02 " is
              // missing when the first table holds only "e01". CopyToDataTable throws on an empty
              // sequence, hence the count check.
              dtMissingCode = missingRows.CopyToDataTable();
            }

            #region dtRemove missing Code
            // meargeDataTable gives ParticipantSourceId a default of "0", so rows whose code was
            // never resolved still hold "0" and are dropped here. Convert.ToInt64 throws on
            // non-numeric text.
            var val = dtExcelData.Tables[0].AsEnumerable().Where(r => Convert.ToInt64(r["ParticipantSourceId"].ToString()) != 0);
            // The working DataSet is replaced by one holding only the kept rows. If none remain,
            // it gets an empty table with no columns, and the loop below produces no Examination
            // elements.
            dtExcelData = new DataSet();
            DataTable tempdataRows = new DataTable();
            if (val.Count() > 0)
            {
              tempdataRows = val.CopyToDataTable();
            }

            dtExcelData.Tables.Add(tempdataRows);
            #endregion
          }
          #endregion

          // Columns are read from the filtered table, which CopyToDataTable builds with the same
          // columns as the session table.
          DataColumnCollection innerlist = dtExcelData.Tables[0].Columns;

          strExaminationXML.Append("<Examinations>");
          strPrescriptionXML.Append("<Examinations>");

          int Cnt = innerlist.Count;

          for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
          {
            strExaminationXML.Append("<Examination");
            string ParticipantSourceId = dtExcelData.Tables[0].Rows[i]["ParticipantSourceId"].ToString();
            strExaminationXML.Append(" ParticipantSourceId='" + ParticipantSourceId + "'");
            string ParticipantSourceTypeId = dtExcelData.Tables[0].Rows[i]["ParticipantSourceTypeId"].ToString();
            strExaminationXML.Append(" ParticipantSourceTypeId='" + ParticipantSourceTypeId + "'");
            string ExaminationDate = dtExcelData.Tables[0].Rows[i]["ExaminationDate"].ToString();
            strExaminationXML.Append(" ExaminationDate='" + ExaminationDate + "'");
            string CauseId = dtExcelData.Tables[0].Rows[i]["CauseId"].ToString();
            strExaminationXML.Append(" CauseId='" + CauseId + "'");
            string SetupId = dtExcelData.Tables[0].Rows[i]["SetupId"].ToString();
            strExaminationXML.Append(" SetupId='" + SetupId + "'");
            string DeptId = dtExcelData.Tables[0].Rows[i]["DeptId"].ToString();
            strExaminationXML.Append(" DeptId='" + DeptId + "'");
            strExaminationXML.Append(" MainTypeId='" + 8.ToString() + "'");
            string Disease = dtExcelData.Tables[0].Rows[i]["DiseaseAll"].ToString();
            strExaminationXML.Append(" Disease='" + System.Security.SecurityElement.Escape(Disease) + "'");
            string Name = dtExcelData.Tables[0].Rows[i]["Name"].ToString();
            strExaminationXML.Append(" Name='" + System.Security.SecurityElement.Escape(Name) + "'");

            #region 
            // Unlike ImportOPDExcel, times here use ToShortTimeString, so they follow the server
            // culture's short pattern directly. Under "h:mm tt", for example, 9:30 is written as
            // "9:30 AM". An empty cell or "00:00" becomes midnight in that pattern.
            string InTime = string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["InTime"].ToString()) || dtExcelData.Tables[0].Rows[i]["InTime"].ToString() == "00:00" ? DateTime.Parse("12:00 AM").ToShortTimeString() : DateTime.Parse(dtExcelData.Tables[0].Rows[i]["InTime"].ToString()).ToShortTimeString();
            strExaminationXML.Append(" InTime='" + InTime + "'");
            string OutTime = string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["OutTime"].ToString()) || dtExcelData.Tables[0].Rows[i]["OutTime"].ToString() == "00:00" ? DateTime.Parse("12:00 AM").ToShortTimeString() : DateTime.Parse(dtExcelData.Tables[0].Rows[i]["OutTime"].ToString()).ToShortTimeString();
            strExaminationXML.Append(" OutTime='" + OutTime + "'");
            #endregion

            var Complaint = dtExcelData.Tables[0].Rows[i]["Complaint"].ToString();
            strExaminationXML.Append(" ComplaintRemark='" + System.Security.SecurityElement.Escape(Complaint) + "'");
            var AdviceTreatment = dtExcelData.Tables[0].Rows[i]["AdviceTreatment"].ToString();
            strExaminationXML.Append(" VitalRemark='" + System.Security.SecurityElement.Escape(AdviceTreatment) + "'");
            var FurtherActionId = dtExcelData.Tables[0].Rows[i]["FurtherActionId"].ToString();
            strExaminationXML.Append(" FurtherActionId='" + FurtherActionId + "'");
            var SubLocationId = dtExcelData.Tables[0].Rows[i]["SubLocationId"].ToString();
            strExaminationXML.Append(" SubLocationId='" + SubLocationId + "'");

            // OPD Vitals
            string vHeight = GetTrimmedCellText(dtExcelData.Tables[0], i, "Height");
            // GetTrimmedCellText returns an empty string for a missing column or a blank cell, so
            // that vital is left out of the element.
            if (!string.IsNullOrEmpty(vHeight))
            {
              strExaminationXML.Append($" Height='{vHeight}'");
            }
            string vWeight = GetTrimmedCellText(dtExcelData.Tables[0], i, "Weight");
            if (!string.IsNullOrEmpty(vWeight))
            {
              strExaminationXML.Append($" Weight='{vWeight}'");
            }
            string vPulse = GetTrimmedCellText(dtExcelData.Tables[0], i, "Pulse");
            if (!string.IsNullOrEmpty(vPulse))
            {
              strExaminationXML.Append($" Pulse='{vPulse}'");
            }
            string vTemp = GetTrimmedCellText(dtExcelData.Tables[0], i, "Temperature");
            if (!string.IsNullOrEmpty(vTemp))
            {
              strExaminationXML.Append($" Temperature='{vTemp}'");
            }
            string vSpo2 = GetTrimmedCellText(dtExcelData.Tables[0], i, "SPO2");
            if (!string.IsNullOrEmpty(vSpo2))
            {
              strExaminationXML.Append($" SPO2='{vSpo2}'");
            }
            string vBpsys = GetTrimmedCellText(dtExcelData.Tables[0], i, "BPSys");
            if (!string.IsNullOrEmpty(vBpsys))
            {
              strExaminationXML.Append($" BPSys='{vBpsys}'");
            }
            string vBpdia = GetTrimmedCellText(dtExcelData.Tables[0], i, "BPDia");
            if (!string.IsNullOrEmpty(vBpdia))
            {
              strExaminationXML.Append($" BPDia='{vBpdia}'");
            }

            // No prescription elements are produced in this action, so strPrescriptionXML holds
            // only its root.
            strExaminationXML.Append(" />");
          }
        }

        strExaminationXML.Append("</Examinations>");
        strPrescriptionXML.Append("</Examinations>");

        string strExamination = strExaminationXML.ToString();
        string strPrescription = strPrescriptionXML.ToString();
        // The data layer is called only when Common.CheckDsIsNull(CodeDs) returns true; otherwise
        // the employee-code message is returned without touching the database.
        if (Common.CheckDsIsNull(CodeDs))
        {
          string chk = await ImportExamination.ValidateOPD(
            strExamination,
            strPrescription,
            SecuritySession.UserProfile.UserId,
            SecuritySession.UserProfile.OrgId,
            SecuritySession.UserProfile.StoreLocationId, AllowOnlyOPD);
          strResult = chk;
          if (strResult == "")
          {
            string sp = await ImportExamination.ImportOPD(
              strExamination,
              strPrescription,
              SecuritySession.UserProfile.UserId,
              SecuritySession.UserProfile.OrgId,
              SecuritySession.UserProfile.StoreLocationId,
              SecuritySession.UserProfile.UserSourceId);
            strResult = sp;
          }
          if (strResult == "")
          {
            strResult = "Done";
          }
        }
        else
        {
          strResult = "Employee codes does not exists";
        }

        // Data carries dtMissingCode, serialized as JSON, instead of the result text. It stays an
        // empty table unless the filter above found missing codes. The outcome text travels in
        // StatusMessage.
        return new CommonDataOut
        {
          Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtMissingCode)),
          StatusCode = strResult != "" ? 1 : 0,
          StatusMessage = strResult,
        };
      }
      catch (Exception ex)
      {
        // Any exception, including a bad ParticipantSourceId or a time that will not parse, ends
        // with this generic message.
        Log.Error(ex, ex.Message);
        return new CommonDataOut
        {
          StatusCode = -1,
          StatusMessage = "Error on Loading",
        };
      }
      #endregion
    }

    /// <summary>
    /// Second step of the test-result import. It reads the sheet and parameter template that
    /// meargeTestDataTable saved under session keys DetailDs and TestOPD. It builds an Examination
    /// document plus a Tests document holding one Test element per filled result cell, and passes
    /// both to the stored procedure pImportTestAddUpdate. Messages returned by the procedure are
    /// concatenated into the reply.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ImportTestExcel()
    {
      #region ImportTestExcel
      CommonDataOut commonDataOutObj = new CommonDataOut();
      CommonDataOut obj;

      StringBuilder strXML = new StringBuilder();
      StringBuilder strXMLTest = new StringBuilder();
      string exc = string.Empty;
      string str1 = string.Empty;
      DataSet OpdListDS = new DataSet();
      // Becomes true when the prepared sheet has an OPDNumber column, and is passed to the
      // procedure as @rIsUpdate.
      bool IsUpdate = false;
      string strRes = "";
      try
      {
        DataSet ds = new DataSet();
        DataTable dt = new DataTable();

        // Null when ValidateTest has not stored a prepared sheet in this session.
        DataSet DS = HttpContext.Session.GetObject<DataSet>("DetailDs");
        if (DS == null)
        {
          strRes = "File not exists, Please import file again";
        }
        else
        {
          DataSet dtExcelData = HttpContext.Session.GetObject<DataSet>("DetailDs");
          // The parameter template from GetExaminationImportTemplate, saved by
          // meargeTestDataTable. Each of its rows names a sheet column that may hold a test
          // result.
          OpdListDS = HttpContext.Session.GetObject<DataSet>("TestOPD");
          DataColumnCollection innerlist = dtExcelData.Tables[0].Columns;
          // The presence of an OPDNumber column switches the procedure to update mode.
          IsUpdate = innerlist.Contains("OPDNumber");
          strXML.Append("<Examinations>");
          strXMLTest.Append("<Tests>");

          for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
          {
            string ParticipantSourceId = "";
            strXML.Append("<Examination");
            ParticipantSourceId = dtExcelData.Tables[0].Rows[i]["ParticipantSourceId"].ToString();
            strXML.Append(" ParticipantSourceId='" + ParticipantSourceId + "'");
            string ParticipantSourceTypeId = dtExcelData.Tables[0].Rows[i]["ParticipantSourceTypeId"].ToString();
            strXML.Append(" ParticipantSourceTypeId='" + ParticipantSourceTypeId + "'");
            string ExaminationDate = dtExcelData.Tables[0].Rows[i]["ExaminationDate"].ToString();
            strXML.Append(" ExaminationDate='" + ExaminationDate + "'");
            string CauseId = dtExcelData.Tables[0].Rows[i]["CauseId"].ToString();
            strXML.Append(" CauseId='" + CauseId + "'");
            string SetupId = dtExcelData.Tables[0].Rows[i]["SetupId"].ToString();
            strXML.Append(" SetupId='" + SetupId + "'");
            string DeptId = dtExcelData.Tables[0].Rows[i]["DeptId"].ToString();
            strXML.Append(" DeptId='" + DeptId + "'");
            strXML.Append(" MainTypeId='" + 8.ToString() + "'");
            string Disease = dtExcelData.Tables[0].Rows[i]["DiseaseAll"].ToString();
            strXML.Append(" Disease='" + System.Security.SecurityElement.Escape(Disease) + "'");
            string Name = dtExcelData.Tables[0].Rows[i]["Name"].ToString();
            strXML.Append(" Name='" + System.Security.SecurityElement.Escape(Name) + "'");
            // When there is no OPDNumber column, the attribute is written empty.
            string OPDNumber = IsUpdate ? dtExcelData.Tables[0].Rows[i]["OPDNumber"].ToString() : string.Empty;
            strXML.Append(" OPDNumber='" + OPDNumber + "'");

            // For every sheet row the whole template is scanned, so the work grows with rows times
            // template entries.
            for (int j = 0; j < OpdListDS.Tables[0].Rows.Count; j++)
            {
              string ColumnName = OpdListDS.Tables[0].Rows[j]["ParameterName"].ToString();
              // int.Parse throws on an empty or non-numeric Area, which sends the request to the
              // outer catch.
              int Area = int.Parse(OpdListDS.Tables[0].Rows[j]["Area"].ToString());
              // Remark columns are skipped as parameters; they are read as companions of their
              // result column below. Only template entries with Area 9 that appear as sheet
              // columns are used.
              if (!ColumnName.Contains("_Remark") && Area == 9)
              {
                if (innerlist.Contains(ColumnName))
                {
                  // TestId starts from TestDetailId. It is then replaced by the tenth field of the
                  // first template row with the same ParameterName, so with duplicate names the
                  // first row wins.
                  int TestId = int.Parse(OpdListDS.Tables[0].Rows[j]["TestDetailId"].ToString());
                  DataRow[] opdrow = OpdListDS.Tables[0].Select("ParameterName = '" + ColumnName + "'");
                  if (opdrow.Length != 0)
                  {
                    TestId = int.Parse(opdrow[0].ItemArray[9].ToString()); ;
                  }
                  string RemarkColumnName = string.Empty;
                  // Maps each known result column to its remark column, comparing upper-cased
                  // names so letter case in headers does not matter. HIVResult, without an
                  // underscore, pairs with HIV_Remark. Any other name leaves RemarkColumnName
                  // empty.
                  if (ColumnName.ToUpper() == "ECG_Result".ToUpper()) { RemarkColumnName = "ECG_Remark"; }
                  else if (ColumnName.ToUpper() == "ECHO_Result".ToUpper()) { RemarkColumnName = "ECHO_Remark"; }
                  else if (ColumnName.ToUpper() == "TMT_Result".ToUpper()) { RemarkColumnName = "TMT_Remark"; }
                  else if (ColumnName.ToUpper() == "Sonography_Result".ToUpper()) { RemarkColumnName = "Sonography_Remark"; }
                  else if (ColumnName.ToUpper() == "Xray_Result".ToUpper()) { RemarkColumnName = "Xray_Remark"; }
                  else if (ColumnName.ToUpper() == "HIVResult".ToUpper()) { RemarkColumnName = "HIV_Remark"; }
                  else if (ColumnName.ToUpper() == "VDRL_Result".ToUpper()) { RemarkColumnName = "VDRL_Remark"; }
                  else if (ColumnName.ToUpper() == "WIDAL_Result".ToUpper()) { RemarkColumnName = "WIDAL_Remark"; }
                  else if (ColumnName.ToUpper() == "Angiography_Result".ToUpper()) { RemarkColumnName = "Angiography_Remark"; }
                  else if (ColumnName.ToUpper() == "Mammography_Result".ToUpper()) { RemarkColumnName = "Mammography_Remark"; }
                  else if (ColumnName.ToUpper() == "SMEARSTUDY".ToUpper()) { RemarkColumnName = "SMEARSTUDY_Remark"; }
                  else if (ColumnName.ToUpper() == "UTS_Result".ToUpper()) { RemarkColumnName = "UTS_Remark"; }
                  // The remark is taken only when its column exists, and passes through
                  // ReplaceSpecialChar so quotes and brackets cannot break the attribute.
                  string Remark = (innerlist.Contains(RemarkColumnName)) ? ReplaceSpecialChar(dtExcelData.Tables[0].Rows[i][RemarkColumnName].ToString()) : "";

                  // A Test element is written only for a non-empty result, so blank cells add
                  // nothing for that test.
                  if (ReplaceSpecialChar(dtExcelData.Tables[0].Rows[i][ColumnName].ToString()) != "")
                  {
                    strXMLTest.Append("<Test");
                    strXMLTest.Append(" ParticipantSourceId='" + ParticipantSourceId + "'");
                    strXMLTest.Append(" OPDNumber='" + (innerlist.Contains("OPDNumber") ? dtExcelData.Tables[0].Rows[i]["OPDNumber"].ToString() : "") + "'");
                    // Result and Remark use ReplaceSpecialChar's hash-prefixed forms, not XML
                    // entities; "A&B" is sent as "A#amp;B".
                    strXMLTest.Append(" TestDetailId='" + TestId.ToString() + "' Result='" + ReplaceSpecialChar(dtExcelData.Tables[0].Rows[i][ColumnName].ToString()) + "' Remark='" + Remark + "'");
                    strXMLTest.Append(" ExaminationDate='" + ExaminationDate + "'");
                    strXMLTest.Append(" />");
                  }
                }
              }
            }

            // Closes the Examination element for the row; its tests were appended to the separate
            // Tests document.
            strXML.Append(" />");
          }
        }
        strXML.Append("</Examinations>");
        strXMLTest.Append("</Tests>");

        str1 = strXML.ToString();
        exc = strXMLTest.ToString();
        try
        {
          // One call sends both documents with the update flag and the user, store location and
          // organisation ids. IsUpdate.ToString() gives "True" or "False" for the bit parameter.
          DataSet BaseEntity = await clConnObj.getDataSetAsync("[sExamination].[pImportTestAddUpdate]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, exc.ToString()),
                              clConnObj.GetSqlParam("@rIsUpdate", SqlDbType.Bit, IsUpdate.ToString()),
                              clConnObj.GetSqlParam("@rstrExaminationXML", SqlDbType.NVarChar, str1),
                              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                              clConnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                                          );
          DataSet funds = BaseEntity;
          // Every row of the first result table is treated as an error. The e_Message values are
          // joined with no separator, and any text at all turns the reply into that message
          // instead of "Done".
          if (funds != null)
          {
            if (funds.Tables.Count > 0)
            {
              if (funds.Tables[0].Rows.Count > 0)
              {
                string Error = string.Empty;
                for (int i = 0; i < funds.Tables[0].Rows.Count; i++)
                {
                  Error = Error + funds.Tables[0].Rows[i]["e_Message"].ToString();
                }

                strRes += Error;
              }
            }
          }
        }
        catch (Exception ex)
        {
          // A database failure is reported with the same sheet-name message as other failures,
          // after logging.
          commonDataOutObj.StatusCode = -1;
          commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
          Log.Error(ex, ex.Message);
          return commonDataOutObj;
        }
        if (strRes == "")
        {
          strRes = "Done";
        }
        // strRes is non-empty at this point, so StatusCode is 1. The decrypted Data holds "Done"
        // or the procedure's messages.
        obj = new CommonDataOut
        {
          Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strRes)),
          StatusCode = strRes != "" ? 1 : 0,
          StatusMessage = strRes != "" ? "Success" : "No record found!!!",
        };

        return obj;
      }
      catch (Exception ex)
      {
        // Any earlier failure, such as a missing session key, a bad Area value or a missing
        // column, lands here and returns StatusCode -1.
        commonDataOutObj.StatusCode = -1;
        commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
        Log.Error(ex, ex.Message);
        obj = commonDataOutObj;
      }
      return obj;
      #endregion
    }

    /// <summary>
    /// First step of the OPD import with medicines. It takes a multipart upload plus an optional
    /// AllowOnlyOPD form field, saves and reads the workbook, and loads lookup sets for diseases,
    /// stock, participant types, visit purposes, codes, further actions and sub-locations. It
    /// checks required columns, medicine columns and every row, collecting HTML messages in str1.
    /// With no messages, meargeDataTable stores the prepared data in session for ImportOPDExcel,
    /// and Data carries "Done".
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ValidateOPD()
    {
      #region Validate OPD
      OpdImport RestrictionsModelObj = new OpdImport();
      CommonDataOut commonDataOutObj = new CommonDataOut();
      DataSet CodeDs = new DataSet();
      DataSet DiseaseDs = new DataSet();
      DataSet StockDs = new DataSet();
      DataSet TypeDs = new DataSet();
      DataSet VisitDs = new DataSet();
      DataSet FurtherActionDs = new DataSet();
      DataSet SubLocationDs = new DataSet();
      string uploadedFilePath = string.Empty;
      string Validate = string.Empty;
      string str1 = "";
      string CodeStr = "";

      try
      {
        DataSet ds = new DataSet();
        DataTable dt = new DataTable();

        // Without an uploaded file, the method skips to the final return, which sends StatusCode 1
        // with an empty message.
        if (Request.Form.Files.Count > 0)
        {
          int AllowOnlyOPD = 0;
          if (Request.Form != null)
          {
            // A non-empty AllowOnlyOPD field must be an integer; otherwise Convert.ToInt32 throws
            // and the caller gets the generic loading error.
            if (!string.IsNullOrEmpty(Request.Form["AllowOnlyOPD"].ToString()))
            {
              AllowOnlyOPD = Convert.ToInt32(Request.Form["AllowOnlyOPD"].ToString());
            }
          }
          string folderName = Common.CommonUploadDirectory();
          string webRootPath = _hostingEnvironment.WebRootPath;
          string newPath = Path.Combine(webRootPath, folderName);

          IFormFile file = Request.Form.Files[0];
          // The file name comes from the Content-Disposition header with its quotes trimmed.
          // Path.GetFileName drops any directory part the client sent.
          string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
          // Uploads that Common.ValidateDefaultExtension rejects are refused before anything is
          // written.
          if (Common.ValidateDefaultExtension(fileName))
          {
            Common common = new Common(strConnectionString, null);
            // The upload is written into the web-root upload folder, and the code then expects it
            // at newPath combined with fileName.
            await common.UploadImage(fileName, file, newPath);
          }
          else
          {
            return new CommonDataOut
            {
              StatusCode = -1,
              StatusMessage = "File is not valid",
            };
          }
          string fullPath = Path.Combine(newPath, fileName);
          // Recorded so the finally block can delete the file on every exit path, including early
          // returns and exceptions.
          uploadedFilePath = fullPath;
          // If the file is not found, ds stays an empty DataSet and the next check answers "File
          // is Empty".
          bool IsExists = System.IO.File.Exists(fullPath);
          if (IsExists)
          {
            ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
            dt = ds.Tables[0];
          }

          if (ds.Tables.Count > 0)
          {
            // ExportToExcelCommon.ValidateImportFile returns text describing a structural problem.
            // Non-empty text suppresses the detailed checks and later replaces all other messages.
            Validate = ExportToExcelCommon.ValidateImportFile(dt);
          }
          else
          {
            return new CommonDataOut
            {
              StatusCode = -1,
              StatusMessage = "File is Empty",
            };
          }

          // The lookup sets are loaded only for a sheet with rows. CodeDs is first fetched with an
          // empty code list and fetched again further down once the sheet's codes are known.
          if (dt != null && dt.Rows.Count > 0)
          {
            DiseaseDs = await clConnObj.getDataSetAsync("[sExamination].[pGetDiseaseDataset]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            StockDs = await clConnObj.getDataSetAsync("[sIp].[pGetStockDataset]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            TypeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetParticipantType]", CommandType.StoredProcedure);
            VisitDs = await clConnObj.getDataSetAsync("[sExamination].[pGetVisitPurposeDataset]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            CodeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetCodeDataset]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, CodeStr));
            // The further-action titles come from an inline query filtered by the user's
            // organisation.
            FurtherActionDs = await clConnObj.getDataSetAsync("select Id,Title from sSafety.tFurtherActionMaster where OrgId = @rOrgId order by Id,Title desc", CommandType.Text,
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            // Sub-locations are loaded here only so that meargeDataTable can resolve
            // SubLocationId.
            SubLocationDs = await clConnObj.getDataSetAsync(AppQueries.GetSubLocationList, CommandType.Text,
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            DataColumnCollection innerlist = dt.Columns;

            if (Validate == "")
            {
              // The limit is checked before any row work, so 501 data rows are refused outright.
              if (dt.Rows.Count > 500)
              {
                return new CommonDataOut
                {
                  StatusCode = -1,
                  StatusMessage = "You can not import more then 500 examination data",
                };
              }

              // Missing required columns add messages but do not stop the run. The per-row checks
              // below test for each column first, so they skip absent ones.
              if (!innerlist.Contains("ExaminationDate"))
              {
                str1 = str1 + "<li> ExaminationDate Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Type"))
              {
                str1 = str1 + "<li> Type Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Code"))
              {
                str1 = str1 + "<li> Code Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Name"))
              {
                str1 = str1 + "<li> Name Column must be required !</li><br />";
              }
              if (!innerlist.Contains("VisitPurpose"))
              {
                str1 = str1 + "<li> VisitPurpose Column must be required !</li><br />";
              }
              if (!innerlist.Contains("DiseaseAll"))
              {
                str1 = str1 + "<li> DiseaseAll Column must be required !</li><br />";
              }
              if (!innerlist.Contains("InTime"))
              {
                str1 = str1 + "<li> InTime Column must be required !</li><br />";
              }
              if (!innerlist.Contains("OutTime"))
              {
                str1 = str1 + "<li> OutTime Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Complaint"))
              {
                str1 = str1 + "<li> Complaint Column must be required !</li><br />";
              }
              if (!innerlist.Contains("AdviceTreatment"))
              {
                str1 = str1 + "<li> AdviceTreatment Column must be required !</li><br />";
              }
              if (!innerlist.Contains("FurtherAction"))
              {
                str1 = str1 + "<li> FurtherAction Column must be required !</li><br />";
              }
              int Cnt = innerlist.Count;
              // The medicine checks need more than 10 columns and AllowOnlyOPD equal to 0. Columns
              // from index 11 onward are treated as medicines, except the vital-sign names in
              // skipColumns.
              if (Cnt > 10)
              {
                if (AllowOnlyOPD == 0)
                {
                  bool AtleastOneMedicine = false;
                  // OrdinalIgnoreCase means a header of "weight" or "SPO2 " (after Trim) is still
                  // recognised as a vital and not looked up as a medicine.
                  var skipColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                  {
                    "Height", "Weight", "Pulse", "Temperature", "SPO2", "BPSys", "BPDia"
                  };
                  for (int j = 11; j < innerlist.Count; j++)
                  {
                    string ColumnName = innerlist[j].ColumnName;
                    string Title = ColumnName.ToUpper().Trim().Replace("'", "''");
                    // The stock lookup by upper-cased title is case-insensitive in
                    // DataTable.Select. The exact comparison below then requires the stored title
                    // itself to be upper-case and to match once trimmed.
                    DataRow[] dr = StockDs.Tables[0].Select("Title = '" + Title + "'");
                    if (!skipColumns.Contains(ColumnName.Trim()))
                    {
                      if (dr.Length != 0)
                      {
                        // For example, a header "Paracetamol" becomes "PARACETAMOL" and passes
                        // only when the stock row's second field trims to exactly "PARACETAMOL".
                        if (ColumnName.ToUpper().Trim() != dr[0].ItemArray[1].ToString().Trim())
                        {
                          str1 = str1 + "<li> " + ColumnName + " is not proper !</li><br />";
                        }
                        else
                        {
                          int StockId = int.Parse(dr[0].ItemArray[0].ToString());
                          bool IsBatchWise = bool.Parse(dr[0].ItemArray[2].ToString());
                          bool IsNotInStore = bool.Parse(dr[0].ItemArray[3].ToString());
                          #region "Quantity"
                          int Soh = 0;
                          // The stored procedure returns a scalar as text. int.Parse throws on
                          // null or non-integer output, and the request then ends with "Error on
                          // loading data".
                          string qtySoh = await clConnObj.ExecuteSQLScalarAsync("sExamination.pCheckQuantityAvailable", CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, StockId.ToString()),
                           clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                          Soh = int.Parse(qtySoh);
                          // Zero on hand rejects the column, and its quantities are not examined
                          // further.
                          if (int.Parse(Soh.ToString()) == 0)
                          {
                            str1 = str1 + "<li> " + ColumnName + " has no system quantity avalilable or it is expired !</li><br />";
                          }
                          else
                          {
                            #region mdtExcelData

                            // mdtExcelData refers to the same table as dt, not a copy.
                            DataTable mdtExcelData = dt;
                            bool IsEmptyMedicine = true;

                            bool IsContains = false;
                            // Every sheet row is scanned. Any filled cell marks the column as
                            // used, and any filled cell that float.TryParse rejects marks it
                            // invalid.
                            foreach (DataRow dr1 in mdtExcelData.Rows)
                            {
                              if (!string.IsNullOrEmpty(dr1[ColumnName].ToString()))
                              {
                                IsEmptyMedicine = false;
                              }

                              if (dr1[ColumnName].ToString() != string.Empty)
                              {
                                float Quantity = 0;
                                if (!float.TryParse(dr1[ColumnName].ToString(), out Quantity))
                                {
                                  IsContains = true;
                                }
                              }
                            }
                            // Only a used column whose filled cells all parse counts toward the
                            // at-least-one-medicine rule and gets the quantity checks.
                            if (IsEmptyMedicine == false && IsContains == false)
                            {
                              AtleastOneMedicine = true;
                              // The bracketed name lets headers with spaces work in the Compute
                              // expression. Sum skips DBNull cells; for example, cells 2, blank
                              // and 3 give 5.
                              object sumObject = mdtExcelData.Compute("Sum([" + ColumnName + "])", "");
                              int bqv = 0;
                              // pCheckBothQty is given the column total and the store location,
                              // and a scalar 0 adds the quantity-mismatch message.
                              string res = await clConnObj.ExecuteSQLScalarAsync("sExamination.pCheckBothQty", CommandType.StoredProcedure,
                                 clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, StockId.ToString()),
                                 clConnObj.GetSqlParam("@rQty", SqlDbType.Int, sumObject.ToString()),
                                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                              bqv = int.Parse(res);
                              if (int.Parse(bqv.ToString()) == 0)
                              {
                                str1 = str1 + "<li> Prescribed quantity of " + ColumnName + " is not equal to available quantity. !</li><br />";
                              }

                              // The on-hand amount from DrugDispenseAllDB counts only when the
                              // item is stocked in the store and auto-dispense is configured on. A
                              // total above it then adds a message.
                              decimal Result = await DrugDispenseAllobj.GetAvailableQuantity(StockId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, 0);
                              decimal Available = Result;
                              if (!IsNotInStore && Available < decimal.Parse(sumObject.ToString()) && bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAutoDispense")))
                              {
                                str1 = str1 + "<li> No quantity available to dispense For  " + ColumnName;
                              }
                            }

                            #endregion

                            // Any non-numeric quantity cell in this column adds one message for
                            // the whole column, not one per row.
                            if (IsContains == true)
                            {
                              str1 = str1 + "<li> " + ColumnName + " contains invalid value !</li><br />";
                            }
                          }
                          #endregion
                        }

                        #region check only opd
                        // This check runs for every matched stock column, even when the name check
                        // above failed. The scalar from check_Only_OPD must convert to a boolean,
                        // and true marks the medicine as blocked for OPD.
                        int Id1 = int.Parse(dr[0].ItemArray[0].ToString());
                        string mssg = QueryConstants.check_Only_OPD;
                        string onlyOpd = await clConnObj.ExecuteSQLScalarAsync(mssg, CommandType.Text,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id1.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                        bool re = Convert.ToBoolean(onlyOpd);
                        if (re)
                        {
                          str1 = str1 + "<li> " + ColumnName + " is blocked for OPD !</li><br />";
                        }
                        #endregion
                      }
                      else
                      {
                        // A non-vital column beyond index 10 with no stock title is reported as
                        // improper.
                        str1 = str1 + "<li> " + ColumnName + " is not proper !</li><br />";
                      }
                    }
                  }
                  // Set only after a column passed the quantity scan, so a sheet whose medicine
                  // columns are all empty or invalid gets this message.
                  if (!AtleastOneMedicine)
                  {
                    str1 = str1 + "<li> Atleast one medicine is mandatory!</li><br />";
                  }
                }
              }

              // Builds the code list as "code&&type," per row with apostrophes doubled. For
              // example, rows (E01, Employee) and (E02, Dependent) give
              // "E01&&Employee,E02&&Dependent,". CodeDs is reloaded with that list.
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                if (innerlist.Contains("Code") && innerlist.Contains("Type"))
                {
                  CodeStr = CodeStr + dt.Rows[i]["Code"].ToString().Replace("'", "''") + "&&" + dt.Rows[i]["Type"].ToString().Replace("'", "''") + ",";
                }
              }
              CodeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetCodeDataset]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, CodeStr));
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                if (innerlist.Contains("ExaminationDate"))
                {
                  string ExaminationDateTemp = dt.Rows[i]["ExaminationDate"].ToString();
                  ExaminationDateTemp = ExaminationDateTemp.Replace("'", "''");
                  if (ExaminationDateTemp == string.Empty)
                  {
                    str1 = str1 + "<li> ExaminationDate could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // The date must match dd/MM/yyyy exactly: "05/03/2024" passes and "5/3/2024"
                    // fails. A parsed date has no time part, so today's date passes the
                    // future-date check.
                    bool isValidDate = DateTime.TryParseExact(ExaminationDateTemp, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime examinationDate);

                    if (!isValidDate)
                    {
                      str1 = str1 + "<li> ExaminationDate is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                    else if (examinationDate > DateTime.Now)
                    {
                      str1 = str1 + "<li> Examination Date should not be a Future Date, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Type"))
                {
                  string Type = dt.Rows[i]["Type"].ToString();
                  Type = Type.Replace("'", "''");
                  if (Type == string.Empty)
                  {
                    str1 = str1 + "<li> Type could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // The participant type is looked up case-insensitively, then compared exactly
                    // with the stored title, so "employee" is rejected when the title is stored as
                    // "Employee".
                    DataRow[] dr = TypeDs.Tables[0].Select("Title = '" + Type + "'");
                    if (dr.Length != 0)
                    {
                      if (Type != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> Type is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> Type is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Code"))
                {
                  string Code = dt.Rows[i]["Code"].ToString();
                  Code = Code.Replace("'", "''");
                  if (Code == string.Empty)
                  {
                    str1 = str1 + "<li> Code could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    string EmpType = "";
                    if (innerlist.Contains("Type"))
                    {
                      EmpType = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                    }
                    // A code matches only together with the row's Type in the EmpType column. The
                    // second comparison ignores case and trims the stored code.
                    DataRow[] dr = CodeDs.Tables[0].Select("Code = '" + Code + "' and EmpType = '" + EmpType + "'");
                    if (dr.Length != 0)
                    {
                      if (Code.ToLower() != dr[0].ItemArray[1].ToString().ToLower().Trim())
                      {
                        str1 = str1 + "<li> Code is not proper on line " + (i + 2).ToString() + " !</li><br />";

                      }

                    }
                    else
                    {
                      str1 = str1 + "<li> Code is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("ExaminationDate") && innerlist.Contains("Code") && innerlist.Contains("Type"))
                {
                  string ExaminationDateTemp = dt.Rows[i]["ExaminationDate"].ToString();
                  ExaminationDateTemp = ExaminationDateTemp.Replace("'", "''");
                  string Code = dt.Rows[i]["Code"].ToString().Replace("'", "''");
                  string Type = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                  if (ExaminationDateTemp != string.Empty && Code != string.Empty && Type != string.Empty)
                  {
                    // Counts sheet rows with the same Code, ExaminationDate and Type. A message is
                    // added only when more than one row matches and the comparison below finds a
                    // difference.
                    DataRow[] dr = dt.Select("Code = '" + Code + "' and ExaminationDate = '" + ExaminationDateTemp + "' and Type = '" + Type + "'");
                    if (dr.Length > 1)
                    {
                      if (Code.ToLower() != dr[0].ItemArray[1].ToString().ToLower().Trim())
                      {
                        str1 = str1 + "<li> Same Code and ExaminationDate on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                  }
                }
                if (innerlist.Contains("Name"))
                {
                  string Name = dt.Rows[i]["Name"].ToString().Replace("'", "''");
                  string grp = "";
                  if (innerlist.Contains("Type"))
                  {
                    grp = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                  }
                  // Name is checked only for rows whose Type is Dependent, ignoring case. The name
                  // must be found in CodeDs and match its third field exactly after trimming.
                  if (grp != string.Empty && grp.ToUpper() == "Dependent".ToUpper())
                  {
                    if (Name == string.Empty)
                    {
                      str1 = str1 + "<li> Name could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                    }
                    else
                    {
                      DataRow[] dr = CodeDs.Tables[0].Select("Name = '" + Name + "'");
                      if (dr.Length != 0)
                      {
                        if (Name != dr[0].ItemArray[2].ToString().Trim())
                        {
                          str1 = str1 + "<li> Name is not proper on line " + (i + 2).ToString() + " !</li><br />";
                        }
                      }
                      else
                      {
                        str1 = str1 + "<li> Name is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                  }
                }
                if (innerlist.Contains("VisitPurpose"))
                {
                  string Examination = dt.Rows[i]["VisitPurpose"].ToString().Replace("'", "''");
                  if (Examination == string.Empty)
                  {
                    str1 = str1 + "<li> VisitPurpose could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // The visit purpose is upper-cased before lookup and compared with the trimmed
                    // stored title, so only titles stored in upper case can pass.
                    DataRow[] dr = VisitDs.Tables[0].Select("Title = '" + Examination.ToUpper() + "'");
                    if (dr.Length != 0)
                    {
                      if (Examination.ToUpper() != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> VisitPurpose is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> VisitPurpose is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("DiseaseAll"))
                {
                  string DiseaseAll = dt.Rows[i]["DiseaseAll"].ToString().Replace("'", "''");
                  if (DiseaseAll == string.Empty)
                  {
                    str1 = str1 + "<li> DiseaseAll could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // A "+" separator takes precedence over ",", so "A+B,C" splits into "A" and
                    // "B,C". Parts are not trimmed, so in "Fever, Cold" the second title looked up
                    // is " Cold".
                    string[] sPlit = null;
                    if (DiseaseAll.Contains("+"))
                    {
                      sPlit = DiseaseAll.Split("+");
                    }
                    else if (DiseaseAll.Contains(","))
                    {
                      sPlit = DiseaseAll.Split(",");
                    }
                    string kj = "";
                    if (sPlit != null && sPlit.Length != 0)
                    {
                      for (int jj = 0; jj < sPlit.Length; jj++)
                      {
                        String Si = sPlit[jj].ToString();
                        DataRow[] dr = DiseaseDs.Tables[0].Select("Title = '" + Si + "'");
                        if (dr.Length != 0)
                        {
                          if (Si != dr[0].ItemArray[1].ToString().Trim())
                          {
                            kj = kj + Si + ",";
                          }
                        }
                        else
                        {
                          kj = kj + Si + ",";
                        }
                      }
                    }
                    else
                    {
                      DataRow[] dr = DiseaseDs.Tables[0].Select("Title = '" + DiseaseAll + "'");
                      if (dr.Length != 0)
                      {
                        if (DiseaseAll != dr[0].ItemArray[1].ToString().Trim())
                        {
                          kj = kj + DiseaseAll + ",";
                        }
                      }
                      else
                      {
                        kj = kj + DiseaseAll + ",";
                      }
                    }
                    // kj lists the unknown disease names, each followed by a comma, in a single
                    // message for the line.
                    if (kj != string.Empty)
                    {
                      str1 = str1 + "<li> DiseaseAll is not proper on line " + (i + 2).ToString() + ", DiseaseName is " + kj + " !</li><br />";
                    }
                  }
                }

                if (innerlist.Contains("FurtherAction"))
                {
                  string FurtherAction = dt.Rows[i]["FurtherAction"].ToString().Replace("'", "''");
                  // FurtherAction is optional per row: an empty cell is not checked. It is
                  // resolved to an id later only when it matches.
                  if (FurtherAction != string.Empty)
                  {
                    DataRow[] dr = FurtherActionDs.Tables[0].Select("Title = '" + FurtherAction.ToUpper().ToString().Trim() + "'");
                    if (dr.Length != 0)
                    {
                      if (FurtherAction.ToUpper().ToString().Trim() != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> FurtherAction is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> FurtherAction is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }

                if (innerlist.Contains("InTime"))
                {
                  string InTime = dt.Rows[i]["InTime"].ToString();
                  InTime = InTime.Replace("'", "''");
                  if (InTime != string.Empty)
                  {
                    try
                    {
                      // Convert.ToDateTime parses the cell under the current culture.
                      // TimeOfDay.ToString() then gives "hh:mm:ss" text, so an unreadable cell
                      // reaches the catch block, which adds the same message.
                      InTime = Convert.ToDateTime(InTime.ToString()).TimeOfDay.ToString();
                      TimeSpan time;
                      bool isValid = TimeSpan.TryParse(InTime, out time);
                      if (!isValid)
                      {
                        str1 = str1 + "<li> In-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    catch (Exception ex)
                    {
                      Log.Error(ex, ex.Message);
                      str1 = str1 + "<li> In-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("OutTime"))
                {
                  string OutTime = dt.Rows[i]["OutTime"].ToString();
                  OutTime = OutTime.Replace("'", "''");
                  if (OutTime != string.Empty)
                  {
                    try
                    {
                      // OutTime goes through the same parse and reports failures the same way as
                      // InTime.
                      OutTime = Convert.ToDateTime(OutTime.ToString()).TimeOfDay.ToString();
                      TimeSpan time;
                      bool isValid = TimeSpan.TryParse(OutTime, out time);
                      if (!isValid)
                      {
                        str1 = str1 + "<li> Out-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    catch (Exception ex)
                    {
                      Log.Error(ex.ToString());
                      str1 = str1 + "<li> Out-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("InTime") && innerlist.Contains("OutTime"))
                {
                  string InTime = dt.Rows[i]["InTime"].ToString();
                  InTime = InTime.Replace("'", "''");
                  string OutTime = dt.Rows[i]["OutTime"].ToString();
                  OutTime = OutTime.Replace("'", "''");
                  if (OutTime != string.Empty && InTime != string.Empty)
                  {
                    TimeSpan ts;
                    bool isOutTime = TimeSpan.TryParse(OutTime, out ts);
                    bool isInTime = TimeSpan.TryParse(InTime, out ts);
                    // The order check runs only when both raw cells parse as TimeSpan, as "09:30"
                    // does and "9:30 AM" does not. The message is added when the out time is
                    // earlier, for example In 10:00 and Out 09:00.
                    if (isOutTime && isInTime && Convert.ToDateTime(OutTime) < Convert.ToDateTime(InTime))
                    {
                      str1 = str1 + "<li> Out-Time should be less than In-Time, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }

                // OPD vitals range validations
                if (innerlist.Contains("Height"))
                {
                  // Height must be a whole number from 0 to 999: "170" passes, while "170.5" and
                  // "1000" fail.
                  string val = dt.Rows[i]["Height"].ToString().Trim().Replace("'", "''");
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    if (!int.TryParse(val, out int h) || h < 0 || h > 999)
                    {
                      str1 += $"<li> Height is not valid (should be a number up to 3 digits), on line {i + 2}!</li><br />";
                    }
                  }
                }
                // The Weight column is used when present, otherwise BodyWeight. The value must lie
                // between 0 and 999.99 with at most two decimals, so decimal.Round rejects
                // "70.125".
                if (innerlist.Contains("Weight") || innerlist.Contains("BodyWeight"))
                {
                  string val = innerlist.Contains("Weight") ? dt.Rows[i]["Weight"].ToString() : dt.Rows[i]["BodyWeight"].ToString();
                  val = val.Trim().Replace("'", "''");
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    if (!decimal.TryParse(val, out decimal w) || w < 0m || w > 999.99m || decimal.Round(w, 2) != w)
                    {
                      str1 += $"<li> Weight is not valid (max 999.99 with up to 2 decimal places), on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Pulse"))
                {
                  string val = dt.Rows[i]["Pulse"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // short.TryParse also rejects values above 32767 and text like "72.0". Leading
                    // zeros such as "05" are accepted.
                    if (!short.TryParse(val, out short p) || p < 0 || val.Contains(".")) // Must be non-negative and no decimals (allows leading zeros like "05")
                    {
                      str1 += $"<li> Pulse is not valid (must be a whole number between 0 and 32767), on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Temperature"))
                {
                  string val = dt.Rows[i]["Temperature"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // GetDecimalPlaces reads the decimal's stored scale, which keeps trailing
                    // zeros. "98.60" has scale 2 and passes, while "98.600" has scale 3 and fails.
                    if (!decimal.TryParse(val, out decimal t) || t < 0m || t > 999.99m || GetDecimalPlaces(t) > 2) // Check digits and decimal places
                    {
                      str1 += $"<li> Temperature is not valid (max 999.99 with 2 decimal places), on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("SPO2"))
                {
                  string val = dt.Rows[i]["SPO2"].ToString().Trim().Replace("'", "''");

                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // The decimal places are counted on the original text, not on the rounded
                    // value. "98.5" passes, "100" passes, and "98.123" fails.
                    if (decimal.TryParse(val, out decimal s))
                    {
                      s = Math.Round(s, 2); // Round to 2 decimal places
                      if (s < 0m || s > 100m || GetDecimalPlacesspo2(val) > 2)
                      {
                        str1 += $"<li> SPO2 must be between 0 and 100 (max 99.99 with 2 decimal places), on line {i + 2}!</li><br />";
                      }
                    }
                    else
                    {
                      str1 += $"<li> SPO2 format is invalid, on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("BPSys"))
                {
                  string val = dt.Rows[i]["BPSys"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // Systolic pressure must be an integer from 0 to 300.
                    if (!int.TryParse(val, out int bs) || bs < 0 || bs > 300)
                    {
                      str1 += $"<li> Blood Pressure Systolic (BPSys) is not valid, on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("BPDia"))
                {
                  string val = dt.Rows[i]["BPDia"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // Diastolic pressure must fit in a short and lie between 0 and 200.
                    if (!short.TryParse(val, out short bd) || bd < 0 || bd > 200)
                    {
                      str1 += $"<li> Diastolic BP is not valid, on line {i + 2}!</li><br />";
                    }
                  }
                }
              }
            }
          }
          else
          {
            return new CommonDataOut
            {
              StatusCode = -1,
              StatusMessage = "File is Empty",
            };
          }
          // A structural problem from ValidateImportFile replaces every row message, so the caller
          // sees only that text.
          if (Validate != "")
          {
            str1 = Validate;
          }
          // The file is deleted as soon as its contents are in memory; the finally block repeats
          // the delete only if the file still exists.
          System.IO.File.Delete(fullPath);

          // meargeDataTable runs only when no message was collected, so the session is updated
          // only for a sheet that passed.
          if (str1 == "")
          {
            str1 = meargeDataTable(CodeDs, ds, StockDs, TypeDs, VisitDs, SecuritySession.UserProfile.OrgId, FurtherActionDs, SubLocationDs);
          }
          if (str1 == "")
          {
            str1 = "Done";
          }

          // StatusCode is 1 and StatusMessage "Success" whether or not rows failed. The decrypted
          // Data holds either "Done" or the HTML messages.
          return new CommonDataOut
          {
            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(str1)),
            StatusCode = 1,
            StatusMessage = "Success",
          };
        }
        // Reached when no file was uploaded; Validate is still empty here.
        return new CommonDataOut
        {
          StatusCode = 1,
          StatusMessage = Validate,
        };
      }
      catch (Exception ex)
      {
        // The reader's "Invalid file signature." exception is turned into a hint to use the xlsx
        // format.
        if (ex.Message == "Invalid file signature.")
        {
          return new CommonDataOut
          {
            StatusCode = -1,
            StatusMessage = "Invalid file signature, Please try using .xlsx format",
          };
        }
        Log.Error(ex, ex.Message);
        return new CommonDataOut
        {
          StatusCode = -1,
          StatusMessage = "Error on loading data",
        };
      }
      finally
      {
        // Runs on every exit, so a saved upload is removed even after an early return or an
        // exception.
        if (!string.IsNullOrEmpty(uploadedFilePath) && System.IO.File.Exists(uploadedFilePath))
        {
          System.IO.File.Delete(uploadedFilePath);
        }
      }
      #endregion
    }

    /// <summary>
    /// First step of the OPD import without medicines. It follows ValidateOPD, but it also requires
    /// a SubLocation column and matches it against the sub-location list. Height and weight limits
    /// come from the pGetConfigurationRanges configuration, and no medicine columns are examined.
    /// On success meargeDataTable prepares the session data that ImportOPDWithOutMedicine reads.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ValidateOPDWithoutMedicine()
    {
      #region Validate OPD
      OpdImport RestrictionsModelObj = new OpdImport();
      CommonDataOut commonDataOutObj = new CommonDataOut();
      DataSet CodeDs = new DataSet();
      DataSet DiseaseDs = new DataSet();
      DataSet StockDs = new DataSet();
      DataSet TypeDs = new DataSet();
      DataSet VisitDs = new DataSet();
      DataSet FurtherActionDs = new DataSet();
      DataSet SubLocationDs = new DataSet();
      DataSet dtConfigurationRanges = new DataSet();
      string uploadedFilePath = string.Empty;
      string Validate = string.Empty;
      string str1 = "";
      string CodeStr = "";

      try
      {
        DataSet ds = new DataSet();
        DataTable dt = new DataTable();

        if (Request.Form.Files.Count > 0)
        {
          int AllowOnlyOPD = 1;
          string folderName = Common.CommonUploadDirectory();
          string webRootPath = _hostingEnvironment.WebRootPath;
          string newPath = Path.Combine(webRootPath, folderName);

          IFormFile file = Request.Form.Files[0];
          string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
          // A rejected extension ends the request before the file is written.
          if (Common.ValidateDefaultExtension(fileName))
          {
            Common common = new Common(strConnectionString, null);
            await common.UploadImage(fileName, file, newPath);
          }
          else
          {
            return new CommonDataOut
            {
              StatusCode = -1,
              StatusMessage = "File is not valid",
            };
          }
          string fullPath = Path.Combine(newPath, fileName);
          uploadedFilePath = fullPath;
          bool IsExists = System.IO.File.Exists(fullPath);
          if (IsExists)
          {
            // Only the first table of the workbook is validated and merged.
            ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
            dt = ds.Tables[0];
          }

          if (ds.Tables.Count > 0)
          {
            Validate = ExportToExcelCommon.ValidateImportFile(dt);
          }
          else
          {
            return new CommonDataOut
            {
              StatusCode = -1,
              StatusMessage = "File is Empty",
            };
          }

          if (dt != null && dt.Rows.Count > 0)
          {
            // The same lookup sets as ValidateOPD are loaded; stock data is still fetched because
            // meargeDataTable stores it in session.
            DiseaseDs = await clConnObj.getDataSetAsync("[sExamination].[pGetDiseaseDataset]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            StockDs = await clConnObj.getDataSetAsync("[sIp].[pGetStockDataset]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            TypeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetParticipantType]", CommandType.StoredProcedure);
            VisitDs = await clConnObj.getDataSetAsync("[sExamination].[pGetVisitPurposeDataset]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            CodeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetCodeDataset]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, CodeStr));
            FurtherActionDs = await clConnObj.getDataSetAsync("select Id,Title from sSafety.tFurtherActionMaster where OrgId = @rOrgId order by Id,Title desc", CommandType.Text,
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            SubLocationDs = await clConnObj.getDataSetAsync(AppQueries.GetSubLocationList, CommandType.Text,
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            #region Get Configuration Ranges For Height and Weight
            // The height and weight ranges are read from the first row only. When no row comes
            // back, HeightMin, HeightMax, WeightMin and WeightMax keep their bound or default
            // values.
            dtConfigurationRanges = await clConnObj.getDataSetAsync("[sExamination].[pGetConfigurationRanges]", CommandType.StoredProcedure);
            if (dtConfigurationRanges != null && dtConfigurationRanges.Tables.Count > 0 && dtConfigurationRanges.Tables[0].Rows.Count > 0)
            {
              DataRow configRow = dtConfigurationRanges.Tables[0].Rows[0];
              string weightRange = configRow["WeightRange"]?.ToString();
              string heightRange = configRow["HeightRange"]?.ToString();

              // Both parsers write the controller properties that the vital-sign checks below
              // compare against.
              ParseHeightRange(heightRange);
              ParseWeightRange(weightRange);
            }
            #endregion

            DataColumnCollection innerlist = dt.Columns;

            if (Validate == "")
            {
              if (dt.Rows.Count > 500)
              {
                return new CommonDataOut
                {
                  StatusCode = -1,
                  StatusMessage = "You can not import more then 500 examination data",
                };
              }

              // SubLocation is required in this path; ValidateOPD sheets fall back to the user's
              // store location during the merge.
              if (!innerlist.Contains("SubLocation"))
              {
                str1 = str1 + "<li> SubLocation Column must be required !</li><br />";
              }

              if (!innerlist.Contains("ExaminationDate"))
              {
                str1 = str1 + "<li> ExaminationDate Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Type"))
              {
                str1 = str1 + "<li> Type Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Code"))
              {
                str1 = str1 + "<li> Code Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Name"))
              {
                str1 = str1 + "<li> Name Column must be required !</li><br />";
              }
              if (!innerlist.Contains("VisitPurpose"))
              {
                str1 = str1 + "<li> VisitPurpose Column must be required !</li><br />";
              }
              if (!innerlist.Contains("DiseaseAll"))
              {
                str1 = str1 + "<li> DiseaseAll Column must be required !</li><br />";
              }
              if (!innerlist.Contains("InTime"))
              {
                str1 = str1 + "<li> InTime Column must be required !</li><br />";
              }
              if (!innerlist.Contains("OutTime"))
              {
                str1 = str1 + "<li> OutTime Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Complaint"))
              {
                str1 = str1 + "<li> Complaint Column must be required !</li><br />";
              }
              if (!innerlist.Contains("AdviceTreatment"))
              {
                str1 = str1 + "<li> AdviceTreatment Column must be required !</li><br />";
              }
              if (!innerlist.Contains("FurtherAction"))
              {
                str1 = str1 + "<li> FurtherAction Column must be required !</li><br />";
              }
              int Cnt = innerlist.Count;

              // Collects "code&&type," pairs from every row before CodeDs is reloaded, exactly as
              // in ValidateOPD.
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                if (innerlist.Contains("Code") && innerlist.Contains("Type"))
                {
                  CodeStr = CodeStr + dt.Rows[i]["Code"].ToString().Replace("'", "''") + "&&" + dt.Rows[i]["Type"].ToString().Replace("'", "''") + ",";
                }
              }
              CodeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetCodeDataset]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, CodeStr));
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                if (innerlist.Contains("SubLocation"))
                {
                  string SubLocation = dt.Rows[i]["SubLocation"].ToString();
                  SubLocation = SubLocation.Replace("'", "''");
                  if (SubLocation == string.Empty)
                  {
                    str1 = str1 + "<li> SubLocation could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // The sub-location is found case-insensitively and must then equal the stored
                    // title exactly after trimming.
                    DataRow[] dr = SubLocationDs.Tables[0].Select("Title = '" + SubLocation + "'");
                    if (dr.Length != 0)
                    {
                      if (SubLocation != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> SubLocation is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> SubLocation is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }

                  }
                }
                if (innerlist.Contains("ExaminationDate"))
                {
                  string ExaminationDateTemp = dt.Rows[i]["ExaminationDate"].ToString();
                  ExaminationDateTemp = ExaminationDateTemp.Replace("'", "''");
                  if (ExaminationDateTemp == string.Empty)
                  {
                    str1 = str1 + "<li> ExaminationDate could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // Same dd/MM/yyyy rule and future-date check as ValidateOPD.
                    bool isValidDate = DateTime.TryParseExact(ExaminationDateTemp, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime examinationDate);
                    if (!isValidDate)
                    {
                      str1 = str1 + "<li> ExaminationDate is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                    else if (examinationDate > DateTime.Now)
                    {
                      str1 = str1 + "<li> Examination Date should not be a Future Date, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Type"))
                {
                  string Type = dt.Rows[i]["Type"].ToString();
                  Type = Type.Replace("'", "''");
                  if (Type == string.Empty)
                  {
                    str1 = str1 + "<li> Type could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    DataRow[] dr = TypeDs.Tables[0].Select("Title = '" + Type + "'");
                    if (dr.Length != 0)
                    {
                      if (Type != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> Type is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> Type is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("ExaminationDate") && innerlist.Contains("Code") && innerlist.Contains("Type"))
                {
                  string ExaminationDateTemp = dt.Rows[i]["ExaminationDate"].ToString();
                  ExaminationDateTemp = ExaminationDateTemp.Replace("'", "''");
                  string Code = dt.Rows[i]["Code"].ToString().Replace("'", "''");
                  string Type = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                  if (ExaminationDateTemp != string.Empty && Code != string.Empty && Type != string.Empty)
                  {
                    DataRow[] dr = dt.Select("Code = '" + Code + "' and ExaminationDate = '" + ExaminationDateTemp + "' and Type = '" + Type + "'");
                    if (dr.Length > 1)
                    {
                      if (Code.ToLower() != dr[0].ItemArray[1].ToString().ToLower().Trim())
                      {
                        str1 = str1 + "<li> Same Code and ExaminationDate on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                  }
                }
                if (innerlist.Contains("Name"))
                {
                  string Name = dt.Rows[i]["Name"].ToString().Replace("'", "''");
                  string grp = "";
                  if (innerlist.Contains("Type"))
                  {
                    grp = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                  }
                  if (grp != string.Empty && grp.ToUpper() == "Dependent".ToUpper())
                  {
                    if (Name == string.Empty)
                    {
                      str1 = str1 + "<li> Name could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                    }
                    else
                    {
                      DataRow[] dr = CodeDs.Tables[0].Select("Name = '" + Name + "'");
                      if (dr.Length != 0)
                      {
                        if (Name != dr[0].ItemArray[2].ToString().Trim())
                        {
                          str1 = str1 + "<li> Name is not proper on line " + (i + 2).ToString() + " !</li><br />";
                        }
                      }
                      else
                      {
                        str1 = str1 + "<li> Name is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                  }
                }
                if (innerlist.Contains("VisitPurpose"))
                {
                  string Examination = dt.Rows[i]["VisitPurpose"].ToString().Replace("'", "''");
                  if (Examination == string.Empty)
                  {
                    str1 = str1 + "<li> VisitPurpose could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    DataRow[] dr = VisitDs.Tables[0].Select("Title = '" + Examination.ToUpper() + "'");
                    if (dr.Length != 0)
                    {
                      if (Examination.ToUpper() != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> VisitPurpose is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> VisitPurpose is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("DiseaseAll"))
                {
                  string DiseaseAll = dt.Rows[i]["DiseaseAll"].ToString().Replace("'", "''");
                  if (DiseaseAll == string.Empty)
                  {
                    str1 = str1 + "<li> DiseaseAll could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    string[] sPlit = null;
                    if (DiseaseAll.Contains("+"))
                    {
                      sPlit = DiseaseAll.Split("+");
                    }
                    else if (DiseaseAll.Contains(","))
                    {
                      sPlit = DiseaseAll.Split(",");
                    }
                    string kj = "";
                    if (sPlit != null && sPlit.Length != 0)
                    {
                      for (int jj = 0; jj < sPlit.Length; jj++)
                      {
                        String Si = sPlit[jj].ToString();
                        DataRow[] dr = DiseaseDs.Tables[0].Select("Title = '" + Si + "'");
                        if (dr.Length != 0)
                        {
                          if (Si != dr[0].ItemArray[1].ToString().Trim())
                          {
                            kj = kj + Si + ",";
                          }
                        }
                        else
                        {
                          kj = kj + Si + ",";
                        }
                      }
                    }
                    else
                    {
                      DataRow[] dr = DiseaseDs.Tables[0].Select("Title = '" + DiseaseAll + "'");
                      if (dr.Length != 0)
                      {
                        if (DiseaseAll != dr[0].ItemArray[1].ToString().Trim())
                        {
                          kj = kj + DiseaseAll + ",";
                        }
                      }
                      else
                      {
                        kj = kj + DiseaseAll + ",";
                      }
                    }
                    if (kj != string.Empty)
                    {
                      str1 = str1 + "<li> DiseaseAll is not proper on line " + (i + 2).ToString() + ", DiseaseName is " + kj + " !</li><br />";
                    }
                  }
                }

                if (innerlist.Contains("FurtherAction"))
                {
                  string FurtherAction = dt.Rows[i]["FurtherAction"].ToString().Replace("'", "''");
                  if (FurtherAction != string.Empty)
                  {
                    DataRow[] dr = FurtherActionDs.Tables[0].Select("Title = '" + FurtherAction.ToUpper().ToString().Trim() + "'");
                    if (dr.Length != 0)
                    {
                      if (FurtherAction.ToUpper().ToString().Trim() != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> FurtherAction is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> FurtherAction is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }

                if (innerlist.Contains("InTime"))
                {
                  string InTime = dt.Rows[i]["InTime"].ToString();
                  InTime = InTime.Replace("'", "''");
                  if (InTime != string.Empty)
                  {
                    try
                    {
                      InTime = Convert.ToDateTime(InTime.ToString()).TimeOfDay.ToString();
                      TimeSpan time;
                      bool isValid = TimeSpan.TryParse(InTime, out time);
                      if (!isValid)
                      {
                        str1 = str1 + "<li> In-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    catch (Exception ex)
                    {
                      Log.Error(ex, ex.Message);
                      str1 = str1 + "<li> In-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("OutTime"))
                {
                  string OutTime = dt.Rows[i]["OutTime"].ToString();
                  OutTime = OutTime.Replace("'", "''");
                  if (OutTime != string.Empty)
                  {
                    try
                    {
                      OutTime = Convert.ToDateTime(OutTime.ToString()).TimeOfDay.ToString();
                      TimeSpan time;
                      bool isValid = TimeSpan.TryParse(OutTime, out time);
                      if (!isValid)
                      {
                        str1 = str1 + "<li> Out-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    catch (Exception ex)
                    {
                      Log.Error(ex.ToString());
                      str1 = str1 + "<li> Out-Time is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("InTime") && innerlist.Contains("OutTime"))
                {
                  string InTime = dt.Rows[i]["InTime"].ToString();
                  InTime = InTime.Replace("'", "''");
                  string OutTime = dt.Rows[i]["OutTime"].ToString();
                  OutTime = OutTime.Replace("'", "''");
                  if (OutTime != string.Empty && InTime != string.Empty)
                  {
                    TimeSpan ts;
                    bool isOutTime = TimeSpan.TryParse(OutTime, out ts);
                    bool isInTime = TimeSpan.TryParse(InTime, out ts);
                    if (isOutTime && isInTime && Convert.ToDateTime(OutTime) < Convert.ToDateTime(InTime))
                    {
                      str1 = str1 + "<li> Out-Time should be less than In-Time, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                // OPD vitals range validations with configuration ranges
                if (innerlist.Contains("Height"))
                {
                  string val = dt.Rows[i]["Height"].ToString().Trim().Replace("'", "''");
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // Height must be a whole number within the configured range. With a configured
                    // 50 to 250, "170" passes and "260" fails.
                    if (!int.TryParse(val, out int h) || h < HeightMin || h > HeightMax)
                    {
                      str1 += "<li>Height is not valid (must be between " + HeightMin.ToString() + " and " + HeightMax.ToString() + "), on line " + (i + 2).ToString() + "!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Weight") || innerlist.Contains("BodyWeight"))
                {
                  string val = innerlist.Contains("Weight") ? dt.Rows[i]["Weight"].ToString() : dt.Rows[i]["BodyWeight"].ToString();
                  val = val.Trim().Replace("'", "''");
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // The configured whole-number limits are compared as decimals, and the
                    // two-decimal rule still applies. With limits 2 to 200, "72.50" passes and
                    // "72.505" fails.
                    if (!decimal.TryParse(val, out decimal w) || w < (decimal)WeightMin || w > (decimal)WeightMax || decimal.Round(w, 2) != w)
                    {
                      str1 += "<li>Weight is not valid (allowed range " + WeightMin.ToString() + " - " + WeightMax.ToString() + " with up to 2 decimal places), on line " + (i + 2).ToString() + "!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Pulse"))
                {
                  string val = dt.Rows[i]["Pulse"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    if (!short.TryParse(val, out short p) || p < 0 || val.Contains(".")) // Must be non-negative and no decimals (allows leading zeros like "05")
                    {
                      str1 += $"<li> Pulse is not valid (must be a whole number between 0 and 32767), on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Temperature"))
                {
                  string val = dt.Rows[i]["Temperature"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    // Temperature keeps the fixed 0 to 999.99 limit; it is not taken from
                    // configuration.
                    if (!decimal.TryParse(val, out decimal t) || t < 0m || t > 999.99m || GetDecimalPlaces(t) > 2) // Check digits and decimal places
                    {
                      str1 += $"<li> Temperature is not valid (max 999.99 with 2 decimal places), on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("SPO2"))
                {
                  string val = dt.Rows[i]["SPO2"].ToString().Trim().Replace("'", "''");
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    if (decimal.TryParse(val, out decimal s))
                    {
                      s = Math.Round(s, 2); // Round to 2 decimal places
                      if (s < 0m || s > 100m || GetDecimalPlacesspo2(val) > 2)
                      {
                        str1 += $"<li> SPO2 must be between 0 and 100 (max 99.99 with 2 decimal places), on line {i + 2}!</li><br />";
                      }
                    }
                    else
                    {
                      str1 += $"<li> SPO2 format is invalid, on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("BPSys"))
                {
                  string val = dt.Rows[i]["BPSys"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    if (!int.TryParse(val, out int bs) || bs < 0 || bs > 300)
                    {
                      str1 += $"<li> Blood Pressure Systolic (BPSys) is not valid, on line {i + 2}!</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("BPDia"))
                {
                  string val = dt.Rows[i]["BPDia"].ToString().Replace("'", "''").Trim();
                  if (!string.IsNullOrWhiteSpace(val))
                  {
                    if (!short.TryParse(val, out short bd) || bd < 0 || bd > 200)
                    {
                      str1 += $"<li> Diastolic BP is not valid, on line {i + 2}!</li><br />";
                    }
                  }
                }
              }
            }
          }
          else
          {
            return new CommonDataOut
            {
              StatusCode = -1,
              StatusMessage = "File is Empty",
            };
          }
          if (Validate != "")
          {
            str1 = Validate;
          }
          System.IO.File.Delete(fullPath);

          if (str1 == "")
          {
            str1 = meargeDataTable(CodeDs, ds, StockDs, TypeDs, VisitDs, SecuritySession.UserProfile.OrgId, FurtherActionDs, SubLocationDs);
          }
          if (str1 == "")
          {
            str1 = "Done";
          }

          return new CommonDataOut
          {
            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(str1)),
            StatusCode = 1,
            StatusMessage = "Success",
          };
        }
        return new CommonDataOut
        {
          StatusCode = 1,
          StatusMessage = Validate,
        };
      }
      catch (Exception ex)
      {
        if (ex.Message == "Invalid file signature.")
        {
          return new CommonDataOut
          {
            StatusCode = -1,
            StatusMessage = "Invalid file signature, Please try using .xlsx format",
          };
        }
        Log.Error(ex, ex.Message);
        return new CommonDataOut
        {
          StatusCode = -1,
          StatusMessage = "Error on loading data",
        };
      }
      finally
      {
        if (!string.IsNullOrEmpty(uploadedFilePath) && System.IO.File.Exists(uploadedFilePath))
        {
          System.IO.File.Delete(uploadedFilePath);
        }
      }
      #endregion
    }

    /// <summary>
    /// First step of the test-result import. It saves and reads the workbook, checks required
    /// columns, and confirms each Area 9 template column as a known test. Rows with an OPD number
    /// are matched against existing OPDs and the configured edit window, while rows without one get
    /// full participant checks. Every value is then checked against its template's range, number or
    /// list rules. With no messages, meargeTestDataTable stores the sheet and template in session
    /// for ImportTestExcel.
    /// </summary>
    [HttpPost]
    public async Task<CommonDataOut> ValidateTest()
    {
      #region ValidateTest
      OpdImport RestrictionsModelObj = new OpdImport();
      CommonDataOut commonDataOutObj = new CommonDataOut();
      DataSet TableDs = new DataSet();
      DataSet ListDs = new DataSet();
      DataSet CodeDs = new DataSet();
      DataSet DiseaseDs = new DataSet();
      DataSet TypeDs = new DataSet();
      DataSet VisitDs = new DataSet();
      string uploadedFilePath = string.Empty;
      string Validate = string.Empty;
      string str1 = "";
      string CodeStr = "";
      DataSet ds = new DataSet();
      DataTable dt = new DataTable();

      try
      {
        if (Request.Form.Files.Count > 0)
        {
          string folderName = Common.CommonUploadDirectory();
          string webRootPath = _hostingEnvironment.WebRootPath;
          string newPath = Path.Combine(webRootPath, folderName);

          IFormFile file = Request.Form.Files[0];
          string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
          // A rejected extension is not written to disk. Unless a file of that name is already in
          // the folder, the empty DataSet leads to the "File is Empty" reply.
          if (Common.ValidateDefaultExtension(fileName))
          {
            Common common = new Common(strConnectionString, null);
            await common.UploadImage(fileName, file, newPath);
          }
          string fullPath = Path.Combine(newPath, fileName);
          uploadedFilePath = fullPath;
          bool IsExists = System.IO.File.Exists(fullPath);
          if (IsExists)
          {
            ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
            dt = ds.Tables[0];
          }

          if (ds.Tables.Count > 0)
          {
            Validate = ExportToExcelCommon.ValidateImportFile(dt);
          }
          else
          {
            return new CommonDataOut
            {
              StatusCode = -1,
              StatusMessage = "File is Empty",
            };
          }

          DataColumnCollection innerlist = dt.Columns;

          if (Validate == "")
          {
            // In this action the 500-row limit is checked before the empty-sheet check.
            if (dt.Rows.Count > 500)
            {
              return new CommonDataOut
              {
                StatusCode = -1,
                StatusMessage = "You can not import more then 500 examination data",
              };
            }
            if (dt != null && dt.Rows.Count > 0)
            {
              // TableDs lists the importable parameters with their range, flag, list type and
              // area, and ListDs holds the allowed list values.
              TableDs = await objExam.GetExaminationImportTemplate();
              ListDs = await objExam.GetExaminationParameterList();

              #region New Code
              int _col = 0;
              // Name is not among the required columns here.
              if (!innerlist.Contains("OPDNumber"))
              {
                str1 = str1 + "<li> OPDNumber Column must be required !</li><br />";
              }
              if (!innerlist.Contains("ExaminationDate"))
              {
                str1 = str1 + "<li> ExaminationDate Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Type"))
              {
                str1 = str1 + "<li> Type Column must be required !</li><br />";
              }
              if (!innerlist.Contains("Code"))
              {
                str1 = str1 + "<li> Code Column must be required !</li><br />";
              }
              if (!innerlist.Contains("DiseaseAll"))
              {
                str1 = str1 + "<li> DiseaseAll Column must be required !</li><br />";
              }
              if (!innerlist.Contains("VisitPurpose"))
              {
                str1 = str1 + "<li> VisitPurpose Column must be required !</li><br />";
              }

              // Each template parameter with Area 9 that appears as a sheet column is confirmed
              // through ExaminationDB.ValidateTest, and a result of 0 marks it as an unknown test.
              for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
              {
                String ImportParameter = TableDs.Tables[0].Rows[i]["ParameterName"].ToString();
                string NRange = TableDs.Tables[0].Rows[i]["NRange"].ToString();
                int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i]["RequiredFlag"].ToString());
                int Flag = int.Parse(TableDs.Tables[0].Rows[i]["Flag"].ToString());
                int Id = int.Parse(TableDs.Tables[0].Rows[i]["Id"].ToString());
                int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[i]["ListValueTypeId"].ToString());
                int Area = int.Parse(TableDs.Tables[0].Rows[i]["Area"].ToString());
                if (Area == 9)
                {
                  if (innerlist.Contains(ImportParameter))
                  {
                    int Valid = await objExam.ValidateTest(ImportParameter, SecuritySession.UserProfile.OrgId);
                    int valid = Valid;
                    if (valid == 0)
                    {
                      str1 = str1 + "<li> Invalid Test is " + ImportParameter + ", please import test !</li><br />";
                    }
                  }
                }
              }
              #endregion

              if (dt.Rows.Count == 0)
              {
                str1 += "There is no data";
              }
              // ReplaceXMLSymbols is applied to OPDNumber and Code in the OPD-number document.
              XMLConversion XmlConversionservice = new XMLConversion();
              string LocationId = SecuritySession.UserProfile.UserId.ToString();
              StringBuilder StrXmlDoc = new StringBuilder();
              StringBuilder StrXmlCode = new StringBuilder();
              // Diseases, types and visit purposes are loaded for the per-row checks, and CodeDs
              // is loaded after the code list is built.
              DiseaseDs = await clConnObj.getDataSetAsync("[sExamination].[pGetDiseaseDataset]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

              TypeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetParticipantType]", CommandType.StoredProcedure);
              VisitDs = await clConnObj.getDataSetAsync("[sExamination].[pGetVisitPurposeDataset]", CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                if (innerlist.Contains("Code") && innerlist.Contains("Type"))
                {
                  CodeStr = CodeStr + dt.Rows[i]["Code"].ToString().Replace("'", "''") + "&&" + dt.Rows[i]["Type"].ToString().Replace("'", "''") + ",";
                }
              }
              CodeDs = await clConnObj.getDataSetAsync("[sHrm].[pGetCodeDataset]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, CodeStr));
              // These element names are the row tags of the two documents sent to
              // pOPDNumberValidate.
              string RootNode = "ImportTest";
              string CodeRootNode = "ImportCode";
              StrXmlDoc.Append("<Table>");
              StrXmlCode.Append("<Table>");

              // The allowed edit window in hours, read from configuration as text and parsed with
              // int.Parse where it is used. A non-numeric value throws into the catch block.
              string getRestrictOpdHours = ConfigurationHelper.GetUserConfigurationValue("Examination.SetEditOPDHours").ToString();

              for (int i = 0; i <= dt.Rows.Count - 1; i++)
              {
                bool flik = false;
                // flik marks rows that carry an OPD number. Those rows skip the date, type, code,
                // name, visit-purpose and disease checks below.
                if (innerlist.Contains("OPDNumber") && dt.Rows[i]["OPDNumber"].ToString() != "" && dt.Rows[i]["OPDNumber"].ToString().Length > 0)
                {
                  flik = true;
                  string chk = QueryConstants.checkOPDNumber;
                  // The checkOPDNumber query result must convert to a boolean. An OPD number
                  // reported as invalid gets a message and is left out of the XML.
                  bool OPDNumber = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(chk, CommandType.Text, clConnObj.GetSqlParam("@rOPDNumber", SqlDbType.NVarChar, dt.Rows[i]["OPDNumber"].ToString())));
                  if (!OPDNumber)
                  {
                    str1 = str1 + "<li> Enter valid OPD Number, on line " + (i + 2).ToString() + " !</li><br />";
                  }
                  else
                  {
                    // Each known OPD number becomes an ImportTest element whose Id is the
                    // zero-based row index.
                    StrXmlDoc.Append("<" + RootNode + " ");
                    StrXmlDoc.Append("Id = '" + (i).ToString() + "' ");
                    StrXmlDoc.Append("OPDNumber = '" + XmlConversionservice.ReplaceXMLSymbols(dt.Rows[i]["OPDNumber"].ToString()) + "' ");
                    StrXmlDoc.Append("Code = '" + XmlConversionservice.ReplaceXMLSymbols(dt.Rows[i]["Code"].ToString()) + "' ");
                    StrXmlDoc.Append("/>");
                  }

                  // The edit window applies only when the configured hours are above zero, and it
                  // is checked even when the OPD number was reported as invalid.
                  if (int.Parse(getRestrictOpdHours) > 0)
                  {
                    double TotalHours = 0;
                    DataSet GetDateTime = new DataSet();
                    GetDateTime = await clConnObj.getDataSetAsync(
                        "[sExamination].[pGetOpdNumberCreatedDateTime]",
                         CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOPDNumber", SqlDbType.NVarChar, dt.Rows[i]["OPDNumber"].ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                      );
                    if (Common.CheckDsIsNull(GetDateTime))
                    {
                      // Elapsed hours run from the OPD's creation time to now. With a 24-hour
                      // limit, an OPD created 30 hours ago fails, since 30 is more than 24.
                      DateTime CreatedDate = Convert.ToDateTime(GetDateTime.Tables[0].Rows[0]["CreatedDateTime"].ToString());
                      DateTime CurrentDate = DateTime.Now;
                      TotalHours = (CurrentDate - CreatedDate).TotalHours;
                      if (TotalHours > int.Parse(getRestrictOpdHours))
                      {
                        str1 += $"<li> Can't edit OPD after restricted edit hours, on line {i + 2}!</li><br />";
                      }
                    }
                  }
                }
                // Rows without an OPD number get the same dd/MM/yyyy and future-date checks as the
                // OPD validators.
                if (innerlist.Contains("ExaminationDate") && !flik)
                {
                  string ExaminationDateTemp = dt.Rows[i]["ExaminationDate"].ToString();
                  ExaminationDateTemp = ExaminationDateTemp.Replace("'", "''");
                  if (ExaminationDateTemp == string.Empty)
                  {
                    str1 = str1 + "<li> ExaminationDate could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    bool isValidDate = DateTime.TryParseExact(ExaminationDateTemp, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime examinationDate);

                    if (!isValidDate)
                    {
                      str1 = str1 + "<li> ExaminationDate is not proper, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                    else if (examinationDate > DateTime.Now)
                    {
                      str1 = str1 + "<li> Examination Date should not be a Future Date, on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Type") && !flik)
                {
                  string Type = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                  if (Type == string.Empty)
                  {
                    str1 = str1 + "<li> Type could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // The type is looked up case-insensitively, then compared exactly with the
                    // trimmed stored title.
                    DataRow[] dr = TypeDs.Tables[0].Select("Title = '" + Type + "'");
                    if (dr.Length != 0)
                    {
                      if (Type != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> Type is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> Type is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Code") && !flik)
                {
                  string Code = dt.Rows[i]["Code"].ToString().Replace("'", "''");
                  if (Code == string.Empty)
                  {
                    str1 = str1 + "<li> Code could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    string EmpType = "";
                    if (innerlist.Contains("Type"))
                    {
                      EmpType = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                    }
                    // The code must match together with the row's Type, and here the second
                    // comparison is case-sensitive.
                    DataRow[] dr = CodeDs.Tables[0].Select("Code = '" + Code + "' and EmpType = '" + EmpType + "'");
                    if (dr.Length != 0)
                    {
                      if (Code != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> Code is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                      else
                      {
                        // An accepted code is added to the code document with the row's
                        // examination date. This line needs an ExaminationDate column; without one
                        // the indexer throws and the catch replies.
                        string ExaminationDate = dt.Rows[i]["ExaminationDate"].ToString() != "" ? dt.Rows[i]["ExaminationDate"].ToString() : "";
                        StrXmlCode.Append("<" + CodeRootNode + " ");
                        StrXmlCode.Append("ExamDate = '" + ExaminationDate + "' ");
                        StrXmlCode.Append("Code = '" + Code + "' ");
                        StrXmlCode.Append("/>");
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> Code is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("Name") && !flik)
                {
                  string Name = dt.Rows[i]["Name"].ToString().Replace("'", "''");
                  string grp = "";
                  if (innerlist.Contains("Type"))
                  {
                    grp = dt.Rows[i]["Type"].ToString().Replace("'", "''");
                  }
                  // Dependent rows must have a Name, found in CodeDs and equal to its third field
                  // after trimming.
                  if (grp != string.Empty && grp.ToUpper() == "Dependent".ToUpper())
                  {
                    if (Name == string.Empty)
                    {
                      str1 = str1 + "<li> Name could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                    }
                    else
                    {
                      DataRow[] dr = CodeDs.Tables[0].Select("Name = '" + Name + "'");
                      if (dr.Length != 0)
                      {
                        if (Name != dr[0].ItemArray[2].ToString().Trim())
                        {
                          str1 = str1 + "<li> Name is not proper on line " + (i + 2).ToString() + " !</li><br />";
                        }
                      }
                      else
                      {
                        str1 = str1 + "<li> Name is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                  }
                }
                if (innerlist.Contains("VisitPurpose") && !flik)
                {
                  string Examination = dt.Rows[i]["VisitPurpose"].ToString().Replace("'", "''");
                  if (Examination == string.Empty)
                  {
                    str1 = str1 + "<li> VisitPurpose could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    // The visit purpose is upper-cased before lookup and must equal the stored
                    // title exactly, so the stored title has to be upper case.
                    DataRow[] dr = VisitDs.Tables[0].Select("Title = '" + Examination.ToUpper() + "'");
                    if (dr.Length != 0)
                    {
                      if (Examination.ToUpper() != dr[0].ItemArray[1].ToString().Trim())
                      {
                        str1 = str1 + "<li> VisitPurpose is not proper on line " + (i + 2).ToString() + " !</li><br />";
                      }
                    }
                    else
                    {
                      str1 = str1 + "<li> VisitPurpose is not proper on line " + (i + 2).ToString() + " !</li><br />";
                    }
                  }
                }
                if (innerlist.Contains("DiseaseAll") && !flik)
                {
                  // Unlike the OPD validators, the disease text is trimmed here before splitting.
                  // Parts after a "+" or "," are still not trimmed individually.
                  string DiseaseAll = dt.Rows[i]["DiseaseAll"].ToString().Replace("'", "''").Trim();
                  if (DiseaseAll == string.Empty)
                  {
                    str1 = str1 + "<li> DiseaseAll could not be empty, on line " + (i + 2).ToString() + " it is empty !</li><br />";
                  }
                  else
                  {
                    string[] sPlit = null;
                    if (DiseaseAll.Contains("+"))
                    {
                      sPlit = DiseaseAll.Split("+");
                    }
                    else if (DiseaseAll.Contains(","))
                    {
                      sPlit = DiseaseAll.Split(",");
                    }
                    string kj = "";
                    if (sPlit != null && sPlit.Length != 0)
                    {
                      for (int jj = 0; jj < sPlit.Length; jj++)
                      {
                        String Si = sPlit[jj].ToString();
                        DataRow[] dr = DiseaseDs.Tables[0].Select("Title = '" + Si + "'");
                        if (dr.Length != 0)
                        {
                          if (Si != dr[0].ItemArray[1].ToString().Trim())
                          {
                            kj = kj + Si + ",";
                          }
                        }
                        else
                        {
                          kj = kj + Si + ",";
                        }
                      }
                    }
                    else
                    {
                      DataRow[] dr = DiseaseDs.Tables[0].Select("Title = '" + DiseaseAll + "'");
                      if (dr.Length != 0)
                      {
                        if (DiseaseAll != dr[0].ItemArray[1].ToString().Trim())
                        {
                          kj = kj + DiseaseAll + ",";
                        }
                      }
                      else
                      {
                        kj = kj + DiseaseAll + ",";
                      }
                    }
                    if (kj != string.Empty)
                    {
                      str1 = str1 + "<li> DiseaseAll is not proper on line " + (i + 2).ToString() + ", DiseaseName is " + kj + " !</li><br />";
                    }
                  }
                }
                bool IsContainTest = false;
                // The loop sets IsContainTest as soon as index 7 exists, which happens when the
                // sheet has at least eight columns. Cell contents are not examined.
                for (int bvv = 0; bvv < dt.Rows[i].ItemArray.Length; bvv++)
                {
                  if (bvv >= 7)
                  {
                    IsContainTest = true;
                    break;
                  }
                }
                if (!IsContainTest)
                {
                  str1 = str1 + "<li> Atleast one test required, on line " + (i + 2).ToString() + " !</li><br />";
                }
              }
              StrXmlDoc.Append("</Table>");
              StrXmlCode.Append("</Table>");
              // The builder always holds at least the Table wrapper, so pOPDNumberValidate is
              // called for every sheet that reaches this point.
              if (StrXmlDoc.ToString() != "" && StrXmlDoc.ToString() != null)
              {
                DataSet Validatorge = await clConnObj.getDataSetAsync(
                    "[sExamination].[pOPDNumberValidate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rXml", SqlDbType.NVarChar, StrXmlDoc.ToString()),
                    clConnObj.GetSqlParam("@rCodeXml", SqlDbType.NVarChar, StrXmlCode.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocation", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                // Only the first cell of the first returned row is appended to the messages.
                if (Validatorge.Tables[0].Rows.Count > 0)
                {
                  str1 += Validatorge.Tables[0].Rows[0][0].ToString();
                }
              }
              // Value checks walk every row against every template entry, using the parameter's
              // Flag, NRange, Area and list type.
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                for (int j = 0; j < TableDs.Tables[0].Rows.Count; j++)
                {
                  string ImportParameter = TableDs.Tables[0].Rows[j]["ParameterName"].ToString();
                  int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[j]["RequiredFlag"].ToString());
                  int Flag = int.Parse(TableDs.Tables[0].Rows[j]["Flag"].ToString());
                  string NRange = TableDs.Tables[0].Rows[j]["NRange"].ToString();
                  int Id = int.Parse(TableDs.Tables[0].Rows[j]["Id"].ToString());
                  int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[j]["ListValueTypeId"].ToString());
                  int Area = int.Parse(TableDs.Tables[0].Rows[j]["Area"].ToString());
                  if (j >= _col)
                  {
                    if (innerlist.Contains(ImportParameter))
                    {
                      string ImportValue = dt.Rows[i][ImportParameter].ToString();
                      ImportValue = ImportValue.Replace("'", "''");
                      // An entry with Flag 0 or 1 and an NRange written as "from-to" must hold a
                      // number within those bounds inclusive, except for the named vital and code
                      // columns. With NRange "4.5-11", "12" fails and "7" passes. An NRange
                      // without a "-" makes Split or float.Parse throw into the catch block.
                      if (Flag <= 1 && NRange != string.Empty && ImportParameter != "Height" && ImportParameter != "Code" && ImportParameter != "Weight" && ImportParameter != "Pulse" && ImportParameter != "BPSys" && ImportParameter != "BPDia")
                      {
                        float From = 0;
                        float To = 0;
                        From = float.Parse(NRange.Split('-')[0]);
                        To = float.Parse(NRange.Split('-')[1]);
                        if (ImportValue != "")
                        {
                          float value;
                          bool isNumeric = float.TryParse(ImportValue, out value);
                          if (!isNumeric)
                          {
                            str1 = str1 + "<li> " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !</li><br />";
                          }
                          else if (float.Parse(ImportValue) < From || float.Parse(ImportValue) > To)
                          {
                            str1 = str1 + "<li> " + ImportParameter + " is not match with in Normal Range on line " + (i + 2).ToString() + " !</li><br />";
                          }
                        }
                      }
                      else if (Flag == 1 && NRange == string.Empty)
                      {
                        float value;
                        if (ImportValue != "")
                        {
                          bool isNumeric = float.TryParse(ImportValue, out value);
                          if (!isNumeric)
                          {
                            str1 = str1 + "<li> " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !</li><br />";
                          }
                        }
                      }
                      else if (Flag == 2 && Area == 9 && ImportValue != "")
                      {
                        DataRow[] dr = null;
                        try
                        {
  																// ImportValue already has its apostrophes doubled,
  																// so a value such as O'Neill stays inside the
  																// filter's quoted literal.
  																string queryCondi = "Title = '" + ImportValue + "' and ParameterId = '" + Id.ToString() + "' and StaticListValueTypeId = '" + ListValueTypeId.ToString() + "' and flg = 1";
                          dr = ListDs.Tables[0].Select(queryCondi);
                          if (dr.Length != 0)
                          {
                            if (ImportValue.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                            {
                              str1 = str1 + "<li> " + ImportParameter + " is not match with List Values on line " + (i + 2).ToString() + " !</li><br />";
                            }
                          }
                          else
                          {
                            str1 = str1 + "<li> " + ImportParameter + " is not match with List Values on line " + (i + 2).ToString() + " !</li><br />";
                          }
                        }
                        catch
                        {
                          // Any exception while building or running the filter is reported as a
                          // list-value mismatch for that line instead of stopping the run.
                          str1 = str1 + "<li> " + ImportParameter + " is not match with List Values on line " + (i + 2).ToString() + " !</li><br />";

                        }
                      }
                    }
                  }
                }
              }
            }
            else
            {
              return new CommonDataOut
              {
                StatusCode = -1,
                StatusMessage = "File is Empty",
              };
            }
          }
          if (Validate != "")
          {
            str1 = Validate;
          }
          // Removes the saved workbook once its contents are in memory; the finally block covers
          // every other exit.
          System.IO.File.Delete(fullPath);

          if (str1 == "")
          {
            // The merge runs only when no message was collected, so the session is left as it was
            // after a failed validation.
            str1 = meargeTestDataTable(CodeDs, ds, TypeDs, VisitDs, TableDs, SecuritySession.UserProfile.OrgId);
          }
          if (str1 == "")
          {
            str1 = "Done";
          }

          return new CommonDataOut
          {
            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(str1)),
            StatusCode = 1,
            StatusMessage = "Success",
          };
        }
        // Reached when no file was uploaded; the reply carries the literal message "Validate" with
        // StatusCode 1.
        return new CommonDataOut
        {
          StatusCode = 1,
          StatusMessage = "Validate",
        };
      }
      catch (Exception ex)
      {
        // This catch replies with StatusCode 1, not -1, so the caller has to read StatusMessage to
        // spot the failure.
        Log.Error(ex, ex.Message);
        return new CommonDataOut
        {
          StatusCode = 1,
          StatusMessage = "Please checked sheetName.it's must be Sheet1",
        };
      }
      finally
      {
        if (!string.IsNullOrEmpty(uploadedFilePath) && System.IO.File.Exists(uploadedFilePath))
        {
          System.IO.File.Delete(uploadedFilePath);
        }
      }
      #endregion
    }
    /// <summary>
    /// Replaces five characters with hash-prefixed names so result and remark text fits inside
    /// single-quoted XML attributes. For example, "a&lt;b &amp; 'c'" becomes "a#lt;b #amp;
    /// #39;c#39;". A null argument throws.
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
    /// Copies the validated sheet into an all-string table with id columns added, then resolves
    /// each row's code, type, visit purpose, further action and sub-location against the lookup
    /// sets. It stores the result, the stock lookup and the code lookup in session for the OPD
    /// import actions. str1 is never changed, so the method returns an empty string and always
    /// writes the session.
    /// </summary>
    private string meargeDataTable(DataSet CodeDs, DataSet dtExcelData, DataSet StockDs, DataSet TypeDs, DataSet CauseDs, int OrgId, DataSet FurtherActionDs, DataSet SubLocationDs)
    {
      string str1 = "";
      DataColumnCollection innerlist = dtExcelData.Tables[0].Columns;
      DataSet ds = new DataSet();
      DataTable Dt = new DataTable();
      foreach (DataColumn dc in dtExcelData.Tables[0].Columns)
      {
        // Every copied column is typed string, so later ToString comparisons and XML output see
        // the text as it was read from the sheet.
        Dt.Columns.Add(new DataColumn(dc.ColumnName, typeof(string)));
      }
      DataColumn PSID = new DataColumn("ParticipantSourceId", typeof(string));
      // The default "0" marks a participant that was not resolved; ImportOPDWithOutMedicine drops
      // such rows.
      PSID.DefaultValue = "0";
      Dt.Columns.Add(PSID);
      DataColumn PSTID = new DataColumn("ParticipantSourceTypeId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(PSTID);
      DataColumn SetupId = new DataColumn("SetupId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(SetupId);
      DataColumn CauseId = new DataColumn("CauseId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(CauseId);
      DataColumn DeptId = new DataColumn("DeptId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(DeptId);
      DataColumn FurtherActionId = new DataColumn("FurtherActionId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(FurtherActionId);
      DataColumn SubLocationId = new DataColumn("SubLocationId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(SubLocationId);

      foreach (DataRow dr in dtExcelData.Tables[0].Rows)
      {
        // ItemArray is shorter than the new column list, so the appended id columns start with
        // their defaults until the lookups below fill them.
        Dt.Rows.Add(dr.ItemArray);
      }
      for (int i = 0; i < Dt.Rows.Count; i++)
      {
        string Code = Dt.Rows[i]["Code"].ToString();
        Code = Code.Replace("'", "''");
        string Type = Dt.Rows[i]["Type"].ToString();
        Type = Type.Replace("'", "''");
        string Name = Dt.Rows[i]["Name"].ToString();
        Name = Name.Replace("'", "''");
        // Only the exact text "Dependent" takes this branch. It looks up Code and Name together
        // and reads the participant id from the fourth field, where other types use the first.
        if (Type == "Dependent")
        {
          DataRow[] dr = CodeDs.Tables[0].Select("Code = '" + Code + "' and Name = '" + Name + "' ");
          if (dr.Length != 0)
          {
            Dt.Rows[i]["DeptId"] = dr[0].ItemArray[5];
          }
          if (dr.Length != 0 && Code == dr[0].ItemArray[1].ToString().Trim())
          {
            Dt.Rows[i]["ParticipantSourceId"] = dr[0].ItemArray[3];
          }
        }
        else
        {
          // Other types are resolved by Code alone, using the first match. The id is set only when
          // the stored code trims to exactly the sheet text.
          DataRow[] dr = CodeDs.Tables[0].Select("Code = '" + Code + "'");
          if (dr.Length != 0)
          {
            Dt.Rows[i]["DeptId"] = dr[0].ItemArray[5];
            if (dr.Length != 0 && Code == dr[0].ItemArray[1].ToString().Trim())
            {
              Dt.Rows[i]["ParticipantSourceId"] = dr[0].ItemArray[0];
            }
          }
        }
        string TYpes = Dt.Rows[i]["Type"].ToString();
        TYpes = TYpes.Replace("'", "''");
        // The type title becomes ParticipantSourceTypeId only on an exact match with the trimmed
        // stored title.
        DataRow[] drs = TypeDs.Tables[0].Select("Title = '" + TYpes + "'");
        if (drs.Length != 0 && TYpes == drs[0].ItemArray[1].ToString().Trim())
        {
          Dt.Rows[i]["ParticipantSourceTypeId"] = drs[0].ItemArray[0];
        }
        string VisitPurpose = Dt.Rows[i]["VisitPurpose"].ToString();
        VisitPurpose = VisitPurpose.Replace("'", "''");
        // CauseDs is the visit-purpose set passed in by the validators, so VisitPurpose is turned
        // into CauseId by a case-insensitive match.
        DataRow[] dra = CauseDs.Tables[0].Select("Title = '" + VisitPurpose.ToUpper() + "'");
        if (dra.Length != 0 && VisitPurpose.ToUpper() == dra[0].ItemArray[1].ToString().Trim().ToUpper())
        {
          Dt.Rows[i]["CauseId"] = dra[0].ItemArray[0];
        }

        #region FurtherActionId
        string FurtherAction = Dt.Rows[i]["FurtherAction"].ToString().Trim();
        FurtherAction = FurtherAction.Replace("'", "''");
        // A blank FurtherAction finds no title, so FurtherActionId keeps its starting value.
        DataRow[] FurtharActionDr = FurtherActionDs.Tables[0].Select("Title = '" + FurtherAction.ToUpper() + "'");
        if (FurtharActionDr.Length != 0 && FurtherAction.ToUpper() == FurtharActionDr[0].ItemArray[1].ToString().Trim().ToUpper())
        {
          Dt.Rows[i]["FurtherActionId"] = FurtharActionDr[0].ItemArray[0];
        }
        #endregion

        #region sLocationId
        string SubLocation;
        // A missing or blank SubLocation falls back to the user's StoreLocationName, which is the
        // usual path for ValidateOPD sheets that have no such column.
        if (Dt.Columns.Contains("SubLocation") && !string.IsNullOrEmpty(Dt.Rows[i]["SubLocation"].ToString().Trim()))
        {
          SubLocation = Dt.Rows[i]["SubLocation"].ToString().Trim();
        }
        else
        {
          SubLocation = SecuritySession.UserProfile.StoreLocationName.ToString();
        }
        SubLocation = SubLocation.Replace("'", "''");
        DataRow[] dra1 = SubLocationDs.Tables[0].Select("Title = '" + SubLocation.ToUpper() + "'");
        if (dra1.Length != 0 && SubLocation.ToUpper() == dra1[0].ItemArray[1].ToString().Trim().ToUpper())
        {
          Dt.Rows[i]["SubLocationId"] = dra1[0].ItemArray[0];
        }
        #endregion

        // SetupId is whatever IdHelper.GetIntIdForOrg returns for the organisation and the
        // constant 8, so it is the same for every row.
        Dt.Rows[i]["SetupId"] = IdHelper.GetIntIdForOrg(OrgId, 8);
      }
      if (str1 == "")
      {
        ds.Tables.Add(Dt);
        // These three keys are read by ImportOPDExcel and ImportOPDWithOutMedicine, which means
        // the import has to come after this call in the same session.
        HttpContext.Session.SetObject("DetailDS", ds);
        HttpContext.Session.SetObject("StockOPD", StockDs);
        HttpContext.Session.SetObject("CodeDs", CodeDs);
      }

      return str1;
    }

    /// <summary>
    /// Test-import version of the merge. It copies the sheet into an all-string table and adds
    /// participant, type, setup, cause and department id columns, resolved the same way as in
    /// meargeDataTable. It saves the table and the test template under DetailDs and TestOPD for
    /// ImportTestExcel. The sheet needs a Name column here, or the indexer throws into
    /// ValidateTest's catch.
    /// </summary>
    private string meargeTestDataTable(DataSet CodeDs, DataSet dtExcelData, DataSet TypeDs, DataSet CauseDs, DataSet TableDs, int OrgId)
    {
      string str1 = "";
      DataColumnCollection innerlist = dtExcelData.Tables[0].Columns;
      DataSet ds = new DataSet();
      DataTable Dt = new DataTable();
      foreach (DataColumn dc in dtExcelData.Tables[0].Columns)
      {
        Dt.Columns.Add(new DataColumn(dc.ColumnName, typeof(string)));
      }
      DataColumn PSID = new DataColumn("ParticipantSourceId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(PSID);
      DataColumn PSTID = new DataColumn("ParticipantSourceTypeId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(PSTID);
      DataColumn SetupId = new DataColumn("SetupId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(SetupId);
      DataColumn CauseId = new DataColumn("CauseId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(CauseId);
      DataColumn DeptId = new DataColumn("DeptId", typeof(string));
      PSID.DefaultValue = "0";
      Dt.Columns.Add(DeptId);

      foreach (DataRow dr in dtExcelData.Tables[0].Rows)
      {
        // The added id columns get their defaults, with ParticipantSourceId set to "0", until a
        // lookup fills them.
        Dt.Rows.Add(dr.ItemArray);
      }
      for (int i = 0; i < Dt.Rows.Count; i++)
      {
        string Code = Dt.Rows[i]["Code"].ToString();
        Code = Code.Replace("'", "''");
        string Type = Dt.Rows[i]["Type"].ToString();
        Type = Type.Replace("'", "''");
        string Name = Dt.Rows[i]["Name"].ToString();
        Name = Name.Replace("'", "''");
        if (Type == "Dependent")
        {
          DataRow[] dr = CodeDs.Tables[0].Select("Code = '" + Code + "' and Name = '" + Name + "' ");
          // DeptId is filled only for a non-empty code with a match, taken from the matched row's
          // sixth field.
          if (Code != "" && dr.Length != 0)
          {
            Dt.Rows[i]["DeptId"] = dr[0].ItemArray[5];
          }

          if (dr.Length != 0 && Code == dr[0].ItemArray[1].ToString().Trim())
          {
            Dt.Rows[i]["ParticipantSourceId"] = dr[0].ItemArray[3];
          }
        }
        else
        {
          // Non-dependent rows are resolved by Code alone, using the first matching row.
          DataRow[] dr = CodeDs.Tables[0].Select("Code = '" + Code + "'");
          if (Code != "" && dr.Length != 0)
          {
            Dt.Rows[i]["DeptId"] = dr[0].ItemArray[5];
          }

          if (dr.Length != 0 && Code == dr[0].ItemArray[1].ToString().Trim())
          {
            Dt.Rows[i]["ParticipantSourceId"] = dr[0].ItemArray[0];
          }
        }
        string TYpes = Dt.Rows[i]["Type"].ToString();
        TYpes = TYpes.Replace("'", "''");
        DataRow[] drs = TypeDs.Tables[0].Select("Title = '" + TYpes + "'");
        if (drs.Length != 0 && TYpes == drs[0].ItemArray[1].ToString().Trim())
        {
          Dt.Rows[i]["ParticipantSourceTypeId"] = drs[0].ItemArray[0];
        }
        string VisitPurpose = Dt.Rows[i]["VisitPurpose"].ToString();
        VisitPurpose = VisitPurpose.Replace("'", "''");
        // The visit purpose is matched case-insensitively to set CauseId, as in the OPD merge.
        DataRow[] dra = CauseDs.Tables[0].Select("Title = '" + VisitPurpose.ToUpper() + "'");
        if (dra.Length != 0 && VisitPurpose.ToUpper() == dra[0].ItemArray[1].ToString().Trim().ToUpper())
        {
          Dt.Rows[i]["CauseId"] = dra[0].ItemArray[0];
        }
        // SetupId comes from IdHelper.GetIntIdForOrg with the organisation and the constant 8,
        // exactly as in meargeDataTable.
        Dt.Rows[i]["SetupId"] = IdHelper.GetIntIdForOrg(OrgId, 8);
      }
      if (str1 == "")
      {
        ds.Tables.Add(Dt);
        // ImportTestExcel reads these two keys, so it needs a successful ValidateTest earlier in
        // the same session.
        HttpContext.Session.SetObject("DetailDs", ds);
        HttpContext.Session.SetObject("TestOPD", TableDs);
      }

      return str1;
    }
    /// <summary>
    /// Reads the scale stored in bits 16 to 23 of the decimal's flags word. 98.60m gives 2 and
    /// 98.600m gives 3, because trailing zeros parsed from text are kept.
    /// </summary>
    private int GetDecimalPlaces(decimal number)
    {
      number = Math.Abs(number);
      int[] bits = decimal.GetBits(number);
      int scale = (bits[3] >> 16) & 0xFF;
      return scale;
    }
    private int GetDecimalPlacesspo2(string numberStr)
    {
      // If the string contains a decimal point
      if (numberStr.Contains("."))
      {
        // Split the string on the decimal point
        string[] parts = numberStr.Split('.');
        // If there's at least one part (the part after the decimal point)
        if (parts.Length > 1)
        {
          // Counts the characters after the first "."; "97.25" gives 2, and text without a point
          // returns 0 below.
          return parts[1].Length; // Return the length of the decimal part
        }
      }

      return 0; // Return 0 if no decimal point is found
    }

    /// <summary>
    /// Takes the text after the first "-", splits it on "^", and rounds the two halves into
    /// HeightMin and HeightMax, removing commas from the maximum. For example, "x-50^2,50" gives 50
    /// and 250. Blank input leaves both unchanged, and any parse failure sets both to 0.
    /// </summary>
    private void ParseHeightRange(string range)
    {
      if (string.IsNullOrWhiteSpace(range))
      {
        return;
      }

      try
      {
        // Extract the range part after the dash
        string rangePart = range.Split('-')[1];

        // Split by caret
        string[] parts = rangePart.Split('^');
        string minStr = parts[0].Trim();
        string maxStr = parts[1].Replace(",", "").Trim(); // remove comma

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
    /// Same format and fallback as ParseHeightRange, writing WeightMin and WeightMax. For example,
    /// "w-2^1,50" gives 2 and 150.
    /// </summary>
    private void ParseWeightRange(string range)
    {
      if (string.IsNullOrWhiteSpace(range))
      {
        return;
      }

      try
      {
        string rangePart = range.Split('-')[1];
        string[] parts = rangePart.Split('^');
        string minStr = parts[0].Trim();
        string maxStr = parts[1].Replace(",", "").Trim(); // remove comma

        WeightMin = (int)Math.Round(Convert.ToDouble(minStr));
        WeightMax = (int)Math.Round(Convert.ToDouble(maxStr));
      }
      catch
      {
        // A malformed weight range sets both limits to 0, so any positive weight then fails
        // validation.
        WeightMin = 0;
        WeightMax = 0;
      }
    }

    /// <summary>
    /// Returns the trimmed cell text, or an empty string when the column is missing. A DBNull cell
    /// also yields an empty string, which makes the caller leave that vital out.
    /// </summary>
    internal static string GetTrimmedCell(DataTable dt, int rowIndex, string columnName)
    {
      if (!dt.Columns.Contains(columnName))
      {
        return "";
      }
      return dt.Rows[rowIndex][columnName]?.ToString().Trim() ?? "";
    }

    /// <summary>
    /// Same logic as GetTrimmedCell; this copy is used by ImportOPDWithOutMedicine.
    /// </summary>
    internal static string GetTrimmedCellText(DataTable dt, int rowIndex, string columnName)
    {
      if (!dt.Columns.Contains(columnName))
      {
        return "";
      }
      return dt.Rows[rowIndex][columnName]?.ToString().Trim() ?? "";
    }
  }
}
