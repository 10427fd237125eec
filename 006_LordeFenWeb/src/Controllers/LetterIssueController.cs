/*
 * Serves letter-issue requests over a Bearer-protected, versioned API: listing letter setups,
 * searching and saving letters, storing, counting and deleting attached documents, and building
 * report requests. Each action reads raw JSON or form fields, calls a database helper or stored
 * procedure, and returns CommonDataOut, mostly with Data encrypted by EncryptAPIData_unicode,
 * StatusCode 1 on success and 0 otherwise. Exceptions are logged and become a "Please try again"
 * reply. The user's OrgId selects the connection string and the folder
 * Content/{OrgId}/LetterIssue/{Letter}/{code}, and Utility.UploadConfiguration picks the stored
 * procedures and save paths.
 */
#region Imports and Namespace
using Asp.Versioning;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Application.UploadFileBE;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using System.Net;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.UploadFileDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
#endregion

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions resolve to api/v{version}/LetterIssue/{ActionName}, with 1.0 as the declared
    /// version, and every action needs a Bearer-authenticated caller. All actions are POST,
    /// including the read-only ones.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 5, 4 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class LetterIssueController : ControllerBase
    {
        // Connection settings for the organisation resolved in the constructor. Every helper
        // property below is built from this value, so all database work in one request targets the
        // same organisation.
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment _hostingEnvironment;
        // This is static, so it is shared by every instance and rewritten from
        // appSettings:MaxContentLength each time a controller is constructed. savedata converts it
        // with Convert.ToInt64 and compares it with the summed IFormFile lengths, so the setting
        // is read as bytes.
        public static string ContentLength { get; private set; }
        // Holds the report ids that GetReportDetail compares with the id returned by GetReportId.
        // For the medical, sickness and injury letters, either the base value or the _PRINOTO
        // value is accepted. The fitness letter has a single value.
        private static class HRCommonReportCriteria
        {
            public enum Report
            {
                FinessCertificate = 1049,
                SicknessReferenceLetter = 1050,
                MedicalCertificate = 1051,
                InjuryReferenceLetter = 1052,
                Sickness_Reference_PRINOTO = 20614,
                Injury_Reference_PRINOTO = 20613,
                Letter_Medical_Certificate_PRINOTO = 20615,
            }
        }
        // ASP.NET Core activates controllers per request by default, so the organisation lookup
        // below uses the current caller.
        public LetterIssueController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration Configuration, IWebHostEnvironment hostingEnvironment)
        {
            _context = context;
            _Configuration = Configuration;
            // The signed-in profile's OrgId takes precedence. The OrgId request header is parsed
            // only when the profile is null; in that case a missing or non-numeric header makes
            // int.Parse throw, and the controller cannot be created.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), Configuration);
            _hostingEnvironment = hostingEnvironment;
            // Overwrites the static StorageConnection, which is shared by all instances, on every
            // construction.
            StorageConnection = Configuration["appSettings:StorageConnection"];
            ContentLength = Configuration["appSettings:MaxContentLength"];
        }
        // Builds a new CommonDocumentUploadController on every access and passes it this
        // controller's environment, connection, context accessor and configuration. UploadFiles
        // therefore works against the same organisation and HTTP context.
        public CommonDocumentUploadController _generalExaminationUpdateDB
        {
            get
            {
                return new CommonDocumentUploadController(_hostingEnvironment, strConnectionString, _context, _Configuration);
            }
        }
        // Returns a fresh LetterIssueDB on each access; nothing is cached between calls.
        public LetterIssueDB letterIssueDB
        {
            get
            {
                return new LetterIssueDB(strConnectionString);
            }
        }
        CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }

        // Creates a new clConn on each access. deleteDocs, GetReportId and savedata each get a
        // separate helper object every time they touch clConnObj, even within one method.
        public LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        public static string StorageConnection { get; private set; }

        #region GetLetterSetupDropDownList
        // Takes no input. An empty list is reported as StatusCode 0 with null Data rather than as
        // an error.
        [HttpPost]
        public async Task<CommonDataOut> GetLetterSetupDropDownList()
        {
            try
            {
                var res = await letterIssueDB.GetLetterSetupDropDownList();
                return new CommonDataOut
                {
                    Data = res.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(res)) : null,
                    StatusCode = res.Count > 0 ? 1 : 0,
                    StatusMessage = res.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed here. Control falls through to the generic
                // failure reply below, which is returned as an ordinary object result and so goes
                // out with a 200 status.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetSearchList
        // Expects the body to be JSON for a LetterIssue. The deserialised model is handed to
        // LetterIssueListGet as is, and only the count of the returned list decides success.
        [HttpPost]
        public async Task<CommonDataOut> GetSearchList()
        {
            var model = new LordeFen.Core.Business.ClinicalInformationBE.LetterIssue();
            try
            {
                string body;
                // The whole body is read into a string before deserialising. An empty body or the
                // JSON literal null deserialises to null, and that null is what LetterIssueListGet
                // receives.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    model = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>(body);
                }
                var res = await letterIssueDB.LetterIssueListGet(model);
                return new CommonDataOut
                {
                    Data = res.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(res)) : null,
                    StatusCode = res.Count > 0 ? 1 : 0,
                    StatusMessage = res.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetLetterIssueSaveMethod
        // Adds a letter from the JSON body and returns the value from LetterIssueAdd as the letter
        // id. Any result of 0 or less is reported as StatusCode 0 with null Data.
        [HttpPost]
        public async Task<CommonDataOut> GetLetterIssueSaveMethod()
        {
            try
            {
                LordeFen.Core.Business.ClinicalInformationBE.LetterIssue model;
                string body;
                long lettId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    model = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>(body);
                }
                var res = await letterIssueDB.LetterIssueAdd(model);
                lettId = res;
                return new CommonDataOut
                {
                    Data = lettId > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(lettId)) : null,
                    StatusCode = lettId > 0 ? 1 : 0,
                    StatusMessage = lettId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetFileViewUploadDelete
        // Counts stored files that match the posted UploadFile. The count is the only output, and
        // a count of 0 is reported as StatusCode 0.
        [HttpPost]
        public async Task<CommonDataOut> GetFileViewUploadDelete()
        {
            try
            {
                LordeFen.Core.Application.UploadFileBE.UploadFile model = new LordeFen.Core.Application.UploadFileBE.UploadFile();
                LordeFen.Infrastructure.Application.UploadFileDA.UploadFileDB UploadFileServiceClient = new LordeFen.Infrastructure.Application.UploadFileDA.UploadFileDB(strConnectionString);

                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    model = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Core.Application.UploadFileBE.UploadFile>(body.ToString());
                }
                // SourceTypeId and OrgId are set after deserialising, so any values the client
                // sent for them are replaced. This is the same source type that UploadFile passes
                // to GetFilePathGet.
                model.SourceTypeId = 1011;
                model.OrgId = SecuritySession.UserProfile.OrgId;

                int count = await UploadFileServiceClient.FileCountGet(model);

                return new CommonDataOut
                {
                    Data = count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(count)) : null,
                    StatusCode = count > 0 ? 1 : 0,
                    StatusMessage = count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region UploadFile
        // Returns the path string that GetFilePathGet gives for source type 1011 and the user's
        // organisation. No file content is handled here.
        [HttpPost]
        public async Task<CommonDataOut> UploadFile(Core.Application.UploadFileBE.UploadFile uploadFileData)
        {
            try
            {

                string imagesUploadPath = "";
                Core.Application.UploadFileBE.UploadFile model = new Core.Application.UploadFileBE.UploadFile();
                LordeFen.Infrastructure.Application.UploadFileDA.UploadFileDB UploadFileServiceClient = new LordeFen.Infrastructure.Application.UploadFileDA.UploadFileDB(strConnectionString);
                model.SourceTypeId = 1011;
                model.OrgId = SecuritySession.UserProfile.OrgId;

                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    uploadFileData = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Application.UploadFileBE.UploadFile>(body.ToString());
                }

                // The lookup receives only the fixed source type and the session's OrgId.
                var image = await UploadFileServiceClient.GetFilePathGet(1011, SecuritySession.UserProfile.OrgId);
                imagesUploadPath = image;

                // An empty string yields StatusCode 0. Any other path is JSON-serialised, so after
                // decryption the client receives a quoted string.
                return new CommonDataOut
                {
                    Data = imagesUploadPath != "" ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(imagesUploadPath)) : null,
                    StatusCode = imagesUploadPath != "" ? 1 : 0,
                    StatusMessage = imagesUploadPath != "" ? "Success" : "No record found!!!"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region deleteDocs
        // Deletes one letter document, identified by the Id key of a JSON object body. A missing
        // Id key, or a value that Convert.ToInt32 cannot parse, throws and ends in the generic
        // failure reply.
        [HttpPost]
        public async Task<CommonDataOut> deleteDocs()
        {
            try
            {
                int docsid = 0;
                Dictionary<string, string> dict;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                int id = Convert.ToInt32(dict["Id"]);
                
                // The upload setting is looked up again for each test. A null setting and "Local
                // Drive" both use prc_deleteLetterDocsById, and "Different Drive" uses the OutSide
                // procedure. Every other value, including unrecognised ones, takes the Azure
                // branch.
                if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                {
                    clConnObj.ExecuteNonQuerySQL("prc_deleteLetterDocsById", new SqlParameter[] { clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, id.ToString()) });
                }
                else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
                {
                    clConnObj.ExecuteNonQuerySQL("prc_deleteLetterDocsById", new SqlParameter[] { clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, id.ToString()) });
                }
                else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
                {
                    clConnObj.ExecuteNonQuerySQL("prc_deleteLetterOutSideDocsById", new SqlParameter[] { clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, id.ToString()) });
                }
                else
                {
                    // Only this branch reads a scalar back, converted into docsid. The reply below
                    // is Success whenever no exception occurred, whatever the procedures changed.
                    var returnValue = await clConnObj.ExecuteSQLScalarAsync("prc_deleteLetterAzureDocsById", CommandType.StoredProcedure
                                 , new SqlParameter[] { clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, id.ToString()) });
                    docsid = Convert.ToInt32(returnValue);
                }
                return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }
        #endregion

        #region GetDocuments
        // Returns the string that LetterIssueDB.GetDocuments gives for the posted Code and
        // letterId. Unlike most actions, it encrypts the raw string without JSON serialisation,
        // and it fills Data even when the string is empty.
        [HttpPost]
        public async Task<CommonDataOut> GetDocuments()
        {
            try
            {
                string imagesUploadPath = "";
                Dictionary<string, string> dict = new Dictionary<string, string>();
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Both keys are required. A missing key throws KeyNotFoundException and a
                // non-numeric letterId makes Convert.ToInt64 throw; either case ends in the
                // generic failure reply.
                var code = dict["Code"];
                var id = Convert.ToInt64(dict["letterId"]);
                var res = await letterIssueDB.GetDocuments(code, id);
                imagesUploadPath = res;
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(imagesUploadPath),
                    StatusCode = imagesUploadPath != "" ? 1 : 0,
                    StatusMessage = imagesUploadPath != "" ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetReportData
        // Builds a ReportDetail for the chosen letter type and record, sets its view mode, and
        // returns the string produced by CommonFunction.GetReportDetail.
        [HttpPost]
        public async Task<CommonDataOut> GetReportData()
        {
            try
            {
                Dictionary<string, string> dict;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // LetterDropdown selects the letter type, and any value other than 1 to 3 gets
                // format group 26, as 4 does. Id is the record that GetParameters passes to the
                // report procedure as @rLatterID.
                var letterDropdown = Convert.ToInt32(dict["LetterDropdown"]);
                var Id = Convert.ToInt32(dict["Id"]);
                ReportDetail ReportDetailData = new ReportDetail();
                await GetReportDetail(ReportDetailData, letterDropdown, Id);
                // A null setting converts to false, which gives Screen mode.
                bool isShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // ReportDetailData.Id was filled by GetReportDetail from GetReportId and is passed
                // again as the report id. It is 0 when no format row was found for the store
                // location.
                var resultTxt = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                var result = resultTxt;
                // Only the literal string "null" gives null Data, and only the literal "0" gives
                // StatusCode 0. Any other string, including an empty one, counts as success.
                return new CommonDataOut
                {
                    Data = result != "null" ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result != "0" ? 1 : 0,
                    StatusMessage = result != "0" ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        // Fills reportDetailData in place. Id, SProc, DataSetName and DataSetType are all set here
        // before GetReportData hands the object on.
        private async Task GetReportDetail(ReportDetail reportDetailData, int LetterDropdown, int Id)
        {
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            var reportConst = 0;
            // Maps the letter type to a report format group: 1 and 3 both use 25, 2 uses 24, and 4
            // or any other value uses 26. For example, LetterDropdown 3 looks up group 25, the
            // same group as 1, and the two are told apart only by the report id check below.
            if (LetterDropdown == 1)
            {
                reportConst = 25;
            }
            else if (LetterDropdown == 2)
            {
                reportConst = 24;
            }
            else if (LetterDropdown == 3)
            {
                reportConst = 25;
            }
            else
            {
                reportConst = 26;
            }


            // This must run before the branch below, because a stored procedure is chosen only
            // when the report id found for the group matches the letter type.
            reportDetailData.Id = await GetReportId(reportConst);
            // Each branch needs both the letter type and a matching report id. For example,
            // LetterDropdown 2 with id 20615 selects the medical certificate procedure.
            // LetterDropdown 3 whose group resolves to 1049 matches no branch, and SProc then
            // still gets an entry carrying only the parameters.
            if (LetterDropdown == 1 &&
                    (reportDetailData.Id == (int)HRCommonReportCriteria.Report.FinessCertificate))
            {
                // The fitness branch sets only the procedure and table names. DataSetName and
                // DataSetType keep their defaults, unlike the other three letter types.
                ReportSProcData.Name = "[sExamination].[pRptFitnessCertificate]";
                ReportSProcData.TableName = "pRptFitnessCertificate";
            }
            else if (LetterDropdown == 2 &&
                         (reportDetailData.Id == (int)HRCommonReportCriteria.Report.MedicalCertificate ||
                             reportDetailData.Id == (int)HRCommonReportCriteria.Report.Letter_Medical_Certificate_PRINOTO))
            {
                // DataSetName always uses the base enum name, so a _PRINOTO report id still yields
                // "MedicalCertificate" here; the sickness and injury branches do the same.
                reportDetailData.DataSetName = HRCommonReportCriteria.Report.MedicalCertificate.ToString();
                ReportSProcData.Name = "[sExamination].[pRptMedicalCertificate]";
                ReportSProcData.TableName = "pRptMedicalCertificate";
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.MedicalCertificate);
            }
            else if (LetterDropdown == 3 &&
                         (reportDetailData.Id == (int)HRCommonReportCriteria.Report.SicknessReferenceLetter ||
                             reportDetailData.Id == (int)HRCommonReportCriteria.Report.Sickness_Reference_PRINOTO))
            {
                reportDetailData.DataSetName = HRCommonReportCriteria.Report.SicknessReferenceLetter.ToString();
                ReportSProcData.Name = "[sExamination].[pRptSicknessReferenceLetter]";
                ReportSProcData.TableName = "pRptSicknessReferenceLetter";
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.SicknessReferenceLetter);
            }
            else if (LetterDropdown == 4 &&
                         (reportDetailData.Id == (int)HRCommonReportCriteria.Report.InjuryReferenceLetter ||
                             reportDetailData.Id == (int)HRCommonReportCriteria.Report.Injury_Reference_PRINOTO))
            {
                reportDetailData.DataSetName = HRCommonReportCriteria.Report.InjuryReferenceLetter.ToString();
                ReportSProcData.Name = "[sExamination].[pRptInjuryReferenceLetter]";
                ReportSProcData.TableName = "pRptInjuryReferenceLetter";
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.InjuryReferenceLetter);
            }
            // Both parameters are added for every letter type, whether or not a branch above
            // matched.
            ReportSProcData.Parameters = GetParameters(LetterDropdown, Id);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.ReportType = ReportType.View;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        // Reads the ReportId for a format group at the user's store location through a
        // parameterised query. It returns 0 when no row exists, and when several rows come back
        // only the first is used.
        private async Task<int> GetReportId(int ReportFormatGroupId)
        {
            int reportId = 0;
            int storeLocationId = SecuritySession.UserProfile.StoreLocationId;
            string strSQL = "select ReportId from sCommon.tReportFormatGroupStoreLocation where ReportFormatGroupId=@ReportFormatGroupId And StoreLocationId=@StoreLocationId";
            var dataSet = await clConnObj.getDataSetAsync(strSQL, CommandType.Text, new SqlParameter[] {
                new SqlParameter("@ReportFormatGroupId", SqlDbType.Int) { Value = ReportFormatGroupId },
                new SqlParameter("@StoreLocationId", SqlDbType.Int) { Value = storeLocationId } });
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // The column's text form is passed to int.Parse. A DBNull value becomes an empty
                // string and makes int.Parse throw.
                reportId = int.Parse(dataSet.Tables[0].Rows[0]["ReportId"].ToString());
            }
            else
            {
                reportId = 0;
            }
            return reportId;
        }
        // Builds the two inputs every letter procedure receives: the record id and the user's
        // store location. Both are declared as DbType.String and carry integer values.
        private List<ReportParameter> GetParameters(int LetterDropdown, int Id)
        {
            var parameters = new List<ReportParameter>();
            ReportParameter reportParameter;
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rLatterID";
            reportParameter.Value = Id;
            reportParameter.Type = DbType.String;
            parameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = DbType.String;
            parameters.Add(reportParameter);

            return parameters;
        }
        #endregion

        #region savedata
        // Stores one uploaded letter document in the web root under
        // Content/{OrgId}/LetterIssue/{Letter}/{code}. It checks size and extension, renames the
        // file with a timestamp, resolves an employee id from code, and records the file through a
        // stored procedure chosen by Utility.UploadConfiguration.
        [HttpPost]
        public async Task<CommonDataOut> savedata()
        {
            try
            {
                // Each level is created when absent and then appended to fullPath. After the three
                // blocks, fullPath ends in /Content/{OrgId}/LetterIssue whether or not the folders
                // already existed.
                string fullPath = _hostingEnvironment.WebRootPath;

                if (!(System.IO.Directory.Exists(fullPath + "/Content")))
                {
                    System.IO.Directory.CreateDirectory(fullPath + "/Content");
                    fullPath = fullPath + "/Content";
                }
                else
                {
                    fullPath = fullPath + "/Content";
                }
                if (!(System.IO.Directory.Exists(fullPath + $"/{SecuritySession.UserProfile.OrgId}")))
                {
                    System.IO.Directory.CreateDirectory(fullPath + $"/{SecuritySession.UserProfile.OrgId}");
                    fullPath = fullPath + $"/{SecuritySession.UserProfile.OrgId}";
                }
                else
                {
                    fullPath = fullPath + $"/{SecuritySession.UserProfile.OrgId}";
                }
                if (!(System.IO.Directory.Exists(fullPath + "/LetterIssue")))
                {
                    System.IO.Directory.CreateDirectory(fullPath + "/LetterIssue");
                    fullPath = fullPath + "/LetterIssue";
                }
                else
                {
                    fullPath = fullPath + "/LetterIssue";
                }
                // Letter comes from the form and is checked before it is used as a folder name.
                // IsWithinFolder rejects a value such as "../x", which resolves to
                // Content/{OrgId}/x outside LetterIssue, and the request returns "File is not
                // valid" before any folder is created for it.
                var letter = Request.Form["Letter"].ToString();
                if (!IsWithinFolder(fullPath, fullPath + "/" + letter))
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "File is not valid"
                    };
                }
                if (!(System.IO.Directory.Exists(fullPath + "/" + letter)))
                {
                    System.IO.Directory.CreateDirectory(fullPath + "/" + letter);
                    fullPath = fullPath + "/" + letter;
                }
                else
                {
                    fullPath = fullPath + "/" + letter;
                }

                // code gets the same containment check against the letter folder before its
                // subfolder is created. An empty code resolves to the letter folder itself, which
                // IsWithinFolder accepts as equal to the base.
                var code = Request.Form["code"].ToString();

                if (!IsWithinFolder(fullPath, fullPath + "/" + code))
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "File is not valid"
                    };
                }

                if (!(System.IO.Directory.Exists(fullPath + "/" + code)))
                {
                    System.IO.Directory.CreateDirectory(fullPath + "/" + code);
                    fullPath = fullPath + "/" + code;
                }
                else
                {
                    fullPath = fullPath + "/" + code;
                }


                // Only the first file is stored. With no files, this indexer throws and the
                // request ends in the generic failure reply.
                var file = Request.Form.Files[0];//The Image file 
                var savePath = string.Empty;
                // A null setting and "Local Drive" rebuild the same web-root path as a string, and
                // "Different Drive" uses the folder built above. Any other value leaves savePath
                // as the empty string passed to UploadImage.
                if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                {
                    savePath = System.IO.Path.Combine(_hostingEnvironment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/LetterIssue/" + letter + "/" + code + "/");
                }
                else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
                {
                    savePath = System.IO.Path.Combine(_hostingEnvironment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/LetterIssue/" + letter + "/" + code + "/");
                }
                else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
                {
                    savePath = fullPath + "/";
                }

                var filename = file.FileName;

                // The size limit counts every file in the form, even though only the first is
                // saved. For example, files of 3,000,000 and 4,000,000 bytes total 7,000,000 and
                // are refused when MaxContentLength is 5,000,000.
                var files = Request.Form.Files;
                long size = 0;

                for (var i = 0; i < files.Count; i++)
                {
                    size += files[i].Length;
                }

                // Uploads to the letter folder importdocument skip the limit. A refusal puts 413
                // (RequestEntityTooLarge) in StatusCode and an encrypted 1 in Data. If
                // MaxContentLength is unset, Convert.ToInt64 gives 0 and any non-empty upload is
                // refused.
                if (size > Convert.ToInt64(ContentLength) && letter != "importdocument")
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(1)),
                        StatusCode = (int)HttpStatusCode.RequestEntityTooLarge,
                        StatusMessage = "File Size Limit Exceeds"
                    };
                }

                long emp_id = 0;
                // A file whose extension ValidateDefaultExtension rejects is not saved and gets
                // "File is not valid", with emp_id 0 in Data.
                if (Common.ValidateDefaultExtension(filename))
                {
                    var fileExt1 = Path.GetExtension(filename).Replace(".", "");
                    // The client's file name is replaced by Empdoc_ followed by the current local
                    // time: month, day, year, 12-hour hour, minutes, seconds, six
                    // fractional-second digits and the AM/PM designator. Only the original
                    // extension is kept.
                    filename = "Empdoc_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + fileExt1.ToString();
                    Common obj = new Common(strConnectionString, null);
                    // UploadImage completes before the employee lookup and the save procedure run.
                    // An exception in either later step does not undo it.
                    await obj.UploadImage(filename, file, savePath);
                    // Looks up the employee id for code within the user's organisation. A null
                    // scalar converts to 0, which gives StatusCode 0 even though UploadImage has
                    // already run.
                    emp_id = Convert.ToInt64(clConnObj.ExecuteSQLScalar("prc_getemployeeidfromcode"
                        , new SqlParameter[] {
                           clConnObj.GetSqlParam("@code", System.Data.SqlDbType.VarChar, 300, code),
                            clConnObj.GetSqlParam("@orgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId)
                        }));
                    // Only "Different Drive" records the file through the Outside procedure,
                    // together with its extension. A null setting and every other value, Local
                    // Drive included, use prc_saveLetterIssueDatas, and in all cases letterId is
                    // read straight from the form.
                    if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                    {
                        await clConnObj.getDataSetAsync("prc_saveLetterIssueDatas", CommandType.StoredProcedure
                                    , new SqlParameter[] {
                                                        clConnObj.GetSqlParam("@empid", System.Data.SqlDbType.BigInt, emp_id.ToString()),
                                                        clConnObj.GetSqlParam("@letterid", System.Data.SqlDbType.BigInt, Request.Form["letterId"].ToString()),
                                                        clConnObj.GetSqlParam("@name", System.Data.SqlDbType.VarChar, filename)});
                    }
                    else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
                    {
                        await clConnObj.getDataSetAsync("prc_saveLetterIssueDatasOutside", CommandType.StoredProcedure
                                    , new SqlParameter[] {
                                                        clConnObj.GetSqlParam("@empid", System.Data.SqlDbType.BigInt, emp_id.ToString()),
                                                        clConnObj.GetSqlParam("@letterid", System.Data.SqlDbType.BigInt, Request.Form["letterId"].ToString()),
                                                        clConnObj.GetSqlParam("@name", System.Data.SqlDbType.VarChar, filename),
                                                        clConnObj.GetSqlParam("@ext", System.Data.SqlDbType.VarChar, fileExt1)
                                                });
                    }
                    else
                    {
                        await clConnObj.getDataSetAsync("prc_saveLetterIssueDatas", CommandType.StoredProcedure
                                    , new SqlParameter[] {
                                                        clConnObj.GetSqlParam("@empid", System.Data.SqlDbType.BigInt, emp_id.ToString()),
                                                        clConnObj.GetSqlParam("@letterid", System.Data.SqlDbType.BigInt, Request.Form["letterId"].ToString()),
                                                        clConnObj.GetSqlParam("@name", System.Data.SqlDbType.VarChar, filename)});
                    }
                    // Success depends only on emp_id being positive; the results of the save
                    // procedures are not inspected.
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(emp_id)),
                        StatusCode = emp_id > 0 ? 1 : 0,
                        StatusMessage = emp_id > 0 ? "Success" : "No record found!!!"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(emp_id)),
                        StatusCode = 0,
                        StatusMessage = "File is not valid"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        // Both paths are made absolute with Path.GetFullPath, which resolves . and .. segments,
        // and trailing separators are then trimmed. The target passes when it equals the base or
        // starts with the base plus a separator, compared case-insensitively. The separator test
        // keeps a sibling such as LetterIssue2 from passing as inside LetterIssue.
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            var basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var targetPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(targetPath, basePath, StringComparison.OrdinalIgnoreCase)
                || targetPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region UploadFiles
        // Collects every posted file and hands them, with letterId, code and Letter, to
        // CommonDocumentUploadController.UploadDocument; its other arguments are fixed values.
        [HttpPost]
        public async Task<CommonDataOut> UploadFiles()
        {
            try
            {
                var code = "";
                long letterId = 0;
                string letter = "";
                List<Microsoft.AspNetCore.Http.IFormFile> lstImageFiles = new List<Microsoft.AspNetCore.Http.IFormFile>();
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        var file = Request.Form.Files[i];
                        lstImageFiles.Add(file);
                    }
                    // Form fields are read only when at least one file was sent. A request without
                    // files reaches UploadDocument with letterId 0, empty strings and an empty
                    // list.
                    if (Request.Form.Count > 0)
                    {
                        letterId = Convert.ToInt64(Request.Form["letterId"].ToString());
                        code = Request.Form["code"].ToString();
                        letter = Request.Form["Letter"].ToString();
                    }
                }
                await _generalExaminationUpdateDB.UploadDocument(letterId, 1, "", "", "", code,
                       "", false, letter, lstImageFiles, 0, 0);


                string status;
                // An absent StatusCode in the session counts as "200". A stored value is removed
                // right after reading, so it cannot affect a later request in the same session.
                status = _context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : _context.HttpContext.Session.GetInt32("StatusCode").ToString();
                if (_context.HttpContext.Session.GetInt32("StatusCode") != null)
                {
                    _context.HttpContext.Session.Remove("StatusCode");
                }
                if (status != "200")
                {
                    // A non-200 status goes back as plain, unencrypted text in Data, with the same
                    // number in StatusCode. For example, a stored 413 gives Data "413" and
                    // StatusCode 413.
                    return new CommonDataOut
                    {
                        Data = status,
                        StatusCode = Convert.ToInt32(status),
                        StatusMessage = "Something went wrong"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(true)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Unlike the other actions, this one returns its failure reply from inside the
                // catch block, with an encrypted false in Data.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(false)),
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
        }
        #endregion

        #region OnGetAzureFile
        // Builds the storage path Content/{OrgId}/LetterIssue/{FileName}/{Code}/{ImageName}, the
        // same layout savedata uses on disk, and returns what AzureStorageProvider.GetAzureFile
        // gives for it, JSON-serialised and encrypted.
        [HttpPost]
        public async Task<CommonDataOut> OnGetAzureFile()
        {
            try
            {
                Dictionary<string, string> dict;
                string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                var letter = dict["FileName"];
                var code = dict["Code"];
                var imageName = dict["ImageName"];
                var orgid = SecuritySession.UserProfile.OrgId.ToString();
                // OrgId always comes from the session, never from the body. A missing FileName,
                // Code or ImageName key throws KeyNotFoundException earlier and ends in the
                // generic failure reply.
                var azuerUrl = AzureStorageProvider.GetAzureFile("Content/" + orgid + "/LetterIssue/" + letter + "/" + code + "/" + imageName);
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(azuerUrl)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
    }
}
