/*
 * Exposes versioned, bearer-authenticated POST endpoints for vaccination master lists, employee
 * vaccination records and their certificate files. The constructor picks a per-organisation
 * connection string from the OrgId header or the session profile, and every action builds a fresh
 * VaccinationService from it through the _vaccinationService property. Actions read their input
 * either as a JSON body deserialized by hand or as a multipart form parsed field by field, call
 * the service, and wrap the outcome in a CommonDataOut whose StatusCode and StatusMessage report
 * success or failure. Where Data is filled, it holds the result serialized to JSON and then passed
 * through EncryptAPIData_unicode. Each action catches every exception, logs it through Serilog and
 * returns an error status instead of throwing.
 */
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using Newtonsoft.Json;
using LordeFen.Core.Business.FrontOfficeBE;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each action gets its own URL from the controller and method names under the versioned
    /// prefix, so every endpoint here is a POST to api/v{version}/Vaccination/&lt;ActionName&gt;
    /// with the 1.0 API version.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 10)]

    [Authorize(AuthenticationSchemes = "Bearer")]
    public class VaccinationController : ControllerBase
    {
        /// <summary>
        /// Per-organisation connection options chosen once in the constructor; every service
        /// instance built by _vaccinationService receives this same value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Root folder for certificate lookups in EmployeeVaccineGet; if the config key is missing
        /// this is null, and C# concatenation then treats it as empty, so the built path starts at
        /// "/Content/".
        /// </summary>
        public readonly string? AbsolutePath;
        /// <summary>
        /// Organisation resolved in the constructor, from the header or from the session profile.
        /// </summary>
        public readonly int OrgId;
        /// <summary>
        /// Runs per request, because the controller is created for each request, so the
        /// organisation and connection string are resolved from that request's headers and session
        /// each time.
        /// </summary>
        public VaccinationController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The header is used only when no session profile exists; if a profile is present, its
            // OrgId wins even when the header is also sent.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws if the header is not an integer, which fails controller
                // construction before any action's try block can catch it.
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration); OrgId = int.Parse(_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                OrgId = SecuritySession.UserProfile.OrgId;
            }
            Environment = webHostEnvironment;
            appSettingsProperties = _appSettingsProperties;
            // Read directly from IConfiguration rather than from the AppSettings options object.
            AbsolutePath = configuration["appSettings:AbsolutePath"];
        }
        /// <summary>
        /// Returns a new VaccinationService on every access, so each use gets its own instance;
        /// EmployeeVaccineAddOrUpdate touches it twice and so works with two separate instances.
        /// </summary>
        public LordeFen.Portal.Portal.Service.VaccinationService _vaccinationService
        {
            get { return new LordeFen.Portal.Portal.Service.VaccinationService(strConnectionString, appSettingsProperties, Environment, _Configuration); }
        }
        /// <summary>
        /// Status 1 means at least one item and 0 means an empty list; in both cases Data carries
        /// the encrypted JSON list, so an empty result encrypts "[]".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVaccinationMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<CommonIDTitle<int, string>> masterList = new List<CommonIDTitle<int, string>>();
            VaccinationEntity vaccinationEntities = new VaccinationEntity();
            try
            {
                // The body is read manually and deserialized with Newtonsoft instead of through
                // model binding, so field names follow Newtonsoft's rules for VaccinationEntity.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    vaccinationEntities = JsonConvert.DeserializeObject<VaccinationEntity>(body);
                }
                masterList = await _vaccinationService.GetVaccinationMasterList(vaccinationEntities);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                // On failure Data still holds the list as it stood, which is the empty list
                // created above unless the service call had already returned.
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Same flow and status rules as GetVaccinationMasterList, only calling the vaccine-type
        /// query on the service.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVaccineTypeMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<CommonIDTitle<int, string>> masterList = new List<CommonIDTitle<int, string>>();
            VaccinationEntity vaccinationEntities = new VaccinationEntity();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    vaccinationEntities = JsonConvert.DeserializeObject<VaccinationEntity>(body);
                }
                masterList = await _vaccinationService.GetVaccineTypeMasterList(vaccinationEntities);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Unlike the master-list actions, a non-null but empty result still reports status 1 with
        /// "Success"; only a null result gives -103, and in that case and on exceptions Data is
        /// left unset.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeVaccineGet()
        {
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                GetEmployeeVaccineIn EmployeeVaccineIn;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    EmployeeVaccineIn = JsonConvert.DeserializeObject<GetEmployeeVaccineIn>(body);
                }
                List<EmployeeVaccineOut> result = await _vaccinationService.EmployeeVaccineGet(EmployeeVaccineIn);
                if (result != null && result.Count > 0)
                {
                    foreach (var item in result)
                    {
                        // The path is built from OrgId and EmployeeId taken from the request body,
                        // not the controller's OrgId; for example AbsolutePath "D:/site", OrgId 5,
                        // EmployeeId 42 and FileName "cert.pdf" give
                        // "D:/site/Content/5/VaccinationCertificate/42/cert.pdf".
                        var Path2 = AbsolutePath + "/Content/" + EmployeeVaccineIn.OrgId + "/VaccinationCertificate/" + EmployeeVaccineIn.EmployeeId + "/" + item.FileName;
                        // FilePath is overwritten only when the file is actually on disk;
                        // otherwise the item keeps whatever FilePath the service returned.
                        if (System.IO.File.Exists(Path2))
                        {
                            item.FilePath = Path2.Trim().ToString();
                        }
                    }
                }

                if (result != null)
                {
                    CommonDataOut.StatusCode = 1;
                    CommonDataOut.StatusMessage = "Success";
                    CommonDataOut.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(result));
                }
                else
                {
                    CommonDataOut.StatusCode = -103;
                    CommonDataOut.StatusMessage = "No Record Found";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -101;
                CommonDataOut.StatusMessage = "Please Contact Your Administrator";
            }
            return CommonDataOut;
        }

        /// <summary>
        /// Saves the record first and uploads the certificate second, so a failed upload still
        /// leaves the saved record and is reported separately.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeVaccineAddOrUpdate()
        {
            string msg = string.Empty;
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                Microsoft.AspNetCore.Http.IFormCollection formData;
                EmployeeVaccineIn EmployeeVaccineIn = new EmployeeVaccineIn();

                formData = await HttpContext.Request.ReadFormAsync();
                // Each numeric field falls back to 0 when missing or empty; a non-numeric value
                // makes Convert throw, which lands in the catch block with status -101.
                EmployeeVaccineIn.EmployeeId = !string.IsNullOrEmpty(formData["EmployeeId"]) ? Convert.ToInt64(formData["EmployeeId"]) : 0;
                EmployeeVaccineIn.VaccineId = !string.IsNullOrEmpty(formData["VaccineId"]) ? Convert.ToInt32(formData["VaccineId"]) : 0;
                EmployeeVaccineIn.VaccineTypeId = !string.IsNullOrEmpty(formData["VaccineTypeId"]) ? Convert.ToInt32(formData["VaccineTypeId"]) : 0;
                // A missing VaccineDate defaults to the current server time.
                EmployeeVaccineIn.VaccineDate = !string.IsNullOrEmpty(formData["VaccineDate"]) ? Convert.ToDateTime(formData["VaccineDate"]) : Convert.ToDateTime(DateTime.Now);
                EmployeeVaccineIn.VaccineDoseId = !string.IsNullOrEmpty(formData["VaccineDoseId"]) ? Convert.ToInt32(formData["VaccineDoseId"]) : 0;
                EmployeeVaccineIn.OrgId = !string.IsNullOrEmpty(formData["OrgId"]) ? Convert.ToInt32(formData["OrgId"]) : 0;
                EmployeeVaccineIn.UserId = !string.IsNullOrEmpty(formData["UserId"]) ? Convert.ToInt64(formData["UserId"]) : 0;
                EmployeeVaccineIn.StoreLocationId = !string.IsNullOrEmpty(formData["StoreLocationId"]) ? Convert.ToInt32(formData["StoreLocationId"]) : 0;

                bool IsUploaded = false;
                Tuple<bool, string> uploadResult = null;
                // With EmployeeId 0 or below nothing is saved, StatusCode keeps CommonDataOut's
                // default and the returned message is empty.
                if (EmployeeVaccineIn.EmployeeId > 0)
                {
                    // Only the first uploaded file is used; VaccineCertificateIn stays null when
                    // no file is sent, and the checks below rely on that to tell file and no-file
                    // requests apart.
                    if (formData.Files.Count > 0)
                    {
                        var file1 = formData.Files[0];
                        EmployeeVaccineIn.Type = 1;
                        EmployeeVaccineIn.VaccineCertificateIn = file1;
                        var FileName1 = System.IO.Path.GetFileNameWithoutExtension(file1.FileName.Trim());
                        var FileName2 = System.IO.Path.GetExtension(file1.FileName.Trim());
                        // The stored name keeps the original base name and extension with a
                        // timestamp between them: month, day, four-digit year, 12-hour hour,
                        // minutes, seconds, six fractional-second digits and the AM/PM designator,
                        // so "card.pdf" becomes "card_<stamp>.pdf".
                        EmployeeVaccineIn.FileName = FileName1 + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + FileName2.ToString();
                    }
                    int Result = await _vaccinationService.EmployeeVaccineAddOrUpdate(EmployeeVaccineIn);

                    // The upload runs only after a positive save result, so a rejected record
                    // never writes a file.
                    if (Result > 0 && EmployeeVaccineIn.VaccineCertificateIn != null)
                    {
                        uploadResult = await _vaccinationService.UploadDocument(EmployeeVaccineIn);
                        if (uploadResult != null && uploadResult.Item1)
                        {
                            IsUploaded = true;
                        }
                    }

                    // Success covers a saved record with a successfully uploaded file, or a saved
                    // record sent without a file.
                    if ((Result > 0 && EmployeeVaccineIn.VaccineCertificateIn != null && IsUploaded) || (Result > 0 && EmployeeVaccineIn.VaccineCertificateIn == null))
                    {
                        CommonDataOut.StatusCode = 1;
                        msg = "Saved Successfully";
                    }
                    else if (Result > 0 && EmployeeVaccineIn.VaccineCertificateIn != null && !IsUploaded)
                    {
                        CommonDataOut.StatusCode = -1;
                        msg = "Saved Successfully, Error on file uploading";
                    }
                    else
                    {
                        CommonDataOut.StatusCode = -1;
                        // Non-positive results from the service are mapped to messages here; -101
                        // to -104 each have their own text and any other value falls back to
                        // "Error in Saving".
                        if (Result == -101)
                            msg = "Same Vaccine Already Given to the employees for given frequency period";
                        else if(Result == -102)
                            msg = "Same Vaccine Dose Already Given to the employees for given frequency period";
                        else if (Result == -103)
                            msg = "Same Dose Detail Already Link With Same Vaccine";
                        else if (Result == -104)
                            msg = "Vaccination date should not be less then last vaccination date";
                        else
                        msg = "Error in Saving";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -101;
                msg = "Please Contact Your Administrator";
            }
            CommonDataOut.StatusMessage = msg;
            return CommonDataOut;
        }

        /// <summary>
        /// Expects a JSON EmployeeVaccineIn body; a body that deserializes to null makes the
        /// EmployeeId access throw, which is reported as -101.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteUploadedVaccinationCertificate()
        {
            string msg = string.Empty;
            bool IsDeleted = false;
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                EmployeeVaccineIn EmployeeVaccineIn;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    EmployeeVaccineIn = JsonConvert.DeserializeObject<EmployeeVaccineIn>(body);
                }

                Tuple<bool,string> objTuple = null;
                // With EmployeeId 0 or below the service is not called, objTuple stays null and
                // the final branch reports "Error on file deleting".
                if (EmployeeVaccineIn.EmployeeId > 0)
                {
                    objTuple = await _vaccinationService.DeleteUploadedVaccinationCertificate(EmployeeVaccineIn);
                    if (objTuple != null && objTuple.Item1)
                    {
                        IsDeleted = true;
                    }
                }

                if (IsDeleted)
                {
                    CommonDataOut.StatusCode = 1;
                    msg = "Deleted Successfully";
                }
                else if(!IsDeleted && objTuple != null && !objTuple.Item1)
                {
                    CommonDataOut.StatusCode = -1;
                    msg = objTuple.Item2;
                }
                else
                {
                    CommonDataOut.StatusCode = -1;
                    msg = "Error on file deleting";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -101;
                msg = "Please Contact Your Administrator";
            }
            CommonDataOut.StatusMessage = msg;
            return CommonDataOut;
        }

        /// <summary>
        /// Unlike EmployeeVaccineAddOrUpdate, this only stores a certificate and does not save a
        /// vaccination record; it takes the log id to attach the file to from VaccineLogId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> VaccinationCertificateUpload()
        {
            string msg = string.Empty;
            bool IsUploaded = false;
            CommonDataOut CommonDataOut = new CommonDataOut();
            try
            {
                Microsoft.AspNetCore.Http.IFormCollection formData;
                EmployeeVaccineIn EmployeeVaccineIn = new EmployeeVaccineIn();

                formData = await HttpContext.Request.ReadFormAsync();
                // Form fields are parsed before the file check below, so a non-numeric field
                // throws and returns -101 even when no file was sent.
                EmployeeVaccineIn.EmployeeId = !string.IsNullOrEmpty(formData["EmployeeId"]) ? Convert.ToInt64(formData["EmployeeId"]) : 0;
                EmployeeVaccineIn.OrgId = !string.IsNullOrEmpty(formData["OrgId"]) ? Convert.ToInt32(formData["OrgId"]) : 0;
                EmployeeVaccineIn.VaccineLogId = !string.IsNullOrEmpty(formData["VaccineLogId"]) ? Convert.ToInt32(formData["VaccineLogId"]) : 0;
                EmployeeVaccineIn.StoreLocationId = !string.IsNullOrEmpty(formData["StoreLocationId"]) ? Convert.ToInt32(formData["StoreLocationId"]) : 0;
                EmployeeVaccineIn.UserId = !string.IsNullOrEmpty(formData["UserId"]) ? Convert.ToInt64(formData["UserId"]) : 0;

                // Returns status 0 with "File is not selected" when the form is empty or carries
                // no files, before the service is touched.
                if (formData.Count <= 0 || formData.Files == null || formData.Files.Count <= 0)
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "File is not selected" };
                }
                Tuple<bool, string> uploadResult = null;
                // An EmployeeId of 0 or below skips the upload, leaves uploadResult null and ends
                // in "Error on file uploading".
                if (EmployeeVaccineIn.EmployeeId > 0 && formData.Files.Count > 0)
                {
                    EmployeeVaccineIn.VaccineCertificateIn = formData.Files[0];
                    var FileName1 = System.IO.Path.GetFileNameWithoutExtension(formData.Files[0].FileName.Trim());
                    var FileName2 = System.IO.Path.GetExtension(formData.Files[0].FileName.Trim());
                    // Builds the stored name the same way as EmployeeVaccineAddOrUpdate: original
                    // base name, underscore, 12-hour timestamp with AM/PM, then the original
                    // extension.
                    EmployeeVaccineIn.FileName = FileName1 + "_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + FileName2.ToString();
                    EmployeeVaccineIn.Type = 1;
                    uploadResult = await _vaccinationService.UploadVaccinationCertificate(EmployeeVaccineIn);
                    if (uploadResult != null && uploadResult.Item1)
                    {
                        IsUploaded = true;
                    }
                }

                if (IsUploaded)
                {
                    CommonDataOut.StatusCode = 1;
                    msg = "Uploaded Successfully";
                }
                else if(!IsUploaded && uploadResult != null && !uploadResult.Item1)
                {
                    CommonDataOut.StatusCode = -1;
                    msg = uploadResult.Item2;
                }
                else
                {
                    CommonDataOut.StatusCode = -1;
                    msg = "Error on file uploading";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut.StatusCode = -101;
                msg = "Please Contact Your Administrator";
            }
            CommonDataOut.StatusMessage = msg;
            return CommonDataOut;
        }

        /// <summary>
        /// Same status and encryption rules as GetVaccinationMasterList, but the request and each
        /// returned item are MyVaccineIn and missing date bounds are filled in before the query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetMyVaccinationMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<MyVaccineIn> masterList = new List<MyVaccineIn>();
            MyVaccineIn vaccinationEntities = new MyVaccineIn();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    vaccinationEntities = JsonConvert.DeserializeObject<MyVaccineIn>(body);
                }
                // A date left out of the JSON deserializes to DateTime.MinValue, which this string
                // parses to, so an absent FromDate becomes the start of 1900 and the range is open
                // at the low end.
                if (vaccinationEntities.FromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM"))
                {
                    vaccinationEntities.FromDate = Convert.ToDateTime("01/01/1900");
                }
                if (vaccinationEntities.ToDate == Convert.ToDateTime("01/01/0001 12:00:00 AM"))
                {
                    // An absent ToDate becomes the current server time, so by default the query
                    // covers everything up to now.
                    vaccinationEntities.ToDate = DateTime.Now;
                }
                masterList = await _vaccinationService.GetMyVaccinationMasterList(vaccinationEntities);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
    }
}
