/*
 * Validates an uploaded examination spreadsheet and, when no problem is found, hands it to
 * MergeDataTable. The first posted file is saved under the web root's upload folder, read into a
 * DataSet, checked row by row against a parameter template and lookup lists from the database,
 * then deleted. Problems are collected in one string, and the merge runs only if that string is
 * still empty after validation. A positive ImportExaminationMAXLimit form value selects the first
 * validation pass; otherwise column-count bands cap the row count before a second, similar pass.
 * Every return path serializes the string to JSON, encrypts it with EncryptAPIData_unicode and
 * wraps it in CommonDataOut.
 */
#nullable disable
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using DataTable = System.Data.DataTable;
using System.Text.Json;
using System.Linq;

namespace LordeFen.Web.Controllers
{
    public partial class DocumentSearchController : ControllerBase
    {
        /// <summary>
        /// Takes no bound parameters. Everything comes from Request.Form: the numeric fields
        /// ImportExaminationMAXLimit, OrgId, LocationId and UserId, plus at least one posted file.
        /// The returned CommonDataOut carries the real outcome only inside its encrypted Data
        /// string, because the status fields are set the same way on every path.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ValidateExaminationDetails()
        {
            // strres is the single accumulator for the whole request. Most checks append "... on
            // line N !<br/>" fragments. A few checks assign instead, which replaces what was
            // collected so far. After validation, an empty value is the only condition under which
            // MergeDataTable is called.
            string strres = "";
            // _OrgId is copied out of the file branch because OrgId is scoped inside that branch,
            // while the merge call after it needs the organisation. It stays 0 when no file was
            // posted or when form parsing throws before the assignment.
            int _OrgId = 0;
            // _uploadedPath is set only after the upload call returns. The catch block therefore
            // deletes a file only when this request got as far as saving one, and does nothing
            // when the exception comes from form parsing.
            string _uploadedPath = null;
            try
            {
                Dictionary<string, string> res = new();

                // These sets are declared outside the file branch because MergeDataTable takes all
                // of them after the branch ends. Any set that the chosen validation pass does not
                // load reaches the merge as the new, empty DataSet created here.
                DataSet TableDs = new DataSet();
                DataSet ListDs = new DataSet();
                DataSet CodeDs = new DataSet();
                DataSet LocationDs = new DataSet();
                DataSet SetupDs = new DataSet();
                DataSet NatureDs = new DataSet();
                DataSet dtExcelData = new DataSet();
                DataSet MedicalDs = new DataSet();
                DataSet ProcessDs = new DataSet();
                DataSet GenderDs = new DataSet();
                DataSet ContractorDs = new DataSet();
                DataSet TargetGroupDs = new DataSet();
                DataSet ColorVisionDs = new DataSet();
                DataSet RemarkDs = new DataSet();
                // ExaminationTypeId is fixed at 2 for this endpoint. It is passed both to
                // GetSetup, when setups are loaded for the sheet's sublocations, and to
                // MergeDataTable.
                int ExaminationTypeId = 2;

                // Without a posted file, every validation step is skipped and strres stays empty.
                // Control then goes straight to the merge call with the empty sets declared above.
                if (Request.Form.Files.Count > 0)
                {
                    var keys = Request.Form.Keys;

                    // For a missing form key, Convert.ToInt32 receives an empty string and throws
                    // FormatException, which the outer catch reports as "Something went wrong". A
                    // value above 0 selects the first validation pass below. A value of 0 or below
                    // selects the column-band row limits and the second pass.
                    int ImportExaminationMAXLimit = System.Convert.ToInt32(Request.Form["ImportExaminationMAXLimit"].ToString());
                    // OrgId scopes every organisation-specific lookup below: medical data,
                    // vendors, target groups, locations, setups, test validation, assessment
                    // remarks and doctors.
                    int OrgId = System.Convert.ToInt32(Request.Form["OrgId"].ToString());
                    // LocationId is used once in each pass, together with OrgId, to load the
                    // vendor list that Contractor values must match.
                    int LocationId = System.Convert.ToInt32(Request.Form["LocationId"].ToString());
                    _OrgId = OrgId;
                    // UserId must parse as a long; otherwise the FormatException ends the request
                    // in the catch block before any file is touched.
                    long UserId = System.Convert.ToInt64(Request.Form["UserId"].ToString());
                    // The upload folder is the web root combined with the shared relative
                    // directory from CommonUploadDirectory. newPath then serves both as the upload
                    // target and as the base folder that IsPathWithinFolder checks against.
                    var relativePath = LordeFen.Core.Common.Common.CommonUploadDirectory();
                    var contentRootPath = Environment.WebRootPath;
                    var newPath = Path.Combine(contentRootPath, relativePath);
                    var uploadlocation = newPath;

                    // Only the first posted file is read. Any further files in the same form are
                    // ignored.
                    var file = Request.Form.Files[0];

                    var fileName1 = file.ContentDisposition;
                    // The name comes from the Content-Disposition header with its surrounding
                    // quotes trimmed, so a header ending in filename="exam.xlsx" yields exam.xlsx.
                    // This name can differ from IFormFile.FileName, so both names are checked for
                    // containment below.
                    var fileName = System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                    // fullPath is where the code expects the saved workbook. It is the path that
                    // is read, deleted on the early returns and at the end of the branch, and
                    // recorded for cleanup in the catch block.
                    var fullPath = Path.Combine(newPath, fileName);
                    // All three conditions must hold before anything is written: an accepted
                    // extension, a header-derived path inside the upload folder, and the same
                    // containment for file.FileName, which is the name handed to UploadImage. A
                    // name such as ..\..\web.config resolves outside the folder and fails. If any
                    // check fails, nothing is saved or validated and strres stays empty.
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName)
                        && IsPathWithinFolder(newPath, fullPath)
                        && IsPathWithinFolder(newPath, Path.Combine(newPath, file.FileName ?? string.Empty)))
                    {
                        // A Common instance is created with the controller's connection string
                        // only to perform the upload.
                        var obj = new LordeFen.Core.Common.Common(_strConnectionString, null);

                        // UploadImage receives file.FileName and the folder, not fullPath. Whether
                        // the workbook actually ended up at fullPath is therefore confirmed
                        // separately by the existence check that follows.
                        await obj.UploadImage(file.FileName, file, uploadlocation);
                        // The path is recorded right after the upload, so an exception anywhere
                        // later, including while reading the workbook or running the merge, still
                        // lets the catch block remove the file.
                        _uploadedPath = fullPath;

                        // If no file exists at fullPath, reading and validation are skipped.
                        // File.Delete near the end of the branch is still called, and it does
                        // nothing for a missing file.
                        bool blnfile = System.IO.File.Exists(fullPath);
                        if (blnfile == true)
                        {
                            DataTable dt = new DataTable();
                            // Only Tables[0] is used from here on, so rows on any other sheet of
                            // the workbook are neither validated nor merged by this method.
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(fullPath);

                            // The request ends here if the set is missing, has no tables, or has a
                            // first sheet without data rows. The file is deleted and the message
                            // returned at once, so neither validation nor the merge runs.
                            if (dtExcelData == null || dtExcelData.Tables.Count <= 0 || dtExcelData.Tables[0].Rows.Count <= 0)
                            {
                                strres = "File data not exists, Please import valid file";
                                System.IO.File.Delete(fullPath);
                                CommonDataOut commonDataOut1 = new CommonDataOut();
                                // The message is serialized to a JSON string literal before
                                // encryption, which matches how the final response at the end of
                                // the method is built.
                                commonDataOut1.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strres));
                                // strres is non-empty at this point, so StatusCode becomes 1 and
                                // StatusMessage becomes "Success". The error can only be told
                                // apart from a success through the decrypted Data.
                                commonDataOut1.StatusCode = (strres != "") ? 1 : 0;
                                commonDataOut1.StatusMessage = (strres != "") ? "Success" : strres;
                                return commonDataOut1;
                            }
                            // columns is the first sheet's header set, and every Contains check
                            // below uses it. A check for a column the sheet does not have is
                            // skipped rather than reported, unless the template marks that column
                            // as required.
                            DataColumnCollection columns = dtExcelData.Tables[0].Columns;
                            // This limit and the next one assign rather than append. When both
                            // apply, the row message replaces the column message, and either can
                            // be replaced by a later assignment in the band checks. In the first
                            // pass they survive, because ValidateImportFile's result is appended
                            // and any non-empty text then returns early.
                            if (columns.Count >= 126)
                            {
                                strres = "You can not import more then 126 columns";
                            }
                            // A sheet with 500 or more data rows is flagged here. For example, 500
                            // rows sets the message while 499 rows does not.
                            if (dtExcelData.Tables[0].Rows.Count >= 500)
                            {
                                strres = "You can not import more then 500 examination data";
                            }
                            // The two conditions together amount to ImportExaminationMAXLimit > 0.
                            // Example: with a limit of 100, a sheet of 150 rows gets the limit
                            // message, while a sheet of 80 rows runs the full first pass.
                            if (ImportExaminationMAXLimit != 0 && ImportExaminationMAXLimit > 0)
                            {
                                // The over-limit message replaces any earlier text. No per-row
                                // checks run, the file is deleted further down, and the merge is
                                // skipped because strres is no longer empty.
                                if (dtExcelData.Tables[0].Rows.Count > ImportExaminationMAXLimit)
                                {
                                    strres = "You can not import more than " + ImportExaminationMAXLimit.ToString() + " examination data";
                                }
                                else
                                {
                                    #region Common Validation
                                    // The controller's own ValidateImportFile result is appended
                                    // to whatever strres already holds. An earlier column-count or
                                    // row-count message therefore also triggers this early return,
                                    // even when ValidateImportFile itself finds nothing.
                                    strres += ValidateImportFile(dtExcelData.Tables[0]);
                                    if (!string.IsNullOrEmpty(strres))
                                    {
                                        // On failure the workbook is removed before returning,
                                        // because the shared delete near the end of the file
                                        // branch is not reached from this point.
                                        System.IO.File.Delete(fullPath);
                                        CommonDataOut commonDataOut1 = new CommonDataOut();
                                        commonDataOut1.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strres));
                                        commonDataOut1.StatusCode = (strres != "") ? 1 : 0;
                                        commonDataOut1.StatusMessage = (strres != "") ? "Success" : strres;
                                        return commonDataOut1;
                                    }
                                    #endregion

                                    #region Contract Validation
                                    // These three strings collect one comma-terminated entry per
                                    // data row during the first row pass, with single quotes
                                    // doubled, for example "E1,E2,". LocationStr and SetupStr feed
                                    // the location and setup lookups made after that pass.
                                    string EmpCodeStr = "", SetupStr = "", LocationStr = "";

                                    // TableDs is the template: one row per importable parameter,
                                    // with ParameterName, NRange, RequiredFlag, Flag, Id,
                                    // ListValueTypeId and Area. Row order matters, because the
                                    // per-row loop treats the first six template rows as header
                                    // fields and every later row as a measured value.
                                    TableDs = await objExam.GetContractExaminationImportTemplate();
                                    // ListDs holds the allowed list values. Later filters narrow
                                    // it by Title, ParameterId, StaticListValueTypeId and flg.
                                    ListDs = await objExam.GetExaminationParameterList();
                                    MedicalDs = await objExam.GetMedicalDataList(OrgId);
                                    // Each lookup list loaded here is later searched with
                                    // DataTable.Select on a Title column. The matched row's second
                                    // column (ItemArray[1]) is then read as the title to compare
                                    // against the cell.
                                    ProcessDs = await clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]", CommandType.StoredProcedure);
                                    GenderDs = await clConnObj.getDataSetAsync("[sCommon].[pGenderListGet]", CommandType.StoredProcedure);
                                    // The vendor list is filtered by both LocationId and OrgId. A
                                    // contractor that exists elsewhere in the organisation but is
                                    // not returned for this location is reported as not proper.
                                    ContractorDs = await clConnObj.getDataSetAsync("[sCommon].[pVendorListGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                                    TargetGroupDs = await clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                                    NatureDs = await objExam.GetNatures();
                                    ColorVisionDs = await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure);
                                    // RemarkDs supplies the allowed hearing remarks for the
                                    // Left_acRemark and Right_acRemark columns.
                                    RemarkDs = await objExam.GetExaminationRemarks();




                                    // This template pass runs once per parameter, not once per
                                    // data row. It reports required columns that are missing from
                                    // the sheet and Area 9 tests that ValidateTest does not
                                    // accept.
                                    for (int i1 = 0; i1 < TableDs.Tables[0].Rows.Count; i1++)
                                    {
                                        string ImportParameter = TableDs.Tables[0].Rows[i1]["ParameterName"].ToString();
                                        string NRange = TableDs.Tables[0].Rows[i1]["NRange"].ToString();
                                        // int.Parse throws on an empty or non-numeric template
                                        // value. That exception is not caught locally and ends the
                                        // request through the outer catch with "Something went
                                        // wrong".
                                        int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i1]["RequiredFlag"].ToString());
                                        int Flag = int.Parse(TableDs.Tables[0].Rows[i1]["Flag"].ToString());
                                        int Id = int.Parse(TableDs.Tables[0].Rows[i1]["Id"].ToString());
                                        int LVTypeId = int.Parse(TableDs.Tables[0].Rows[i1]["ListValueTypeId"].ToString());

                                        // Example: a template row for Gender with RequiredFlag 1
                                        // and a sheet without a Gender column adds "Gender Column
                                        // must be required !<br/>". Optional columns never have to
                                        // exist.
                                        if (RequiredFlag == 1)
                                        {
                                            if (!columns.Contains(ImportParameter))
                                            {
                                                strres = strres + ImportParameter + " Column must be required !<br/>";
                                            }
                                        }

                                        int Area = int.Parse(TableDs.Tables[0].Rows[i1]["Area"].ToString());
                                        // Area 9 parameters that appear as sheet columns are
                                        // confirmed with ValidateTest for this organisation. A
                                        // result of 0 adds an "Invalid Test" message naming the
                                        // column. Parameters of that area that are absent from the
                                        // sheet are not checked.
                                        if (Area == 9)
                                        {
                                            if (columns.Contains(ImportParameter))
                                            {
                                                int validate = await objExam.ValidateTest(ImportParameter, OrgId);
                                                if (validate == 0)
                                                {
                                                    strres = strres + " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                                }
                                            }
                                        }
                                    }

                                    // base parameter checking...
                                    if (dtExcelData.Tables[0].Rows.Count == 0)
                                    {
                                        strres += "There is no data";
                                    }

                                    // The first row pass detects duplicate codes, fills the three
                                    // lookup strings and applies the pulmonary column rules. It
                                    // must finish before LocationDs and SetupDs are loaded,
                                    // because those calls consume the strings built here.
                                    for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                    {
                                        if (columns.Contains("Code"))
                                        {
                                            try
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["Code"].ToString();
                                                // Doubling single quotes keeps the value a valid
                                                // string literal inside the Select filter
                                                // expression. A code like O'Neil is searched as Code
                                                // = 'O''Neil'.
                                                chk = chk.Replace("'", "''");

                                                DataRow[] row = dtExcelData.Tables[0].Select("Code = '" + chk + "'");
                                                if (row.Length > 1)
                                                {
                                                    strres = strres + " Duplicate Code exists on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failing Select replaces every message collected
                                                // so far with "Something went wrong" and logs the
                                                // exception. The loop then continues with the next
                                                // row, which can append new messages after that
                                                // text.
                                                strres = "Something went wrong";
                                                Serilog.Log.Error(ex, ex.Message);
                                            }
                                        }

                                        if (columns.Contains("Code"))
                                        {
                                            // Codes are joined untrimmed with a trailing comma, so
                                            // codes E1 and E2 give "E1,E2,".
                                            EmpCodeStr = EmpCodeStr + dtExcelData.Tables[0].Rows[i]["Code"].ToString().Replace("'", "''") + ",";
                                        }

                                        if (columns.Contains("SubLocation"))
                                        {
                                            // Raw, untrimmed SubLocation values are joined here
                                            // for GetLocations. Rows with Plant A and Plant B give
                                            // "Plant A,Plant B,".
                                            LocationStr = LocationStr + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Replace("'", "''") + ",";
                                        }

                                        if (columns.Contains("SubLocation"))
                                        {
                                            // Each entry is prefixed with "Pre Employment&&" and
                                            // uses the trimmed SubLocation, for example "Pre
                                            // Employment&&Plant A,". GetSetup receives the whole
                                            // joined string together with ExaminationTypeId.
                                            SetupStr = SetupStr + "Pre Employment&&" + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Trim().Replace("'", "''") + ",";
                                        }

                                        // If any of FVC, FEV1 or PEFR is a column, all three must
                                        // be. A sheet with only an FVC column and three rows
                                        // therefore gets the missing-columns message three times,
                                        // once per row.
                                        if (columns.Contains("FVC") || columns.Contains("FEV1") || columns.Contains("PEFR"))
                                        {
                                            if (columns.Contains("FVC") && columns.Contains("FEV1") && columns.Contains("PEFR"))
                                            {
                                                string FVCStr = dtExcelData.Tables[0].Rows[i]["FVC"].ToString();
                                                string FEV1Str = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString();
                                                string PEFRStr = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString();
                                                // Height is demanded only for rows where at least
                                                // one of the three pulmonary values is filled. A row
                                                // with all three cells blank passes without a Height
                                                // value.
                                                if (FVCStr != string.Empty || FEV1Str != string.Empty || PEFRStr != string.Empty)
                                                {
                                                    if (!columns.Contains("Height"))
                                                    {
                                                        // Without a Height column, this message is added
                                                        // once for every row that has a pulmonary value.
                                                        strres += " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                                    }
                                                    else
                                                    {
                                                        string HeightStr = dtExcelData.Tables[0].Rows[i]["Height"].ToString();
                                                        if (HeightStr == string.Empty)
                                                        {
                                                            strres = strres + " Height is blank on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                strres += " FVC,FEV1,PEFR Column must be required, if you are doing pulmonary examination !<br/>";
                                            }
                                        }
                                    }

                                    // LocationDs now holds only the locations named in the sheet,
                                    // looked up through LocationStr, and the SubLocation check in
                                    // the next pass matches against it. SetupDs is not read during
                                    // validation and is only passed on to the merge.
                                    LocationDs = await objExam.GetLocations(OrgId, LocationStr);
                                    SetupDs = await objExam.GetSetup(OrgId, SetupStr, ExaminationTypeId);

                                    // The second row pass runs the per-cell checks. For each row
                                    // it first runs the fixed checks for By_Rule, the audiometry
                                    // thresholds and the hearing remarks, then the template-driven
                                    // checks for that row.
                                    for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                    {
                                        #region By_Rule

                                        // By_Rule is optional per row. When filled it must be YES,
                                        // Y, 1, NO, N or 0 in any letter case, so "no" passes and
                                        // "False" is reported.
                                        if (columns.Contains("By_Rule"))
                                        {
                                            string chk = dtExcelData.Tables[0].Rows[i]["By_Rule"].ToString();
                                            chk = chk.Replace("'", "''");

                                            if (chk != string.Empty)
                                            {
                                                chk = chk.ToUpper();
                                                if (chk != "YES" && chk != "Y" && chk != "1" && chk != "N" && chk != "NO" && chk != "0")
                                                {
                                                    strres = strres + "By_Rule is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac250

                                        // Each audiometry column is optional. A non-empty value is
                                        // passed to ValidateAudiometryDatas and reported only when
                                        // that method returns the string "false". Quote doubling
                                        // happens first, so the validator sees doubled
                                        // apostrophes.
                                        if (columns.Contains("Left_ac250"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac250"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac500

                                        // The same rule repeats for each left air-conduction
                                        // frequency. Each block reads only its own column, so a
                                        // column missing from the sheet skips its check without a
                                        // message.
                                        if (columns.Contains("Left_ac500"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac500"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac1000

                                        if (columns.Contains("Left_ac1000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac1000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac2000

                                        if (columns.Contains("Left_ac2000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac2000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac3000

                                        if (columns.Contains("Left_ac3000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac3000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac4000

                                        if (columns.Contains("Left_ac4000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac4000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac6000

                                        if (columns.Contains("Left_ac6000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac6000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_ac8000

                                        if (columns.Contains("Left_ac8000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_ac8000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac250

                                        // The right-ear air-conduction columns follow the same
                                        // rule as the left ones, with the column name placed in
                                        // the message.
                                        if (columns.Contains("Right_ac250"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac250"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac500

                                        if (columns.Contains("Right_ac500"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac500"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac1000

                                        if (columns.Contains("Right_ac1000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac1000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac2000

                                        if (columns.Contains("Right_ac2000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac2000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac3000

                                        if (columns.Contains("Right_ac3000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac3000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac4000

                                        if (columns.Contains("Right_ac4000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac4000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac6000

                                        if (columns.Contains("Right_ac6000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac6000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_ac8000

                                        if (columns.Contains("Right_ac8000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_ac8000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC250

                                        // The bone-conduction columns, named with BC, use the same
                                        // validator and message pattern as the air-conduction
                                        // columns above.
                                        if (columns.Contains("Left_BC250"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC250"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC500

                                        if (columns.Contains("Left_BC500"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC500"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC1000

                                        if (columns.Contains("Left_BC1000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC1000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC2000

                                        if (columns.Contains("Left_BC2000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC2000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC3000

                                        if (columns.Contains("Left_BC3000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC3000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC4000

                                        if (columns.Contains("Left_BC4000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC4000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC6000

                                        if (columns.Contains("Left_BC6000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC6000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_BC8000

                                        if (columns.Contains("Left_BC8000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_BC8000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Left_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC250

                                        // The right bone-conduction blocks complete the set: left
                                        // and right ear, air and bone conduction, each at 250,
                                        // 500, 1000, 2000, 3000, 4000, 6000 and 8000, giving 32
                                        // audiometry columns in all.
                                        if (columns.Contains("Right_BC250"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC250"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC500

                                        if (columns.Contains("Right_BC500"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC500"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC1000

                                        if (columns.Contains("Right_BC1000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC1000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC2000

                                        if (columns.Contains("Right_BC2000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC2000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC3000

                                        if (columns.Contains("Right_BC3000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC3000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC4000

                                        if (columns.Contains("Right_BC4000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC4000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC6000

                                        if (columns.Contains("Right_BC6000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC6000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_BC8000

                                        if (columns.Contains("Right_BC8000"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_BC8000"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                string isValid = ValidateAudiometryDatas(value);
                                                if (isValid == "false")
                                                {
                                                    strres = strres + "Right_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Left_acRemark

                                        // Two remark wordings are mapped to stored titles before
                                        // the lookup. "Normal hearing" in any case becomes
                                        // "Normal", and "Conductive hearing loss" becomes
                                        // "Conduction hearing loss". Every other value is looked
                                        // up exactly as entered.
                                        if (columns.Contains("Left_acRemark"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Left_acRemark"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                if (value.ToUpper() == "Normal hearing".ToUpper())
                                                {
                                                    value = "Normal";
                                                }
                                                else if (value.ToUpper() == "Conductive hearing loss".ToUpper())
                                                {
                                                    value = "Conduction hearing loss";
                                                }

                                                // A remark must match a RemarkDs Title through
                                                // Select and must also equal that row's second
                                                // column after trimming, ignoring case. A value with
                                                // no matching row at all adds the same message.
                                                DataRow[] row = RemarkDs.Tables[0].Select("Title = '" + value + "'");
                                                if (row.Length != 0)
                                                {
                                                    if (value.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        #region Right_acRemark

                                        // The right-ear remark uses the same mapping and two-step
                                        // lookup as the left-ear remark.
                                        if (columns.Contains("Right_acRemark"))
                                        {
                                            string value = dtExcelData.Tables[0].Rows[i]["Right_acRemark"].ToString();
                                            value = value.Replace("'", "''");
                                            if (value != string.Empty)
                                            {
                                                if (value.ToUpper() == "Normal hearing".ToUpper())
                                                {
                                                    value = "Normal";
                                                }
                                                else if (value.ToUpper() == "Conductive hearing loss".ToUpper())
                                                {
                                                    value = "Conduction hearing loss";
                                                }

                                                DataRow[] row = RemarkDs.Tables[0].Select("Title = '" + value + "'");
                                                if (row.Length != 0)
                                                {
                                                    if (value.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #endregion

                                        // These are the template-driven checks for this row. Every
                                        // check inside compares ImportParameter with its own field
                                        // name. A message is therefore added only on the iteration
                                        // whose template row names that field, even though the
                                        // column reads repeat on every iteration.
                                        for (int i1 = 0; i1 < TableDs.Tables[0].Rows.Count; i1++)
                                        {
                                            string ImportParameter = TableDs.Tables[0].Rows[i1]["ParameterName"].ToString();
                                            int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i1]["RequiredFlag"].ToString());
                                            int Flag = int.Parse(TableDs.Tables[0].Rows[i1]["Flag"].ToString());
                                            string NRange = TableDs.Tables[0].Rows[i1]["NRange"].ToString();
                                            int Id = int.Parse(TableDs.Tables[0].Rows[i1]["Id"].ToString());
                                            int LVTypeId = int.Parse(TableDs.Tables[0].Rows[i1]["ListValueTypeId"].ToString());
                                            int Area = int.Parse(TableDs.Tables[0].Rows[i1]["Area"].ToString());
                                            // resBool receives each ParseFloatWithoutComma result
                                            // within this iteration and is read right after each
                                            // call.
                                            bool resBool = false;
                                            // sql is reused. It holds the assessment-remark query
                                            // in the value branch, and the matched doctor's name
                                            // in the header branch.
                                            string sql = "";
                                            // Template rows 0 to 5 go to the header checks for
                                            // SubLocation, Examination_Date, EmployeeName,
                                            // Nature_Of_Work and Doctor, and later rows go to the
                                            // value checks. A header field placed at index 6 or
                                            // beyond, or a value field within the first six, has
                                            // its dedicated check skipped.
                                            if (i1 >= 6)
                                            {
                                                #region FVC
                                                // When FVC is filled and this is the FVC template
                                                // row, it is checked twice. CheckSpecialChar
                                                // returning "true" adds one message and a failed
                                                // ParseFloatWithoutComma adds another, so a single
                                                // bad value can produce both.
                                                if (columns.Contains("FVC"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["FVC"].ToString();
                                                    chk = chk.Replace("'", "''");
                                                    if (chk != string.Empty && ImportParameter == "FVC")
                                                    {
                                                        string hasSpecialChar = CheckSpecialChar(chk);
                                                        if (hasSpecialChar == "true")
                                                            strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";

                                                        float chk1;
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                        if (!resBool)
                                                        {
                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                #endregion

                                                #region FEV1

                                                // FEV1 follows the FVC rule exactly. The generic
                                                // master check further down can add a range message
                                                // for the same cell if its template row has Flag 0
                                                // or 1 and an NRange.
                                                if (columns.Contains("FEV1"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString();
                                                    chk = chk.Replace("'", "''");
                                                    if (chk != string.Empty && ImportParameter == "FEV1")
                                                    {
                                                        string hasSpecialChar = CheckSpecialChar(chk);

                                                        if (hasSpecialChar == "true")
                                                            strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";

                                                        float chk1;
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                        if (!resBool)
                                                        {
                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                #endregion

                                                #region PEFR

                                                // PEFR is handled the same way as FVC and FEV1,
                                                // including the possible second message from the
                                                // generic range check.
                                                if (columns.Contains("PEFR"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString();
                                                    chk = chk.Replace("'", "''");
                                                    if (chk != string.Empty && ImportParameter == "PEFR")
                                                    {
                                                        string hasSpecialChar = CheckSpecialChar(chk);

                                                        if (hasSpecialChar == "true")
                                                            strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";

                                                        float chk1;
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                        if (!resBool)
                                                        {
                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                #endregion

                                                #region ProcessType

                                                // ProcessType may be blank. A filled value must
                                                // match a Title in ProcessDs and must equal that
                                                // row's second column, ignoring case and surrounding
                                                // spaces of the stored value.
                                                if (columns.Contains("ProcessType"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["ProcessType"].ToString();
                                                    chk = chk.Replace("'", "''");

                                                    if (chk != string.Empty && ImportParameter == "ProcessType")
                                                    {
                                                        // chk already has its quotes doubled, so it can be
                                                        // placed straight into the Title filter literal
                                                        // without breaking the expression.
                                                        DataRow[] row = ProcessDs.Tables[0].Select("Title = '" + chk + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "ProcessType")
                                                            {
                                                                strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                #endregion

                                                #region DOB
                                                // DOB is mandatory when the column exists. The
                                                // cell's first space-separated token must parse
                                                // exactly as dd/MM/yyyy, so "05/03/1990 00:00:00" is
                                                // accepted as 5 March 1990, while "1990-03-05" is
                                                // reported.
                                                if (columns.Contains("DOB"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["DOB"].ToString();
                                                    chk = chk.Replace("'", "''");
                                                    if (chk == string.Empty && ImportParameter == "DOB")
                                                    {
                                                        strres = strres + " DOB could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else
                                                    {
                                                        // Split(' ')[0] keeps only the text before the first
                                                        // space, so a trailing time such as 00:00:00 is
                                                        // ignored by the parse.
                                                        chk = chk.Split(' ')[0];
                                                        DateTime validDt;
                                                        // InvariantCulture with an exact format makes the
                                                        // parse independent of the server's culture. Day and
                                                        // month need two digits each, so 5/3/1990 fails.
                                                        var isValid = DateTime.TryParseExact(chk, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out validDt);

                                                        if (!isValid && ImportParameter == "DOB")
                                                        {
                                                            strres = strres + " DOB is not proper, on line " + (i + 2) + " !<br/>";
                                                        }
                                                        else if (isValid && validDt > System.DateTime.Now && ImportParameter == "DOB")
                                                        {
                                                            // A date later than DateTime.Now, the server's local
                                                            // clock, is rejected. In this first pass the same
                                                            // future-date rule also applies to Examination_Date.
                                                            strres = strres + " DOB should not be future date, on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                #endregion

                                                #region Gender
                                                // Gender is mandatory when the column exists and
                                                // must match GenderDs. A blank cell and an unknown
                                                // value produce different messages.
                                                if (columns.Contains("Gender"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["Gender"].ToString();
                                                    chk = chk.Replace("'", "''");
                                                    if (chk == string.Empty && ImportParameter == "Gender")
                                                    {
                                                        strres = strres + " Gender could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (chk != string.Empty && ImportParameter == "Gender")
                                                    {
                                                        DataRow[] row = GenderDs.Tables[0].Select("Title = '" + chk + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "Gender")
                                                            {
                                                                strres = strres + " Gender is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " Gender is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                #endregion

                                                #region Contractor
                                                // Contractor may be blank. A filled value must match
                                                // the vendor list loaded for this location and
                                                // organisation.
                                                if (columns.Contains("Contractor"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["Contractor"].ToString();
                                                    chk = chk.Replace("'", "''");

                                                    if (chk != string.Empty && ImportParameter == "Contractor")
                                                    {
                                                        DataRow[] row = ContractorDs.Tables[0].Select("Title = '" + chk + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "Contractor")
                                                            {
                                                                strres = strres + " Contractor is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " Contractor is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                #endregion

                                                #region TargetGroup

                                                // ReplaceReverseSpecialChar1 is applied to the cell
                                                // before the Select and to both sides of the
                                                // comparison. The sheet value and the stored title
                                                // are therefore compared in the same transformed
                                                // form.
                                                if (columns.Contains("TargetGroup"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                                    chk = chk.Replace("'", "''");

                                                    if (chk != string.Empty && ImportParameter == "TargetGroup")
                                                    {
                                                        DataRow[] row = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(chk) + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(chk).ToUpper() != ReplaceReverseSpecialChar1(row[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "TargetGroup")
                                                            {
                                                                strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                #endregion

                                                #region AgencyName

                                                // In this pass AgencyName is matched against
                                                // MedicalDs as entered, without
                                                // ReplaceReverseSpecialChar1.
                                                if (columns.Contains("AgencyName"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["AgencyName"].ToString();
                                                    chk = chk.Replace("'", "''");

                                                    if (chk != string.Empty && ImportParameter == "AgencyName")
                                                    {
                                                        DataRow[] row = MedicalDs.Tables[0].Select("Title = '" + chk + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "AgencyName")
                                                            {
                                                                strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                #endregion

                                                #region ColorVision

                                                // ColorVision values must match ColorVisionDs. The
                                                // Area 10 list check further down explicitly
                                                // excludes this column.
                                                if (columns.Contains("ColorVision"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["ColorVision"].ToString();
                                                    chk = chk.Replace("'", "''");

                                                    if (chk != string.Empty && ImportParameter == "ColorVision")
                                                    {
                                                        DataRow[] row = ColorVisionDs.Tables[0].Select("Title = '" + chk + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "ColorVision")
                                                            {
                                                                strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                #endregion

                                                #region All Masters Data
                                                // These are the generic rules for any template
                                                // parameter present in the sheet, chosen by Flag,
                                                // NRange and Area. NRange holds a "min-max" string.
                                                // float.Parse and int.Parse on it throw if it lacks
                                                // that shape, and the outer catch then ends the
                                                // request.
                                                if (columns.Contains(ImportParameter))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i][ImportParameter].ToString();
                                                    chk = chk.Replace("'", "''");

                                                    // This case covers Flag 0 or 1 with a range, except
                                                    // the five vital-sign fields. A filled value must
                                                    // parse and lie inside the inclusive range. With
                                                    // NRange "12-16", the value 16 passes, 17.5 gets the
                                                    // range message and "abc" gets "is not proper".
                                                    if (Flag <= 1 && NRange != string.Empty && ImportParameter != "Height" && ImportParameter != "Weight" && ImportParameter != "Pulse" && ImportParameter != "BPSys" && ImportParameter != "BPDia")
                                                    {
                                                        float firstNValue = 0;
                                                        float secondNValue = 0;

                                                        firstNValue = float.Parse(NRange.Split('-')[0]);
                                                        secondNValue = float.Parse(NRange.Split('-')[1]);

                                                        if (chk != "")
                                                        {
                                                            float chk1;
                                                            LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                            if (!resBool)
                                                            {
                                                                strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                            else if (!(float.Parse(chk) >= firstNValue && float.Parse(chk) <= secondNValue))
                                                            {
                                                                strres = strres + " " + ImportParameter + " is not match with in Noraml Range on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Height, Weight, Pulse, BPSys and BPDia use
                                                        // whole-number bounds from NRange. Weight may be a
                                                        // decimal; the others must parse as int. So Pulse
                                                        // "72.5" is reported as not proper, while Weight
                                                        // 72.5 with the range "30-150" passes.
                                                        if (Flag <= 1 && NRange != string.Empty)
                                                        {
                                                            if (ImportParameter == "Height" || ImportParameter == "Weight" || ImportParameter == "Pulse" || ImportParameter == "BPSys" || ImportParameter == "BPDia")
                                                            {
                                                                int nvalue = 0;
                                                                int nvalue1 = 0;

                                                                // int.Parse means a vital-sign range must be written
                                                                // with whole numbers, for example "60-100". A range
                                                                // such as "35.5-37.5" throws and ends the request
                                                                // through the outer catch.
                                                                nvalue = int.Parse(NRange.Split('-')[0]);
                                                                nvalue1 = int.Parse(NRange.Split('-')[1]);

                                                                if (chk != "")
                                                                {
                                                                    if (ImportParameter == "Weight")
                                                                    {
                                                                        float chk1;
                                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                                        if (!resBool)
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                        else if (!(float.Parse(chk) >= nvalue && float.Parse(chk) <= nvalue1))
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not match with in Noraml Range on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        int chk1 = 0;
                                                                        // int.TryParse rejects decimals and non-numeric
                                                                        // text, so only whole numbers reach the range
                                                                        // comparison.
                                                                        if (!int.TryParse(chk, out chk1))
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                        else if (!(float.Parse(chk) >= nvalue && float.Parse(chk) <= nvalue1))
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not match with in Noraml Range on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // With Flag 0 and no range, a filled habit field
                                                            // (Alcohol, Smoker, Chewer, AlcoholSocial, Drug)
                                                            // must be YES, Y or 1 in any case. "No" or "0" is
                                                            // reported, and a blank cell passes.
                                                            if (Flag == 0 && NRange == string.Empty)
                                                            {
                                                                if (ImportParameter == "Alcohol" || ImportParameter == "Smoker" || ImportParameter == "Chewer" || ImportParameter == "AlcoholSocial" || ImportParameter == "Drug")
                                                                {
                                                                    if (chk != "")
                                                                    {
                                                                        chk = chk.ToUpper();
                                                                        if (chk != "YES" && chk != "Y" && chk != "1")
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            // The disease and family-history fields are checked
                                                            // for special characters. All of them except
                                                            // OtherDiseaseSelf are also looked up, name by name,
                                                            // in the organisation's assessment remarks.
                                                            if (Flag == 0 && NRange == string.Empty)
                                                            {
                                                                if (ImportParameter == "DiseaseSelf" || ImportParameter == "PastHistorySelf" || ImportParameter == "PastHistoryMother" || ImportParameter == "PastHistoryFather" || ImportParameter == "PastHistoryBrother" || ImportParameter == "PastHistorySister" || ImportParameter == "OtherDiseaseSelf")
                                                                {
                                                                    if (chk != "")
                                                                    {
                                                                        // CheckSpecialChar signals a hit by returning the
                                                                        // string "true". The message is added, but the
                                                                        // remark lookups below still run for the same cell.
                                                                        string hasSpecialChar = CheckSpecialChar(chk);

                                                                        if (hasSpecialChar == "true")
                                                                            strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";

                                                                        if (ImportParameter != "OtherDiseaseSelf")
                                                                        {
                                                                            // The raw cell is read again and trimmed, so the
                                                                            // lookup uses the original apostrophes rather than
                                                                            // the doubled ones in chk.
                                                                            string contractValue = dtExcelData.Tables[0].Rows[i][ImportParameter].ToString().Trim();
                                                                            if (!string.IsNullOrEmpty(contractValue))
                                                                            {
                                                                                string[] diseaseSelfNames = null;
                                                                                // A '+' takes precedence as the separator, and ','
                                                                                // is used only when no '+' is present.
                                                                                // "Diabetes+Asthma" and "Diabetes, Asthma" each give
                                                                                // two lookups after trimming, while a single name
                                                                                // gives one lookup of the whole value.
                                                                                if (contractValue.Contains("+"))
                                                                                {
                                                                                    diseaseSelfNames = contractValue.Split("+");
                                                                                }
                                                                                else if (contractValue.Contains(","))
                                                                                {
                                                                                    diseaseSelfNames = contractValue.Split(",");
                                                                                }

                                                                                // The query is parameterised and matches the remark
                                                                                // text exactly for this organisation, excluding rows
                                                                                // whose Flag is 3.
                                                                                sql = "SELECT AssessmentRemark FROM sExamination.AssessmentRemark WHERE OrgId = @rOrgId AND AssessmentRemark = @rDiseaseSelf AND Flag <> 3";
                                                                                if (diseaseSelfNames != null && diseaseSelfNames.Length != 0)
                                                                                {
                                                                                    foreach (var item in diseaseSelfNames)
                                                                                    {
                                                                                        // Each name costs one database round trip per row. A
                                                                                        // 400-row sheet with two names per cell makes 800
                                                                                        // queries for this one column.
                                                                                        DataSet TableDsd = await clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar, item.Trim() ?? ""));

                                                                                        if (TableDsd == null || TableDsd.Tables.Count <= 0 || TableDsd.Tables[0].Rows.Count <= 0)
                                                                                        {
                                                                                            // The message names the untrimmed piece, so a piece
                                                                                            // like " Asthma" keeps its leading space in the
                                                                                            // text.
                                                                                            strres = strres + " " + ImportParameter + " - " + item + " is not proper on line " + (i + 2) + " !<br/>";
                                                                                        }
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Without a separator, the whole trimmed cell is
                                                                                    // looked up as a single remark.
                                                                                    DataSet TableDsd = await clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar, contractValue ?? ""));

                                                                                    if (TableDsd == null || TableDsd.Tables.Count <= 0 || TableDsd.Tables[0].Rows.Count <= 0)
                                                                                    {
                                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            // With Flag 1 and no range, a filled value only has
                                                            // to parse as a number; there is no bound to check.
                                                            if (Flag == 1 && NRange == string.Empty)
                                                            {
                                                                if (chk != "")
                                                                {
                                                                    float chk1;
                                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                                    if (!resBool)
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else if (Flag == 2 && Area == 9)
                                                            {
                                                                // With Flag 2 in Area 9, a filled value must be a
                                                                // list entry for this parameter Id and list value
                                                                // type with flg 1. A blank cell passes.
                                                                if (chk != "")
                                                                {
                                                                    DataRow[] row = null;
                                                                    try
                                                                    {
                                                                        // Any exception raised while building or running
                                                                        // this filter is caught by the bare catch below and
                                                                        // reported with the same list-mismatch message, so
                                                                        // it never ends the request.
                                                                        row = ListDs.Tables[0].Select("Title = '" + chk + "' and ParameterId = '" + Id.ToString() + "' and StaticListValueTypeId = '" + LVTypeId.ToString() + "' and flg = 1");
                                                                        if (row.Length != 0)
                                                                        {
                                                                            if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                            {
                                                                                strres = strres + " " + ImportParameter + " is not match with List Values on line " + (i + 2) + " !<br/>";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not match with List Values on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                    catch
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not match with List Values on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else if (Flag == 2 && Area == 10)
                                                            {
                                                                // With Flag 2 in Area 10, the list entries used are
                                                                // those with flg 2 for the parameter Id, without a
                                                                // list-type filter. ColorVision is skipped because
                                                                // its own block above already checks it.
                                                                if (ImportParameter != "ColorVision" && chk != "")
                                                                {
                                                                    DataRow[] row = ListDs.Tables[0].Select("Title = '" + chk + "' and ParameterId = '" + Id.ToString() + "' and flg = 2");
                                                                    if (row.Length != 0)
                                                                    {
                                                                        if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                #endregion
                                            }
                                            else
                                            {
                                                // These header fields are checked while i1 is below
                                                // 6. As with the value checks, each message is gated
                                                // by ImportParameter, so it appears once per row.
                                                if (columns.Contains("SubLocation"))
                                                {
                                                    string chk1 = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                    chk1 = chk1.Replace("'", "''");
                                                    // SubLocation is mandatory when the column exists. A
                                                    // blank cell gets the "could not be empty" message
                                                    // instead of a lookup.
                                                    if (chk1 == string.Empty && ImportParameter == "SubLocation")
                                                    {
                                                        strres = strres + " SubLocation could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (chk1 != string.Empty && ImportParameter == "SubLocation")
                                                    {
                                                        // SubLocation must match a Title in LocationDs,
                                                        // which was loaded only for the SubLocation values
                                                        // in this sheet. It uses the same
                                                        // ReplaceReverseSpecialChar1 treatment on both sides
                                                        // as TargetGroup.
                                                        DataRow[] row = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(chk1) + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(chk1).ToUpper() != ReplaceReverseSpecialChar1(row[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "SubLocation")
                                                            {
                                                                strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // Examination_Date is mandatory and follows the same
                                                // dd/MM/yyyy and future-date rules as DOB in this
                                                // pass.
                                                if (columns.Contains("Examination_Date"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["Examination_Date"].ToString();
                                                    chk = chk.Replace("'", "''");
                                                    if (chk == string.Empty && ImportParameter == "Examination_Date")
                                                    {
                                                        strres = strres + " Examination_Date could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else
                                                    {
                                                        chk = chk.Split(' ')[0];
                                                        DateTime validDt;
                                                        var isValid = DateTime.TryParseExact(chk, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out validDt);

                                                        if (!isValid && ImportParameter == "Examination_Date")
                                                        {
                                                            strres = strres + " Examination_Date is not proper, on line " + (i + 2) + " !<br/>";
                                                        }
                                                        else if (isValid && validDt > System.DateTime.Now && ImportParameter == "Examination_Date")
                                                        {
                                                            strres = strres + " Examination_Date should not be future date, on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                if (columns.Contains("EmployeeName"))
                                                {
                                                    // The cell is trimmed first, so a cell containing
                                                    // only spaces counts as empty in this pass.
                                                    string chk = dtExcelData.Tables[0].Rows[i]["EmployeeName"].ToString().Trim();
                                                    chk = chk.Replace("'", "''");
                                                    if (chk == string.Empty && ImportParameter == "EmployeeName")
                                                    {
                                                        strres = strres + " EmployeeName could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                }
                                                // Nature_Of_Work may be blank. Filled values are
                                                // matched against NatureDs with
                                                // ReplaceReverseSpecialChar1 applied to both sides.
                                                if (columns.Contains("Nature_Of_Work"))
                                                {
                                                    string chk = dtExcelData.Tables[0].Rows[i]["Nature_Of_Work"].ToString();
                                                    chk = chk.Replace("'", "''");

                                                    if (chk != string.Empty && ImportParameter == "Nature_Of_Work")
                                                    {
                                                        DataRow[] row = NatureDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(chk) + "'");
                                                        if (row.Length != 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(chk).ToUpper() != ReplaceReverseSpecialChar1(row[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "Nature_Of_Work")
                                                            {
                                                                strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                // Doctor is optional. A filled name is trimmed and
                                                // lower-cased, then looked up among this
                                                // organisation's employees with a parameterised
                                                // query; the first match supplies a name and an id.
                                                if (columns.Contains("Doctor"))
                                                {
                                                    if (!string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Doctor"].ToString().Trim()))
                                                    {
                                                        // The name is lower-cased here and compared with
                                                        // lower(HrmDocName) in SQL, which makes the match
                                                        // case-insensitive on both sides.
                                                        string chk = dtExcelData.Tables[0].Rows[i]["Doctor"].ToString().Trim().ToLower();

                                                        if (chk != string.Empty && ImportParameter == "Doctor")
                                                        {
                                                            sql = string.Empty;
                                                            long DoctorId = 0;
                                                            DataSet TableDsd = new DataSet();
                                                            if (!string.IsNullOrEmpty(chk))
                                                            {
                                                                // The join keeps only organisation links with
                                                                // FlgActive 1 and Flg 1, and employees with Flg 1,
                                                                // in this OrgId. TOP 1 picks a single row when
                                                                // several employees share a name.
                                                                string doctorSql = "SELECT TOP 1 HrmDocName,hrm.Hr_Employee.HrEmployeeId FROM hrm.EmployeeOrg	INNER JOIN hrm.Hr_Employee ON(hrm.EmployeeOrg.HrEmployeeId = hrm.Hr_Employee.HrEmployeeId AND hrm.EmployeeOrg.OrgId = hrm.Hr_Employee.OrganizationId AND hrm.EmployeeOrg.FlgActive = 1 AND hrm.EmployeeOrg.Flg = 1) where hrm.Hr_Employee.Flg = 1 and hrm.Hr_Employee.OrganizationId = @rOrgId and lower(hrm.Hr_Employee.HrmDocName) = @DoctorName";
                                                                TableDsd = await clConnObj.getDataSetAsync(doctorSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@DoctorName", SqlDbType.NVarChar, chk ?? ""));
                                                            }

                                                            if (TableDsd != null && TableDsd.Tables.Count > 0 && TableDsd.Tables[0].Rows.Count > 0)
                                                            {
                                                                // sql is reused here to carry the matched doctor's
                                                                // name. The doctor is accepted only if that name is
                                                                // non-empty and the id is positive.
                                                                sql = TableDsd.Tables[0].Rows[0][0].ToString();
                                                                // Convert.ToInt64 throws if the id column is not
                                                                // numeric. That exception is reported by the outer
                                                                // catch rather than as a per-line message.
                                                                DoctorId = System.Convert.ToInt64(TableDsd.Tables[0].Rows[0][1].ToString());
                                                            }

                                                            if (string.IsNullOrEmpty(sql) || DoctorId <= 0 || sql.Length <= 0)
                                                            {
                                                                strres = strres + " Doctor is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }
                            else if (columns.Count > 100 && columns.Count <= 127 && dtExcelData.Tables[0].Rows.Count > 20)
                            {
                                // The band checks run only when no positive limit was given, and
                                // they cap rows by column count. 101–127 columns allow 20 rows,
                                // 76–100 allow 30, 51–75 allow 40, 26–50 allow 50, and up to 25
                                // allow 499. Example: 60 columns and 45 rows gives the 40-row
                                // message, while 60 columns and 35 rows runs the second pass.
                                strres = "You can not import more then 20 examination data";
                            }
                            else if (columns.Count > 75 && columns.Count <= 100 && dtExcelData.Tables[0].Rows.Count > 30)
                            {
                                strres = "You can not import more then 30 examination data";
                            }
                            else if (columns.Count > 50 && columns.Count <= 75 && dtExcelData.Tables[0].Rows.Count > 40)
                            {
                                strres = "You can not import more then 40 examination data";
                            }
                            else if (columns.Count > 25 && columns.Count <= 50 && dtExcelData.Tables[0].Rows.Count > 50)
                            {
                                strres = "You can not import more then 50 examination data";
                            }
                            else if (dtExcelData.Tables[0].Rows.Count > 499 && columns.Count <= 25)
                            {
                                strres = "You can not import more then 499 examination data";
                            }
                            else
                            {
                                #region Common Validation

                                // This pass uses ExportToExcelCommon.ValidateImportFile and does
                                // not return early. Its messages are kept, and the remaining
                                // checks still run and append to them.
                                strres += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                #endregion

                                #region Contract Validation

                                // These are the same three strings as in the first pass, but they
                                // are filled differently below.
                                string LocationStr = "", SetupStr = "", EmpCodeStr = "";

                                // The same ten lookup sets as in the first pass are loaded here,
                                // each call awaited before the next.
                                TableDs = await objExam.GetContractExaminationImportTemplate();
                                ListDs = await objExam.GetExaminationParameterList();
                                MedicalDs = await objExam.GetMedicalDataList(OrgId);
                                ProcessDs = await clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]", CommandType.StoredProcedure);
                                TargetGroupDs = await clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                                GenderDs = await clConnObj.getDataSetAsync("[sCommon].[pGenderListGet]", CommandType.StoredProcedure);
                                ContractorDs = await clConnObj.getDataSetAsync("[sCommon].[pVendorListGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                                NatureDs = await objExam.GetNatures();
                                ColorVisionDs = await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure);
                                RemarkDs = await objExam.GetExaminationRemarks();

                                // This template pass has the same effect as the first one: it
                                // reports missing required columns and Area 9 tests rejected by
                                // ValidateTest.
                                for (int i1 = 0; i1 < TableDs.Tables[0].Rows.Count; i1++)
                                {
                                    string ImportParameter = TableDs.Tables[0].Rows[i1]["ParameterName"].ToString();
                                    string NRange = TableDs.Tables[0].Rows[i1]["NRange"].ToString();
                                    int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i1]["RequiredFlag"].ToString());
                                    int Flag = int.Parse(TableDs.Tables[0].Rows[i1]["Flag"].ToString());
                                    int Id = int.Parse(TableDs.Tables[0].Rows[i1]["Id"].ToString());
                                    int LVTypeId = int.Parse(TableDs.Tables[0].Rows[i1]["ListValueTypeId"].ToString());
                                    if (RequiredFlag == 1)
                                    {
                                        if (!columns.Contains(ImportParameter))
                                        {
                                            strres = strres + ImportParameter + " Column must be required !<br/>";
                                        }
                                    }

                                    int Area = int.Parse(TableDs.Tables[0].Rows[i1]["Area"].ToString());
                                    if (Area == 9)
                                    {
                                        if (columns.Contains(ImportParameter))
                                        {
                                            int validate = await objExam.ValidateTest(ImportParameter, OrgId);
                                            if (validate == 0)
                                            {
                                                strres = strres + " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                            }
                                        }
                                    }
                                }


                                // base parameter checking...
                                if (dtExcelData.Tables[0].Rows.Count == 0)
                                {
                                    strres += "There is no data";
                                }

                                // Unlike the first pass, the duplicate-code Select here has no
                                // local try. An exception from it reaches the outer catch and ends
                                // validation with "Something went wrong".
                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {
                                    if (columns.Contains("Code"))
                                    {
                                        string chk = dtExcelData.Tables[0].Rows[i]["Code"].ToString();
                                        chk = chk.Replace("'", "''");

                                        DataRow[] row = dtExcelData.Tables[0].Select("Code = '" + chk + "'");
                                        if (row.Length > 1)
                                        {
                                            strres = strres + " Duplicate Code exists on line " + (i + 2) + " !<br/>";
                                        }
                                    }

                                    if (columns.Contains("Code"))
                                    {
                                        // In this pass, Code values go into LocationStr and
                                        // SubLocation values go into EmpCodeStr. EmpCodeStr is the
                                        // string handed to GetLocations below.
                                        LocationStr = LocationStr + dtExcelData.Tables[0].Rows[i]["Code"].ToString().Replace("'", "''") + ",";
                                    }
                                    if (columns.Contains("SubLocation"))
                                    {
                                        EmpCodeStr = EmpCodeStr + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Replace("'", "''") + ",";
                                    }
                                    if (columns.Contains("SubLocation"))
                                    {
                                        // The setup string is built exactly as in the first pass,
                                        // from trimmed SubLocation values with the "Pre
                                        // Employment&&" prefix.
                                        SetupStr = SetupStr + "Pre Employment&&" + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Trim().Replace("'", "''") + ",";
                                    }

                                    if (columns.Contains("FVC") || columns.Contains("FEV1") || columns.Contains("PEFR"))
                                    {
                                        if ((columns.Contains("FVC") && dtExcelData.Tables[0].Rows[i]["FVC"].ToString() != string.Empty) ||
                                            (columns.Contains("FEV1") && dtExcelData.Tables[0].Rows[i]["FEV1"].ToString() != string.Empty) ||
                                            (columns.Contains("PEFR") && dtExcelData.Tables[0].Rows[i]["PEFR"].ToString() != string.Empty))
                                        {
                                            if (!columns.Contains("Height"))
                                            {
                                                strres += " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                            }
                                            else
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["Height"].ToString();
                                                if (chk == string.Empty)
                                                {
                                                    strres = strres + " Height is blank on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                    }
                                }

                                // EmpCodeStr carries the SubLocation values here, so LocationDs
                                // again holds the locations named in the sheet, as in the first
                                // pass.
                                LocationDs = await objExam.GetLocations(OrgId, EmpCodeStr);//GETTING ALL LOCATIONS
                                SetupDs = await objExam.GetSetup(OrgId, SetupStr, ExaminationTypeId);//GETTING ALL SETUPS

                                // These are the per-cell checks for the second pass. The fixed
                                // blocks below apply the same rules as the first pass.
                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {

                                    #region By_Rule

                                    if (columns.Contains("By_Rule"))
                                    {
                                        // As before, By_Rule accepts YES, Y, 1, NO, N or 0 in any
                                        // case, and a blank cell passes.
                                        string chk = dtExcelData.Tables[0].Rows[i]["By_Rule"].ToString();
                                        chk = chk.Replace("'", "''");

                                        if (chk != string.Empty)
                                        {
                                            chk = chk.ToUpper();
                                            if (chk != "YES" && chk != "Y" && chk != "1" && chk != "N" && chk != "NO" && chk != "0")
                                            {
                                                strres = strres + "By_Rule is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac250

                                    // As in the first pass, a blank audiometry cell is never
                                    // reported, whatever ValidateAudiometryDatas would return for
                                    // it.
                                    if (columns.Contains("Left_ac250"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac250"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac500

                                    if (columns.Contains("Left_ac500"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac500"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac1000

                                    if (columns.Contains("Left_ac1000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac1000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac2000

                                    if (columns.Contains("Left_ac2000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac2000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac3000

                                    if (columns.Contains("Left_ac3000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac3000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac4000

                                    if (columns.Contains("Left_ac4000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac4000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac6000

                                    if (columns.Contains("Left_ac6000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac6000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_ac8000

                                    if (columns.Contains("Left_ac8000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_ac8000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac250

                                    if (columns.Contains("Right_ac250"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac250"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac500

                                    if (columns.Contains("Right_ac500"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac500"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac1000

                                    if (columns.Contains("Right_ac1000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac1000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac2000

                                    if (columns.Contains("Right_ac2000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac2000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac3000

                                    if (columns.Contains("Right_ac3000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac3000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac4000

                                    if (columns.Contains("Right_ac4000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac4000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac6000

                                    if (columns.Contains("Right_ac6000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac6000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_ac8000

                                    if (columns.Contains("Right_ac8000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_ac8000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC250

                                    if (columns.Contains("Left_BC250"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC250"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC500

                                    if (columns.Contains("Left_BC500"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC500"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC1000

                                    if (columns.Contains("Left_BC1000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC1000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC2000

                                    if (columns.Contains("Left_BC2000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC2000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC3000

                                    if (columns.Contains("Left_BC3000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC3000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC4000

                                    if (columns.Contains("Left_BC4000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC4000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC6000

                                    if (columns.Contains("Left_BC6000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC6000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_BC8000

                                    if (columns.Contains("Left_BC8000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_BC8000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Left_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC250

                                    if (columns.Contains("Right_BC250"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC250"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC500

                                    if (columns.Contains("Right_BC500"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC500"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC1000

                                    if (columns.Contains("Right_BC1000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC1000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC2000

                                    if (columns.Contains("Right_BC2000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC2000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC3000

                                    if (columns.Contains("Right_BC3000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC3000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC4000

                                    if (columns.Contains("Right_BC4000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC4000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC6000

                                    if (columns.Contains("Right_BC6000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC6000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_BC8000

                                    if (columns.Contains("Right_BC8000"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_BC8000"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            string isValid = ValidateAudiometryDatas(value);
                                            if (isValid == "false")
                                            {
                                                strres = strres + "Right_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Left_acRemark

                                    if (columns.Contains("Left_acRemark"))
                                    {
                                        // The remark mapping and two-step RemarkDs lookup match
                                        // the first pass, for both ears.
                                        string value = dtExcelData.Tables[0].Rows[i]["Left_acRemark"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            if (value.ToUpper() == "Normal hearing".ToUpper())
                                            {
                                                value = "Normal";
                                            }
                                            else if (value.ToUpper() == "Conductive hearing loss".ToUpper())
                                            {
                                                value = "Conduction hearing loss";
                                            }
                                            DataRow[] row = RemarkDs.Tables[0].Select("Title = '" + value + "'");
                                            if (row.Length != 0)
                                            {
                                                if (value.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    #region Right_acRemark

                                    if (columns.Contains("Right_acRemark"))
                                    {
                                        string value = dtExcelData.Tables[0].Rows[i]["Right_acRemark"].ToString();
                                        value = value.Replace("'", "''");
                                        if (value != string.Empty)
                                        {
                                            if (value.ToUpper() == "Normal hearing".ToUpper())
                                            {
                                                value = "Normal";
                                            }
                                            else if (value.ToUpper() == "Conductive hearing loss".ToUpper())
                                            {
                                                value = "Conduction hearing loss";
                                            }
                                            DataRow[] row = RemarkDs.Tables[0].Select("Title = '" + value + "'");
                                            if (row.Length != 0)
                                            {
                                                if (value.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    #endregion

                                    // These are the template-driven checks for this pass, with the
                                    // same index-6 split between header fields and value fields.
                                    for (int i1 = 0; i1 < TableDs.Tables[0].Rows.Count; i1++)
                                    {
                                        string ImportParameter = TableDs.Tables[0].Rows[i1]["ParameterName"].ToString();
                                        int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i1]["RequiredFlag"].ToString());
                                        int Flag = int.Parse(TableDs.Tables[0].Rows[i1]["Flag"].ToString());
                                        string NRange = TableDs.Tables[0].Rows[i1]["NRange"].ToString();
                                        int Id = int.Parse(TableDs.Tables[0].Rows[i1]["Id"].ToString());
                                        int LVTypeId = int.Parse(TableDs.Tables[0].Rows[i1]["ListValueTypeId"].ToString());
                                        int Area = int.Parse(TableDs.Tables[0].Rows[i1]["Area"].ToString());
                                        bool resBool = false;
                                        if (i1 >= 6)
                                        {
                                            #region FVC
                                            // FVC, FEV1 and PEFR get the same special-character
                                            // and numeric checks here as in the first pass.
                                            if (columns.Contains("FVC"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["FVC"].ToString();
                                                chk = chk.Replace("'", "''");
                                                if (chk != string.Empty && ImportParameter == "FVC")
                                                {
                                                    string hasSpecialChar = CheckSpecialChar(chk);
                                                    if (hasSpecialChar == "true")
                                                        strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";
                                                    float chk1;
                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                    if (!resBool)
                                                    {
                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            #endregion

                                            #region FEV1

                                            if (columns.Contains("FEV1"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString();
                                                chk = chk.Replace("'", "''");
                                                if (chk != string.Empty && ImportParameter == "FEV1")
                                                {
                                                    string hasSpecialChar = CheckSpecialChar(chk);

                                                    if (hasSpecialChar == "true")
                                                        strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";

                                                    float chk1;
                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                    if (!resBool)
                                                    {
                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            #endregion

                                            #region PEFR

                                            if (columns.Contains("PEFR"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString();
                                                chk = chk.Replace("'", "''");
                                                if (chk != string.Empty && ImportParameter == "PEFR")
                                                {
                                                    string hasSpecialChar = CheckSpecialChar(chk);

                                                    if (hasSpecialChar == "true")
                                                        strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";

                                                    float chk1;
                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                    if (!resBool)
                                                    {
                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            #endregion

                                            #region ProcessType

                                            // ProcessType is matched against ProcessDs as in the
                                            // first pass; a blank value is allowed.
                                            if (columns.Contains("ProcessType"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["ProcessType"].ToString();
                                                chk = chk.Replace("'", "''");

                                                if (chk != string.Empty && ImportParameter == "ProcessType")
                                                {
                                                    DataRow[] row = ProcessDs.Tables[0].Select("Title = '" + chk + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "ProcessType")
                                                        {
                                                            strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            #endregion

                                            #region DOB
                                            // In this pass DOB is required and format-checked, but
                                            // there is no future-date check.
                                            if (columns.Contains("DOB"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["DOB"].ToString();
                                                chk = chk.Replace("'", "''");
                                                if (chk == string.Empty && ImportParameter == "DOB")
                                                {
                                                    strres = strres + " DOB could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                                else
                                                {
                                                    chk = chk.Split(' ')[0];
                                                    DateTime validDt;
                                                    var isValid = DateTime.TryParseExact(chk, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out validDt);

                                                    if (!isValid && ImportParameter == "DOB")
                                                    {
                                                        strres = strres + " DOB is not proper, on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            #endregion

                                            #region Gender
                                            // Gender is mandatory when the column exists and must
                                            // match GenderDs, as in the first pass.
                                            if (columns.Contains("Gender"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["Gender"].ToString();
                                                chk = chk.Replace("'", "''");
                                                if (chk == string.Empty && ImportParameter == "Gender")
                                                {
                                                    strres = strres + " Gender could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                                else if (chk != string.Empty && ImportParameter == "Gender")
                                                {
                                                    DataRow[] row = GenderDs.Tables[0].Select("Title = '" + chk + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "Gender")
                                                        {
                                                            strres = strres + " Gender is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " Gender is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            #endregion

                                            #region Contractor
                                            // Contractor may be blank, and otherwise must match
                                            // the vendors loaded for this location and
                                            // organisation.
                                            if (columns.Contains("Contractor"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["Contractor"].ToString();
                                                chk = chk.Replace("'", "''");

                                                if (chk != string.Empty && ImportParameter == "Contractor")
                                                {
                                                    DataRow[] row = ContractorDs.Tables[0].Select("Title = '" + chk + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "Contractor")
                                                        {
                                                            strres = strres + " Contractor is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " Contractor is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            #endregion

                                            #region TargetGroup
                                            // TargetGroup uses ReplaceReverseSpecialChar1 on the
                                            // filter value and on both sides of the comparison.
                                            if (columns.Contains("TargetGroup"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                                chk = chk.Replace("'", "''");

                                                if (chk != string.Empty && ImportParameter == "TargetGroup")
                                                {
                                                    DataRow[] row = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(chk) + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(chk).ToUpper() != ReplaceReverseSpecialChar1(row[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "TargetGroup")
                                                        {
                                                            strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            #endregion

                                            #region AgencyName
                                            // Here AgencyName is compared through
                                            // ReplaceReverseSpecialChar1 on the Select value and
                                            // on both sides, the same way as TargetGroup.
                                            if (columns.Contains("AgencyName"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["AgencyName"].ToString();
                                                chk = chk.Replace("'", "''");

                                                if (chk != string.Empty && ImportParameter == "AgencyName")
                                                {
                                                    DataRow[] row = MedicalDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(chk) + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(chk).ToUpper() != ReplaceReverseSpecialChar1(row[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "AgencyName")
                                                        {
                                                            strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            #endregion

                                            #region ColorVision
                                            // ColorVision must match ColorVisionDs, and it is
                                            // excluded again from the Area 10 list check below.
                                            if (columns.Contains("ColorVision"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["ColorVision"].ToString();
                                                chk = chk.Replace("'", "''");

                                                if (chk != string.Empty && ImportParameter == "ColorVision")
                                                {
                                                    DataRow[] row = ColorVisionDs.Tables[0].Select("Title = '" + chk + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "ColorVision")
                                                        {
                                                            strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            #endregion

                                            #region All Masters Data
                                            if (columns.Contains(ImportParameter))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i][ImportParameter].ToString();
                                                chk = chk.Replace("'", "''");

                                                // In this pass, a parse failure and an out-of-range
                                                // value both add the same "is not proper" message.
                                                // With NRange "12-16", both 17.5 and "abc" read
                                                // alike.
                                                if (Flag <= 1 && NRange != string.Empty && ImportParameter != "Height" && ImportParameter != "Weight" && ImportParameter != "Pulse" && ImportParameter != "BPSys" && ImportParameter != "BPDia")
                                                {
                                                    float firstNValue = 0;
                                                    float secondNValue = 0;

                                                    firstNValue = float.Parse(NRange.Split('-')[0]);
                                                    secondNValue = float.Parse(NRange.Split('-')[1]);
                                                    if (chk != "")
                                                    {
                                                        float chk1;
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                        if (!resBool)
                                                        {
                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                        else if (!(float.Parse(chk) >= firstNValue && float.Parse(chk) <= secondNValue))
                                                        {
                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // The vital-sign rules match the first pass:
                                                    // whole-number bounds, a decimal allowed for Weight,
                                                    // and whole numbers required for the others.
                                                    if (Flag <= 1 && NRange != string.Empty)
                                                    {
                                                        if (ImportParameter == "Height" || ImportParameter == "Weight" || ImportParameter == "Pulse" || ImportParameter == "BPSys" || ImportParameter == "BPDia")
                                                        {
                                                            int nvalue = 0;
                                                            int nvalue1 = 0;

                                                            nvalue = int.Parse(NRange.Split('-')[0]);
                                                            nvalue1 = int.Parse(NRange.Split('-')[1]);

                                                            if (chk != "")
                                                            {
                                                                if (ImportParameter == "Weight")
                                                                {
                                                                    float chk1;
                                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                                    if (!resBool)
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                    else if (!(float.Parse(chk) >= nvalue && float.Parse(chk) <= nvalue1))
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    int chk1 = 0;
                                                                    if (!int.TryParse(chk, out chk1))
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                    else if (!(float.Parse(chk) >= nvalue && float.Parse(chk) <= nvalue1))
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The habit fields accept only YES, Y or 1 in any
                                                        // case when filled, exactly as in the first pass.
                                                        if (Flag == 0 && NRange == string.Empty)
                                                        {
                                                            if (ImportParameter == "Alcohol" || ImportParameter == "Smoker" || ImportParameter == "Chewer" || ImportParameter == "AlcoholSocial" || ImportParameter == "Drug")
                                                            {
                                                                if (chk != "")
                                                                {
                                                                    chk = chk.ToUpper();
                                                                    if (chk != "YES" && chk != "Y" && chk != "1")
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // In this pass the disease and history fields get
                                                        // only the special-character check. Their names are
                                                        // not looked up in the assessment remarks.
                                                        if (Flag == 0 && NRange == string.Empty)
                                                        {
                                                            if (ImportParameter == "DiseaseSelf" || ImportParameter == "PastHistorySelf" || ImportParameter == "PastHistoryMother" || ImportParameter == "PastHistoryFather" || ImportParameter == "PastHistoryBrother" || ImportParameter == "PastHistorySister" || ImportParameter == "OtherDiseaseSelf")
                                                            {
                                                                if (chk != "")
                                                                {
                                                                    string hasSpecialChar = CheckSpecialChar(chk);

                                                                    if (hasSpecialChar == "true")
                                                                        strres = strres + " " + ImportParameter + " contains special character on " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        // With Flag 1 and no range, a filled value must
                                                        // parse as a number.
                                                        if (Flag == 1 && NRange == string.Empty)
                                                        {
                                                            if (chk != "")
                                                            {
                                                                float chk1;
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(chk, out resBool, out chk1);
                                                                if (!resBool)
                                                                {
                                                                    strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else if (Flag == 2 && Area == 9)
                                                        {
                                                            // List-value checks for Flag 2 in Area 9 use the
                                                            // same filter as the first pass. Mismatches and
                                                            // Select exceptions are reported with the "is not
                                                            // proper" wording.
                                                            if (chk != "")
                                                            {
                                                                DataRow[] row = null;
                                                                try
                                                                {
                                                                    row = ListDs.Tables[0].Select("Title = '" + chk + "' and ParameterId = '" + Id.ToString() + "' and StaticListValueTypeId = '" + LVTypeId.ToString() + "' and flg = 1");
                                                                    if (row.Length != 0)
                                                                    {
                                                                        if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                        {
                                                                            strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                    strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else if (Flag == 2 && Area == 10)
                                                        {
                                                            if (ImportParameter != "ColorVision" && chk != "")
                                                            {
                                                                // Flag 2 in Area 10 uses the flg 2 list entries for
                                                                // the parameter Id, skipping ColorVision.
                                                                DataRow[] row = ListDs.Tables[0].Select("Title = '" + chk + "' and ParameterId = '" + Id.ToString() + "' and flg = 2");
                                                                if (row.Length != 0)
                                                                {
                                                                    if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                    {
                                                                        strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    strres = strres + " " + ImportParameter + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            #endregion
                                        }
                                        else
                                        {
                                            // These are the header fields for this pass. There is
                                            // no Doctor check here, Examination_Date has no
                                            // future-date rule, and EmployeeName is not trimmed,
                                            // so a cell of spaces passes.
                                            if (columns.Contains("SubLocation"))
                                            {
                                                string chk1 = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                chk1 = chk1.Replace("'", "''");
                                                if (chk1 == string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    strres = strres + " SubLocation could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                                else if (chk1 != string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    // SubLocation is matched against LocationDs with
                                                    // ReplaceReverseSpecialChar1 on both sides, as in
                                                    // the first pass.
                                                    DataRow[] row = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(chk1) + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(chk1).ToUpper() != ReplaceReverseSpecialChar1(row[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "SubLocation")
                                                        {
                                                            strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("Examination_Date"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["Examination_Date"].ToString();
                                                chk = chk.Replace("'", "''");
                                                if (chk == string.Empty && ImportParameter == "Examination_Date")
                                                {
                                                    strres = strres + " Examination_Date could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                                else
                                                {
                                                    chk = chk.Split(' ')[0];
                                                    DateTime validDt;
                                                    // Examination_Date must be dd/MM/yyyy in its first
                                                    // space-separated token; a future date is accepted
                                                    // in this pass.
                                                    var isValid = DateTime.TryParseExact(chk, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out validDt);

                                                    if (!isValid && ImportParameter == "Examination_Date")
                                                    {
                                                        strres = strres + " Examination_Date is not proper, on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            if (columns.Contains("EmployeeName"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["EmployeeName"].ToString();
                                                chk = chk.Replace("'", "''");
                                                if (chk == string.Empty && ImportParameter == "EmployeeName")
                                                {
                                                    strres = strres + " EmployeeName could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                            }
                                            // In this pass Nature_Of_Work is matched as entered,
                                            // without ReplaceReverseSpecialChar1.
                                            if (columns.Contains("Nature_Of_Work"))
                                            {
                                                string chk = dtExcelData.Tables[0].Rows[i]["Nature_Of_Work"].ToString();
                                                chk = chk.Replace("'", "''");

                                                if (chk != string.Empty && ImportParameter == "Nature_Of_Work")
                                                {
                                                    DataRow[] row = NatureDs.Tables[0].Select("Title = '" + chk + "'");
                                                    if (row.Length != 0)
                                                    {
                                                        if (chk.ToUpper() != row[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "Nature_Of_Work")
                                                        {
                                                            strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion

                            }

                        }

                        // This is reached after either validation pass, after the limit or band
                        // messages, or when the file was not found. The workbook is deleted, so
                        // any merge that follows works only from the in-memory dtExcelData.
                        System.IO.File.Delete(fullPath);
                    }
                }

                // Only the else branch acts here. Any collected message skips the merge and is
                // returned as it is.
                if (strres != "")
                {

                }
                else
                {
                    // MergeDataTable receives the sheet, every lookup set, the examination type
                    // and the organisation. Its returned string replaces strres, and an empty
                    // return becomes "Done" below.
                    strres = await MergeDataTable(TableDs, ListDs, CodeDs, LocationDs, SetupDs, NatureDs, dtExcelData, MedicalDs, ProcessDs, TargetGroupDs, ColorVisionDs, RemarkDs, ExaminationTypeId, _OrgId, GenderDs, ContractorDs);
                }

                if (strres == "")
                {
                    // "Done" is returned when validation found nothing and the merge returned an
                    // empty string.
                    strres = "Done";
                }
            }
            catch (Exception ex)
            {
                // Any uncaught exception replaces all collected messages with "Something went
                // wrong" and is logged. Sources include form parsing, template parsing, NRange
                // parsing, a lookup and the merge. The uploaded file is also removed if it still
                // exists.
                strres = "Something went wrong";
                Serilog.Log.Error(ex, ex.Message);
                if (_uploadedPath != null && System.IO.File.Exists(_uploadedPath))
                    System.IO.File.Delete(_uploadedPath);
            }

            // At this point strres holds "Done", the collected messages, the merge result or
            // "Something went wrong", and it is never empty. StatusCode is therefore 1 and
            // StatusMessage "Success" on this path, and callers must decrypt Data to learn the
            // outcome.
            CommonDataOut commonDataOut = new CommonDataOut();
            commonDataOut.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strres));
            commonDataOut.StatusCode = (strres != "") ? 1 : 0;
            commonDataOut.StatusMessage = (strres != "") ? "Success" : strres;
            return commonDataOut;
        }

        /// <summary>
        /// Both paths are normalised with Path.GetFullPath, which resolves . and .. segments, and
        /// the candidate must start with the base folder plus a trailing separator. The separator
        /// stops /web/uploads2/a.xlsx from matching the base /web/uploads. The length check rejects
        /// the folder itself. Example: /web/uploads/../app.xlsx becomes /web/app.xlsx and is
        /// rejected.
        /// </summary>
        private static bool IsPathWithinFolder(string baseFolder, string path)
        {
            // An empty base resolves to the current directory, so GetFullPath is never handed an
            // empty string.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!Path.EndsInDirectorySeparator(basePath))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // An empty candidate also resolves to the current directory. The StartsWith comparison
            // below is ordinal, and therefore case-sensitive.
            var candidate = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
            return candidate.StartsWith(basePath, StringComparison.Ordinal) && candidate.Length > basePath.Length;
        }
    }
}
