/*
 * Accepts an uploaded contractor examination spreadsheet, saves it under a random name in the temp
 * directory, reads it into a DataSet and hands it to a validator along with fixed import settings.
 * The validator's result is serialized to JSON and re-read so its ErrorList and ExcelBase64 values
 * can be pulled out. These values are mapped to a status code and an encrypted payload. The temp
 * copy is deleted in finally on every path.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System.Data;
using System.Net.Http.Headers;
using System.Text;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class DocumentSearchController : ControllerBase
    {
        [HttpPost]
        public async Task<CommonDataOut> ValidateContractorExaminationDetails()
        {
            StringBuilder validationMessage = new StringBuilder();
            string savedPath = null;

            try
            {

                int ExaminationTypeId = 2;
                if (Request.Form.Files.Count > 0)
                {
                    // A missing or non-numeric OrgId or LocationId makes Convert.ToInt32 throw.
                    // The catch then logs it, and the generic error at the end is returned.
                    int OrgId = Convert.ToInt32(Request.Form["OrgId"].ToString());
                    int LocationId = Convert.ToInt32(Request.Form["LocationId"].ToString());

                    string uploadDir = LordeFen.Core.Common.Common.CommonUploadDirectory();
                    string webRootPath = Environment.WebRootPath;
                    string newPath = Path.GetTempPath();
                    IFormFile file = Request.Form.Files[0]; //single File
                    // Path.GetFileName drops any directory part of the client-supplied name. Only
                    // its extension is kept for the stored file.
                    string fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                    bool result = !string.IsNullOrEmpty(fileName) && Common.ValidateDefaultExtension(fileName);
                    if (result)
                    {
                        Common obj = new Common(_strConnectionString, null);
                        // The "N" format gives 32 hex digits with no hyphens, so "report.xlsx" is
                        // stored as "<32 hex>.xlsx". Concurrent uploads of the same name cannot
                        // overwrite each other.
                        string storedName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
                        // savedPath is set before the upload so that finally can delete the file
                        // even if the upload or a later step throws.
                        savedPath = Path.Combine(newPath, storedName);
                        await obj.UploadImage(storedName, file, newPath);
                        string fullPath = savedPath;
                        bool exists = System.IO.File.Exists(fullPath);
                        if (exists && fullPath != null)
                        {
                            DataTable dt = new DataTable();
                            DataSet resultDataSet = new DataSet();
                            resultDataSet = ExportToExcelCommon.ReadExcelDataSet(fullPath);

                            ValidateExaminationDetail objExaminationMaster = new ValidateExaminationDetail();
                            objExaminationMaster.ExaminationTypeId = (short)ExaminationTypeId;
                            objExaminationMaster.OrgId = (short)OrgId;
                            objExaminationMaster.Type = 2;
                            objExaminationMaster.EntryType = "Import Contract Examination";
                            objExaminationMaster.SetupGroupId = 0;
                            objExaminationMaster.LocationId = LocationId;


                            var valResult = await commonObjExam.ValidateContractorExaminationAllDetails(resultDataSet, objExaminationMaster);
                            // The JSON round trip exposes the result's Value.ErrorList and
                            // Value.ExcelBase64 as dynamic members. If either is absent, ToString
                            // is called on null, which throws and ends in the catch.
                            var json = JsonConvert.SerializeObject(valResult);
                            dynamic responseData = Newtonsoft.Json.Linq.JObject.Parse(json);
                            string errorMessages = responseData.Value.ErrorList.ToString();
                            string ExcelBase64 = responseData.Value.ExcelBase64.ToString();

                            // A returned workbook is checked first, so it takes precedence over
                            // error messages. Status 2 means a workbook, 0 means validation errors
                            // in StatusMessage, and 1 means success.
                            if (ExcelBase64 != "")
                            {
                                return new CommonDataOut() { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ExcelBase64)), StatusCode = 2, StatusMessage = "" };
                            }
                            else if (errorMessages != "")
                            {
                                return new CommonDataOut() { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = 0, StatusMessage = errorMessages };
                            }

                            return new CommonDataOut() { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = 1, StatusMessage = "" };
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                validationMessage.Append("Something went wrong");
                Log.Error(ex, ex.Message);
            }
            finally
            {
                // finally also runs after the returns above, so the temp file is removed on
                // success as well as on failure.
                if (savedPath != null && System.IO.File.Exists(savedPath))
                {
                    try { System.IO.File.Delete(savedPath); }
                    catch (Exception ex) { Log.Error(ex, ex.Message); }
                }
            }
            // Reached when no file was sent, the name or extension was rejected, the saved file
            // was not found, or an exception was caught.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Some Error Occurred." };
        }
    }
}
