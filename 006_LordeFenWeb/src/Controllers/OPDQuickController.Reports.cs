/*
 * Produces clinical examination reports for POST endpoints. Each public action reads the raw
 * request body as JSON and fills a new ReportDetail through a private builder, which sets the
 * report id, one stored procedure, its table and dataset names, the dataset type and a parameter
 * list. The action then sets the view mode from the user setting sCommon.IsShowReportInPDF, hands
 * the object and its Id to common.GetReportDetail, and returns the serialized result encrypted
 * inside a CommonDataOut with StatusCode 1. Parameter values combine request filters with the
 * signed-in user's profile from SecuritySession, while the other filters are fixed at zero, empty
 * strings or an age range of 0 to 150. The builder must run before GetReportDetail, because it
 * writes the Id that call receives, and any exception on the way is logged and answered with
 * StatusCode 0.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        private List<ReportParameter> GetParametersPrintBtnClicked(
            string FromDate,
            string ToDate,
            string EmployeeCode,
            int CauseDrpId,
            int DesignationId,
            int DepartmentGroupId,
            int DepartmentId,
            long ExaminationId,
            int ParticipantSourceTypeId,
            bool logo)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = null;

            // Each block allocates a fresh ReportParameter before filling it, because the list
            // stores references. Reusing one instance would leave every entry holding the last
            // name and value assigned.
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rReportId";
            ReportParameterData.Value = 20633;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rExaminationId";
            ReportParameterData.Value = ExaminationId;
            ReportParameterData.Type = DbType.Int64;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStoreLocationId";
            // Store location, org and location are read from the session profile at call time, so
            // the report is limited to the signed-in user's scope rather than to anything the
            // client sends.
            ReportParameterData.Value = SecuritySession.UserProfile.StoreLocationId;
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
            // Clamps any non-positive cause id to zero, so -1 and 0 both go out as 0, while 7 goes
            // out unchanged as 7.
            if (CauseDrpId <= 0)
            {
                ReportParameterData.Value = 0;
            }
            else
            {
                ReportParameterData.Value = CauseDrpId;
            }
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            // Function, grade, job title, employee type, company, contractor, gender and status
            // are never filtered here. Each one is sent as a constant 0.
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rFunctionId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDepartmentGroupId";
            ReportParameterData.Value = DepartmentGroupId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDepartmentId";
            ReportParameterData.Value = DepartmentId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rGradeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDesignationId";
            ReportParameterData.Value = DesignationId;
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
            // The age window is fixed from 0 to 150, so age never narrows the result for this
            // report.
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
            // Both builder parameters are always sent as empty strings.
            ReportParameterData.Name = "@rBuilder1";
            ReportParameterData.Value = "";
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rBuilder2";
            ReportParameterData.Value = "";
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            // These four filters are the only zero-valued ids typed DbType.Int32 instead of
            // DbType.String.
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeTypeGroupId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.Int32;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeSubTypeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.Int32;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeGroupId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.Int32;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rOtherTypeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.Int32;
            ReportParameterDataList.Add(ReportParameterData);


            // A null or empty FromDate leaves the parameter out of the list entirely rather than
            // sending it with an empty value. ToDate below is handled the same way.
            if (!string.IsNullOrEmpty(FromDate))
            {
                ReportParameterData = new ReportParameter();
                ReportParameterData.Name = "@rFromDate";
                ReportParameterData.Value = FromDate;
                ReportParameterData.Type = DbType.Date;
                ReportParameterDataList.Add(ReportParameterData);
            }

            if (!string.IsNullOrEmpty(ToDate))
            {
                ReportParameterData = new ReportParameter();
                ReportParameterData.Name = "@rToDate";
                ReportParameterData.Value = ToDate;
                ReportParameterData.Type = DbType.Date;
                ReportParameterDataList.Add(ReportParameterData);
            }

            ReportParameterData = new ReportParameter();
            // The logo flag is the last parameter and is passed through exactly as the caller gave
            // it.
            ReportParameterData.Name = "@rLogo";
            ReportParameterData.Value = logo;
            ReportParameterData.Type = DbType.Boolean;
            ReportParameterDataList.Add(ReportParameterData);
            return ReportParameterDataList;

        }


        /// <summary>
        /// Daycare list report endpoint. It expects a flat JSON object carrying all nine filter
        /// keys read below and returns the generated report encrypted, or StatusCode 0 on any
        /// failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ShowReportDaycare()
        {
            try
            {
                Dictionary<string, string> jsonResult;
                // The whole body is read to the end in one step before parsing, so the action does
                // not depend on model binding.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    // Maps each top-level property of the body to a string, for example
                    // {"EmployeeCode":"E12","CauseDrpId":"3",...}. A body of JSON null yields a
                    // null dictionary, which then fails on the first lookup and ends in the catch
                    // block.
                    jsonResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                }
                // The dictionary indexer throws KeyNotFoundException for any absent key, so all
                // nine keys are required. Convert.ToInt32 turns a null value into 0 but throws
                // FormatException for text like "abc", and both failures are caught below.
                string EmployeeCode = jsonResult["EmployeeCode"];
                int ParticipantSourceTypeId = Convert.ToInt32(jsonResult["ParticipantSourceTypeId"]);
                string FromDate = jsonResult["FromDate"];
                string ToDate = jsonResult["ToDate"];
                long ExaminationId = Convert.ToInt64(jsonResult["ExaminationId"]);
                int CauseDrpId = Convert.ToInt32(jsonResult["CauseDrpId"]);
                int DesignationId = Convert.ToInt32(jsonResult["DesignationId"]);
                int DepartmentGroupId = Convert.ToInt32(jsonResult["DepartmentGroupId"]);
                int DepartmentId = Convert.ToInt32(jsonResult["DepartmentId"]);
                ReportDetail ReportDetailData = new ReportDetail();
                // The logo flag is always true for this endpoint and is not taken from the
                // request.
                bool logo = Convert.ToBoolean(true);
                await GetReportShowReportDaycare(ReportDetailData, FromDate, ToDate, EmployeeCode, CauseDrpId, DesignationId, DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo);
                // Convert.ToBoolean accepts "true" or "false" in any letter case and maps null to
                // false. Any other stored text throws and returns StatusCode 0.
                bool ShowReportInPDFFileFormat = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                ReportDetailData.ViewMode = ShowReportInPDFFileFormat ? "PDF" : "Screen";
                // StoreLocationId is set here, after the builder, because
                // GetReportShowReportDaycare does not set it, unlike the other two builders.
                ReportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // The report id is passed separately as well as inside the object. Both come from
                // the Id the builder assigned.
                var content = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                var results = content;
                // The report result is first serialized to JSON and then passed through
                // Common.EncryptAPIData_unicode, so the client receives it only in encrypted form.
                return (new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(results)), StatusCode = 1, StatusMessage = "Success" });
            }
            catch (Exception e)
            {
                // The catch covers body parsing, missing keys, number conversion, the
                // configuration lookup and report generation alike. The client gets only a generic
                // message, and the exception detail goes to the log.
                Log.Error(e, e.Message);
                return (new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
            }
        }

        /// <summary>
        /// Fills the ReportDetail for the daycare list using the fixed report id 20644, with no
        /// lookup of a configured id. It contains no await, so the task it returns is already
        /// complete.
        /// </summary>
        private async Task GetReportShowReportDaycare(ReportDetail reportDetailData,
            string FromDate,
            string ToDate,
            string EmployeeCode,
            int CauseDrpId,
            int DesignationId,
            int DepartmentGroupId,
            int DepartmentId,
            long ExaminationId,
            int ParticipantSourceTypeId,
            bool logo) 
        {
            short ReportId = 20644;
            reportDetailData.Id = ReportId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            // DataSetName and the procedure's TableName are the same string here, and DataSetType
            // is set to the matching Prescription_DayCareList type.
            reportDetailData.DataSetName = "Prescription_DayCareList";
            ReportSProcData.Name = "[sExamination].[pRptOpdDayCareList]";
            ReportSProcData.TableName = "Prescription_DayCareList";
            // The parameter list is built synchronously from the same request filters, apart from
            // logo.
            ReportSProcData.Parameters = GetParametersDaycare(FromDate, ToDate, EmployeeCode, CauseDrpId, DesignationId, DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(Prescription_DayCareList);
            reportDetailData.ReportType = ReportType.Default;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            // The printing user is recorded from the session's user id.
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        private List<ReportParameter> GetParametersDaycare(string FromDate,
            string ToDate,
            string EmployeeCode,
            int CauseDrpId,
            int DesignationId,
            int DepartmentGroupId,
            int DepartmentId,
            long ExaminationId,
            int ParticipantSourceTypeId)
        {
            short ReportId = 20644;
            List<ReportParameter> reportParameterDataList = new List<ReportParameter>();

            // Helper function to add parameters
            void AddReportParameter(string name, object value, DbType type)
            {
                ReportParameter param = new ReportParameter
                {
                    Name = name,
                    Value = value,
                    Type = type
                };
                reportParameterDataList.Add(param);
            }

            AddReportParameter("@rReportId", ReportId, DbType.String);
            AddReportParameter("@rExaminationId", ExaminationId, DbType.Int64);
            AddReportParameter("@rStoreLocationId", SecuritySession.UserProfile.StoreLocationId, DbType.String);
            AddReportParameter("@rEmployeeCode", EmployeeCode, DbType.String);
            AddReportParameter("@rParticipantTypeId", ParticipantSourceTypeId, DbType.String);
            // Negative or zero cause ids become 0. For example, CauseDrpId -5 is sent as 0 and 4
            // is sent as 4.
            AddReportParameter("@rCaseCauseId", CauseDrpId <= 0 ? 0 : CauseDrpId, DbType.String);
            AddReportParameter("@rFunctionId", 0, DbType.String);
            AddReportParameter("@rDepartmentGroupId", DepartmentGroupId, DbType.String);
            AddReportParameter("@rDepartmentId", DepartmentId, DbType.String);
            AddReportParameter("@rGradeId", 0, DbType.String);
            AddReportParameter("@rDesignationId", DesignationId, DbType.String);
            AddReportParameter("@rJobTitleId", 0, DbType.String);
            AddReportParameter("@rEmployeeTypeId", 0, DbType.String);
            AddReportParameter("@rCompanyId", 0, DbType.String);
            AddReportParameter("@rContractorId", 0, DbType.String);
            AddReportParameter("@rGenderId", 0, DbType.String);
            AddReportParameter("@rStatusId", 0, DbType.String);
            AddReportParameter("@rAgeFrom", 0, DbType.String);
            // The age range is fixed from 0 to 150 here as well.
            AddReportParameter("@rAgeTo", 150, DbType.String);
            AddReportParameter("@rOrgId", SecuritySession.UserProfile.OrgId, DbType.String);
            AddReportParameter("@rLocationId", SecuritySession.UserProfile.LocationId, DbType.String);
            AddReportParameter("@rBuilder1", "", DbType.String);
            AddReportParameter("@rBuilder2", "", DbType.String);
            AddReportParameter("@rEmployeeTypeGroupId", 0, DbType.Int32);
            AddReportParameter("@rEmployeeSubTypeId", 0, DbType.Int32);
            AddReportParameter("@rEmployeeGroupId", 0, DbType.Int32);
            AddReportParameter("@rOtherTypeId", 0, DbType.Int32);

            // Empty or null dates are left out of the list rather than sent as empty values.
            if (!string.IsNullOrEmpty(FromDate))
            {
                AddReportParameter("@rFromDate", FromDate, DbType.String);
            }

            if (!string.IsNullOrEmpty(ToDate))
            {
                AddReportParameter("@rToDate", ToDate, DbType.String);
            }

            return reportParameterDataList;
        }

        /// <summary>
        /// Pathology report endpoint. It parses the same nine keys as the daycare endpoint and
        /// fails with StatusCode 0 if any is absent or not numeric where a number is expected.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ShowReport()
        {
            try
            {
                Dictionary<string, string> jsonResult;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    jsonResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                }
                string EmployeeCode = jsonResult["EmployeeCode"];
                int ParticipantSourceTypeId =  Convert.ToInt32(jsonResult["ParticipantSourceTypeId"]);
                string FromDate = jsonResult["FromDate"];
                string ToDate = jsonResult["ToDate"];
                // ExaminationId, CauseDrpId, DesignationId, DepartmentGroupId and DepartmentId are
                // parsed and passed on, but GetReportShowReport forwards only the employee code,
                // participant type and dates into the parameters. These keys are therefore still
                // required, yet they do not change the output.
                long ExaminationId = Convert.ToInt64(jsonResult["ExaminationId"]);
                int CauseDrpId = Convert.ToInt32(jsonResult["CauseDrpId"]);
                int DesignationId = Convert.ToInt32(jsonResult["DesignationId"]);
                int DepartmentGroupId = Convert.ToInt32(jsonResult["DepartmentGroupId"]);
                int DepartmentId = Convert.ToInt32(jsonResult["DepartmentId"]);
                ReportDetail ReportDetailData = new ReportDetail();
                // This builder sets StoreLocationId itself, so no assignment follows here.
                await GetReportShowReport(ReportDetailData, FromDate, ToDate, EmployeeCode, CauseDrpId, DesignationId, DepartmentGroupId, DepartmentId, ExaminationId,ParticipantSourceTypeId);
                bool ShowReportInPDFFileFormat = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                // Without a PDF setting of true, the report is produced for on-screen viewing.
                if (ShowReportInPDFFileFormat)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // The Id passed here may be the configured value from the lookup inside the
                // builder rather than 10126.
                var content = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                var results = content;
                return (new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(results)), StatusCode = 1, StatusMessage = "Success" });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return (new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
            }
        }

        /// <summary>
        /// Resolves the report id through _OPDQuickDB.GetReportId, using 10126 as the default, then
        /// fills the pathology procedure, dataset and parameters.
        /// </summary>
        private async Task GetReportShowReport(ReportDetail reportDetailData, 
            string FromDate,
            string ToDate,
            string EmployeeCode,
            int CauseDrpId,
            int DesignationId,
            int DepartmentGroupId,
            int DepartmentId,
            long ExaminationId,
            int ParticipantSourceTypeId)
        {
            short ReportId = 10126;
            // A positive result from the lookup replaces the default, and anything else keeps it.
            // For example, a result of 0 gives Id 10126, while a result of 512 gives Id 512.
            short sReportId = await _OPDQuickDB.GetReportId(ReportId);
            reportDetailData.Id = (sReportId > 0 ? sReportId : ReportId);
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            // Unlike the daycare report, the dataset name PathologyList differs from the table
            // name pRptPathology given to the procedure.
            reportDetailData.DataSetName = "PathologyList";
            ReportSProcData.Name = "[sExamination].[pRptPathology]";
            ReportSProcData.TableName = "pRptPathology";
            // The parameters come from a separate awaited call, which repeats the report id lookup
            // on its own.
            ReportSProcData.Parameters = await GetParametersShowReport( FromDate,  ToDate, EmployeeCode, ParticipantSourceTypeId);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(PathologyList);
            reportDetailData.ReportType = ReportType.Default;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

        }
        /// <summary>
        /// Builds the pathology parameters. Only the employee code, participant type, dates and
        /// session values vary, and every department, designation and cause filter is fixed at 0.
        /// </summary>
        private async Task<List<ReportParameter>> GetParametersShowReport(string FromDate,
            string ToDate,
            string EmployeeCode,
            int ParticipantTypeId)
        {
            short ReportId = 10126;
            // This second lookup is independent of the one in GetReportShowReport, so @rReportId
            // and ReportDetail.Id agree only when both calls return the same value.
            short sReportId = await _OPDQuickDB.GetReportId(ReportId);
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = null;
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rReportId";
            // The same fallback as the builder applies here: a non-positive lookup result leaves
            // 10126 in place.
            ReportParameterData.Value = (sReportId > 0 ? sReportId : ReportId);
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStoreLocationId";
            ReportParameterData.Value = SecuritySession.UserProfile.StoreLocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeCode";
            ReportParameterData.Value = EmployeeCode;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rParticipantTypeId";
            ReportParameterData.Value = ParticipantTypeId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rCaseCauseId";
            // The cause id is always 0 for this report, whatever CauseDrpId the request carried.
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
            // The age range is fixed from 0 to 150, as in the other lists.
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
            // Both dates are always added here, typed DbType.DateTime, even when the request sent
            // them null or empty. This differs from the other lists, which drop empty dates.
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rFromDate";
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
        /// Medical certificate endpoint. The body must be a bare JSON number such as 12345, not an
        /// object.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ShowOPDMedicalCertificate()
        {
            try
            {
                long ExaminationId = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonString = await sr.ReadToEndAsync();
                    // Deserializing straight to long means a body like {"ExaminationId":12345}
                    // throws and is answered with StatusCode 0.
                    ExaminationId = JsonConvert.DeserializeObject<long>(jsonString);
                }
                ReportDetail ReportDetailData = new ReportDetail();
                // The builder runs first, so that the Id and procedure are set before the view
                // mode and report generation.
                await GetShowOPDMedicalCertificate( ReportDetailData,ExaminationId);
                bool ShowReportInPDFFileFormat = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (ShowReportInPDFFileFormat)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // Only this Id and the single examination-based parameter list decide which
                // certificate is generated.
                var content = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                var results = content;
                return (new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(results)), StatusCode = 1, StatusMessage = "Success" });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return (new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" });
            }
        }
        /// <summary>
        /// The report id is awaited from GetReportIdMedicalCertificate before anything else is set.
        /// The parameter list comes from GetParametersShowFitnessCertificate, which is given only
        /// the examination id.
        /// </summary>
        private async Task GetShowOPDMedicalCertificate(ReportDetail reportDetailData,long ExaminationId)
        {
            reportDetailData.Id = await GetReportIdMedicalCertificate();
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            reportDetailData.DataSetName = "OPDMedicalCertificate";
            ReportSProcData.Name = "[sExamination].[pRptOPDMedicalCertificate]";
            // As with pathology, the table name pRptOPDMedicalCertificate differs from the dataset
            // name OPDMedicalCertificate.
            ReportSProcData.TableName = "pRptOPDMedicalCertificate";
            ReportSProcData.Parameters = GetParametersShowFitnessCertificate(ExaminationId);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(OPDMedicalCertificate);
            reportDetailData.ReportType = ReportType.Default;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            // The printing user is recorded from the session, as in the other builders.
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
    }
}
