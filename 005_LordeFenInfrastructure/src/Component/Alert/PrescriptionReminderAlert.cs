/*
 * Looks up where one examination's prescription report should be emailed, builds a report request
 * that names the stored procedure and parameters for that report, stores the request as JSON in
 * sCommon.tReportDetail, and calls a configured report URL with the new row's encoded id.
 * SendMailData is the entry point. It runs the recipient query and may override the address. For
 * source types 95, 1001 and 1009 it calls GetReportPrintBtnClicked to fill a ReportDetail in
 * place, then GetReportDetail to persist it and request the URL. GetReportPrintBtnClicked picks
 * the report id through GetViewReportId and GetReportId, then builds its parameter list with
 * GetParametersPrintBtnClicked. Exceptions are logged and become an empty string, or 0 in
 * GetViewReportId.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;

namespace LordeFen.Infrastructure.Component.Alert
{
    /// <summary>
    /// Keeps only the injected options and configuration, which are set in the constructor and
    /// never changed, so no per-call data stays on the instance between calls.
    /// </summary>
    public class PrescriptionReminderAlert
    {
        /// <summary>
        /// Passed to every clConn this class creates and to the ExaminationSetupDB and
        /// ReportFormatGroup helpers, so all database work uses the same connection settings.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read once per GetReportDetail call for appSettings:ReportURL. A missing key gives null,
        /// which string concatenation treats as empty.
        /// </summary>
        public IConfiguration Configuration { get; }
        public PrescriptionReminderAlert(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Configuration = configuration;
        }
        /// <summary>
        /// Builds a new clConn on every access. In GetReportDetail the three GetSqlParam calls and
        /// ExecuteSQLScalarAsync each get their own instance, so nothing is shared between them.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        /// <summary>
        /// Returns the report URL from GetReportDetail. It returns "" when no examination row is
        /// found, when the resolved email is empty, when ParticipantSourceTypeId is not 95, 1001 or
        /// 1009, or when any step throws.
        /// </summary>
        public async Task<string> SendMailData(long Id, Int64 ParticipantSourceId, Int16 ParticipantSourceTypeId, int CauseId,
            int DepartmentId, DateTime AppointmentDate, int LocationId, int StoreLocationId, bool isSendPrescription,bool isSendDocument,string OtherEmailAddress,
            DateTime ExaminationDate, int orgId
            )
        {
            try
            {
                DataSet HealthcarecompanyEmail = new DataSet();
                var objExaminationSetupDB = new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationSetupDB(strConnectionString);
               

                LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData = new Core.Framework.BaseFrameworkBE.ReportDetail();

                // Set before the request is filled and serialized, so the stored JSON always asks
                // for PDF output.
                ReportDetailData.PrintMode = "PDF";

                // Each selected column takes its value from a different join, chosen by the
                // examination's own ParticipantSourceTypeId. Type 95 reads the employee row
                // directly. Type 1001 goes from the family-detail row to its employee (EM2). Any
                // other type falls to CS, which only joins for 1009. Example: type 1001 with
                // participant id 7 joins EFD.Id = 7, then EM2 is that row's employee, Code is
                // EM2.Code and CompanyEmail is EC1.CompanyEmail. Number and Code use the same
                // expression.
                string sQ = "Select";
                sQ += " case when E.ParticipantSourceTypeId = 95 then EM.Code when E.ParticipantSourceTypeId = 1001 then EM2.Code else CS.Code end Number,";
                sQ += " case when E.ParticipantSourceTypeId = 95 then EM.Code when E.ParticipantSourceTypeId = 1001 then EM2.Code else CS.Code end Code,";
                sQ += " case when E.ParticipantSourceTypeId = 95 then EM.Id when E.ParticipantSourceTypeId = 1001 then EM2.Id else CS.Id end EmployeeId,";
                sQ += " case when E.ParticipantSourceTypeId = 95 then EC.CompanyEmail when E.ParticipantSourceTypeId = 1001 then EC1.CompanyEmail else CS.EmailId end CompanyEmail";
                sQ += " FROM sExamination.tExamination E";
                sQ += " Left JOIN sHrm.tEmployeeMaster EM on E.ParticipantSourceId = EM.Id and E.ParticipantSourceTypeId = 95";
                sQ += " LEFT JOIN sHrm.tEmployeeFamilyDetails EFD on E.ParticipantSourceId = EFD.Id and E.ParticipantSourceTypeId = 1001";
                sQ += " LEFT JOIN sHrm.tEmployeeMaster EM2 on Em2.id = EFD.employeeId and E.ParticipantSourceTypeId = 1001";    
                sQ += " left join sHrm.tCsrBenefiterMaster CS on CS.Id = E.ParticipantSourceId and E.ParticipantSourceTypeId = 1009";
                sQ += " Left JOIN sHrm.tEmployeeCommunications EC ON EM.Id = EC.EmployeeId";
                sQ += " Left JOIN sHrm.tEmployeeCommunications EC1   ON EFD.Employeeid = EC1.EmployeeId";

                // Id is a long, so the filter is its plain decimal text and matches at most the
                // rows with that examination id.
                sQ += " where E.Id =" + Id;

                HealthcarecompanyEmail = await clConnObj.getDataSetAsync(sQ);

                // Only the first row of the first table is used. With no row the method skips
                // everything below and returns "" at the end.
                if (HealthcarecompanyEmail != null && HealthcarecompanyEmail.Tables.Count > 0 && HealthcarecompanyEmail.Tables[0].Rows.Count > 0)
                {
                    // Any value other than the empty string replaces the looked-up email in the
                    // in-memory row only. The database is not changed.
                    if(OtherEmailAddress != "")
                    {
                        HealthcarecompanyEmail.Tables[0].Rows[0]["CompanyEmail"] = OtherEmailAddress;   
                    }
                    // Convert.ToString turns a DBNull email into "", so an examination with no
                    // address on file produces no report.
                    if (Convert.ToString(HealthcarecompanyEmail.Tables[0].Rows[0]["CompanyEmail"]) !="") 
                    {
                        // Tests the caller's ParticipantSourceTypeId, not the value stored on the
                        // examination row that drove the joins above.
                        if (ParticipantSourceTypeId == 95 
                            || ParticipantSourceTypeId == 1001
                            || ParticipantSourceTypeId == 1009)
                        {
                            ReportDetailData.HealthCardCompanyEmail = HealthcarecompanyEmail.Tables[0].Rows[0]["CompanyEmail"].ToString()+ ",PrescripationMail";
                            ReportDetailData.issendmail = true;
                            ReportDetailData.issendprescription = isSendPrescription;
                            ReportDetailData.issenddocument = isSendDocument;
                            // Always true, so every report from this path is requested with the
                            // logo parameter on.
                            bool logo = Convert.ToBoolean(true);

                            // The examination date goes in as FromDate and the current time as
                            // ToDate, both through Common.ConvertDateToString. The row's Code is
                            // used as the employee code. DesignationId and DepartmentGroupId are
                            // fixed at 0. This call has to finish first, because it fills the
                            // SProc, DataSetName and report id that GetReportDetail serializes.
                            await GetReportPrintBtnClicked(ReportDetailData
                                , Common.ConvertDateToString(ExaminationDate)
                                , Common.ConvertDateToString(DateTime.Now)
                                , HealthcarecompanyEmail.Tables[0].Rows[0]["Code"].ToString()
                                , Convert.ToInt32(CauseId)
                                , 0
                                , 0
                                , DepartmentId
                                , Id
                                , ParticipantSourceTypeId
                                , logo, LocationId, StoreLocationId, orgId
                                );

                            // Set after the fill and before serialization, so the stored request
                            // carries view mode "0".
                            ReportDetailData.ViewMode = "0";

                            // ReportId 0 is written to the ReportId column. The chosen report id
                            // travels only inside the serialized ReportDetailData.
                            return await GetReportDetail(ReportDetailData, 0, orgId);
                          }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging and returning "" here makes a failure look the same to the caller as an
                // examination with no recipient.
                Serilog.Log.Error(ex, ex.Message);
                return "";
            }
            return "";
        }
        /// <summary>
        /// Stamps LoginTitle and OrgId, inserts the whole object as JSON, and reads back the new
        /// identity. It builds the URL from that id, issues a GET and returns the URL. The response
        /// is awaited but never inspected, so an HTTP error status still returns the URL. Only
        /// exceptions, such as a failed request or an unparsable id, lead to "".
        /// </summary>
        public async Task<string> GetReportDetail(LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData, int ReportId, int orgId)
        {
            try
            {
                ReportDetailData.LoginTitle = "Admin";
                ReportDetailData.OrgId = orgId;
               
                Serilog.Log.Error("---------Report.Log------", ReportDetailData);
                Serilog.Log.Error("---------JSON String------", Newtonsoft.Json.JsonConvert.SerializeObject(ReportDetailData));

                // The trailing "select @@identity" makes the batch's scalar result the identity
                // value produced by the insert. long.Parse then turns that scalar text into the id
                // used in the URL.
                string sq = "Insert into sCommon.tReportDetail (ReportDetailData,ReportId,CreatedUserId) values " +
                            "  (@rReportDetail,@rReportId,@rCreatedUserId) select @@identity";

                // CreatedUserId is always sent as "1", and ReportId is sent as the caller's value
                // as text.
                long Id = long.Parse(await clConnObj.ExecuteSQLScalarAsync(sq,CommandType.Text,
                                clConnObj.GetSqlParam("@rReportDetail",SqlDbType.NVarChar,Newtonsoft.Json.JsonConvert.SerializeObject(ReportDetailData)),
                                clConnObj.GetSqlParam("@rReportId",SqlDbType.Int,ReportId.ToString()),
                                clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt, 1.ToString()))
                                );
                Serilog.Log.Error("---------Report Id------", Id);

                string BaseUrl = this.Configuration["appSettings:ReportURL"];
                // The encoded id is appended straight after the configured base with no separator,
                // then OrgId and TaskId follow as query pairs. All three values go through
                // Common.Encode, and TaskId is always built from 9014.
                string ReportURL = BaseUrl + $"{Common.Encode(Id.ToString())}&OrgId={Common.Encode(orgId.ToString())}&TaskId={Common.Encode(9014.ToString())}";
                // A new HttpClient is created and disposed for this single request.
                using (var client = new HttpClient())
                {
                    await client.GetAsync(ReportURL);
                }
                Serilog.Log.Error("---------Generated Report URL------", ReportURL);
                return ReportURL;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
            }
            // Reached only after an exception, so callers get "" instead of a URL.
            return "";
        }
        /// <summary>
        /// Reads ReportFormatGroupId for report 10126 from sCommon.tReport. ISNULL turns a NULL
        /// column into 0, and a missing row also yields 0. A value that short.Parse cannot hold
        /// throws and is caught, so the result is 0 as well.
        /// </summary>
        public async Task<short> GetViewReportId()
        {
            short ReportFormatGroupId = 0;
            try
            {
                string sq = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";

                DataSet dsReportFormatGroupId =  await clConnObj.getDataSetAsync(sq, CommandType.Text,
                                    clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 10126)
                                    );

                ReportFormatGroupId = (dsReportFormatGroupId.Tables[0].Rows.Count > 0 ? short.Parse(dsReportFormatGroupId.Tables[0].Rows[0]["ReportFormatGroupId"].ToString()) : (short)0);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId;
        }
        /// <summary>
        /// Passes the location, store location and format-group id to
        /// ReportFormatGroup.GetReportFormat. The short it returns becomes the report id that
        /// GetReportPrintBtnClicked switches on.
        /// </summary>
        public async Task<short> GetReportId(ReportFormatGroupMaster ReportFormatGroupMasterData)
        {
            var ndb = new LordeFen.Infrastructure.Business.Administration.AdministrationDA.ReportFormatGroup(strConnectionString);
            
            short ReportFormatId = await ndb.GetReportFormat(ReportFormatGroupMasterData);
            return ReportFormatId;

        }
        /// <summary>
        /// Changes reportDetailData in place. It sets the report id if none is set, replaces SProc
        /// with a single-entry list, and sets the dataset name, the dataset type, the report type,
        /// the orientation and PrintedBy for one of three report layouts.
        /// </summary>
        private async Task GetReportPrintBtnClicked(ReportDetail reportDetailData, string FromDate, string ToDate, string EmployeeCode, int CauseDrpId
            , int DesignationId, int DepartmentGroupId, int DepartmentId, long ExaminationId, int ParticipantSourceTypeId, bool logo, int LocationId, int StoreLocationId, int orgId)
        {

            // Always queried, even when reportDetailData.Id is already set and the result goes
            // unused.
            short ReportFormatGroupId = await GetViewReportId();
            ReportFormatGroupMaster ReportFormatGroupMasterData = new ReportFormatGroupMaster();
            ReportFormatGroupMasterData.LocationId = LocationId;
            ReportFormatGroupMasterData.StoreLocationId = StoreLocationId;
            ReportFormatGroupMasterData.ReportFormatGroupId = ReportFormatGroupId;
            // Only an Id of 0 is resolved here. A group id above 0 looks up a format for the given
            // location and store. A group id of 0 falls back to 10126. Example: group 3 calls
            // GetReportId with group 3, while group 0 sets Id to 10126.
            if (reportDetailData.Id == 0) { reportDetailData.Id = (ReportFormatGroupId > 0) ? await GetReportId(ReportFormatGroupMasterData) : 10126; }

            // Each call starts a fresh list, so a reused ReportDetail never keeps procedures from
            // an earlier fill. The single reportSProc below is the list's only entry.
            reportDetailData.SProc = new List<Core.Framework.BaseFrameworkBE.ReportSProc>();
            var reportSProc = new Core.Framework.BaseFrameworkBE.ReportSProc();

            // Report ids 10126, 10221, 20476, 20553, 20633 and 20638 share the OpdPrescriptionList
            // dataset and procedure.
            if ((int)reportDetailData.Id == 10126 || (int)reportDetailData.Id == 10221 ||
                Convert.ToInt64(reportDetailData.Id) == 20476 ||
                Convert.ToInt64(reportDetailData.Id) == 20553 || Convert.ToInt64(reportDetailData.Id) == 20633 || Convert.ToInt64(reportDetailData.Id) == 20638)
            {
                reportDetailData.DataSetName = "OpdPrescriptionList";

                reportSProc.Name = "[sExamination].[pRptOpdPrescriptionList]";
                reportSProc.TableName = "pRptOpdPrescriptionList";
                reportSProc.Parameters = this.GetParametersPrintBtnClicked(FromDate, ToDate, EmployeeCode, CauseDrpId
                            , DesignationId, DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo, LocationId, StoreLocationId, orgId);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(OpdPrescriptionList);

                reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PmrGridViewer;
                reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = 1;
            }

            else if (reportDetailData.Id == 20583)
            {
                // Report 20583 selects the batch-and-expiry variant. The parameters, report type
                // and orientation are the same as in the other branches.
                reportDetailData.DataSetName = "OPDPrescriptionListWithBatchNExpiry";

                reportSProc.Name = "[sExamination].[pRptOPDPrescriptionListWithBatchNExpiry]";
                reportSProc.TableName = "pRptOPDPrescriptionListWithBatchNExpiry";
                reportSProc.Parameters = this.GetParametersPrintBtnClicked(FromDate, ToDate, EmployeeCode, CauseDrpId
                            , DesignationId, DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo, LocationId, StoreLocationId, orgId);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(OPDPrescriptionListWithBatchNExpiry);

                reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PmrGridViewer;
                reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = 1;
            }

            else
            {
                // Any other id, including a format id from GetReportId that is not listed above,
                // gets the general Prescription dataset and procedure.
                reportDetailData.DataSetName = "Prescription";

                reportSProc.Name = "[sExamination].[pRptPrescription]";
                reportSProc.TableName = "pRptPrescription";
                reportSProc.Parameters = this.GetParametersPrintBtnClicked(FromDate, ToDate, EmployeeCode, CauseDrpId
                            , DesignationId, DepartmentGroupId, DepartmentId, ExaminationId, ParticipantSourceTypeId, logo, LocationId, StoreLocationId, orgId);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(Prescription);

                reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PmrGridViewer;
                reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = 1;
            }
        }

        private List<Core.Framework.BaseFrameworkBE.ReportParameter> GetParametersPrintBtnClicked(string FromDate, string ToDate, string EmployeeCode, int CauseDrpId
            , int DesignationId, int DepartmentGroupId, int DepartmentId, long ExaminationId, int ParticipantSourceTypeId, bool logo, int LocationId, int StoreLocationId, int orgId)
        {
            var Parameters = new List<Core.Framework.BaseFrameworkBE.ReportParameter>();
            Core.Framework.BaseFrameworkBE.ReportParameter parameter = null;

            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rReportId";
            parameter.Value = 20633;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rExaminationId";
            parameter.Value = ExaminationId;
            parameter.Type = DbType.Int64;
            Parameters.Add(parameter);

            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = StoreLocationId;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rEmployeeCode";
            parameter.Value = EmployeeCode;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rParticipantTypeId";
            parameter.Value = ParticipantSourceTypeId;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rCaseCauseId";
            // Zero or negative cause ids are sent as 0. For example, -1 becomes 0 and 5 stays 5.
            if(CauseDrpId <= 0) { parameter.Value = 0; } else { parameter.Value = CauseDrpId; }
           
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rFunctionId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rDepartmentGroupId";
            parameter.Value = DepartmentGroupId;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rDepartmentId ";
            parameter.Value = DepartmentId;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rGradeId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rDesignationId";
            parameter.Value = DesignationId;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rJobTitleId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rEmployeeTypeId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rCompanyId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rContractorId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rGenderId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rStatusId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rAgeFrom";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rAgeTo";
            parameter.Value = 150;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rOrgId";
            parameter.Value = orgId;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rLocationId";
            parameter.Value = LocationId;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rBuilder1";
            parameter.Value = "";
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rBuilder2";
            parameter.Value = "";
            parameter.Type = DbType.String;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rEmployeeTypeGroupId";
            parameter.Value = 0;
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rEmployeeSubTypeId";
            parameter.Value = 0;
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rEmployeeGroupId";
            parameter.Value = 0;
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rOtherTypeId";
            parameter.Value = 0;
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);


            // Date filters are added only when the text is non-empty. An empty string from
            // Common.ConvertDateToString drops the parameter rather than sending an empty date.
            if (!string.IsNullOrEmpty(FromDate))
            {
                parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
                parameter.Name = "@rFromDate";
                parameter.Value = FromDate;
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
                parameter.Name = "@rToDate";
                parameter.Value = ToDate;
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);
            }

            // Added last, after the optional dates, as the only boolean-typed parameter.
            parameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            parameter.Name = "@rLogo";
            parameter.Value = logo;
            parameter.Type = DbType.Boolean;
            Parameters.Add(parameter);

            return Parameters;
        }

    }
}
