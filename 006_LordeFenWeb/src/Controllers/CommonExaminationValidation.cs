/*
 * Checks every row of an examination sheet before import and reports each fault with its sheet
 * line. The DataSet overload takes the first table, or an empty one. The DataTable overload walks
 * the rows, collects each row's faults from fixed checks and, when an entry type is given, from
 * MedicalValidationService rules, then builds a workbook of the faulty rows.
 * AssignAppointmentToDoctor stands apart: it saves through PeriodicFreezeAllDB and reads the id
 * from the first cell.
 */
using System.Data;
using ClosedXML.Excel;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// What an examination sheet is checked for: its examination type, organisation, entry type and setup group.
    /// </summary>
    public class ValidateExaminationDetail
    {
        public short ExaminationTypeId { get; set; }
        public short OrgId { get; set; }
        public int Type { get; set; }
        public string EntryType { get; set; }
        public int SetupGroupId { get; set; }
        public int LocationId { get; set; }
        public bool IsMandatoryDoctor { get; set; }
    }

    /// <summary>
    /// Checks the rows of an examination sheet before import. The answer's Value holds ErrorList
    /// (one "Line No n - ..." line per fault, as the import screens read line numbers) and ExcelBase64 (the faulty rows with their faults, as a workbook).
    /// </summary>
    public partial class CommonExaminationValidation
    {
        /// <summary>
        /// Derives from the namespace-level detail type without adding members, so its instances
        /// pass wherever that type is expected.
        /// </summary>
        public class ValidateExaminationDetail : LordeFen.Web.Controllers.ValidateExaminationDetail
        {
        }

        public enum ValidateExaminationType
        {
            Provider = -1
        }

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IConfiguration configuration;
        private readonly IRuleEngineProvider ruleEngineProvider;

        public CommonExaminationValidation(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> appSettings, IConfiguration configuration, IHttpContextAccessor context, IRuleEngineProvider ruleEngineProvider)
        {
            this.strConnectionString = strConnectionString;
            this.appSettings = appSettings;
            this.configuration = configuration;
            this.ruleEngineProvider = ruleEngineProvider;
        }

        public Task<JsonResult> ValidateExaminationAllDetails(DataSet ds, LordeFen.Web.Controllers.ValidateExaminationDetail detail)
        {
            // A null or table-less DataSet becomes an empty table, which has no rows and so yields
            // an empty ErrorList and ExcelBase64.
            return ValidateExaminationAllDetails(ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable(), detail);
        }

        public async Task<JsonResult> ValidateExaminationAllDetails(DataTable dt, LordeFen.Web.Controllers.ValidateExaminationDetail detail)
        {
            var errors = new List<string>();
            var faultyRows = new Dictionary<int, List<string>>();
            var validationService = new MedicalValidationService(ruleEngineProvider);
            // Codes compare case-insensitively after trimming, so "e01" after "E01" is reported as
            // repeated. Blank codes never enter the set.
            var seenCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                var rowErrors = new List<string>();
                // Without an EmployeeCode column every row is reported as missing its code.
                string code = dt.Columns.Contains("EmployeeCode") ? row["EmployeeCode"].ToString().Trim() : "";
                if (code == "")
                    rowErrors.Add("Employee Code is required.");
                else if (!seenCodes.Add(code))
                    rowErrors.Add($"Employee Code '{code}' is repeated in the sheet.");
                // The doctor check runs only when the detail demands one. A missing Doctor column
                // then fails every row.
                if (detail.IsMandatoryDoctor && (!dt.Columns.Contains("Doctor") || row["Doctor"].ToString().Trim() == ""))
                    rowErrors.Add("Doctor is required.");
                // Rule checks run only for a non-empty entry type. Each column of the row,
                // EmployeeCode included, goes in as a test parameter under its column name.
                if (!string.IsNullOrEmpty(detail.EntryType))
                {
                    var request = new MedicalRequestValidation
                    {
                        TargetGroup = dt.Columns.Contains("TargetGroup") ? row["TargetGroup"].ToString() : "",
                        TestParameters = dt.Columns.Cast<DataColumn>().Select(c => new TestParameterValidation { Name = c.ColumnName, Value = row[c].ToString() }).ToList()
                    };
                    rowErrors.AddRange(await validationService.ValidateAsync(detail.EntryType, request));
                }
                if (rowErrors.Count > 0)
                {
                    faultyRows[i] = rowErrors;
                    // i counts from 0 and the sheet's first line is its header, so the first data
                    // row is reported as Line No 2.
                    errors.AddRange(rowErrors.Select(e => $"Line No {i + 2} - {e}"));
                }
            }
            // No workbook is built when every row passes.
            string excelBase64 = faultyRows.Count > 0 ? FaultyRowsWorkbook(dt, faultyRows) : "";
            return new JsonResult(new { ErrorList = string.Join("<br>", errors), ExcelBase64 = excelBase64 });
        }

        public Task<JsonResult> ValidateContractorExaminationAllDetails(DataSet ds, LordeFen.Web.Controllers.ValidateExaminationDetail detail)
        {
            return ValidateExaminationAllDetails(ds, detail);
        }

        /// <summary>
        /// Saves the doctors and SPOCs named on the examination; answers the id the save reports, 0 if none.
        /// </summary>
        public async Task<int> AssignAppointmentToDoctor(Examination examination)
        {
            DataSet ds = await new PeriodicFreezeAllDB(strConnectionString, appSettings, configuration).LoadSaveAssignDoctor(examination);
            // An answer without tables or rows counts as 0, as does a first cell that is not an
            // int.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return 0;
            return int.TryParse(ds.Tables[0].Rows[0][0].ToString(), out int result) ? result : 0;
        }

        /// <summary>
        /// Lays out the faulty rows under the sheet's own headers and adds a last Error column
        /// holding each row's faults joined by spaces.
        /// </summary>
        private static string FaultyRowsWorkbook(DataTable dt, Dictionary<int, List<string>> faultyRows)
        {
            using var workbook = new XLWorkbook();
            var sheet = workbook.Worksheets.Add("Errors");
            for (int c = 0; c < dt.Columns.Count; c++)
                sheet.Cell(1, c + 1).Value = dt.Columns[c].ColumnName;
            sheet.Cell(1, dt.Columns.Count + 1).Value = "Error";
            // Data starts on row 2 beneath the header, one row per faulty sheet row, with every
            // value written as text.
            int line = 2;
            foreach (var fault in faultyRows)
            {
                for (int c = 0; c < dt.Columns.Count; c++)
                    sheet.Cell(line, c + 1).Value = dt.Rows[fault.Key][c].ToString();
                sheet.Cell(line, dt.Columns.Count + 1).Value = string.Join(" ", fault.Value);
                line++;
            }
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            // The saved workbook is returned as base64 so it can travel inside the JSON answer.
            return Convert.ToBase64String(stream.ToArray());
        }
    }
}
