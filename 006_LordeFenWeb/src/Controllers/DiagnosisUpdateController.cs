/*
 * Exposes versioned POST endpoints that search, generate, save and update examination diagnosis
 * results, and import test data from an uploaded Excel sheet. Most actions read the raw request
 * body as JSON, turn it into a business entity and pass it to DiagnosisUpdateDB or DiagnosisDB,
 * both built from the organisation-specific connection settings chosen in the constructor. The
 * result is serialized, passed through Common.EncryptAPIData_unicode and wrapped in a
 * CommonDataOut envelope whose StatusCode tells the caller what happened. Every action catches its
 * own exceptions, logs them with Serilog and returns a failure envelope instead of an error
 * response. Service objects are created anew for each call, so only the connection settings and
 * configuration are shared between actions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Any;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Net.Http.Headers;
using System.IO;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog.Data;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Microsoft.Extensions.Configuration;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using SkiaSharp;
using Newtonsoft.Json.Linq;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each action is reached at api/v{version}/DiagnosisUpdate/{action name} and needs a
    /// Bearer-authenticated caller; the DecryptAPIRequest attribute is applied to every action with
    /// its arguments as they stand.
    /// </summary>
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiVersion("1.0")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DiagnosisUpdateController : ControllerBase
    {
        /// <summary>
        /// Chosen once per controller instance from the caller's organisation, and handed to every
        /// service object the actions create, so all database work in a request targets the same
        /// organisation.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        public DiagnosisUpdateController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, 
            IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The organisation comes from the session's user profile when there is one; otherwise
            // the OrgId request header must hold an integer, or int.Parse throws and the request
            // fails before any action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Common function Business component
        /// </summary>
        public CommonFunction _CommonFunction
        {
            get
            {
                // A new CommonFunction is built on every read of this property, bound to the
                // current connection settings and configuration.
                var x = new CommonFunction(strConnectionString, _Configuration);
                return x;
            }
        }

       

        public DiagnosisUpdateDB diagnosisUpdateService
        {
            get
            {
                // Each read returns a fresh DiagnosisUpdateDB that carries only the connection
                // settings, so an action that reads the property twice gets two separate
                // instances.
                var x = new DiagnosisUpdateDB(strConnectionString);
                return x;
            }
        }

        /// <summary>
        /// Searches with an Examination filter taken from the body. The list is always serialized
        /// into Data, even when empty; StatusCode is 1 only when at least one row comes back, so an
        /// empty result gives Data holding an encrypted "[]" with StatusCode 0 and "No record
        /// found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetsearchList()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                Examination m_objExamination;
                string json;

                // Disposing the reader also disposes Request.Body, so the body is consumed here
                // and cannot be read a second time in the same action.
                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_objExamination = JsonConvert.DeserializeObject<Examination>(json);
                }
                var objList = await diagnosisUpdateService.GetDiagnosisUpdateList(m_objExamination);
                List<Examination> m_DiagnosisList = objList;

                objCommonDataOut1 = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(m_DiagnosisList)),
                    StatusCode = m_DiagnosisList.Count > 0 ? 1 : 0,
                    StatusMessage = m_DiagnosisList.Count > 0 ? "Success" : "No record found!!!"

                };
            }

            catch (Exception exp)
            {
                // Any failure, including malformed JSON or a null list reaching Count, ends here;
                // the client only sees StatusCode 0 and a generic retry message while the details
                // go to the log.
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Saves a whole list of ExaminationDiagnosis entries sent as a JSON array. Unlike
        /// GetSaveData, StatusCode is 1 whenever CreateDiagnosisData returns without throwing,
        /// whatever count or id it returns.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSaveALLData()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                long lngResult = 0;
                DiagnosisDB DiagnosisServiceClient = new DiagnosisDB(strConnectionString);
                List<ExaminationDiagnosis> m_objDiagnosis;
                string json;
                
                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_objDiagnosis = JsonConvert.DeserializeObject<List<ExaminationDiagnosis>>(json);
                }
                var objList = await DiagnosisServiceClient.CreateDiagnosisData(m_objDiagnosis);
                lngResult = objList;


                objCommonDataOut1 = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lngResult)),
                    StatusCode = 1,
                    StatusMessage = "Success"

                };
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Saves one ExaminationDiagnosis. The result count or id decides the reply: 5 gives
        /// StatusCode 1 with the encrypted 5 in Data, while 0 gives StatusCode 0, null Data and "No
        /// record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSaveData()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                long lngResult = 0;
                DiagnosisDB DiagnosisServiceClient = new DiagnosisDB(strConnectionString);
                ExaminationDiagnosis m_objDiagnosis = new ExaminationDiagnosis();
                string json;

                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_objDiagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(json);
                }
                // Organisation and user are always taken from the session profile, overwriting
                // whatever the client put in the body; with no profile this throws and the catch
                // returns the failure envelope.
                m_objDiagnosis.OrgId = SecuritySession.UserProfile.OrgId;
                m_objDiagnosis.UserId = SecuritySession.UserProfile.UserId;
                var objList = await DiagnosisServiceClient.CreateDiagnosisResult(m_objDiagnosis);
                lngResult = objList;


                objCommonDataOut1 = new CommonDataOut
                {
                    Data = lngResult > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lngResult)) : null,
                    StatusCode = lngResult > 0 ? 1 : 0,
                    StatusMessage = lngResult > 0 ? "Success" : "No record found!!!"

                };
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Builds the generate-all diagnosis data set from the criteria in the body and returns the
        /// whole DataSet, with every table, encrypted in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosisGenerateAll()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                ExaminationDiagnosis m_Diagnosis;
                int orgId = SecuritySession.UserProfile.OrgId;
                DataSet m_DataSet;
                string json;

                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_Diagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(json);
                }

                // When the user configuration flag is true, results are narrowed to the session
                // user's store location by overwriting EmployeeStoreLocationId; otherwise the
                // value sent by the client is kept.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    m_Diagnosis.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                var objList = await diagnosisUpdateService.GetDiagnosis(m_Diagnosis);
                m_DataSet = objList;

                // Only the first table decides the status; a DataSet with no tables makes
                // Tables[0] throw, which the catch turns into StatusCode 0 and "Please try again".
                objCommonDataOut1 = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(m_DataSet)),
                    StatusCode = m_DataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = m_DataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"

                };

            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };

            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Fetches all results for one diagnosis through DiagnosisDB; an empty list gives null Data
        /// and StatusCode 0, a non-empty one returns the encrypted list with StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosisGenerate()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                DiagnosisDB DiagnosisServiceClient = new DiagnosisDB(strConnectionString);
                ExaminationDiagnosis m_Diagnosis;
                string json;

                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_Diagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(json);
                }
                var objList = await DiagnosisServiceClient.DiagnosisAllResultGet(m_Diagnosis);
                List<ExaminationDiagnosis> m_DiagnosisList = objList;

                objCommonDataOut1 = new CommonDataOut
                {
                    Data = m_DiagnosisList.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(m_DiagnosisList)) : null,
                    StatusCode = m_DiagnosisList.Count > 0 ? 1 : 0,
                    StatusMessage = m_DiagnosisList.Count > 0 ? "Success" : "No record found!!!"

                };
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };

            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Applies a list of diagnosis history changes in one call; the returned count drives the
        /// status, so 0 rows changed is reported as "No record found!!!" with null Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosisHistoryUpdate()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                long lngResult = 0;
                DiagnosisDB DiagnosisServiceClient = new DiagnosisDB(strConnectionString);
                List<ExaminationDiagnosis> m_objDiagnosis;
                string json;

                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_objDiagnosis = JsonConvert.DeserializeObject<List<ExaminationDiagnosis>>(json);
                }
                var objList = await DiagnosisServiceClient.UpdateALLResult(m_objDiagnosis);
                lngResult = objList;


                objCommonDataOut1 = new CommonDataOut
                {
                    Data = lngResult > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lngResult)) : null,
                    StatusCode = lngResult > 0 ? 1 : 0,
                    StatusMessage = lngResult > 0 ? "Success" : "No record found!!!"

                };
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Accepts a single diagnosis and updates its health index.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosisHealthIndexUpdate()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                DiagnosisDB DiagnosisServiceClient = new DiagnosisDB(strConnectionString);
                ExaminationDiagnosis m_objDiagnosis;
                long lngResult = 0;
                string json;

                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_objDiagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(json);
                }
                // UpdateALLResultHealthIndex takes a list, so the single entity is wrapped in a
                // one-element list; the count it returns is then handled like the other update
                // actions.
                var objList = await DiagnosisServiceClient.UpdateALLResultHealthIndex(new List<ExaminationDiagnosis> { m_objDiagnosis });
                lngResult = objList;


                objCommonDataOut1 = new CommonDataOut
                {
                    Data = lngResult > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lngResult)) : null,
                    StatusCode = lngResult > 0 ? 1 : 0,
                    StatusMessage = lngResult > 0 ? "Success" : "No record found!!!"

                };
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Updates tracker values for one diagnosis and uses the same count rule: above 0 means
        /// success with the encrypted count, anything else means StatusCode 0 and null Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosisTrackerUpdate()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                DiagnosisDB DiagnosisServiceClient = new DiagnosisDB(strConnectionString);
                ExaminationDiagnosis m_objDiagnosis;
                long lngResult = 0;
                string json;

                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_objDiagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(json);
                }
                var objList = await DiagnosisServiceClient.UpdateALLResultTracker(m_objDiagnosis);
                lngResult = objList;


                objCommonDataOut1 = new CommonDataOut
                {
                    Data = lngResult > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lngResult)) : null,
                    StatusCode = lngResult > 0 ? 1 : 0,
                    StatusMessage = lngResult > 0 ? "Success" : "No record found!!!"

                };
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Returns the parameters still missing for a test, as a DataSet; like
        /// GetDiagnosisGenerateAll, Data is always filled and only the first table's row count sets
        /// StatusCode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetMissigParameterFortest()
        {
            CommonDataOut objCommonDataOut1;
            try
            {
                ExaminationDiagnosis m_Diagnosis;
                DataSet m_dsTemp;
                string json;

                using (var sr = new StreamReader(Request.Body))
                {
                    string strData = await sr.ReadToEndAsync();
                    json = strData;
                    m_Diagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(json);
                }
                var objList = await diagnosisUpdateService.GetMissingParameterList(m_Diagnosis);              
                m_dsTemp = objList;

                objCommonDataOut1 = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(m_dsTemp)),
                    StatusCode = m_dsTemp.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = m_dsTemp.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"

                };
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                objCommonDataOut1 = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return objCommonDataOut1;
        }

        /// <summary>
        /// Uploads an Excel file into the web root's upload folder, reads it into a DataSet,
        /// deletes the file and returns the first sheet as an encrypted DataTable. StatusCode is 1
        /// with an empty table when no file is sent or the name checks fail, 0 when the saved file
        /// cannot be found, and -1 on any exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestImportFromExcelRecord()
        {
            Examination m_cbe = new Examination();
            String strUploadFill = String.Empty;
            DataSet ds = new DataSet();
            DataTable m_Data = new DataTable();

            try
            {
                // Only the first uploaded file is handled; any further files in the form are
                // ignored.
                if (Request.Form.Files.Count > 0)
                {
                    string folderPath = Common.CommonUploadDirectory();
                    string path = Environment.WebRootPath;
                    string newPath = System.IO.Path.Combine(path, folderPath);
                    var file = Request.Form.Files[0];
                    // The name comes from the Content-Disposition header with its surrounding
                    // quotes trimmed, and this name is used to build the path that is later read
                    // and deleted.
                    string fileName = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');

                    // The upload proceeds only if the extension passes
                    // Common.ValidateDefaultExtension and both the header name and the form file
                    // name resolve to a path strictly inside the upload folder; otherwise the
                    // method skips straight to the success reply with an empty table.
                    if (Common.ValidateDefaultExtension(fileName)
                        && IsPathInsideFolder(newPath, System.IO.Path.Combine(newPath, fileName))
                        && IsPathInsideFolder(newPath, System.IO.Path.Combine(newPath, file.FileName ?? string.Empty)))
                    {
                        Common objCommonUpload = new Common(strConnectionString, null);
                        // The file is written under file.FileName, while the read below uses the
                        // header-derived name, so the existence check guards the case where the
                        // two do not point at the same file.
                        await objCommonUpload.UploadImage(file.FileName, file, newPath);
                        strUploadFill = System.IO.Path.Combine(newPath, fileName);

                        // Reports a missing file with StatusCode 0 rather than letting
                        // ReadExcelDataSet throw, so the caller gets a message about upload
                        // location and permissions.
                        var file_exists = System.IO.File.Exists(strUploadFill);
                        if (!file_exists)
                        {
                            return new CommonDataOut
                            {
                                StatusCode = 0,
                                StatusMessage = "File not found !! Check file is uploaded to server and have proper permission to access it"
                            };
                        }

                        ds = ExportToExcelCommon.ReadExcelDataSet(strUploadFill);

                        // The file is removed as soon as its contents are in memory, so uploads do
                        // not pile up in the web root.
                        System.IO.File.Delete(strUploadFill);

                        // Only the first table of the workbook is returned; an empty DataSet makes
                        // this throw and the catch replies with StatusCode -1.
                        m_Data = ds.Tables[0];
                    }
                }

                // This success reply is also reached when nothing was imported, in which case Data
                // holds an encrypted serialized empty DataTable.
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(m_Data))
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return new CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Error on loading data"
                };
            }
        }

        /// <summary>
        /// Returns true only when filePath, after resolving relative segments, lies strictly below
        /// folder. Example: folder "/web/up" and file "/web/up/../x.xlsx" resolve to base
        /// "/web/up/" and "/web/x.xlsx", which does not start with the base, so the result is
        /// false.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string filePath)
        {
            string basePath = System.IO.Path.GetFullPath(folder);
            // The trailing separator stops a sibling such as "/web/upload2/a.xlsx" from matching
            // the prefix "/web/up".
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar))
                basePath += System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(filePath);
            // The ordinal comparison is case-sensitive, and the length test rejects a path that
            // names the folder itself, such as an empty file name combined onto the folder.
            return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
        }

        /// <summary>
        /// Looks up counselling data for one examination; the body must be a bare JSON number such
        /// as 42, which is parsed as the long id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExaminationCounselingGetById()
        {
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    string text = await sr.ReadToEndAsync();
                    string ser = text;
                    // A body that is not a JSON number throws here and falls through to the shared
                    // failure reply after the catch.
                    long id = JsonConvert.DeserializeObject<long>(ser);
                    var result = await diagnosisUpdateService.ExaminationCounselingGetById(id);
                    DataSet dsTemp = result;

                    // Success is reported whenever the lookup returns, even if the DataSet has no
                    // rows, because no row count is checked.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsTemp)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);

            }

            // Reached only after an exception, since the try block always returns; this gives the
            // client StatusCode 0 with no Data.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Passes a CriteriaGroup from the body to DiagnosisUpdateDB.UpdateDiagnosis and returns
        /// the resulting DataSet encrypted, with StatusCode 1 whenever no exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateDiagnosis()
        {
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    string text = await sr.ReadToEndAsync();
                    string ser = text;
                    // A JSON null body yields a null CriteriaGroup, which is passed on as is;
                    // whatever the update call then does decides whether the catch is reached.
                    CriteriaGroup cbe = JsonConvert.DeserializeObject<CriteriaGroup>(ser);
                    var result = await diagnosisUpdateService.UpdateDiagnosis(cbe);
                    DataSet dsTemp = result;

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsTemp)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);

            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Updates test request details from a CriteriaGroup body and replies in the same way as
        /// UpdateDiagnosis: the encrypted DataSet with StatusCode 1, or StatusCode 0 after a logged
        /// exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TestRequestDetailUpdate()
        {
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    string text = await sr.ReadToEndAsync();
                    string ser = text;
                    CriteriaGroup cbe = JsonConvert.DeserializeObject<CriteriaGroup>(ser);
                    var result = await diagnosisUpdateService.TestRequestDetailUpdate(cbe);
                    DataSet dsTemp = result;

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsTemp)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);

            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Updates general template details from a CriteriaGroup body; the reply follows the same
        /// pattern as the other CriteriaGroup updates, with no check on the rows returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GeneralTemplateDetailUpdate()
        {
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    string text = await sr.ReadToEndAsync();
                    string ser = text;
                    CriteriaGroup cbe = JsonConvert.DeserializeObject<CriteriaGroup>(ser);
                    var result = await diagnosisUpdateService.GeneralTemplateDetailUpdate(cbe);
                    DataSet dsTemp = result;
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsTemp)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }

            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);

            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

    }
}
