/*
 * Saves and lists MHI scores and categories through stored procedures, and turns uploaded sheets
 * into typed rows before they are saved in bulk. An upload goes through one of the
 * ConvertAndValidate methods, which use ReadSheet to skip blank rows, read each column by a space-
 * and case-insensitive name, and collect line-numbered errors alongside the parsed rows; the
 * caller then passes the rows to a bulk method, where BulkParameters serialises them with RowsXml
 * into the @rXml parameter. Single saves return an id parsed by ToInt, some wrapped by SaveResult
 * into a status and message, and bulk assignments return the procedure's first result row through
 * BulkResponse.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Business.WellnessBE.SurveyBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.Wellness
{
    /// <summary>
    /// MHI scores and categories: single entries, listings, and the bulk sheets (scores, categories, survey values).
    /// Bulk rows go to the procedures as XML, one "Row" element a row with its fields as children.
    /// </summary>
    public partial class ProgramMHIScoreDA
    {
        /// <summary>
        /// Sends the raw readings of one employee for one round group; the scalar reply is parsed
        /// by ToInt, so a missing or non-numeric reply becomes 0.
        /// </summary>
        public async Task<int> AddOrUpdateMHIScore(ProgramMHIScoreRequest request)
        {
            return ToInt(await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pMHIScoreAddOrUpdate]", CommandType.StoredProcedure,
                P("@rOrgId", SqlDbType.SmallInt, request.OrgId), P("@rEmployeeId", SqlDbType.BigInt, request.EmployeeId),
                P("@rEmployeeSourceTypeId", SqlDbType.Int, request.EmployeeSourceTypeId), P("@rRoundGroupId", SqlDbType.Int, request.RoundGroupId),
                P("@rInsertType", SqlDbType.SmallInt, request.InsertType), P("@rBMI", SqlDbType.Decimal, request.BMI),
                P("@rSystolicBP", SqlDbType.Decimal, request.SystolicBP), P("@rDiastolicBP", SqlDbType.Decimal, request.DiastolicBP),
                P("@rHBA1C", SqlDbType.Decimal, request.HBA1C), P("@rLDL", SqlDbType.Decimal, request.LDL),
                P("@rStress", SqlDbType.Decimal, request.Stress), P("@rLifestyle", SqlDbType.Decimal, request.Lifestyle),
                P("@rUserId", SqlDbType.BigInt, request.UserId), P("@rLocationId", SqlDbType.Int, request.LocationId)));
        }

        /// <summary>
        /// Same shape as AddOrUpdateMHIScore, but with a SmallInt score per measure instead of
        /// decimal readings.
        /// </summary>
        public async Task<int> AddOrUpdateMHICategory(ProgramMHICategoryRequest request)
        {
            return ToInt(await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pMHICategoryAddOrUpdate]", CommandType.StoredProcedure,
                P("@rOrgId", SqlDbType.SmallInt, request.OrgId), P("@rEmployeeId", SqlDbType.BigInt, request.EmployeeId),
                P("@rEmployeeSourceTypeId", SqlDbType.Int, request.EmployeeSourceTypeId), P("@rRoundGroupId", SqlDbType.Int, request.RoundGroupId),
                P("@rInsertType", SqlDbType.SmallInt, request.InsertType), P("@rBMIScore", SqlDbType.SmallInt, request.BMIScore),
                P("@rHBA1CScore", SqlDbType.SmallInt, request.HBA1CScore), P("@rLDLScore", SqlDbType.SmallInt, request.LDLScore),
                P("@rBPScore", SqlDbType.SmallInt, request.BPScore), P("@rStressScore", SqlDbType.SmallInt, request.StressScore),
                P("@rLifestyleScore", SqlDbType.SmallInt, request.LifestyleScore),
                P("@rUserId", SqlDbType.BigInt, request.UserId), P("@rLocationId", SqlDbType.Int, request.LocationId)));
        }

        /// <summary>
        /// Paged, sorted listing; all filters and paging values come from SearchParameters.
        /// </summary>
        public async Task<List<ProgramMHIScoreResponse>> EmployeeMHIScoreList(ProgramMHIScoreSearch search)
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramMHIScoreResponse>("[sWellness].[pEmployeeMHIScoreListGet]", CommandType.StoredProcedure, SearchParameters(search))).ToList();
        }

        /// <summary>
        /// Both dropdown listings share ProgramSearchParameters; the rows are mapped straight onto
        /// SelectListItem.
        /// </summary>
        public async Task<List<SelectListItem>> ListProgramByCategory(ProgramSearchRequest request)
        {
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sWellness].[pProgramByCategoryGet]", CommandType.StoredProcedure, ProgramSearchParameters(request))).ToList();
        }

        public async Task<List<SelectListItem>> ListLocationByUser(ProgramSearchRequest request)
        {
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sWellness].[pLocationByUserGet]", CommandType.StoredProcedure, ProgramSearchParameters(request))).ToList();
        }

        /// <summary>
        /// Saves one participant's raw readings; answers (1, message) when saved, else (0, message).
        /// </summary>
        public async Task<Tuple<int, string>> MHIScoreUpdationAddOrUpdate(MHIScoreUpdation updation)
        {
            // The scalar reply is parsed by ToInt, and any reply that is not a positive integer,
            // including 0 from an unreadable reply, is reported as not saved by SaveResult.
            int id = ToInt(await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pMHIScoreUpdationAddOrUpdate]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.Int, updation.Id), P("@rParticipantSourceId", SqlDbType.BigInt, updation.ParticipantSourceId),
                P("@rParticipantSourceTypeId", SqlDbType.SmallInt, updation.ParticipantSourceTypeId), P("@rRoundGroupId", SqlDbType.Int, updation.RoundGroupId),
                P("@rBMI", SqlDbType.Decimal, updation.BMI), P("@rHBA1C", SqlDbType.Decimal, updation.HBA1C), P("@rLDL", SqlDbType.Decimal, updation.LDL),
                P("@rBPSystolic", SqlDbType.Decimal, updation.BPSystolic), P("@rBPDiastolic", SqlDbType.Decimal, updation.BPDiastolic),
                P("@rStress", SqlDbType.Decimal, updation.Stress), P("@rLifeStyle", SqlDbType.Decimal, updation.LifeStyle),
                P("@rLocationId", SqlDbType.Int, updation.LocationId), P("@rInsertType", SqlDbType.SmallInt, updation.InsertType),
                P("@rLastUpdateType", SqlDbType.SmallInt, updation.LastUpdateType)));
            return SaveResult(id);
        }

        public async Task<Tuple<int, string>> MHICategoryUpdationAddUpdate(MHICategoryUpdation updation)
        {
            // Mirrors MHIScoreUpdationAddOrUpdate with SmallInt category values in place of
            // decimal readings, and reports through the same SaveResult rule.
            int id = ToInt(await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pMHICategoryUpdationAddOrUpdate]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.Int, updation.Id), P("@rParticipantSourceId", SqlDbType.BigInt, updation.ParticipantSourceId),
                P("@rParticipantSourceTypeId", SqlDbType.SmallInt, updation.ParticipantSourceTypeId), P("@rRoundGroupId", SqlDbType.Int, updation.RoundGroupId),
                P("@rBMICategory", SqlDbType.SmallInt, updation.BMICategory), P("@rHBA1CCategory", SqlDbType.SmallInt, updation.HBA1CCategory),
                P("@rLDLCategory", SqlDbType.SmallInt, updation.LDLCategory), P("@rBPCategory", SqlDbType.SmallInt, updation.BPCategory),
                P("@rStressCategory", SqlDbType.SmallInt, updation.StressCategory), P("@rLifeStyleCategory", SqlDbType.SmallInt, updation.LifeStyleCategory),
                P("@rLocationId", SqlDbType.Int, updation.LocationId), P("@rInsertType", SqlDbType.SmallInt, updation.InsertType),
                P("@rLastUpdateType", SqlDbType.SmallInt, updation.LastUpdateType)));
            return SaveResult(id);
        }

        public async Task<List<MHICategoryUpdation>> GetMHIScoreCategoryList(ProgramMHIScoreSearch search)
        {
            // Uses the same search parameters as the score listings.
            return (await clConnObj.ExecuteSQLAsync<MHICategoryUpdation>("[sWellness].[pMHICategoryUpdationListGet]", CommandType.StoredProcedure, SearchParameters(search))).ToList();
        }

        public async Task<List<MHIScoreUpdation>> GetMHIScoreUpdationList(ProgramMHIScoreSearch search)
        {
            return (await clConnObj.ExecuteSQLAsync<MHIScoreUpdation>("[sWellness].[pMHIScoreUpdationListGet]", CommandType.StoredProcedure, SearchParameters(search))).ToList();
        }

        public async Task<MHIScoreUpdationWithCategory> GetMHIScoreUpdation(int id)
        {
            // Only the first row is kept; when no row comes back the default value is returned.
            return (await clConnObj.ExecuteSQLAsync<MHIScoreUpdationWithCategory>("[sWellness].[pMHIScoreUpdationGet]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.Int, id))).FirstOrDefault();
        }

        public Task<DataSet> GetAllEmployeeOfLocation(SearchEmployeeCodeForExport search)
        {
            // Returns the procedure's DataSet as it comes, without mapping it to a type.
            return clConnObj.getDataSetAsync("[sWellness].[pEmployeeOfLocationGet]", CommandType.StoredProcedure,
                P("@rLocationId", SqlDbType.Int, search.LocationId), P("@rOrgId", SqlDbType.SmallInt, search.OrgId));
        }

        /// <summary>
        /// Score rows go as XML; the procedure's scalar is parsed to an int, 0 when it is not a
        /// number.
        /// </summary>
        public async Task<int> AddOrUpdateMHIScoreUpdationBulk(ImportBulkMHIScoreRequest request, List<ImportBulkMHIScore> rows)
        {
            return ToInt(await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pMHIScoreUpdationBulkAddOrUpdate]", CommandType.StoredProcedure, BulkParameters(request, rows)));
        }

        /// <summary>
        /// Same rows and parameters as AddOrUpdateMHIScoreUpdationBulk, but this procedure answers
        /// with a result row, so BulkResponse is used instead of ToInt.
        /// </summary>
        public Task<ImportBulkMHIScoreResponse> AddOrUpdateMHIScoreCategoryBulk(ImportBulkMHIScoreRequest request, List<ImportBulkMHIScore> rows)
        {
            return BulkResponse("[sWellness].[pMHIScoreCategoryBulkAddOrUpdate]", BulkParameters(request, rows));
        }

        /// <summary>
        /// Category rows hold the category cells as text, and these go into the XML unchanged.
        /// </summary>
        public async Task<int> AddOrUpdateMHICategoryUpdationBulk(ImportBulkMHIScoreRequest request, List<ImportBulkMHIScoreCategory> rows)
        {
            return ToInt(await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pMHICategoryUpdationBulkAddOrUpdate]", CommandType.StoredProcedure, BulkParameters(request, rows)));
        }

        public Task<ImportBulkMHIScoreResponse> AssignMHIProgramCategoryBulk(ImportBulkMHIScoreRequest request, List<ImportBulkMHIScoreCategory> rows)
        {
            return BulkResponse("[sWellness].[pMHIProgramCategoryBulkAssign]", BulkParameters(request, rows));
        }

        /// <summary>
        /// Survey rows use the same XML and parameter set as the other bulk saves.
        /// </summary>
        public async Task<int> AddOrUpdateMHIScoreThroughSurvey(ImportBulkMHIScoreRequest request, List<ImportBulkMHISurvey> rows)
        {
            return ToInt(await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pMHIScoreThroughSurveyAddOrUpdate]", CommandType.StoredProcedure, BulkParameters(request, rows)));
        }

        public Task<ImportBulkMHIScoreResponse> AssignMHIProgramCategorySurveyBulk(ImportBulkMHIScoreRequest request, List<ImportBulkMHISurvey> rows)
        {
            return BulkResponse("[sWellness].[pMHIProgramCategorySurveyBulkAssign]", BulkParameters(request, rows));
        }

        public Task<ImportBulkMHIScoreResponse> UpdateMHIScoreFromExamination(BulkMHIFromExaminationIn request)
        {
            // Not a sheet upload: the examination id goes as VarChar and no XML is sent, yet the
            // reply is read the same way through BulkResponse.
            return BulkResponse("[sWellness].[pUpdateMHIScoreFromExamination]", new[]
            {
                P("@rOrgId", SqlDbType.SmallInt, request.OrgId), P("@rExaminationId", SqlDbType.VarChar, request.ExaminationId),
                P("@rInsertType", SqlDbType.SmallInt, request.InsertType), P("@rUserId", SqlDbType.BigInt, request.UserId),
                P("@rLocationId", SqlDbType.Int, request.LocationId), P("@rRoundGroupId", SqlDbType.Int, request.RoundGroupId)
            });
        }

        public Task<DataSet> LoadRoundGroupMaster(AssignHealthPackage request)
        {
            // Returns the DataSet untouched; LocationId goes as VarChar for this procedure.
            return clConnObj.getDataSetAsync("[sWellness].[pRoundGroupMasterGet]", CommandType.StoredProcedure,
                P("@rOrgId", SqlDbType.SmallInt, request.OrgId), P("@rSetupGroupId", SqlDbType.Int, request.SetupGroupId),
                P("@rLocationId", SqlDbType.VarChar, request.LocationId));
        }

        /// <summary>
        /// Reads a score sheet: EmployeeCode and the BMI, SystolicBP, DiastolicBP, HBA1C, LDL, Stress, LifeStyle values (blank = none).
        /// </summary>
        public static BulkImportResult<ImportBulkMHIScore> ConvertAndValidateMHIScore(DataTable table)
        {
            // Every measure is read with Number, so blank cells become null and unreadable text
            // adds a line error; the EmployeeCode selector lets ReadSheet check presence and
            // repeats.
            return ReadSheet(table, (row, line, errors) => new ImportBulkMHIScore
            {
                EmployeeCode = Text(row, "EmployeeCode"),
                BMI = Number(row, "BMI", line, errors),
                SystolicBP = Number(row, "SystolicBP", line, errors),
                DiastolicBP = Number(row, "DiastolicBP", line, errors),
                HBA1C = Number(row, "HBA1C", line, errors),
                LDL = Number(row, "LDL", line, errors),
                Stress = Number(row, "Stress", line, errors),
                LifeStyle = Number(row, "LifeStyle", line, errors)
            }, r => r.EmployeeCode);
        }

        /// <summary>
        /// Reads a category sheet: EmployeeCode and the category names of each measure.
        /// </summary>
        public static BulkImportResult<ImportBulkMHIScoreCategory> ConvertAndValidateMHIScoreThroughCategory(DataTable table)
        {
            // Categories are read with Text only, so any text is accepted at this stage and no
            // per-cell error is raised.
            return ReadSheet(table, (row, line, errors) => new ImportBulkMHIScoreCategory
            {
                EmployeeCode = Text(row, "EmployeeCode"),
                HBA1CCategory = Text(row, "HBA1CCategory"),
                LDLCategory = Text(row, "LDLCategory"),
                BMICategory = Text(row, "BMICategory"),
                BPCategory = Text(row, "BPCategory"),
                StressCategory = Text(row, "StressCategory"),
                LifestyleCategory = Text(row, "LifestyleCategory")
            }, r => r.EmployeeCode);
        }

        /// <summary>
        /// Reads a survey sheet: EmployeeCode, Stress and LifeStyle.
        /// </summary>
        public static BulkImportResult<ImportBulkMHISurvey> ConvertAndValidateMHIScoreThroughSurvey(DataTable table)
        {
            // Only the two survey measures are parsed; any other columns in the sheet are ignored.
            return ReadSheet(table, (row, line, errors) => new ImportBulkMHISurvey
            {
                EmployeeCode = Text(row, "EmployeeCode"),
                Stress = Number(row, "Stress", line, errors),
                LifeStyle = Number(row, "LifeStyle", line, errors)
            }, r => r.EmployeeCode);
        }

        /// <summary>
        /// Generic sheet reader: read turns a row into T and may append errors, and code picks the
        /// employee code used for the required and repeat checks.
        /// </summary>
        private static BulkImportResult<T> ReadSheet<T>(DataTable table, Func<DataRow, int, List<string>, T> read, Func<T, string> code)
        {
            var result = new BulkImportResult<T>();
            // Without an EmployeeCode column nothing is read: the result holds just this error and
            // no rows.
            if (ColumnOf(table, "EmployeeCode") == null)
            {
                result.Errors.Add("Employee Code column is missing.");
                return result;
            }
            // Case-insensitive set, so 'e01' after 'E01' is reported as repeated.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                // Rows whose every cell is null, DBNull or whitespace are skipped silently; they
                // are not counted as data and raise no missing-code error.
                if (row.ItemArray.All(v => v == null || v == DBNull.Value || v.ToString().Trim() == ""))
                    continue;
                int line = i + 2;
                T item = read(row, line, result.Errors);
                string employeeCode = code(item);
                if (string.IsNullOrEmpty(employeeCode))
                    result.Errors.Add($"Line No: {line} - Employee Code is required.");
                else if (!seen.Add(employeeCode))
                    result.Errors.Add($"Line No: {line} - Employee Code '{employeeCode}' is repeated.");
                // Rows are kept even when they raised errors, so Data and Errors must be read
                // together; a row with a repeated code is still added.
                result.Data.Add(item);
            }
            // The empty-file message is added only when no row was read and no other error exists,
            // e.g. a sheet with headers and only blank rows.
            if (result.Data.Count == 0 && result.Errors.Count == 0)
                result.Errors.Add("No data available in file");
            return result;
        }

        private static DataColumn ColumnOf(DataTable table, string name)
        {
            // Spaces in the header are removed before a case-insensitive compare, so 'Employee
            // Code' and 'employeecode' both match 'EmployeeCode'; the first such column wins.
            return table.Columns.Cast<DataColumn>().FirstOrDefault(c => string.Equals(c.ColumnName.Replace(" ", ""), name, StringComparison.OrdinalIgnoreCase));
        }

        private static string Text(DataRow row, string name)
        {
            DataColumn column = ColumnOf(row.Table, name);
            // A missing column and a DBNull cell both give an empty string; other values come back
            // as trimmed text.
            return column == null || row[column] == DBNull.Value ? string.Empty : row[column].ToString().Trim();
        }

        private static decimal? Number(DataRow row, string name, int line, List<string> errors)
        {
            string text = Text(row, name);
            // Blank means no value: null is returned and no error is recorded.
            if (text == string.Empty)
                return null;
            // Invariant culture with NumberStyles.Number accepts a sign, a '.' decimal point and
            // ',' thousands separators, so '1,234.5' reads as 1234.5.
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value))
                return value;
            // Unparseable text is reported with its line and column name and yields null, and
            // ReadSheet still adds the row to Data.
            errors.Add($"Line No: {line} - {name} '{text}' is not a number.");
            return null;
        }

        private SqlParameter[] SearchParameters(ProgramMHIScoreSearch search)
        {
            // Parameter set shared by the three list methods that take a ProgramMHIScoreSearch,
            // covering filters, paging, sort column and direction, and a free-text search.
            return new[]
            {
                P("@rEmployeeId", SqlDbType.BigInt, search.EmployeeId), P("@rOrgId", SqlDbType.SmallInt, search.OrgId),
                P("@rRoundGroupId", SqlDbType.Int, search.RoundGroupId), P("@rProgramId", SqlDbType.Int, search.ProgramId),
                P("@rPriorityId", SqlDbType.Int, search.PriorityId), P("@rDepartmentId", SqlDbType.Int, search.DepartmentId),
                P("@rLocationId", SqlDbType.VarChar, search.LocationId), P("@rInsertType", SqlDbType.SmallInt, search.InsertType),
                P("@rUserId", SqlDbType.BigInt, search.UserId), P("@rPageIndex", SqlDbType.Int, search.pageindex),
                P("@rPageSize", SqlDbType.Int, search.PageSize), P("@rSortColumnName", SqlDbType.VarChar, search.SortColumnName),
                P("@rIsAscendingOrder", SqlDbType.Bit, search.IsAscendingOrder), P("@rGlobalSearch", SqlDbType.NVarChar, search.GlobalSearch)
            };
        }

        private SqlParameter[] ProgramSearchParameters(ProgramSearchRequest request)
        {
            // Shared by ListProgramByCategory and ListLocationByUser.
            return new[]
            {
                P("@rCategoryId", SqlDbType.Int, request.CategoryId), P("@rLocationId", SqlDbType.Int, request.LocationId),
                P("@rOrgId", SqlDbType.SmallInt, request.OrgId), P("@rUserId", SqlDbType.BigInt, request.UserId)
            };
        }

        private SqlParameter[] BulkParameters<T>(ImportBulkMHIScoreRequest request, List<T> rows)
        {
            // Shared by all sheet-based bulk calls: the rows become the @rXml value through
            // RowsXml, and the remaining values come from the request.
            return new[]
            {
                P("@rXml", SqlDbType.Xml, RowsXml(rows)), P("@rInsertType", SqlDbType.SmallInt, request.InsertType),
                P("@rOrgId", SqlDbType.SmallInt, request.OrgId), P("@rUserId", SqlDbType.BigInt, request.UserId),
                P("@rLocationId", SqlDbType.Int, request.LocationId), P("@rLastUpdateType", SqlDbType.SmallInt, request.LastUpdateType),
                P("@rRoundGroupId", SqlDbType.Int, request.RoundGroupId)
            };
        }

        /// <summary>
        /// The rows as "Rows/Row" XML, each public property a child element (null values left out).
        /// </summary>
        public static string RowsXml<T>(IEnumerable<T> rows)
        {
            // Reflection over T's public properties, read once and reused for every row.
            var properties = typeof(T).GetProperties();
            // Null values are left out, so a row with EmployeeCode 'E1', BMI 24.5 and the rest
            // null gives a Row with only EmployeeCode and BMI elements holding 'E1' and '24.5';
            // invariant conversion keeps '.' as the decimal point, and an empty list gives '<Rows
            // />'.
            return new XElement("Rows", rows.Select(r => new XElement("Row", properties
                .Select(p => new { p.Name, Value = p.GetValue(r) })
                .Where(v => v.Value != null)
                .Select(v => new XElement(v.Name, Convert.ToString(v.Value, CultureInfo.InvariantCulture)))))).ToString(SaveOptions.DisableFormatting);
        }

        private async Task<ImportBulkMHIScoreResponse> BulkResponse(string procedure, SqlParameter[] parameters)
        {
            var result = await clConnObj.ExecuteSQLAsync<ImportBulkMHIScoreResponse>(procedure, CommandType.StoredProcedure, parameters);
            // Answers the first result row, or a new default response when the result is null or
            // empty, so callers never receive null.
            return result?.FirstOrDefault() ?? new ImportBulkMHIScoreResponse();
        }

        private SqlParameter P(string name, SqlDbType type, object value)
        {
            // Short form used throughout this part; each parameter is built by a fresh clConn.
            return clConnObj.GetSqlParam(name, type, value);
        }

        private static int ToInt(string value)
        {
            // Any text that is not an int, including null, gives 0, e.g. '42' gives 42 and 'abc'
            // gives 0.
            return int.TryParse(value, out int result) ? result : 0;
        }

        private static Tuple<int, string> SaveResult(int id)
        {
            // Only ids above 0 count as saved; 0 and negative replies map to (0, failure message).
            return id > 0 ? Tuple.Create(1, "Record saved successfully") : Tuple.Create(0, "Couldn't save record");
        }
    }
}
