/*
 * Exposes examination endpoints on the partial ExaminationController: one action deletes an
 * incident photo, and the others fetch lookup lists, search results and alert data. Most actions
 * follow the same path: await one ExaminationDbClient call, serialize the returned DataSet to JSON
 * with Newtonsoft, pass that JSON through Common.EncryptAPIData_unicode into CommonDataOut.Data,
 * and set StatusCode and StatusMessage from whether the first table has rows. DeleteIncidentPhoto
 * first deletes the database record, then uses the Id and Filename from the returned row to remove
 * the file from the storage mode named in the user's upload configuration. An exception inside any
 * try block is logged through Serilog and replaced by StatusCode 0 with "Please try again".
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Removes an incident photo in two stages: the database delete runs first, and its result
        /// row then drives the file deletion. The order matters because the folder Id and file name
        /// are only known from what the database call returns.
        /// </summary>
        [HttpDelete]
        [ActionName("DeleteIncidentPhoto")]
        public async Task<CommonDataOut> DeleteIncidentPhoto(int photoid)
        {
            // The setting is compared against three exact, case-sensitive literals below, and any
            // other value deletes no file. This line and the storage setup after it run before the
            // try block. An exception from any of them leaves the action without producing the
            // "Please try again" response.
            var ConfigurationValue = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            //Retrieve storage account information from connection string
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);

            //Create a blob client for interacting with the blob service
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            //Create a container for organizing blobs within the storage account.
            CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
            // CreateIfNotExists sends a request to the storage service on every call, whatever
            // upload mode is configured.
            container.CreateIfNotExists();

            try
            {
                // Result is set to 1 and never changed. Any run that reaches the return below
                // therefore reports StatusCode 1 and "Success", whether or not a row came back or
                // a file was removed.
                int Result = 1;
                // The database call both deletes the record and returns a DataSet. The first row
                // of its first table supplies the "Id" and "Filename" columns used to locate the
                // stored file.
                var dsphot = await ExaminationDbClient.DeleteIncidentPhoto(photoid);
                DataSet ds = dsphot;

                // Both counts are checked before Rows[0] is read, so an empty result skips all
                // file handling instead of throwing.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    string Id = dr["Id"].ToString();
                    string reportName = dr["Filename"].ToString();
                    if (ConfigurationValue == "Local Drive")
                    {
                        // For OrgId 5, Id "12" and Filename "a.jpg", this gives
                        // "~/Content/5/AccidentLog/12/a.jpg". The leading "~" is removed on the
                        // next lines.
                        string photopath = $"~/Content/{SessionHelper.SecuritySession.UserProfile.OrgId}/AccidentLog/{Id}/{reportName}";
                        string Mapphotopath = Environment.WebRootPath;
                        string url = photopath.TrimStart('~').Replace("/", Path.DirectorySeparatorChar.ToString());
                        // Path.Combine with a single argument returns it unchanged, so the web
                        // root and the relative part are simply concatenated. The relative part
                        // already starts with a separator, so with a web root of "/app/wwwroot" on
                        // Linux the result is "/app/wwwroot/Content/5/AccidentLog/12/a.jpg".
                        string Combphotourl = Path.Combine(Mapphotopath + url);
                        // The existence check means a file already gone from disk is skipped
                        // quietly, and the response stays Success.
                        if (System.IO.File.Exists(Combphotourl))
                        {
                            System.IO.File.Delete(Combphotourl);
                        }
                    }
                    else if (ConfigurationValue == "Different Drive")
                    {
                        // This mode builds the path from DocumentPath and has no "Content"
                        // segment. With DocumentPath "D:/Docs", it becomes
                        // "D:\Docs\5\AccidentLog\12\a.jpg" on Windows once the next line swaps the
                        // separators.
                        string photopath = DocumentPath + "/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/AccidentLog/" + Id + "/" + reportName + ""; ;
                        string url = photopath.TrimStart('~').Replace("/", Path.DirectorySeparatorChar.ToString());
                        if (System.IO.File.Exists(url))
                        {
                            System.IO.File.Delete(url);
                        }
                    }
                    else if (ConfigurationValue == "Azure")
                    {
                        // The Azure key keeps forward slashes and has no "~" or root prefix, for
                        // example "Content/5/AccidentLog/12/a.jpg". That key is handed to
                        // AzureStorageProvider.DeleteFile.
                        string url = "Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/AccidentLog/" + Id + "/" + reportName + "";
                        AzureStorageProvider.DeleteFile(url);
                    }
                }

                // The constant Result is serialized to JSON and encrypted the same way as the
                // DataSet payloads in the other actions.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The full exception goes to the Serilog log, while the caller only receives the
                // generic message returned below.
                Log.Error(ex, ex.Message);
            }
            // Reached only after a caught exception. Data is left unset, so callers must check
            // StatusCode before reading it.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns the general template list for an organisation. An empty first table gives
        /// StatusCode 0 with "No record found!!!", while Data still carries the encrypted
        /// serialized DataSet.
        /// </summary>
        [HttpPost]
        [ActionName("BindGeneralTemplateListDs")]
        public async Task<CommonDataOut> BindGeneralTemplateListDs(int OrgId)
        {
            try
            {
                var dsExam = await ExaminationDbClient.BindGeneralTemplateListDs(OrgId);
                DataSet ds = dsExam;
                // Newtonsoft writes a DataSet as an object keyed by table name, and every table is
                // included. Only Tables[0] decides the status, so rows in later tables do not make
                // the call report Success.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns the general template range data for an organisation, with status taken from
        /// whether the first table has rows.
        /// </summary>
        [HttpPost]
        [ActionName("BindGeneralTemplateRangeDs")]
        public async Task<CommonDataOut> BindGeneralTemplateRangeDs(int OrgId)
        {
            try
            {
                var dsexa = await ExaminationDbClient.BindGeneralTemplateRangeDs(OrgId);
                DataSet ds = dsexa;
                // If the data layer returns a DataSet with no tables, Tables[0] throws. The catch
                // then turns that into StatusCode 0 and "Please try again" instead of "No record
                // found!!!".
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns examination parameter range detail for an organisation, using the same
        /// serialize, encrypt and first-table status rule.
        /// </summary>
        [HttpPost]
        [ActionName("GetExaminationParameterDetailRange")]
        public async Task<CommonDataOut> GetExaminationParameterDetailRange(int OrgId)
        {
            try
            {
                var dsexa = await ExaminationDbClient.GetExaminationParameterDetailRange(OrgId);
                DataSet ds = dsexa;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Takes no arguments and returns the natures list as an encrypted serialized DataSet.
        /// </summary>
        [HttpPost]
        [ActionName("GetNatures")]
        public async Task<CommonDataOut> GetNatures()
        {
            try
            {
                var dsvary = await ExaminationDbClient.GetNatures();
                DataSet ds = dsvary;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Unlike the other lookups, the data layer returns an int here rather than a DataSet.
        /// </summary>
        [HttpPost]
        [ActionName("ValidateTest")]
        public async Task<CommonDataOut> ValidateTest(string ParameterName, int OrgId)
        {
            try
            {
                int ValidateName = 0;
                var dsvar = await ExaminationDbClient.ValidateTest(ParameterName, OrgId);
                ValidateName = dsvar;
                // A positive count gives StatusCode 1. For example, 3 yields encrypted "3" with
                // "Success", and 0 yields encrypted "0" with StatusCode 0 and "No record
                // found!!!". Data is filled in both cases.
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ValidateName)), StatusCode = ValidateName > 0 ? 1 : 0, StatusMessage = ValidateName > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the examination remarks list. No parameters are passed to the data layer.
        /// </summary>
        [HttpPost]
        [ActionName("GetExaminationRemarks")]
        public async Task<CommonDataOut> GetExaminationRemarks()
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetExaminationRemarks();
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Takes a long employee id and returns the encrypted DataSet from getLastHabits, with
        /// status taken from the first table.
        /// </summary>
        [HttpPost]
        [ActionName("getLastHabits")]
        public async Task<CommonDataOut> getLastHabits(long empid)
        {
            try
            {
                var dsReport = await ExaminationDbClient.getLastHabits(empid);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the dropdown sources for an organisation and its locations.
        /// </summary>
        [HttpPost]
        [ActionName("GetAllDropDowns")]
        public async Task<CommonDataOut> GetAllDropDowns(int OrgId, int StoreLocationId, int LocationId)
        {
            try
            {
                // The fourth argument is fixed at 0 here, so callers of this action cannot set it.
                var dsReport = await ExaminationDbClient.GetAllDropDowns(OrgId, StoreLocationId, LocationId,0);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns company groups filtered by vertical and organisation. Both ids are passed
        /// through unchanged.
        /// </summary>
        [HttpPost]
        [ActionName("BindCompanyGroup")]
        public async Task<CommonDataOut> BindCompanyGroup(int VerticalId, int OrgId)
        {
            try
            {
                var dsReport = await ExaminationDbClient.BindCompanyGroup(VerticalId, OrgId);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns the companies under a company group for an organisation, serialized and
        /// encrypted like the other lookups.
        /// </summary>
        [HttpPost]
        [ActionName("BindCompany")]
        public async Task<CommonDataOut> BindCompany(int CompanyGroupId, int OrgId)
        {
            try
            {
                var dsReport = await ExaminationDbClient.BindCompany(CompanyGroupId, OrgId);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the departments for a department group within an organisation.
        /// </summary>
        [HttpPost]
        [ActionName("BindDepartments")]
        public async Task<CommonDataOut> BindDepartments(int DepartmentGroupId,int OrgId)
        {
            try
            {
                var dsReport = await ExaminationDbClient.BindDepartments(DepartmentGroupId,OrgId);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Passes the posted Examination object straight to the data layer as the search criteria.
        /// This action does no validation or defaulting of its fields.
        /// </summary>
        [HttpPost]
        [ActionName("SearchAllExaminationDatas")]
        public async Task<CommonDataOut> SearchAllExaminationDatas(Examination SearchExamination)
        {
            try
            {
                var dsReport = await ExaminationDbClient.SearchAllExaminationDatas(SearchExamination);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Passes the posted Examination object unchanged to SearchAllExaminationDatasALL, a
        /// separate data layer call from SearchAllExaminationDatas above.
        /// </summary>
        [HttpPost]
        [ActionName("SearchAllExaminationDatasALL")]
        public async Task<CommonDataOut> SearchAllExaminationDatasALL(Examination SearchExaminationDataAll)
        {
            try
            {
                var dsReport = await ExaminationDbClient.SearchAllExaminationDatasALL(SearchExaminationDataAll);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the medical data list for an organisation.
        /// </summary>
        [HttpPost]
        [ActionName("GetMedicalDataList")]
        public async Task<CommonDataOut> GetMedicalDataList(int OrgId)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetMedicalDataList(OrgId);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns all examination data matching the posted Examination object, with status taken
        /// from the first result table.
        /// </summary>
        [HttpPost]
        [ActionName("GetExaminationAllData")]
        public async Task<CommonDataOut> GetExaminationAllData(Examination ExamData)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetExaminationAllData(ExamData);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Date and ToDate arrive as strings and are forwarded unparsed, along with OrgId and
        /// UserId. Any date format rules are applied only beyond this action.
        /// </summary>
        [HttpPost]
        [ActionName("GetExpenseDetail")]
        public async Task<CommonDataOut> GetExpenseDetail(string Date, int OrgId,long UserId,string ToDate)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetExpenseDetail(Date, OrgId, UserId, ToDate);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the OPD count data for the alert view over the given date range, user and
        /// organisation.
        /// </summary>
        [HttpPost]
        [ActionName("GetOPDCountForAlert")]
        public async Task<CommonDataOut> GetOPDCountForAlert(string Date, int OrgId, long UserId, string ToDate)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetOPDCountForAlert(Date, OrgId, UserId, ToDate);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the health connect alert data, taking the same four parameters as the other
        /// alert actions.
        /// </summary>
        [HttpPost]
        [ActionName("GetHealthConnectForAlert")]
        public async Task<CommonDataOut> GetHealthConnectForAlert(string Date, int OrgId, long UserId, string ToDate)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetHealthConnectForAlert(Date, OrgId, UserId, ToDate);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the disease system alert data for the date range. Status comes only from the
        /// first result table.
        /// </summary>
        [HttpPost]
        [ActionName("GetDiseaseSystemForAlert")]
        public async Task<CommonDataOut> GetDiseaseSystemForAlert(string Date, int OrgId, long UserId, string ToDate)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetDiseaseSystemForAlert(Date, OrgId, UserId, ToDate);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the visit purpose alert data for the given range, user and organisation.
        /// </summary>
        [HttpPost]
        [ActionName("GetVisitPurposeForAlert")]
        public async Task<CommonDataOut> GetVisitPurposeForAlert(string Date, int OrgId, long UserId, string ToDate)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetVisitPurposeForAlert(Date, OrgId, UserId, ToDate);
                DataSet ds = dsReport;
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the employee type alert data, with the same date strings forwarded unparsed.
        /// </summary>
        [HttpPost]
        [ActionName("GetEmployeeTypeForAlert")]
        public async Task<CommonDataOut> GetEmployeeTypeForAlert(string Date, int OrgId, long UserId, string ToDate)
        {
            try
            {
                var dsReport = await ExaminationDbClient.GetEmployeeTypeForAlert(Date, OrgId, UserId, ToDate);
                DataSet ds = dsReport;
                // As in every DataSet action here, a missing first table throws, and the catch
                // then reports "Please try again" rather than "No record found!!!".
                return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }

}
