/*
 * Serves two POST endpoints for examination compliance reports, both requiring Bearer
 * authentication. GetComplianceReportOperationList turns a grid paging request into page number,
 * page size, sort and search values, runs the list query, and returns the total count with the
 * first result table encrypted. GetComplianceReport reads a flat JSON map of filter values,
 * resolves the store location's parent location, and, when configured, looks up the last archived
 * report id. GetReportDetail then picks a stored procedure, dataset type and orientation, and
 * GetParameters builds that procedure's parameters. CommonFunction.GetReportDetail produces the
 * report string, which is returned encrypted; the stringbuilder helper shares the builder1 and
 * builder2 fields with GetParameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using Serilog;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.AdministrationBE;
using ReportDataset = LordeFen.Report.Datasets;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Report.Datasets.Safety.Incident;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are routed by their method name under a versioned path whose version segment is
    /// matched against ApiVersion 1.0. Every action needs a Bearer-authenticated caller and carries
    /// DecryptAPIRequest with the arguments as written.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4 , 10)]

    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ComplianceReportController : ControllerBase
    {
        /// <summary>
        /// Connection string options handed to every helper object that the properties below
        /// create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AudiometryGraph { get; }

        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        public IConfiguration Configuration { get; }

        public ComplianceReportController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            strConnectionString = _strConnectionString;
            Configuration = configuration;
            // bool.Parse accepts only True or False (any case) and throws otherwise, so a missing
            // or malformed setting makes construction fail, and with it every action of this
            // controller.
            this.AudiometryGraph = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAudiometryGraphVisible"));
        }
        /// <summary>
        /// Each access builds a new clConn, so two uses within one method get separate objects;
        /// ComplianceReportServiceObj, commonFunction and common behave the same way.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public ComplianceReportDB ComplianceReportServiceObj { get { return new ComplianceReportDB(strConnectionString); } }
        private CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, Configuration); } }

        /// <summary>
        /// Builds the same kind of object as commonFunction, a new one per access.
        /// </summary>
        public CommonFunction common
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// Named report numbers; several equal ids that GetReportDetail compares against as
        /// literals, for example 20604 AccidentRegister, 20492 FitnessList and 20594 FormJ.
        /// </summary>
        private static class ComplianceReportCriteria
        {
            public enum Report
            {
                Periodic = 10024,
                PreEmployeement = 10025,
                Anexture = 10023,
                Form21 = 10021,
                Form21A = 10022,
                healthCardSmall = 10027,
                HealthCardSmallNew = 20547,
                healthCardSmall_1 = 10138,
                healthCardfull = 10119,
                healthCardfull_1 = 10139,
                DiagnosisSummary = 10026,
                Form32Comprehensive = 10114,
                Form33Comprehensive = 10116,
                Form0 = 10142,
                HealthCardFullRDLC = 10207,
                FitnessList = 20492,
                PeriodicComprehensive_HimachalPradesh_New = 20546,
                Eye_Examination = 20550,
                Periodic_Haryana_VELTELOR = 20555,
                PeriodicComprehensive_Gujarat_TORRIVO = 20578,
                Periodic_Gujarat_TORRIVO = 20576,
                Periodic_ElbeVex = 20586,
                PreEmployeement_ElbeVex = 20587,
                PreEmployeement_PELMEVEL = 20597,
                Periodic_PELMEVEL = 20598,
                FormJ = 20594,
                PreEmployeement_Bihar_Form32 = 20591,
                PreEmployeement_Bihar_Form33 = 20590,
                PreEmployeement_Bihar = 20589,
                Periodic_HealthRegister_Bihar=20600,
                Preemployment_Rajasthan_Calterio = 20601,
                Periodic_Odisha_Calterio = 20602,
                AccidentRegister = 20604,
                Record_of_Eye_Examination_PRINOTO =20609,
                Periodic_HealthRegister_PRINOTO =20612,
                PeriodicComprehensive_Form32_ElbeVex= 20626,
                PeriodicComprehensive_Form32_ElbeVex_V2 =20672,
                PeriodicComprehensive_Form32_ZalnoTro = 20702,
            }
        }

        /// <summary>
        /// Function for getting ComplianceReport operation.
        /// </summary>
        /// <returns>Returns success or exception result.</returns>
        [HttpPost]
        public async Task<object> GetComplianceReportOperationList()
        {
            // Any exception in this body, including malformed JSON or a missing order or search
            // entry, is logged and the action returns null instead of a response object.
            try
            {
                ComplianceReport ComplianceReportSearchObject;
                string rawText;
                // Reads the raw body itself instead of using model binding; disposing the
                // StreamReader also disposes the request body stream.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    rawText = await sr.ReadToEndAsync();
                    // An empty body or a literal null deserializes to null, and the property
                    // access below then throws into the catch.
                    ComplianceReportSearchObject = JsonConvert.DeserializeObject<ComplianceReport>(rawText);
                }
                string dir;
                string colName;
                // AjaxPostModel carries the grid's paging state: draw, start, length, order,
                // columns and search. When it is absent, the paging, sort and search fields keep
                // whatever values arrived in the JSON.
                if (ComplianceReportSearchObject.AjaxPostModel != null)
                {
                    // Only the first sort instruction is used; its column index selects the column
                    // whose name becomes the sort key.
                    dir = ComplianceReportSearchObject.AjaxPostModel.order[0].dir;
                    colName = ComplianceReportSearchObject.AjaxPostModel.columns[ComplianceReportSearchObject.AjaxPostModel.order[0].column].name;
                    if (dir != null && colName != null)
                    {
                        // The sort column is set only when both the direction and the column name
                        // are present.
                        ComplianceReportSearchObject.SortColumnName = Convert.ToString(colName);
                    }
                    // Only asc sets the flag. Any other direction, including desc, leaves
                    // IsAscendingOrder at its deserialized value.
                    if (dir == "asc")
                    {
                        ComplianceReportSearchObject.IsAscendingOrder = true;
                    }
                    //Changing the getpostpone parameter according to datatable
                    ComplianceReportSearchObject.PageSize = Convert.ToInt32(ComplianceReportSearchObject.AjaxPostModel.length);
                    
                    // start is a row offset. Start 0 maps straight to page 1 without dividing;
                    // otherwise page = start / length + 1, so start 20 with length 10 gives page
                    // 3.
                    if (ComplianceReportSearchObject.AjaxPostModel.start == 0)
                    {
                        ComplianceReportSearchObject.PageNumber = 1;
                    }
                    else
                    {
                        ComplianceReportSearchObject.PageNumber = Convert.ToInt32((ComplianceReportSearchObject.AjaxPostModel.start / ComplianceReportSearchObject.AjaxPostModel.length) + 1);
                    }
                    // search must be present here; otherwise the access throws and the request
                    // ends in the catch.
                    ComplianceReportSearchObject.GlobalSearch = ComplianceReportSearchObject.AjaxPostModel.search.value;
                }
                // The first table holds the page rows, and its first row's second column carries
                // the total count.
                DataSet dsGrid = await ComplianceReportServiceObj.GetComplianceReportOperationList(ComplianceReportSearchObject);
                // With no rows the total is 0. recordsTotal and recordsFiltered both receive this
                // one figure.
                var TotalNo = dsGrid.Tables[0] != null && dsGrid.Tables[0].Rows.Count > 0 ? dsGrid.Tables[0].Rows[0].ItemArray[1] : 0;

                // draw is echoed back, or null without AjaxPostModel, so the grid can match the
                // reply to its request. The rows are sent as serialized JSON, encrypted by
                // Common.EncryptAPIData_unicode.
                var Result = new { draw = ComplianceReportSearchObject.AjaxPostModel?.draw, recordsTotal = TotalNo, recordsFiltered = TotalNo, data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsGrid.Tables[0])) };

                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return null;
        }


        /// <summary>
        /// Function for get ComplianceReport Detail.
        /// </summary>
        /// <returns>Returns success or exception result.</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetComplianceReport(CancellationToken cancellationToken)
        {
            // Replaced after the archive lookup; only its ViewMode assignment happens before that.
            ReportDetail reportDetailData = new ReportDetail();
            string rawText;
            using (StreamReader sr = new StreamReader(Request.Body))
            {
                // The cancellation token covers only reading the body; the later database calls
                // are not given it.
                rawText = await sr.ReadToEndAsync(cancellationToken);
            }
            // The body must be a flat JSON object of string values, and every key read below must
            // be present. The dictionary indexer throws KeyNotFoundException for a missing key,
            // and these reads sit outside the try, so that error leaves the action.
            Dictionary<string, string> myDeserializedObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(rawText);
            // Convert.ToInt32 turns a null value into 0 but throws FormatException for text that
            // is not an integer. Report is a report format group id that GetReportDetail resolves
            // into a concrete report id.
            int Report = Convert.ToInt32(myDeserializedObj["Report"]);
            // Fixed to PDF, so the archive branch below depends only on the configuration flag.
            string ViewMode = "PDF";
              int ExaminationType = Convert.ToInt32(myDeserializedObj["ExaminationType"]);
            int Round = Convert.ToInt32(myDeserializedObj["Round"]);
            int ProcessType = Convert.ToInt32(myDeserializedObj["ProcessType"]);
            int Business = Convert.ToInt32(myDeserializedObj["Business"]);
            int Vertical = Convert.ToInt32(myDeserializedObj["Vertical"]);
            int CompanyGroup = Convert.ToInt32(myDeserializedObj["CompanyGroup"]);
            int Company = Convert.ToInt32(myDeserializedObj["Company"]);
            int EmployeeGroup = Convert.ToInt32(myDeserializedObj["EmployeeGroup"]);
            int Contractor = Convert.ToInt32(myDeserializedObj["Contractor"]);
            int EmployeeTypeGroup = Convert.ToInt32(myDeserializedObj["EmployeeTypeGroup"]);
            int EmployeeType = Convert.ToInt32(myDeserializedObj["EmployeeType"]);
            int EmployeeSubType = Convert.ToInt32(myDeserializedObj["EmployeeSubType"]);
            int Function = Convert.ToInt32(myDeserializedObj["Function"]);
            int DepartmentGroup = Convert.ToInt32(myDeserializedObj["DepartmentGroup"]);
            int Department = Convert.ToInt32(myDeserializedObj["Department"]);
            int Grade = Convert.ToInt32(myDeserializedObj["Grade"]);
            int Designation = Convert.ToInt32(myDeserializedObj["Designation"]);
            int JobTitle = Convert.ToInt32(myDeserializedObj["JobTitle"]);
            // Text filters pass through unchanged; GetParameters later turns a null into an empty
            // string.
            string EmployeeCode =myDeserializedObj["EmployeeCode"];
            string AgeFrom = myDeserializedObj["AgeFrom"];
            string AgeTo = myDeserializedObj["AgeTo"];
            int Gender = Convert.ToInt32(myDeserializedObj["Gender"]);
            int Status = Convert.ToInt32(myDeserializedObj["Status"]);
            int MedicalAgency = Convert.ToInt32(myDeserializedObj["MedicalAgency"]);
            // Dates stay strings here and are parsed only in GetParameters.
            string FromDate = myDeserializedObj["FromDate"];
            string ToDate = myDeserializedObj["ToDate"];
            int TargetGroup = Convert.ToInt32(myDeserializedObj["TargetGroup"]);
            // Forwarded only to the archive procedure, not to the report parameters.
            string JsonString = myDeserializedObj["JsonString"];
            // The SubLocation key supplies the store location id used everywhere below.
            int StoreLocationId  = Convert.ToInt32(myDeserializedObj["SubLocation"]);
            reportDetailData.ViewMode = ViewMode;
                // Resolves the parent location of the chosen store location. This query runs
                // before the try, so a failure here is not turned into the "Please try again"
                // reply.
                string sqlText = "select LocationId from sIp.tStoreLocationMaster where Id = @rId";
                DataSet outputParamDS = await clConnObj.getDataSetAsync(sqlText, CommandType.Text, clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 8, StoreLocationId.ToString()));
                var storeResultSet = outputParamDS;
                // Requires at least one row: an unknown store location id leaves Rows empty, and
                // Rows[0] then throws.
                var LocationId = Convert.ToInt32(storeResultSet.Tables[0].Rows[0]["LocationId"]);
            try{
                // bool.Parse throws on any value other than True or False.
                bool Isdisplayarchivecompliances = Boolean.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsDisplayArchiveCompliance"));

                long LastReportID = 0;
                // When the flag is off, LastReportID stays 0 and is sent as ComplianceReportID.
                if (ViewMode == "PDF" && Isdisplayarchivecompliances)
                {
                    // Runs the operation procedure in mode 0 with the user, organisation, store
                    // location, report, view mode and raw JSON filter; its first table supplies
                    // the LastReportID column read below.
                    DataSet outputParamDS1 = await clConnObj.getDataSetAsync("[sExamination].[pComplianceReportOperation]", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rReportId", SqlDbType.BigInt, Report.ToString()),
              clConnObj.GetSqlParam("@rViewMode", SqlDbType.NVarChar, ViewMode),
              clConnObj.GetSqlParam("@rJsonString", SqlDbType.NVarChar, JsonString),
              clConnObj.GetSqlParam("@rMode", SqlDbType.Int, "0")
              );
                    var mysqlDataReturnedResultSet = outputParamDS1;
                    // No rows leaves the archive id at 0.
                    if (mysqlDataReturnedResultSet.Tables[0] != null && mysqlDataReturnedResultSet.Tables[0].Rows.Count > 0)
                    {
                        LastReportID = Convert.ToInt64(mysqlDataReturnedResultSet.Tables[0].Rows[0]["LastReportID"]);
                    }
                }
                // A fresh instance that carries only the archive id and view mode; GetReportDetail
                // fills in the rest.
                reportDetailData = new ReportDetail
                {
                    ComplianceReportID = LastReportID,
                    ViewMode = ViewMode
                };
                // Fills reportDetailData in place. It logs and rethrows its own exceptions, so a
                // failure there ends the report request.
                await GetReportDetail(reportDetailData, Report,
                                                                    ViewMode,
                                                                     ExaminationType,
                                                                     Round,
                     ProcessType,
                 Business,
                 Vertical,
                 CompanyGroup,
                  Company,
                  EmployeeGroup,
                 Contractor,
                 EmployeeTypeGroup,
                 EmployeeType,
                 EmployeeSubType,
                 Function,
                 DepartmentGroup,
                 Department,
                 Grade,
                 Designation,
                 JobTitle,
                EmployeeCode,
                AgeFrom,
                AgeTo,
                Gender,
                Status,
                MedicalAgency,
                FromDate,
                ToDate,
                TargetGroup,
                StoreLocationId,
                LocationId
                                                                    );
                // Produces the report output as a string from the filled details; the report id,
                // procedure and parameters all come from GetReportDetail.
                string Result = await commonFunction.GetReportDetail(reportDetailData, Report);
                // Records a view activity for the current session user only after the report has
                // been produced, so a failed report writes no audit entry.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 1106, "View Report", 0,"View Report", 3, 2023);
                // The report string is serialized to JSON before encryption, so it is sent as a
                // quoted JSON string with status 1.
                var returnResult = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)), StatusCode = 1, StatusMessage = "Success" };
                return returnResult;
            }
            catch (JsonException ex)
            {
                // Only JsonException is caught. Other exceptions from the archive lookup,
                // GetReportDetail, report generation or the audit call propagate out of the
                // action.
                Log.Error(ex, ex.Message);
            }
            // Reached only after a JsonException: the reply is an encrypted empty JSON string with
            // status 0.
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")), StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Function for get Report Detail.
        /// </summary>
        /// <returns>Returns success or exception result.</returns>
        public async Task GetReportDetail(ReportDetail reportDetailData, int Report,
                                                                    string ViewMode,
                                                                    int ExaminationType,
                                                                     int Round,
                     int ProcessType,
                 int Business,
                 int Vertical,
                 int CompanyGroup,
                  int Company,
                 int EmployeeGroup,
                 int Contractor,
                 int EmployeeTypeGroup,
                 int EmployeeType,
                 int EmployeeSubType,
                 int Function,
                 int DepartmentGroup,
                 int Department,
                 int Grade,
                 int Designation,
                 int JobTitle,
                 string EmployeeCode,
                 string AgeFrom,
                 string AgeTo,
                 int Gender,
                 int Status,
                 int MedicalAgency,
                 string FromDate,
                 string ToDate,
                 int TargetGroup,
                 int StoreLocationId, int LocationId)
        {
            // Any exception is logged and then rethrown, so the caller still sees it.
            try
            {
                
                // Report is treated as a report format group id. Together with the location and
                // store location, GetReportId resolves it into the concrete report id.
                ReportFormatGroupMaster ReportFormatGroupMasterData = new ReportFormatGroupMaster();
                ReportFormatGroupMasterData.LocationId = int.Parse(LocationId.ToString());
                ReportFormatGroupMasterData.StoreLocationId = int.Parse(StoreLocationId.ToString());

                // The cast keeps only the low 16 bits in the default unchecked context, so the
                // group id must fit in a short.
                ReportFormatGroupMasterData.ReportFormatGroupId = (short)Report;
                // The branches below test either this resolved id or the group id, and the first
                // match wins, so their order decides which procedure a report uses. Most branches
                // then overwrite Id, either with a fixed number or with a repeat of this lookup on
                // the same input.
                reportDetailData.Id =  await commonFunction.GetReportId(ReportFormatGroupMasterData);
                reportDetailData.StoreLocationId = StoreLocationId;
                // On success this list holds exactly one procedure entry, added after the
                // parameters are built.
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc ReportSProcData = new ReportSProc();


                // Form0 layout covers group 13, plus four specific ids whatever their group.
                if (ReportFormatGroupMasterData.ReportFormatGroupId == 13 || reportDetailData.Id == 20562 || reportDetailData.Id == 20565 || reportDetailData.Id == 20601 || reportDetailData.Id == 20602 )
                {
                    reportDetailData.DataSetName = "Form0";
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptForm0]";
                    ReportSProcData.TableName = "pRptForm0";
                    reportDetailData.DataSetType = typeof(Form0);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;
                }
                else if ((ReportFormatGroupMasterData.ReportFormatGroupId == 4 && reportDetailData.Id != 20555 &&  reportDetailData.Id != 20586 && reportDetailData.Id != 20598 && reportDetailData.Id!= 20578)|| ReportFormatGroupMasterData.ReportFormatGroupId == 20)
                {
                    
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    reportDetailData.DataSetName = "PeriodicForm";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                    ReportSProcData.TableName = "pRptPeriodicForm";
                    reportDetailData.DataSetType = typeof(PeriodicForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 3)
                {
                    // Group 3 uses the pre-employment form in vertical layout; group 8 below uses
                    // the same procedure horizontally.
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    reportDetailData.DataSetName = "PreEmployeementForm";
                    ReportSProcData.Name = "[sExamination].[pRptPreEmployeementForm]";
                    ReportSProcData.TableName = "pRptPreEmployeementForm";
                    reportDetailData.DataSetType = typeof(PreEmployeementForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;


                }
                else if (reportDetailData.Id == 10023)
                {
                    // Matched by the resolved id rather than by group. This branch sets no
                    // DataSetName.
                    reportDetailData.Id = 10023;
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithInjuryAnnexure]";
                    ReportSProcData.TableName = "pRptAccidentWithInjuryAnnexure";
                    reportDetailData.DataSetType = typeof(AccidentWithInjuryAnnexure);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 5 && reportDetailData.Id != 20604)
                {
                    // Every group 5 report other than 20604 is forced to id 10021. 20604 is
                    // excluded here so that it reaches its own branch, which keeps that id and
                    // uses the same procedure.
                    reportDetailData.Id = 10021;
                    reportDetailData.DataSetName = "AccidentWithInjuryForm";
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithInjuryForm]";
                    ReportSProcData.TableName = "pRptAccidentWithInjuryForm";
                    reportDetailData.DataSetType = typeof(AccidentWithInjuryForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 6)
                {
                    // Group 6 is forced to id 10022 with the without-injury procedure.
                    reportDetailData.DataSetName = "AccidentWithoutInjuryForm";
                    reportDetailData.Id = 10022;
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithoutInjuryForm]";
                    ReportSProcData.TableName = "pRptAccidentWithoutInjuryForm";
                    reportDetailData.DataSetType = typeof(AccidentWithoutInjuryForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }
                else if (reportDetailData.Id == 20604)
                {
                    // Reached for 20604 only when no earlier branch claimed it, for instance when
                    // it comes from group 5.
                    reportDetailData.Id = 20604;
                    reportDetailData.DataSetName = "AccidentWithInjuryForm";
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithInjuryForm]";
                    ReportSProcData.TableName = "pRptAccidentWithInjuryForm";
                    reportDetailData.DataSetType = typeof(AccidentWithInjuryForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 9)
                {
                    // Group 9 full health card; GetParameters adds the audiometry flag for this
                    // group.
                    reportDetailData.DataSetName = "HealthCardFull";
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptFullHealthCardGet]";
                    ReportSProcData.TableName = "pRptFullHealthCardGet";
                    reportDetailData.DataSetType = typeof(HealthCardFull);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 2)
                {
                    // Group 2 small health card, with the id resolved again by GetReportId.
                    reportDetailData.DataSetName = "HealthCardSmall";
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptSmallCardMain]";
                    ReportSProcData.TableName = "pRptSmallCardMain";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.ReportDatasets.ClinicalInformation.Examination.HealthCardSmall);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 18)
                {
                    // Group 18 always reports as id 20492, which ComplianceReportCriteria names
                    // FitnessList.
                    reportDetailData.Id = 20492;
                    reportDetailData.DataSetName = "FitnessList";
                    ReportSProcData.Name = "[sExamination].[pRptFitnessList]";
                    ReportSProcData.TableName = "pRptFitnessList";
                    reportDetailData.DataSetType = typeof(FitnessList);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }

                else if (reportDetailData.Id == 10026)
                {
                    // Matched by id. This branch sets neither DataSetName nor DataSetType.
                    reportDetailData.Id = 10026;
                    ReportSProcData.Name = "[sExamination].[pRptDiagnosisSummary]";
                    ReportSProcData.TableName = "pRptDiagnosisSummary";
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Vertical;

                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 7 && reportDetailData.Id != 20578 || reportDetailData.Id == 20626 ||
                    reportDetailData.Id == 20672 || reportDetailData.Id == 20665 )
                {
                    // The outer test reads as (group 7 and id not 20578) or id 20626, 20672 or
                    // 20665, because && binds tighter than ||. Inside, 20626 keeps its id, while
                    // 20672 and 20702 both become 20672 with the landscape PeriodicForm_L
                    // procedure; so a group 7 report resolving to 20702 is printed as 20672.
                    if (reportDetailData.Id == 20626 || reportDetailData.Id == 20672 || reportDetailData.Id == 20702)
                    {
                        if (reportDetailData.Id == 20626) { reportDetailData.Id = 20626; }
                        else { reportDetailData.Id = 20672; }
                        reportDetailData.DataSetName = "PeriodicForm_L";
                        ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L]";
                        ReportSProcData.TableName = "pRptPeriodicForm_L";
                        reportDetailData.DataSetType = typeof(PeriodicForm_L);
                    }
                    else
                    {
                        // Any other match, including 20665, is resolved again and uses the generic
                        // periodic form.
                        reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                        reportDetailData.DataSetName = "PeriodicForm";
                        ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                        ReportSProcData.TableName = "pRptPeriodicForm";
                        reportDetailData.DataSetType = typeof(PeriodicForm);
                    }
                    // Both variants of this branch print horizontally.
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Horizontal;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 8)
                {
                    // Group 8 uses the same procedure and dataset as group 3, but prints
                    // horizontally.
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptPreEmployeementForm]";
                    reportDetailData.DataSetName = "PreEmployeementForm";
                    ReportSProcData.TableName = "pRptPreEmployeementForm";
                    reportDetailData.DataSetType = typeof(PreEmployeementForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Horizontal;
                }
                else if (reportDetailData.Id == 20555)
                {
                    // Ids 20555, 20578, 20576, 20586 and 20598 reach these branches only when no
                    // earlier test claimed them; the group 4 branch excludes all of them except
                    // 20576 so they can get here.
                    reportDetailData.Id = 20555;
                    reportDetailData.DataSetName = "PeriodicForm_L";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L]";
                    ReportSProcData.TableName = "pRptPeriodicForm_L";
                    reportDetailData.DataSetType = typeof(PeriodicForm_L);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Horizontal;
                }
                else if (reportDetailData.Id == 20578)
                {
                    // Landscape PeriodicForm_L, the same as 20555.
                    reportDetailData.Id = 20578;
                    reportDetailData.DataSetName = "PeriodicForm_L";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L]";
                    ReportSProcData.TableName = "pRptPeriodicForm_L";
                    reportDetailData.DataSetType = typeof(PeriodicForm_L);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Horizontal;
                }
                else if (reportDetailData.Id == 20576)
                {
                    // Generic periodic procedure, printed horizontally.
                    reportDetailData.Id = 20576;
                    reportDetailData.DataSetName = "PeriodicForm";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                    ReportSProcData.TableName = "pRptPeriodicForm";
                    reportDetailData.DataSetType = typeof(PeriodicForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Horizontal;
                }
                else if (reportDetailData.Id == 20586 || reportDetailData.Id == 20598)
                {
                    // The id is kept as it was; both ids share the generic periodic procedure in
                    // landscape.
                    if (reportDetailData.Id == 20586)
                    {
                        reportDetailData.Id = 20586;
                    }
                    else if (reportDetailData.Id == 20598)
                    {
                        reportDetailData.Id = 20598;
                    }
                    reportDetailData.DataSetName = "PeriodicForm";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                    ReportSProcData.TableName = "pRptPeriodicForm";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.PeriodicForm);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Horizontal;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 22)
                {
                    // Group 22 always reports as id 20594, which ComplianceReportCriteria names
                    // FormJ. GetParameters gives groups 5, 6 and 22 a reduced parameter list.
                    reportDetailData.Id = 20594;
                    ReportSProcData.Name = "[sExamination].[pRptFormJ]";
                    reportDetailData.DataSetName = "FormJ";
                    ReportSProcData.TableName = "pRptFormJ";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.FormJ);
                    reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Horizontal;
                }
                // The parameters depend on the group id passed in as Report, not on the resolved
                // report id. When no branch above matched, the entry still gets these parameters
                // but no procedure name or table name.
                ReportSProcData.Parameters = GetParameters(Report,
                                                                     ViewMode,
                                                                      ExaminationType,
                                                                      Round,
                      ProcessType,
                  Business,
                  Vertical,
                  CompanyGroup,
                   Company,
                   EmployeeGroup,
                  Contractor,
                  EmployeeTypeGroup,
                  EmployeeType,
                  EmployeeSubType,
                  Function,
                  DepartmentGroup,
                  Department,
                  Grade,
                  Designation,
                  JobTitle,
                 EmployeeCode,
                 AgeFrom,
                 AgeTo,
                 Gender,
                 Status,
                 MedicalAgency,
                 FromDate,
                 ToDate,
                 TargetGroup,
                 StoreLocationId,
                 LocationId
                                                                                 );
                reportDetailData.SProc.Add(ReportSProcData);
                // The PDF output type and the printing user are set last, whichever branch was
                // taken.
                reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PDF;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds the stored procedure's named parameters from the filter values, with Report as
        /// the group id. Groups 5, 6 and 22 get only the report, the store location and the
        /// optional dates. All other groups get the full filter set in a fixed order, and group 9
        /// gets the audiometry flag first. Positive ids pass through, and zero or negative ids
        /// become 0.
        /// </summary>
        private List<ReportParameter> GetParameters(int Report,
                                                               string ViewMode,
                                                               int ExaminationType,
                                                               int Round,
                     int ProcessType,
                 int Business,
                 int Vertical,
                 int CompanyGroup,
                  int Company,
                 int EmployeeGroup,
                 int Contractor,
                 int EmployeeTypeGroup,
                 int EmployeeType,
                 int EmployeeSubType,
                 int Function,
                 int DepartmentGroup,
                 int Department,
                 int Grade,
                 int Designation,
                 int JobTitle,
                string EmployeeCode,
                string AgeFrom,
                string AgeTo,
                int Gender,
                int Status,
                int MedicalAgency,
                string FromDate,
                 string ToDate,
                 int TargetGroup, int StoreLocationId, int LocationId)
        {
            List<ReportParameter> oreportParams = new List<ReportParameter>();
            // One variable is reused, but every parameter is a new object before it is added, so
            // the list entries stay distinct.
            ReportParameter reportParams = null;
            // Compares the integer's text form, which gives the same result as comparing the
            // number.
            if (Report.ToString() == "5" || Report.ToString() == "6" || Report.ToString() == "22")
            {
                reportParams = new ReportParameter();
                reportParams.Name = "@rReportId";
                reportParams.Value = Report;
                reportParams.Type = DbType.String;
                oreportParams.Add(reportParams);

                reportParams = new ReportParameter();
                reportParams.Name = "@rStoreLocationId";
                reportParams.Value = StoreLocationId;
                reportParams.Type = DbType.String;
                oreportParams.Add(reportParams);


                // Only null skips a date. An empty string reaches Convert.ToDateTime, which throws
                // FormatException, and that exception rises to GetReportDetail's catch.
                if (FromDate != null)
                {
                    reportParams = new ReportParameter();
                    reportParams.Name = "@rFromDate";
                    // Parsed with the current culture and sent as text even though the type is
                    // DbType.DateTime. In the custom pattern, '/' is replaced by the current
                    // culture's date separator.
                    reportParams.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                    reportParams.Type = DbType.DateTime;
                    oreportParams.Add(reportParams);
                }
                if (ToDate != null)
                {
                    reportParams = new ReportParameter();
                    reportParams.Name = "@rToDate";
                    reportParams.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                    reportParams.Type = DbType.DateTime;
                    oreportParams.Add(reportParams);
                }
                return oreportParams;
            }
            else if (Report.ToString() == "9")//healthcardfull
            {
                // Only group 9 gets @rConfigration_Audio, taken from the AudiometryGraph value
                // read at construction.
                reportParams = new ReportParameter();
                reportParams.Name = "@rConfigration_Audio";
                reportParams.Value = AudiometryGraph;
                reportParams.Type = DbType.Boolean;
                oreportParams.Add(reportParams);
            }

            // The common parameters for every group except 5, 6 and 22 start here. Many numeric
            // ids below are typed DbType.String.
            reportParams = new ReportParameter();
            reportParams.Name = "@rReportId";
            reportParams.Value = Report;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rStoreLocationId";
            reportParams.Value = StoreLocationId;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rEmployeeCode";
            // A null text filter becomes an empty string, so the parameter always has a value.
            if (EmployeeCode == null)
                reportParams.Value = "";
            else
                reportParams.Value = EmployeeCode;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rExaminationTypeId";
            // Zero and negative values both become 0; the same pattern repeats for each id filter
            // below.
            if(ExaminationType > 0)
                reportParams.Value = ExaminationType;
            else 
                reportParams.Value = 0;
            reportParams.Type = DbType.Int32;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rRoundId";
            // Round is passed as given, negative values included.
            reportParams.Value = Round;
            reportParams.Type = DbType.Int32;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rFunctionId";
            if (Function > 0)
                reportParams.Value = Function;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rDepartmentGroupId";
            if (DepartmentGroup > 0)
                reportParams.Value = DepartmentGroup;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rDepartmentId";
            if (Department > 0)
                reportParams.Value = Department;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rGradeId";
            if (Grade > 0)
                reportParams.Value = Grade;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rDesignationId";
            if (Designation > 0)
                reportParams.Value = Designation;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rJobTitleId";
            if (JobTitle > 0)
                reportParams.Value = JobTitle;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rEmployeeTypeId";
            if (EmployeeType > 0)
                reportParams.Value = EmployeeType;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rCompanyId";
            if (Company > 0)
                reportParams.Value = Company;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            // @rSectorId takes the Business value.
            reportParams.Name = "@rSectorId";
            if (Business > 0)
                reportParams.Value = Business;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rVerticalId";
            if (Vertical > 0)
                reportParams.Value = Vertical;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rCompanyGroupId";
            if (CompanyGroup > 0)
                reportParams.Value = CompanyGroup;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rMedicalAgencyId";
            if (MedicalAgency > 0)
                reportParams.Value = MedicalAgency;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rTargetGroupId";
            if (TargetGroup > 0)
                reportParams.Value = TargetGroup;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rProcessTypeId";
            if (ProcessType > 0)
                reportParams.Value = ProcessType;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.Int32;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rContractorId";
            if (Contractor > 0)
                reportParams.Value = Contractor;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rGenderId";
            if (Gender > 0)
                reportParams.Value = Gender;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.Int16;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rStatusId";
            if (Status > 0)
                reportParams.Value = Status;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.Int16;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rAgeFrom";
            if (AgeFrom == null)
                reportParams.Value = "";
            else
                reportParams.Value = AgeFrom;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rAgeTo";
            if (AgeTo == null)
                reportParams.Value = "";
            else
                reportParams.Value = AgeTo;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            if (FromDate != null)
            {
                reportParams = new ReportParameter();
                reportParams.Name = "@rFromDate";
                reportParams.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                reportParams.Type = DbType.DateTime;
                oreportParams.Add(reportParams);
            }
            if (ToDate != null)
            {
                reportParams = new ReportParameter();
                reportParams.Name = "@rToDate";
                reportParams.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                reportParams.Type = DbType.DateTime;
                oreportParams.Add(reportParams);
            }

            reportParams = new ReportParameter();
            reportParams.Name = "@rOrgId";
            // The organisation comes from the session user, not from the request body.
            reportParams.Value = SecuritySession.UserProfile.OrgId;
            reportParams.Type = DbType.Int32;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rLocationId";
            // LocationId is the parent location that GetComplianceReport looked up from the store
            // location.
            reportParams.Value = LocationId;
            reportParams.Type = DbType.Int32;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rEmployeeTypeGroupId";
            if (EmployeeTypeGroup > 0)
                reportParams.Value = EmployeeTypeGroup;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rEmployeeSubTypeId";
            if (EmployeeSubType > 0)
                reportParams.Value = EmployeeSubType;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);

            reportParams = new ReportParameter();
            reportParams.Name = "@rEmployeeGroupId";
            if (EmployeeGroup > 0)
                reportParams.Value = EmployeeGroup;
            else
                reportParams.Value = 0;
            reportParams.Type = DbType.String;
            oreportParams.Add(reportParams);
            // Tests the Report argument itself, which is the group id passed in, not the resolved
            // report id that GetReportDetail compares.
            if (Report == 10026)
            {
                // Fills builder1 and builder2 as a side effect; the parameters below read those
                // fields, not the returned reference.
                StringBuilder sb = stringbuilder(ExaminationType, Round, FromDate, ToDate);

                reportParams = new ReportParameter();
                reportParams.Name = "@rBuilder1";
                reportParams.Value = builder1.ToString();
                reportParams.Type = DbType.String;
                oreportParams.Add(reportParams);

                reportParams = new ReportParameter();
                reportParams.Name = "@rBuilder2";
                reportParams.Value = builder2.ToString();
                reportParams.Type = DbType.String;
                oreportParams.Add(reportParams);

                // These three names were already added above with type String. This block adds a
                // second entry for each with type Int32, so for this report the list holds two
                // entries per name.
                reportParams = new ReportParameter();
                reportParams.Name = "@rEmployeeTypeGroupId";
                if (EmployeeTypeGroup > 0)
                    reportParams.Value = EmployeeTypeGroup;
                else
                    reportParams.Value = 0;
                reportParams.Type = DbType.Int32;
                oreportParams.Add(reportParams);

                reportParams = new ReportParameter();
                reportParams.Name = "@rEmployeeSubTypeId";
                if (EmployeeSubType > 0)
                    reportParams.Value = EmployeeSubType;
                else
                    reportParams.Value = 0;
                reportParams.Type = DbType.Int32;
                oreportParams.Add(reportParams);

                reportParams = new ReportParameter();
                reportParams.Name = "@rEmployeeGroupId";
                if (EmployeeGroup > 0)
                    reportParams.Value = EmployeeGroup;
                else
                    reportParams.Value = 0;
                reportParams.Type = DbType.Int32;
                oreportParams.Add(reportParams);
            }
            return oreportParams;
        }

        /// <summary>
        /// Splits the active filters into two HTML columns: the first and third filters present go
        /// to builder1, the second and fourth to builder2. For example, with ExaminationType 3,
        /// Round 0 and both dates set, Examination Type and To Date go to builder1 and From Date
        /// goes to builder2.
        /// </summary>
        private StringBuilder stringbuilder(int ExaminationType, int Round, string FromDate, string ToDate)
        {
            // count rises only for filters that are present, so each filter's column depends on
            // which earlier filters were set.
            int count = 0;
            if (ExaminationType > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    // Examination type and round are written as their numeric ids.
                    builder1.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
            }
            if (Round > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
            }
            // Dates are tested with IsNullOrEmpty, unlike the null test in GetParameters, and are
            // written exactly as received.
            if (!string.IsNullOrEmpty(FromDate))
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + FromDate + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + FromDate + "<br>");
                }
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + ToDate + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + ToDate + "<br>");
                }
            }
            // Appends without clearing, so repeated calls on one instance accumulate lines.
            // Returns the builder1 field itself.
            return builder1;
        }
    }

}
