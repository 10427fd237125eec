/*
 * Builds report requests for fitness and referral certificates and for prescription printouts, and
 * returns the processed report detail to the client. Each public POST action reads a JSON object
 * of string values from the request body and fills a ReportDetail through a private builder, which
 * picks the report id, the stored procedure and its parameters. The action then sets the view mode
 * from the sCommon.IsShowReportInPDF user setting and passes the detail to common.GetReportDetail.
 * The report id helpers share one pattern: ask _OPDQuickDB for an id, resolve it through
 * common.GetReportId for the user's location and store location when it is positive, and otherwise
 * fall back to a fixed id. Store location, location and user id are all read from
 * SecuritySession.UserProfile, so the session profile must be populated before any of these run.
 */
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Web.Pages.Pages.Common;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        /// <summary>
        /// Builds 24 named parameters for a report whose id comes from
        /// _OPDQuickDB.GetReportId(10128). Only the report id, store location, employee code,
        /// participant type, org, location and the two dates vary. The other filters are fixed
        /// here: the numeric ones at 0, the age range at 0 to 150, and both builder entries as
        /// empty strings. Only the dates are tagged DbType.DateTime, even though they arrive as
        /// strings; every other entry, numeric values included, is tagged DbType.String.
        /// </summary>
        private async Task<List<ReportParameter>> GetParametersPathology(string EmployeeCode, string FromDate, string ToDate, string ParticipantSourceTypeId)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            // A fresh ReportParameter is created before each entry because the list holds
            // references. Reusing one instance would leave every entry showing the last name and
            // value set.
            ReportParameter ReportParameterData = new ReportParameter();

            ReportParameterData.Name = "@rReportId";
            // The id is awaited from _OPDQuickDB on every call, so building this list always costs
            // that lookup.
            ReportParameterData.Value = await _OPDQuickDB.GetReportId(10128);
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStoreLocationId";
            // Store location, org and location come from the session profile rather than from the
            // arguments, so the caller cannot choose them.
            ReportParameterData.Value =SecuritySession.UserProfile.StoreLocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeCode";
            ReportParameterData.Value = EmployeeCode;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rParticipantTypeId";
            ReportParameterData.Value = ParticipantSourceTypeId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);


            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rCaseCauseId";
            // From here on the filter values are constants, not arguments, so filtering on them
            // from a caller means adding parameters to this method's signature.
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rFunctionId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);


            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDepartmentGroupId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDepartmentId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);


            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rGradeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDesignationId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rJobTitleId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeTypeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rCompanyId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);


            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rContractorId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);


            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rGenderId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStatusId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);


            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rAgeFrom";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rAgeTo";
            ReportParameterData.Value = 150;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rOrgId";
            ReportParameterData.Value = SecuritySession.UserProfile.OrgId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rLocationId";
            ReportParameterData.Value = SecuritySession.UserProfile.LocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rBuilder1";
            ReportParameterData.Value = "";
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rBuilder2";
            ReportParameterData.Value = "";
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);


            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rFromDate";
            // FromDate and ToDate are added exactly as given, with no parsing or validation here,
            // even though they are tagged DbType.DateTime.
            ReportParameterData.Value = FromDate;
            ReportParameterData.Type = DbType.DateTime;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rToDate";
            ReportParameterData.Value = ToDate;
            ReportParameterData.Type = DbType.DateTime;
            ReportParameterDataList.Add(ReportParameterData);
            return ReportParameterDataList;
        }

        /// <summary>
        /// Expects a body such as {"ExaminationId":"42"}. A missing key, a body that is not a JSON
        /// object, or a non-numeric id throws inside the try and is logged. The client then gets
        /// StatusCode 0 with "Please try again" instead of an error response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ShowFitnessCertificate()
        {
            try
            {
                var dataReqFromUI = string.Empty;
                using (var sr = new StreamReader(Request.Body))
                {
                    dataReqFromUI = await sr.ReadToEndAsync();
                }
                // Values are typed as strings. The id is converted with Convert.ToInt64, which
                // throws FormatException on non-numeric text and yields 0 for a null value.
                var dicRequestParameterValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataReqFromUI);

                var ExaminationId = Convert.ToInt64(dicRequestParameterValues["ExaminationId"]);

                ReportDetail ReportDetailData = new ReportDetail();
                // The private overload fills the report id, stored procedure, dataset type and
                // printer before the view mode is added, so the detail is complete when it reaches
                // common.GetReportDetail.
                await ShowFitnessCertificate(ReportDetailData, ExaminationId);

                // The user setting is read on every request: a true value gives PDF, and anything
                // that converts to false gives Screen.
                var IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsShowReportInPDF == true)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }

                // The detail is passed together with its own Id. The result is serialized to JSON
                // and passed through Common.EncryptAPIData_unicode before it is returned in Data.
                var data = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);

               return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                // Handle exceptions here
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached only after an exception was caught above. Data is left unset here, so
            // clients must check StatusCode before reading it.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Fills a ReportDetail for the fitness certificate: the store location, a stored-procedure
        /// list holding one [sExamination].[pRptFitnessCerti] call keyed by the examination id, the
        /// WorkplaceFitnessCertificate dataset name and type, and the current user as printer. Any
        /// SProc list already on the detail is replaced, not appended to.
        /// </summary>
        private async Task ShowFitnessCertificate(ReportDetail reportDetailData, Int64 ExaminationId)
        {
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            // The id falls back to 10223 when _OPDQuickDB returns 0 or less; see
            // GetReportIdFitnessCertificate.
            reportDetailData.Id = await GetReportIdFitnessCertificate();
            reportDetailData.DataSetName = "WorkplaceFitnessCertificate";

            ReportSProcData.Name = "[sExamination].[pRptFitnessCerti]";
            ReportSProcData.TableName = "pRptFitnessCerti";
            // TableName repeats the procedure's short name. This single-parameter list is also
            // reused by the referral certificate builder.
            ReportSProcData.Parameters = GetParametersShowFitnessCertificate(ExaminationId);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.WorkplaceFitnessCertificate);
            // Report type and orientation are both set to enum value 0 by cast rather than through
            // a named member.
            reportDetailData.ReportType = (ReportType)0;
            reportDetailData.ReportOrientation = (ReportOrientation)0;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

        }
        private static List<ReportParameter> GetParametersShowFitnessCertificate(Int64 ExaminationId)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = null;
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rExaminationId";
            ReportParameterData.Value = ExaminationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            return ReportParameterDataList;
        }
        /// <summary>
        /// Gets a short id from _OPDQuickDB.GetReportfittnessId. When the id is positive, it is
        /// resolved through common.GetReportId together with the session's location and store
        /// location; otherwise 10223 is returned without a second call. For example, a returned 0
        /// gives 10223, while a returned 5 gives whatever common.GetReportId yields for group 5 at
        /// the user's site.
        /// </summary>
        private async Task<int> GetReportIdFitnessCertificate()
        {
            int ReportFormatGroupId = 0;
            short ReportIdString = await _OPDQuickDB.GetReportfittnessId();
            short iReportId = ReportIdString;
            short ReportId = iReportId;
            Core.Business.AdministrationBE.ReportFormatGroupMaster RecordData = new Core.Business.AdministrationBE.ReportFormatGroupMaster();
            // The location ids are turned into text and parsed back to int, so a value that does
            // not parse as an int throws FormatException or OverflowException here.
            RecordData.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
            RecordData.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
            RecordData.ReportFormatGroupId = ReportId;
            // The test uses iReportId, the same value stored in RecordData.ReportFormatGroupId, so
            // the lookup runs only for positive group ids; zero and negative ids both take the
            // fallback.
            ReportFormatGroupId = iReportId > 0 ? await common.GetReportId(RecordData) : 10223;
            return ReportFormatGroupId;
        }

        /// <summary>
        /// Resolves an id the same way as GetReportIdFitnessCertificate, but starts from
        /// _OPDQuickDB.GetReportId(10220). The fallback is 10220 itself, so a non-positive result
        /// returns the same number that was passed in.
        /// </summary>
        private async Task<int> GetReportIdCertificate()
        {
            int ReportFormatGroupId = 0;
            short ReportIdString = await _OPDQuickDB.GetReportId(10220);
            short iReportId = ReportIdString;
            short ReportId = iReportId;
            Core.Business.AdministrationBE.ReportFormatGroupMaster RecordData = new Core.Business.AdministrationBE.ReportFormatGroupMaster();
            RecordData.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
            RecordData.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
            RecordData.ReportFormatGroupId = ReportId;
            ReportFormatGroupId = iReportId > 0 ? await common.GetReportId(RecordData) : 10220;
            return ReportFormatGroupId;
        }

        /// <summary>
        /// Follows the same request and response contract as ShowFitnessCertificate: a JSON body
        /// with ExaminationId, StatusCode 1 with the processed report detail on success, and
        /// StatusCode 0 with "Please try again" after any logged exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ShowReferralCertificate()
        {
            try
            {
                var dataReqFromUI = string.Empty;
                using (var sr = new StreamReader(Request.Body))
                {
                    dataReqFromUI = await sr.ReadToEndAsync();
                }
                var dicRequestParameterValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataReqFromUI);

                var ExaminationId =  Convert.ToInt64(dicRequestParameterValues["ExaminationId"]);

                var strsql = "Select M.FirstName + isnull(' ' + M.MiddleName,'') + isnull(' ' + M.LastName,'') FitnessFor";
                strsql += ", M.EmployeeCode FitnessForEmployeeCode, M.DesignationName FitnessForDesignationName, M.DepartmentGroupName FitnessForDepartmentGroupName";
                strsql += ", M.GradeName FitnessForGradeName, M.CompanyName FitnessForCompanyName";
                strsql += ", CONVERT(CHAR(11), ApplicationDate, 106) ApplicationDate ";
               

                strsql += ",M1.FirstName + isnull(' ' + M1.MiddleName, '') + isnull(' ' + M1.LastName, '') RefferalFrom";
                strsql += ",M1.DesignationName RefferalFromDesignationName";
                strsql += ",M1.DepartmentGroupName RefferalFromDepartmentGroupName ";
                strsql += ",M1.GradeName RefferalFromGradeName";
                strsql += ",M1.CompanyName RefferalFromCompanyName";
                strsql += " from sExamination.tExamination E ";
                strsql += " Left join sHrm.tEmployeeMaster M on M.Id = E.ParticipantSourceId and E.ParticipantSourceTypeId=95 ";
                strsql += " Left join sProcess.tExaminationFromDoctor EFD  on EFD.ExaminationId = E.Id ";
                strsql += " Left join sHrm.tEmployeeMaster M1 on M1.Id = EFD.EmployeeId ";
                strsql += " where E.Id = @rExaminationId ";
           

                DataSet ds = await clConnObj.getDataSetAsync(strsql, CommandType.Text,
                        new SqlParameter[] { clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()) }
                        );

                ReportDetail ReportDetailData = new ReportDetail();
                // The referral builder mirrors the fitness one, so the view mode and
                // GetReportDetail steps below match those in ShowFitnessCertificate.
                await ShowReferralCertificate(ReportDetailData, ExaminationId );

                var IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsShowReportInPDF == true)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }

                var data = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);


                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                // Handle exceptions here
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Fills the detail for the referral certificate: one
        /// [sExamination].[pRptReferralCertificate] call, the ReferralCertificate dataset name and
        /// type, and the same examination-id parameter list as the fitness certificate. As there,
        /// any existing SProc list is replaced.
        /// </summary>
        private async Task ShowReferralCertificate(ReportDetail reportDetailData, Int64 ExaminationId)
        {
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            // The id comes from GetReferalCertificateId, which falls back to 10220 when
            // _OPDQuickDB gives no positive id.
            reportDetailData.Id = await GetReferalCertificateId();
            reportDetailData.DataSetName = "ReferralCertificate";

            ReportSProcData.Name = "[sExamination].[pRptReferralCertificate]";
            ReportSProcData.TableName = "pRptReferralCertificate";
            ReportSProcData.Parameters = GetParametersShowFitnessCertificate(ExaminationId);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.ReferralCertificate);
            reportDetailData.ReportType = (ReportType)0;
            reportDetailData.ReportOrientation = (ReportOrientation)0;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

        }

        /// <summary>
        /// Resolves the referral report id the same way as the other id helpers, starting from
        /// _OPDQuickDB.GetReferalCertificateId. A non-positive value yields 10220 with no call to
        /// common.GetReportId.
        /// </summary>
        private async Task<int> GetReferalCertificateId()
        {
            int ReportFormatGroupId = 0;
            short ReportIdString = await _OPDQuickDB.GetReferalCertificateId();
            short iReportId = ReportIdString;
            short ReportId = iReportId;
            Core.Business.AdministrationBE.ReportFormatGroupMaster RecordData = new Core.Business.AdministrationBE.ReportFormatGroupMaster();
            RecordData.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
            RecordData.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
            RecordData.ReportFormatGroupId = ReportId;
            ReportFormatGroupId = iReportId > 0 ? await common.GetReportId(RecordData) : 10220;
            return ReportFormatGroupId;
        }

        /// <summary>
        /// Expects a JSON body with EmployeeCode, ParticipantSourceTypeId, FromDate, ToDate,
        /// ExaminationId, CauseDrpId, DesignationId, DepartmentGroupId, DepartmentId and ReportId.
        /// Every key must be present: a missing one throws KeyNotFoundException, which is logged,
        /// and the client gets StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PrintBtnClicked()
        {
            try
            {
                var dataReqFromUI = string.Empty;
                using (var sr = new StreamReader(Request.Body))
                {
                    dataReqFromUI = await sr.ReadToEndAsync();
                }
                var dicRequestParameterValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataReqFromUI);

                var EmployeeCode = dicRequestParameterValues["EmployeeCode"];
                var ParticipantSourceTypeId = Convert.ToInt32(dicRequestParameterValues["ParticipantSourceTypeId"]);
                var FromDate = dicRequestParameterValues["FromDate"];
                var ToDate = dicRequestParameterValues["ToDate"];
                var ExaminationId = Convert.ToInt64(dicRequestParameterValues["ExaminationId"]);
                var CauseDrpId = Convert.ToInt32(dicRequestParameterValues["CauseDrpId"]);
                var DesignationId = Convert.ToInt32(dicRequestParameterValues["DesignationId"]);
                var DepartmentGroupId = Convert.ToInt32(dicRequestParameterValues["DepartmentGroupId"]);
                var DepartmentId = Convert.ToInt32(dicRequestParameterValues["DepartmentId"]);
                // A ReportId of 0 lets the builder pick the default printout. Any other value is
                // used as sent and decides which stored procedure runs.
                var ReportId = Convert.ToInt32(dicRequestParameterValues["ReportId"]);


                ReportDetail ReportDetailData = new ReportDetail();
                ReportDetailData.Id = ReportId;
                // logo is always true for this action, so the printout parameters are always built
                // with it set.
                var logo =  Convert.ToBoolean(true);

                await GetReportPrintBtnClicked(ReportDetailData, FromDate, ToDate, EmployeeCode,
                    CauseDrpId, DesignationId, DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo);

                var IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsShowReportInPDF == true)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }

                // GetReportPrintBtnClicked does not set StoreLocationId, unlike the certificate
                // builders, so it is filled here before the detail goes to common.GetReportDetail.
                ReportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                var data = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);


                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                // Handle exceptions here
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        /// <summary>
        /// Builds the printout detail: it resolves a default report id when the request sent 0,
        /// then chooses the dataset and stored procedure from that id. All three branches use the
        /// same parameter list from GetParametersPrintBtnClicked and the same type, orientation and
        /// printer. Only the dataset name, procedure, table name and dataset type differ between
        /// branches.
        /// </summary>
        private async Task GetReportPrintBtnClicked(ReportDetail reportDetailData, string FromDate, string ToDate, string EmployeeCode, int CauseDrpId, int DesignationId,
            int DepartmentGroupId, int DepartmentId, Int64 ExaminationId, int ParticipantSourceTypeId, bool logo)
        {
            // This lookup is awaited before the Id check below, so it runs whether or not the
            // request supplied a report id.
            short ReportIdString1 = await _OPDQuickDB.GetViewReportId();
            short iReportId = ReportIdString1;
            short ReportId = iReportId;
            Core.Business.AdministrationBE.ReportFormatGroupMaster RecordData = new Core.Business.AdministrationBE.ReportFormatGroupMaster();
            RecordData.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
            RecordData.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
            RecordData.ReportFormatGroupId = ReportId;
            if (reportDetailData.Id == 0)
            {
                // Worked case: the request sends ReportId 0 and GetViewReportId returns 0, so Id
                // becomes 10126 and the first branch below builds the OpdPrescriptionList report.
                // A non-zero request id skips this step and is kept even if it matches no branch.
                reportDetailData.Id = iReportId > 0 ? await common.GetReportId(RecordData) : 10126;
            }
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            // Ids 10126, 10221, 20476, 20553, 20633, 20638 and 20694 share the OpdPrescriptionList
            // dataset. A new id meant for that dataset must be added to this list; otherwise it
            // falls through to the Prescription branch.
            if (reportDetailData.Id == 10126 || reportDetailData.Id == 10221 || reportDetailData.Id == 20476 || reportDetailData.Id == 20553 || reportDetailData.Id == 20633 || reportDetailData.Id == 20638 || reportDetailData.Id == 20694)
            {
                reportDetailData.DataSetName = "OpdPrescriptionList";
                ReportSProcData.Name = "[sExamination].[pRptOpdPrescriptionList]";
                ReportSProcData.TableName = "pRptOpdPrescriptionList";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate, ToDate, EmployeeCode, CauseDrpId, DesignationId,
                    DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo);

                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.OpdPrescriptionList);
                reportDetailData.ReportType = (ReportType)0;
                reportDetailData.ReportOrientation = (ReportOrientation)0;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (reportDetailData.Id == 20583)
            {
                reportDetailData.DataSetName = "OPDPrescriptionListWithBatchNExpiry";
                ReportSProcData.Name = "[sExamination].[pRptOPDPrescriptionListWithBatchNExpiry]";
                ReportSProcData.TableName = "pRptOPDPrescriptionListWithBatchNExpiry";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate, ToDate, EmployeeCode, CauseDrpId, DesignationId,
                    DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo);

                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.OPDPrescriptionListWithBatchNExpiry);
                reportDetailData.ReportType = (ReportType)0;
                reportDetailData.ReportOrientation = (ReportOrientation)0;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else
            {

                reportDetailData.DataSetName = "Prescription";
                ReportSProcData.Name = "[sExamination].[pRptPrescription]";
                ReportSProcData.TableName = "pRptPrescription";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate, ToDate, EmployeeCode, CauseDrpId, DesignationId,
                    DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo);

                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.Prescription);
                reportDetailData.ReportType = (ReportType)0;
                reportDetailData.ReportOrientation = (ReportOrientation)0;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

        }
        


    }
}
