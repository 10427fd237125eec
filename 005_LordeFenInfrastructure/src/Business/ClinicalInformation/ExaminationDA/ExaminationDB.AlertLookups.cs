/*
 * Reads examination exports, alert data, dropdown lookups, employee status and prescription
 * details from the database through the shared clConnObj helper, mostly by stored procedure and
 * sometimes by inline parameterized SQL. Each method builds its command name or text, wraps its
 * arguments with GetSqlParam (most values as strings with a declared SQL type), runs the command
 * and returns the result. A failure is caught, logged through Serilog and turned into an empty
 * DataSet, an empty list or zero, so the caller gets a value back instead of an exception. The
 * methods share only clConnObj and appSetting; GetEmployeeStatusList also registers a custom
 * column mapping on clConnObj before its query.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using Examination = LordeFen.Core.Business.ClinicalInformationBE.Examination;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Runs the Calterio export procedure with the long command timeout, because a wide date
        /// range can take longer than the default timeout. Every filter travels as a string and is
        /// converted to the declared SQL type. If the call fails, the error is logged and an empty
        /// DataSet is returned, so callers cannot tell a failure from an export with no rows.
        /// </summary>
        public async Task<DataSet> GetExaminationAllCalterioExportData(Examination ExamData)
        {
            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sExamination].[pExportCalterioExaminations]";
            try
            {
                // The procedure's @rFromLocationid and @rToLocationid parameters receive
                // FromExaminationID and ToExaminationID, which are passed as they are rather than
                // through ToString. Fromdate and Todate use ToString with no format, so their text
                // follows the current culture before GetSqlParam turns it into a DateTime.
                ds = await clConnObj.getLongDataSetAsync(strCmd, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExamData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExamData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExamData.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExamData.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExamData.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExamData.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExamData.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExamData.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExamData.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExamData.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExamData.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExamData.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExamData.EmployeeSubTypeId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExamData.Fromdate.ToString()),
                    clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, ExamData.Todate.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ExamData.EmployeeCode.ToString()),
                    clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, ExamData.Location.ToString()),
                    clConnObj.GetSqlParam("@rFromLocationid", SqlDbType.BigInt, ExamData.FromExaminationID),
                    clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit, ExamData.IsBusinessWise.ToString()),
                    clConnObj.GetSqlParam("@rToLocationid", SqlDbType.BigInt, ExamData.ToExaminationID),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, ExamData.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, ExamData.UserId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Runs the counselling export with the long timeout, using a smaller filter set than the
        /// export above: there is no status, no user and no examination id range. A failure is
        /// logged and an empty DataSet is returned.
        /// </summary>
        public async  Task<DataSet> GetExportExaminationDownload(Examination ExaminationSearchObject)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sExamination].[pExportAllExaminationsCounselling]";
            try
            {
                // FromDate and ToDate are formatted as MM/dd/yyyy, so only the calendar date
                // reaches the procedure and any time of day is dropped. IsBusinessWise goes as
                // VarChar, so the procedure receives the text True or False, not a bit.
                ds = await clConnObj.getLongDataSetAsync(strCmd, CommandType.StoredProcedure,appSetting.Value.LongCommandTimeOut,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationSearchObject.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationSearchObject.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationSearchObject.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationSearchObject.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationSearchObject.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeSubTypeId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExaminationSearchObject.FromDate.ToString("MM/dd/yyyy")),
                    clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, ExaminationSearchObject.ToDate.ToString("MM/dd/yyyy")),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ExaminationSearchObject.EmployeeCode.ToString()),
                    clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.VarChar, ExaminationSearchObject.IsBusinessWise.ToString()),
                    clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, ExaminationSearchObject.Location.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Passes the date range as NVarChar text, so the procedure sees exactly the format of the
        /// caller's strings. It runs through getDataSetAsync without the long timeout argument,
        /// unlike the two exports above.
        /// </summary>
        public async Task<DataSet> GetExpenseDetail(string Date, int OrgId, long UserId,string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sExamination].[pGetExpenseDetail]";
            try
            {
                // Calling ToString on a string returns the same string. A null Date throws here,
                // and the catch logs it and the empty DataSet is returned.
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Takes the same four parameters and handles errors the same way as GetExpenseDetail; only
        /// the procedure differs. The alert readers that follow have the same shape, each calling a
        /// single procedure.
        /// </summary>
        public async Task<DataSet> GetOPDCountForAlert(string Date, int OrgId, long UserId, string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sExamination].[pGetOPDCountDetailForAlert]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                   clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Another alert reader with the shared date range, OrgId and UserId parameters. A null
        /// Date or a failed call ends in an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetHealthConnectForAlert(string Date, int OrgId, long UserId, string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sExamination].[pHelthConnectForAlert]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Alert reader over the same parameter set as the ones above, calling a procedure in the
        /// sAlert schema instead of sExamination.
        /// </summary>
        public async Task<DataSet> GetDiseaseSystemForAlert(string Date, int OrgId, long UserId, string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sAlert].[pGetDiseaseSystemList]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same parameter set and failure handling as the other alert readers; only the procedure
        /// name changes.
        /// </summary>
        public async Task<DataSet> GetVisitPurposeForAlert(string Date, int OrgId, long UserId, string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sAlert].[pGetVisitPurposeCountList]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Alert reader using the shared parameter set; it returns the procedure's tables
        /// unchanged, or an empty DataSet after a logged failure.
        /// </summary>
        public async Task<DataSet> GetEmployeeTypeForAlert(string Date, int OrgId, long UserId, string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sAlert].[pGetEmployeeTypeCountList]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same shape as the other sAlert readers: the From and To dates as text, OrgId as Int and
        /// UserId as BigInt.
        /// </summary>
        public async Task<DataSet> GetFollowUpForAlert(string Date, int OrgId, long UserId, string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sAlert].[pGetFollowUpList]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Last of the alert readers. It calls the PME examination count procedure with the same
        /// four parameters.
        /// </summary>
        public async Task<DataSet> GetHealthSurveillanceForAlert(string Date, int OrgId, long UserId, string ToDate)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "[sAlert].[pExaminationCountPME]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, ToDate),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Runs synchronously, unlike the other methods here, and sends inline SQL through
        /// pgetDataSet with no command type argument. It returns Id and Title for one
        /// organization's departments that are not marked obsolete.
        /// </summary>
        public DataSet GetDepartmentDropDown(int OrgId)
        {

            DataSet ds = new DataSet();
            string strCmd = string.Empty;

            strCmd = "select Id,Title from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
            try
            {
                // false.ToString() yields False, which the Bit parameter receives as the
                // not-obsolete filter.
                ds = clConnObj.pgetDataSet(strCmd,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
            
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Reads a setup row for the dropdown, matching the setup Id against examination.RoundId
        /// together with the org, store location and not-obsolete filters. The query selects only
        /// Id, Title, FromDate and ToDate. If several rows match, the highest RoundNumber comes
        /// first.
        /// </summary>
        public async Task<List<ExaminationAll>> SetupDropDownChange(ExaminationAll examination)
        {

            List<ExaminationAll> ds = new List<ExaminationAll>();
            string strCmd = string.Empty;

            strCmd = "select Id,Title,FromDate,ToDate from sExamination.tSetupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and StoreLocationId=@rStoreLocationId and Id=@rSetupId order by RoundNumber desc";
            try
            {

                var temp = await clConnObj.ExecuteSQLAsync<ExaminationAll>( strCmd,
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examination.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, examination.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, examination.RoundId.ToString()));
                       // This direct cast works only if the helper returns a List<ExaminationAll>.
                       // Any other sequence type throws InvalidCastException, which is logged, and
                       // the empty list is returned.
                       ds = (List<ExaminationAll>)temp;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Returns the procedure's scalar result for one event, user, day and Flag as an int. Only
        /// the date part of Date1 is sent, formatted as yyyy-MM-dd.
        /// </summary>
        public async Task<int> CheckEmailLog(int EventId, long UserId, DateTime Date1, int Flag)
        {
            object Res = 0;
            string strCmd = string.Empty;

            strCmd = "[sAlert].[pCheckEmailLog]";
            try
            {

                string Result = await clConnObj.ExecuteSQLScalarAsync(strCmd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Date1.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, Flag.ToString()));
                // Convert.ToInt32 of a null string gives 0. Non-numeric text throws
                // FormatException, which is logged and leaves Res at 0.
                Res = Convert.ToInt32(Result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // At this point Res always holds an int, either the initial 0 or the converted result,
            // so the parse cannot fail.
            return int.Parse(Res.ToString());
        }

        /// <summary>
        /// Loads employee status rows for one setup and main type over a date range, narrowed by
        /// store location, status, employee, department, name, employee store location and code.
        /// </summary>
        public async Task<List<EmployeeStatus>> GetEmployeeStatusList(EmployeeStatus EmployeeStatusObject)
        {
            List<EmployeeStatus> EmployeeStatusList = new List<EmployeeStatus>();
            string strCmd = "sExamination.pEmployeeStatusGet";
            try
            {
                var EmployeeStatusdraftListMapper = new Dictionary<string, string>
                {
                    { "Id", "RequestId" },
                    { "Closed", "close" }
                };

                // The pairing of Id with RequestId and Closed with close is registered for
                // EmployeeStatus on the shared helper before the query runs, so it is already in
                // place when the results are read.
                clConnObj.customMapper<EmployeeStatus>(EmployeeStatusdraftListMapper);

                // Both dates are sent as yyyy-MM-dd into Date parameters, so any time of day is
                // dropped. EmployeeName and EmployeeCode are passed directly rather than through
                // ToString, so a null value does not throw at this point.
                var EmployeeStatusResult = await clConnObj.ExecuteSQLAsync<EmployeeStatus>(strCmd, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, EmployeeStatusObject.SetupId.ToString()),
                       clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, EmployeeStatusObject.MainTypeId.ToString()),
                       clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, EmployeeStatusObject.FromDate.ToString("yyyy-MM-dd")),
                       clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, EmployeeStatusObject.ToDate.ToString("yyyy-MM-dd")),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, EmployeeStatusObject.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, EmployeeStatusObject.StatusId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeStatusObject.EmployeeId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, EmployeeStatusObject.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, EmployeeStatusObject.EmployeeName),
                       clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, EmployeeStatusObject.EmployeeStoreLocationId.ToString())
                       ,clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, EmployeeStatusObject.EmployeeCode));

                EmployeeStatusList = EmployeeStatusResult.ToList();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeStatusList;
        }

        /// <summary>
        /// Finds the id of the latest non-cancelled examination for a participant that has at least
        /// one prescription. The inner join keeps only examinations with a row in tPrescription,
        /// and ISNULL treats a missing IsCancel as not cancelled.
        /// </summary>
        public async Task<long> ExaminationIdGet(string SourceId)
        {
            long ExaminationId = 0;
            try
            {
                string strCmd = " select E.Id from sExamination.tExamination E "+
                                "inner join sExamination.tPrescription P on P.SourceId = E.Id "+
                                " where ParticipantSourceId = @ParticipantSourceId and ISNULL(E.IsCancel,0) = 0 order by ExaminationDate Desc ";
                // The scalar call takes the first column of the first row, which under the
                // descending order is the most recent ExaminationDate. An examination with several
                // prescriptions appears more than once, but the first row is still that
                // examination.
                var Result = await clConnObj.ExecuteSQLScalarAsync(strCmd, CommandType.Text,
                                    clConnObj.GetSqlParam("@ExaminationDate", SqlDbType.NVarChar, DateTime.Now.ToString("yyyy-MM-dd")),
                                   clConnObj.GetSqlParam("@ParticipantSourceId", SqlDbType.NVarChar, SourceId));

                // If the result is null, Convert.ToInt64 gives 0. The same 0 is returned after a
                // logged failure, so a caller cannot tell the two apart.
                ExaminationId = Convert.ToInt64(Result);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationId;
        }

        /// <summary>
        /// Lists the drug lines for a prescription source from both the live and the archive
        /// prescription tables: item name, dosage, frequency text, schedule text, duration and
        /// quantity.
        /// </summary>
        public async Task<List<Prescription>> PrescriptionDetailGet(long SourceId)
        {
            List<Prescription> PrescriptionListObj = new List<Prescription>();
            try
            {
                // UNION, unlike UNION ALL, drops rows that are identical in all six columns. Two
                // lines with the same item, dosage, frequency, schedule, duration and quantity, in
                // either table, come back as one. The LEFT JOINs keep lines that have no frequency
                // or schedule, and their text columns are then null. The inner joins drop lines
                // whose stock item or parent prescription is missing, and obsolete rows are
                // excluded in both halves.
                string strCmd = " SELECT SM.Title as ItemName,PD.Dosage,FM.Title as DrugFrequencyText,S.Title as DrugScheduleText,"+
                                 "PD.Duration,PD.PrescribedQuantity as DrugQty from sExamination.tPrescriptionDetail PD "+
                                 " inner join sExamination.tPrescription P on PD.PrescriptionId = P.Id"+
                                 " inner join sIp.tStockItemMaster SM on SM.Id = PD.StockItemId"+
                                 " LEFT JOin sIp.tDrugDosageFrequencyMaster FM on PD.DrugDosageFrequencyId = FM.Id " +
                                 " LEFT JOin sIp.tDrugScheduleMaster S on PD.DrugDosageScheduleId = S.Id   " +
                                 " where PD.IsObsolete = 0 and P.IsObsolete = 0 "+
                                 " and P.SourceId = @SourceId "+
                                 " union "+
                                 " SELECT SM.Title as ItemName,PD.Dosage,FM.Title as DrugFrequencyText,S.Title as DrugScheduleText,"+
                                  " PD.Duration,PD.PrescribedQuantity as DrugQty from sExamination.tArchievePrescriptionDetail PD "+
                                  " inner join sExamination.tArchievePrescription P on PD.PrescriptionId = P.Id"+
                                  " inner join sIp.tStockItemMaster SM on SM.Id = PD.StockItemId" +
                                  " LEFT JOin sIp.tDrugDosageFrequencyMaster FM on PD.DrugDosageFrequencyId = FM.Id "+
                                  "   LEFT JOin sIp.tDrugScheduleMaster S on PD.DrugDosageScheduleId = S.Id   "+
                                  " where PD.IsObsolete = 0 and P.IsObsolete = 0" +
                                  " and P.SourceId = @SourceId";

                // The long SourceId is sent as NVarChar text, and the single parameter serves both
                // halves of the union.
                PrescriptionListObj = (await clConnObj.ExecuteSQLAsync<Prescription>(strCmd, CommandType.Text,
                                   clConnObj.GetSqlParam("@SourceId", SqlDbType.NVarChar, SourceId.ToString())
                                   )).ToList();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionListObj;
        }

        /// <summary>
        /// Passes an XML string to the reference check procedure and returns the tables it yields.
        /// The parameter is declared NVarChar with a size argument of 200. A null strXML throws at
        /// ToString, which is logged, and the empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> CheckReference(string strXML)
        {
            DataSet ds = new DataSet();
            string strCmd = "[sSupport].[pRefereceCheck]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strCmd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, 200, strXML.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        }

    }
