/*
 * Serves bearer-authenticated JSON endpoints for pulmonary function data. The endpoints load
 * lookups, search and export records, work out predicted values, save records and check an
 * uploaded spreadsheet. The constructor picks one organisation's connection string per request,
 * and every database helper is built fresh from it on each property access. Each action reads its
 * JSON input straight from the request body. It returns a CommonDataOut whose Data, when set, is
 * serialized JSON passed through EncryptAPIData_unicode. StatusCode is 1 on success, 0 when there
 * is no data or an exception is caught, and -1 for rejected uploads.
 */
using Serilog;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using System.Text;
using LordeFen.Infrastructure.Application.UploadFileDA;
using LordeFen.SessionHelper;
using Asp.Versioning;
using Newtonsoft.Json;
using ImportExaminationDB = LordeFen.Infrastructure.Application.UploadFileDA.ImportExaminationDB;
using Examination = LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.Examination;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Produces("application/json")]
    public class PulmonaryUpdateController : ControllerBase
    {
        #region Define
        /// <summary>
        /// Chosen once in the constructor and shared by every database helper this controller
        /// creates, so all calls in one request go to the same organisation's database.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment _hostingEnvironment;
        /// <summary>
        /// The injected _strConnectionString and options are not kept. The connection string comes
        /// from the organisation id alone. The OrgId header is used only when it is non-empty and
        /// there is no session profile. In every other case, including a header sent alongside a
        /// logged-in profile, the profile's OrgId wins.
        /// </summary>
        public PulmonaryUpdateController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> options, IWebHostEnvironment hostingEnvironment)
        {
            this._context = context;
            _Configuration = configuration;
            _hostingEnvironment = hostingEnvironment;
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header, and because this runs in the
                // constructor, the action never runs.
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
        }
        #endregion Define.
        /// <summary>
        /// Returns a new ExaminationDiagnosisDB on every access, so two uses in one action work
        /// with two separate instances bound to the same connection string.
        /// </summary>
        public ExaminationDiagnosisDB examinationDiagnosisDB
        {
            get { return new ExaminationDiagnosisDB(this.strConnectionString); }
        }
        /// <summary>
        /// Same per-access construction as examinationDiagnosisDB, but for the import lookups that
        /// SaveClicked uses.
        /// </summary>
        private ImportExaminationDB _importExaminationDB
        {
            get { return new ImportExaminationDB(strConnectionString); }
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadReversibilityTestDropDown()
        {
            try
            {
                // An empty list gives Data null and StatusCode 0. A non-empty list is serialized,
                // then encrypted.
                var _Lst = await examinationDiagnosisDB.LoadReversibilityTestDropDown();
                return new CommonDataOut()
                {
                    Data = _Lst.Count > 0 ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_Lst)) : null,
                    StatusCode = _Lst.Count > 0 ? 1 : 0,
                    StatusMessage = _Lst.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            // Reached only when the try block threw, because both try paths return.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadSetDefaultTracker()
        {
            try
            {
                int[] jsonResult;
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    // The body must be a bare JSON array of integers. For example, "[3,7]" becomes
                    // int[] { 3, 7 }, which is passed unchanged to SetDefaultTracker.
                    jsonResult = JsonConvert.DeserializeObject<int[]>(json.ToString());
                }
                var _Lst = await examinationDiagnosisDB.SetDefaultTracker(jsonResult);
                // Data is encrypted even when the returned string is empty. Only StatusCode and
                // StatusMessage tell an empty result from a filled one.
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_Lst)),
                    StatusCode = _Lst != string.Empty ? 1 : 0,
                    StatusMessage = _Lst != string.Empty ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadDiagnosisTrackerIds()
        {
            try
            {
                Dictionary<string, string> jsonResult;
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                    // Expects a flat JSON object of string values, such as {"ScreenId":"12"}.
                    jsonResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(json.ToString());
                }
                // Convert.ToInt32("12") gives 12. A missing ScreenId key throws
                // KeyNotFoundException and ends in the "Please try again" result.
                int ScreenId = Convert.ToInt32(jsonResult["ScreenId"]);
                var _Lst = await examinationDiagnosisDB.LoadDiagnosisTrackerIds(ScreenId);
                // Success needs a non-null DataSet whose first table has at least one row. An
                // empty table, or a set with no tables, counts as no record.
                if (_Lst != null && _Lst.Tables.Count > 0 && _Lst.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_Lst)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                return new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!",
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> SaveClicked()
        {
            try
            {
                // The body is one Pulmonary whose GetPulmonariesList holds the rows picked in the
                // grid, together with the SetupId used for the lookups.
                Pulmonary PulmonaryData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    PulmonaryData = JsonConvert.DeserializeObject<Pulmonary>(json.ToString());
                }
                Dictionary<string, object> dict = new Dictionary<string, object>();
                List<Pulmonary> PulmonaryUpdateList = new List<Pulmonary>();
                // An empty GetPulmonariesList skips this whole block, so the request ends with the
                // generic "Please try again" result rather than "Select at least one data".
                if (PulmonaryData.GetPulmonariesList.Count > 0)
                {
                    foreach (var item in PulmonaryData.GetPulmonariesList)
                    {
                        Pulmonary Pulmonary = new Pulmonary();
                        Int64 Id = item.Id;
                        Pulmonary.IsDone = item.IsDone;

                        // A row goes on only if it is already stored (Id > 0) or marked done. For
                        // example, a row with Id 0 and IsDone false is dropped, while one with Id
                        // 0 and IsDone true is processed.
                        if (Id > 0 || Pulmonary.IsDone)
                        {
                            var EmployeeCode = item.ParticipantCode;
                            // Height, age and gender are looked up by participant code within the
                            // session user's organisation and location for the request's SetupId.
                            // If this lookup returns null, the row is left out of the result.
                            LordeFen.Core.Application.UploadFileBE.ImportFile ImportFileData = await _importExaminationDB.GetHeightAgeForPulmonaryData(EmployeeCode, SecuritySession.UserProfile.OrgId, PulmonaryData.SetupId, SecuritySession.UserProfile.LocationId);
                            if (ImportFileData != null)
                            {
                                var examinationCommonDB = new ExaminationCommonDB(strConnectionString);
                                // Replaces the placeholder Pulmonary built above, so the IsDone
                                // copied earlier is not carried into the returned item. The
                                // predicted values come from the participant's height, age and
                                // gender.
                                Pulmonary = await examinationCommonDB.GetPulmonaryPredictingDetail(ImportFileData.Height, ImportFileData.Age, ImportFileData.GenderId);
                                // A null prediction still yields an item, with default values, so
                                // the participant stays in the list.
                                Pulmonary = Pulmonary == null ? new Pulmonary() : Pulmonary;
                                Pulmonary.ImportFileData = ImportFileData;
                                Pulmonary.Id = Id;
                                Pulmonary.ParticipantCode = EmployeeCode;
                                PulmonaryUpdateList.Add(Pulmonary);
                            }
                        }
                    }
                    // Nothing is written to the database here. The response only carries the
                    // computed items, each tied to its original Id and participant code.
                    if (PulmonaryUpdateList.Count > 0)
                    {
                        return new CommonDataOut()
                        {
                            Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PulmonaryUpdateList)),
                            StatusCode = 1,
                            StatusMessage = "Success",
                        };
                    }
                    else
                    {
                        return new CommonDataOut()
                        {
                            StatusCode = 0,
                            StatusMessage = "Select at least one data",
                        };
                    }
                }

            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> UpdatePulmonaryDetail()
        {
            try
            {
                List<Pulmonary> PulmonaryList;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    // The body is a JSON array of Pulmonary items. A null or empty array skips the
                    // database call, so Id stays 0 and the reply is "No record found!!!".
                    PulmonaryList = JsonConvert.DeserializeObject<List<Pulmonary>>(json.ToString());
                }
                Int64 Id = 0;
                if (PulmonaryList != null && PulmonaryList.Count > 0)
                {
                    Id = await examinationDiagnosisDB.UpdatePulmonaryDetail(PulmonaryList);
                }
                // Success depends only on UpdatePulmonaryDetail returning a positive Int64.
                if (Id > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                        StatusCode = 1,
                        StatusMessage = "Success",
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!",
                    };
                }


            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        #region "Pulmonary Grid"
        [HttpPost]
        public async Task<CommonDataOut> LoadSearchData()
        {
            try
            {
                Examination examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    examination = JsonConvert.DeserializeObject<Examination>(json.ToString());
                }
                // Uses the same query as LoadExport, so the grid and the export show the same rows
                // for the same filter.
                var _Lst = await examinationDiagnosisDB.GetPulmonaryUpdateDetail(examination);
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_Lst)),
                    StatusCode = _Lst.Count > 0 ? 1 : 0,
                    StatusMessage = _Lst.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadSaveData()
        {
            try
            {
                Pulmonary Pulmonary;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    Pulmonary = JsonConvert.DeserializeObject<Pulmonary>(json.ToString());
                }
                int[] ColumnSelectionCheckBoxList = Pulmonary.ColumnSelectionCheckBoxList;
                Int64 Id = 0;
                // CreatePulmonary returns the new record's Int64 id. Any value of 0 or less is
                // reported as status 0 with that id still in Data.
                var _Lst = await examinationDiagnosisDB.CreatePulmonary(Pulmonary);
                Id = _Lst;
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                    StatusCode = Id > 0 ? 1 : 0,
                    StatusMessage = Id > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadExport()
        {
            try
            {
                DataSet dtExcelData = new DataSet();
                Examination examination;
                string Type = string.Empty;
                StringBuilder sb = new StringBuilder();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string json = await sr.ReadToEndAsync();
                    examination = JsonConvert.DeserializeObject<Examination>(json);
                }
                var _Lst = await examinationDiagnosisDB.GetPulmonaryUpdateDetail(examination);
                 
                    // A null or empty result skips the table build and ends in the generic "Please
                    // try again" result, not "No record found!!!".
                    if (_Lst != null && _Lst.Count > 0)
                    {
                        // The table has exactly five columns, so a file exported here lacks
                        // PFTIntensity and PFTStatus, which ValidatePulmonaryColumns requires on
                        // upload.
                        DataTable dt = new DataTable();
                        dt.Columns.Add("EmployeeCode");
                        dt.Columns.Add("EmployeeName");
                        dt.Columns.Add("FVCObserved");
                        dt.Columns.Add("FEV1Observed");
                        dt.Columns.Add("PEFRObserved");

                        foreach (var objLst in _Lst)
                        {
                            dt.Rows.Add(
                                objLst.ParticipantCode.Replace("Â", " "),
                                objLst.ParticipantName.Replace("Â", " "),
                                objLst.FVCObserved,
                                objLst.FEV1Observed,
                                objLst.PEFRObserved
                                );
                        }
                        dtExcelData.Tables.Add(dt);

                        // Always true at this point, because at least one row was added for a
                        // non-empty list.
                        if (dtExcelData.Tables[0].Rows.Count > 0)
                        {
                            return new CommonDataOut()
                            {
                                Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtExcelData)),
                                StatusCode = dtExcelData.Tables[0].Rows.Count > 0 ? 1 : 0,
                                StatusMessage = dtExcelData.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                            };
                        }

                    }

                }
            
        
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); };
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
        #endregion
        #region "Import File"
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            // One result object is filled in step by step. Each early return and the catch block
            // overwrite its status fields.
            var commonDataOutObj = new CommonDataOut();
            try
            {
                string Validate = string.Empty;
                string ValidateColumn = string.Empty;
                var ds = new DataSet();
                DataTable dt = new DataTable();
                // Only the first posted file is read. With no file, or a rejected extension, ds
                // stays empty, dt has no rows, and the request ends in "File data not found".
                if (Request.Form.Files.Count > 0)
                {
                    var docPath = LordeFen.Core.Common.Common.CommonUploadDirectory();
                    var getWebRootPath = _hostingEnvironment.WebRootPath;
                    var newPath = Path.Combine(getWebRootPath, docPath);
                    var file = Request.Form.Files[0];
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(file.FileName))
                    {
                        LordeFen.Core.Common.Common objCommonFiles = new LordeFen.Core.Common.Common(strConnectionString);
                        // The file is saved under the upload directory inside the web root. It is
                        // then read back from disk under the name taken from the
                        // Content-Disposition header, and Path.GetFileName drops any folder parts
                        // of that name.
                        await objCommonFiles.UploadImage(Path.GetFileName(file.FileName), file, newPath);
                        var fileName = Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                        var fullPath = Path.Combine(newPath, fileName);
                        var doesFileExists = System.IO.File.Exists(fullPath);
                        if (doesFileExists == true)
                        {
                            ds = Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            // Only the first sheet is used. The catch message implies that a
                            // missing expected sheet surfaces as an exception.
                            dt = ds.Tables[0];
                        }
                    }
                }
                if (ds.Tables.Count > 0)
                {
                    Validate += Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);
                    // The column check runs now, but it is reported only after the general
                    // validation and the empty-row check, so those messages take priority.
                    ValidateColumn = ValidatePulmonaryColumns(dt);
                }

                if (Validate != "")
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = Validate;
                    return commonDataOutObj;
                }
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }
                if (ValidateColumn != "")
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = ValidateColumn;
                    return commonDataOutObj;
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // On success the whole sheet is returned as a serialized, encrypted DataTable.
                // Nothing is saved to the database by this action.
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                
            }
            catch (Exception e)
            {
                commonDataOutObj.StatusCode = -1;
                // Every exception, whatever its cause, is reported with this sheet-name message
                // and StatusCode -1, and the real error goes only to the log.
                commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
                Log.Error(e, e.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns an empty string when the sheet's headers match the seven expected names as a
        /// set, and an error message otherwise.
        /// </summary>
        private string ValidatePulmonaryColumns(DataTable dt)
        {
            try
            {
                List<string> expectedColumns = new List<string>
                                {
                                    "EmployeeCode",
                                    "EmployeeName",
                                    "FVCObserved",
                                    "FEV1Observed",
                                    "PEFRObserved",
                                    "PFTIntensity",
                                    "PFTStatus"
                                };


                // Header names are trimmed before comparison, so "EmployeeCode " counts as
                // "EmployeeCode".
                List<string> actualColumns = dt.Columns.Cast<DataColumn>()
                                                        .Select(c => c.ColumnName.Trim())
                                                        .ToList();

                // Both directions must hold, ignoring case. A missing PFTStatus fails the first
                // test, and an extra "Remarks" column fails the second. Column order does not
                // matter.
                bool columnsMatch =
                    expectedColumns.All(ec => actualColumns.Any(ac => string.Equals(ac, ec, StringComparison.OrdinalIgnoreCase))) &&
                    actualColumns.All(ac => expectedColumns.Any(ec => string.Equals(ec, ac, StringComparison.OrdinalIgnoreCase)));

                return columnsMatch ? "" : "Please select proper file";
            }
            catch
            {
                // An exception while reading the columns is treated the same as a mismatch.
                return "Please select proper file";
            }

        }
        #endregion

    }
}
