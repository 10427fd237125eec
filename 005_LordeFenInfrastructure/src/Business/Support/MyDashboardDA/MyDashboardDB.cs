/*
 * Runs the dashboard's database reads and writes, each through a fresh clConn built from the
 * injected connection-string options, and hands back raw DataSets, DataTables, mapped lists,
 * scalar strings or affected-row counts. Every method builds its parameter list with GetSqlParam
 * and runs a stored procedure or a text command, and some fill store location, organisation, user
 * or location ids from SecuritySession.UserProfile instead of from their arguments. Most methods
 * wrap the call in try/catch, log through Serilog and return their starting value (an empty
 * DataSet, an empty list, "" or 0), so a failure looks the same to the caller as an empty result.
 * The exceptions are btnDownload_Click and GetHighRiskMissedFollowUpAppointment, which let
 * database errors propagate, and GetOrgGroupSettings, which drops them without logging. The
 * methods share no state besides the connection options, so they can be called in any order.
 */
using LazyCache;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.MyDashboardBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using static LordeFen.Core.Business.Support.MyDashboardBE.MyDashboard;
 
 
namespace LordeFen.Infrastructure.Business.Support.MyDashboardDA
{
    public class MyDashboardDB
    {
        /// <summary>
        /// The only state the class keeps; the configuration and app-settings arguments to the
        /// constructor are not stored.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public MyDashboardDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration, IOptions<AppSettings> _appSettings)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a new clConn from the stored options, so no clConn
        /// instance survives from one call to the next, and even the GetSqlParam calls inside one
        /// statement each use their own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #region Activity Planner
        /// <summary>
        /// Passes only the store location id; if the procedure call throws, the error is logged and
        /// the returned DataSet has no tables.
        /// </summary>
        public async Task<DataSet> GetActivityPlannerCalender(int _StoreLocationId)
        {
            DataSet APCds = new DataSet();
            try
            {
                APCds = await clConnObj.getDataSetAsync("[sSupport].[pActivityPlannerGetDashlet]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, _StoreLocationId)
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return APCds;
        }
        /// <summary>
        /// The from-date is the local clock's current date formatted yyyy-MM-dd, so the time of day
        /// is dropped and every call made during one calendar day sends the same date.
        /// </summary>
        public async Task<DataSet> GetStockTransferDetail(int _StoreLocationId)
        {
            DataSet TCds = new DataSet();
            try
            {
                TCds = await clConnObj.getDataSetAsync("[sSupport].[pStockTransferGetDashlet]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, _StoreLocationId),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.Now.ToString("yyyy-MM-dd"))
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return TCds;
        }

        /// <summary>
        /// The user id is sent as its decimal string under BigInt, so the full long range is kept;
        /// the organisation id goes as an int.
        /// </summary>
        public async Task<DataSet> GetInjurylist(int _OrgId, long _UserId)
        {
            DataSet ILds = new DataSet();
            try
            {
                ILds = await clConnObj.getDataSetAsync("[sIncident].[pInjuryListDashletGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, _OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, _UserId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ILds;
        }
        #endregion

        #region OPD Dashboard
        /// <summary>
        /// Get OPD Cost Total list
        /// </summary>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="OrgId"></param>
        /// <param name="UserId"></param>
        /// <param name="LocationId"></param>
        /// <param name="StoreLocationId"></param>
        /// <returns></returns>
        public async Task<DataSet> GetOPDCostTotallist(DateTime FromDate, DateTime ToDate, int OrgId, long UserId, int LocationId, int StoreLocationId)
        {
            DataSet List = new DataSet();
            try
            {
                // Every filter except dates, store location, location, user and organisation is
                // sent as "0" or an empty string, so only those five narrow the totals. Dates go
                // as yyyy/MM/dd text and the location ids are widened to BigInt.
                List = await clConnObj.getDataSetAsync("Consolidatedcost", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, "0")
                    , clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, "0")
                    , clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, !string.IsNullOrEmpty(FromDate.ToString()) ? FromDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd"))
                    , clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, !string.IsNullOrEmpty(ToDate.ToString()) ? ToDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd"))
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, (StoreLocationId).ToString())
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, (LocationId).ToString())
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, (UserId).ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return List;
        }


        /// <summary>
        /// OPD Cost Excel
        /// </summary>
        public async Task<DataTable> btnDownload_Click(OPDCostWiseReport oPDCostWiseReport)
        {
            // Builds the table for the OPD cost export: normalises the date range from
            // hidden-field strings, resolves the store location title to an id, then picks a query
            // by hfType. There is no try/catch here, so a failed lookup, query or date conversion
            // reaches the caller as an exception.
            long StorelocationId = 0;
            var FromDate = "";
            var ToDate = "";
            int ParticipantTypeId = 0;
            // A date is treated as missing when it is null, empty, or the text "01/01/0001
            // 12:00:00 AM", which is how a default DateTime prints in a US-style culture. Both
            // dates must be present for the given range to be used; otherwise both fall back
            // together.
            if (oPDCostWiseReport.hfFromDate != null && oPDCostWiseReport.hfToDate != null && oPDCostWiseReport.hfFromDate != "" && oPDCostWiseReport.hfToDate != "" &&
                oPDCostWiseReport.hfFromDate != "01/01/0001 12:00:00 AM" && oPDCostWiseReport.hfToDate != "01/01/0001 12:00:00 AM")
            {
                // Convert.ToDateTime parses with the current culture, so the hidden-field text
                // must match that culture's date format or this line throws.
                FromDate = Convert.ToDateTime(oPDCostWiseReport.hfFromDate).ToString("dd-MMM-yyyy");
                ToDate = Convert.ToDateTime(oPDCostWiseReport.hfToDate).ToString("dd-MMM-yyyy");
            }
            else
            {
                // The fallback is the widest range DateTime allows; in an English culture it
                // formats as 01-Jan-0001 to 31-Dec-9999. The Medicine branch compares FromDate
                // with this same formatted minimum to decide whether to filter by date.
                FromDate = Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy");
                ToDate = Convert.ToDateTime(DateTime.MaxValue).ToString("dd-MMM-yyyy");
            }
            if (oPDCostWiseReport.hfStoreLocation != null && oPDCostWiseReport.hfStoreLocation != "")
            {
                // The title is bound as a parameter. When several rows share a title only the
                // first row's id is taken, and when none match or no title is given
                // StorelocationId stays 0.
                var StoreLocationQuery = "select id from sIp.tStoreLocationMaster where Title=@rTitle";
                DataTable dt = (await clConnObj.getDataSetAsync(StoreLocationQuery, CommandType.Text
                    , clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, oPDCostWiseReport.hfStoreLocation))).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    StorelocationId = Convert.ToInt64(dt.Rows[0][0]);
                }
            }
           

            // Maps the report type to a participant type id for the stored procedure. The three
            // strings are distinct, so at most one of these assignments runs, and any other type
            // leaves the id at 0.
            if (oPDCostWiseReport.hfType == "Employee")
            {
                ParticipantTypeId = 95;
            }
            if (oPDCostWiseReport.hfType == "oth")
            {
                ParticipantTypeId = 1009;
            }
            if (oPDCostWiseReport.hfType == "Dep")
            {
                ParticipantTypeId = 1001;
            }
            if (oPDCostWiseReport.hfType == "Medicine")
            {
                string dfromdatetodate = "";
                // Only this check on FromDate decides whether the date filter is added. When the
                // range fell back to the open range, no date condition is appended, so all dates
                // are returned.
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    // Both bounds are inclusive. FromDate and ToDate are parsed back from their
                    // dd-MMM-yyyy strings and formatted again, so they must survive a round trip
                    // through the current culture.
                    dfromdatetodate = " And EAED.ExaminationDate >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And EAED.ExaminationDate <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }

                // Amount is (Quantity − ReturnQuantity) × UnitCost converted to decimal(18,2),
                // with NULL treated as 0; for example 10 dispensed, 2 returned at 1.50 each gives
                // 12.00. Rows whose amount is 0 or less are dropped. The join on tUserLocation
                // keeps only store locations linked to the session user, and style 103 renders the
                // date as dd/mm/yyyy. The store id, session user id and date bounds are written
                // into the SQL text as literals, not bound as parameters.
                string query = " SELECT  CONVERT(VARCHAR(10),ExaminationDate,103) as 'Date',EAED.ParticipantType  as 'Employee Type'" +
                  "  ,EAED.ParticipantCode as 'Participant Code',EAED.ParticipantName as 'Participant Name'  ,ISNULL(convert(decimal(18,2),(DB.Quantity - DB.ReturnQuantity) * DB.UnitCost),0) as 'Amount' " +
                  "  FROM  sExamination.tPrescription P  " +
                  "  INNER JOIN sExamination.tPrescriptionDetail PD ON PD.PrescriptionId = P.Id " +
                  "  INNER JOIN sPharmacy.tDispense D ON D.PrescriptionDetailId=PD.Id  " +
                  "  INNER JOIN sPharmacy.tDispenseBatch DB ON DB.DispenseId = D.Id  " +
                  "  INNER JOIN sExamination.vExtAllExaminationDetail EAED ON P.SourceId=EAED.ExaminationId  " +
                  "  left join sHrm.tEmployeeTypeMaster ETP on ETP.id= EAED.EmployeeJobTitleId  " +
                  "  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = EAED.StoreLocationId  " +
                  "  AND UL.UserId = " + SecuritySession.UserProfile.UserId.ToString() + " " +
                  "  INNER JOIN sSecurity.tUser U ON U.Id = EAED.CreatedUserId " +
                  " where EAED.StoreLocationId = '" + StorelocationId.ToString() + "' " +
                  " and ISNULL(convert(decimal(18,2),(DB.Quantity - DB.ReturnQuantity) * DB.UnitCost),0) > 0 " + dfromdatetodate;
                // Takes the first result table; the query returns one result set, so Tables[0]
                // holds all matching rows.
                DataTable dt = (await clConnObj.getDataSetAsync(query, CommandType.Text)).Tables[0];
                return dt;
            }
            // This branch uses the report's FromDate and ToDate DateTime properties, not the
            // hfFromDate and hfToDate strings checked above. Organisation, user and location come
            // from the session, and the store location is the id found by title, or 0.
            if (oPDCostWiseReport.hfType == "Employee" || oPDCostWiseReport.hfType == "oth" || oPDCostWiseReport.hfType == "Dep")
            {
                DataTable dt = (await clConnObj.getDataSetAsync("[sExamination].[pOPDConsolidatedcostDetails]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, ParticipantTypeId.ToString())
                    , clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0)
                    , !string.IsNullOrEmpty(oPDCostWiseReport.FromDate.ToString()) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, oPDCostWiseReport.FromDate.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.MinValue.ToString())
                    , !string.IsNullOrEmpty(oPDCostWiseReport.ToDate.ToString()) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, oPDCostWiseReport.ToDate.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DateTime.MaxValue.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StorelocationId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())
                    )).Tables[0];
                return dt;
            }
            // A null hfType or any value other than the four handled ones produces null, not an
            // empty table.
            return null;
        }

        /// <summary>
        /// Get OPD Total list
        /// </summary>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="_OrgId"></param>
        /// <param name="_UserId"></param>
        /// <param name="_LocationId"></param>
        /// <returns></returns>
        public async Task<DataSet> GetOPDTotallist(DateTime FromDate, DateTime ToDate, int _OrgId, long _UserId, int _LocationId)
        {
            // The store location id is read from the session profile, not passed in. The dates are
            // sent as yyyy-MM-dd, so only their date part reaches the procedure, and all other
            // filters are fixed at 0 or empty.
            DataSet OPDds = new DataSet();
            try
            {
                OPDds = await clConnObj.getDataSetAsync("sExamination.pOPDDashboard", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, _OrgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.BigInt, string.Empty)
                    , clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ToDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, FromDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, string.Empty)
                    , clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, _LocationId.ToString())
                    , clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rVisitTypeId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rShiftId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, 0)
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, _UserId.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return OPDds;
        }

        /// <summary>
        /// Get High Risk Missed Follow Up Appointment
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="UserId"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public async Task<DataSet> GetHighRiskMissedFollowUpAppointment(int OrgId, long UserId, int month)
        {
            // There is no try/catch, so any database error propagates to the caller. @rIsObsolete
            // is always sent as the text "False", and month is passed through as an int.
            DataSet Dataset = await clConnObj.getDataSetAsync("[sExamination].[pGetHighRiskMissedFollowUpAppointment]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString())
                    , clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, month.ToString())
                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                 );

            return Dataset;
        }
        #endregion

        /// <summary>
        /// Get Alert list
        /// </summary>
        /// <param name="_OrgId"></param>
        /// <param name="_UserSourceTypeId"></param>
        /// <param name="_UserId"></param>
        /// <returns></returns>
        public async Task<List<GetAlertlist>> AlertDataBind(int _OrgId, long _UserSourceTypeId, long _UserId)
        {
            // ExecuteSQLAsync maps each returned row to GetAlertlist and ToList materialises the
            // result. On failure the empty list made here is returned, never null.
            List<GetAlertlist> FinalResult = new List<GetAlertlist>();
            try
            {
                // The recipient is identified by the pair (source type id, source id), with the
                // user id as the source id, so alerts are fetched for that user under the given
                // source type.
                FinalResult = (await clConnObj.ExecuteSQLAsync<GetAlertlist>("sAlert.pAlertRecipientGet", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, _OrgId)
                    , clConnObj.GetSqlParam("@rRecipientSourceTypeId", SqlDbType.BigInt, _UserSourceTypeId.ToString())
                    , clConnObj.GetSqlParam("@rRecipientSourceId", SqlDbType.BigInt, _UserId.ToString())
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FinalResult;
        }

        /// <summary>
        /// Save alert list
        /// </summary>
        /// <param name="_OrgId"></param>
        /// <param name="_UserId"></param>
        /// <param name="_UserSourceTypeId"></param>
        /// <param name="AlertRecipientImportDetailXml"></param>
        /// <returns></returns>
        public async Task<string> OnPostSaveAlert(int _OrgId, long _UserId, long _UserSourceTypeId, string AlertRecipientImportDetailXml)
        {
            // The recipient rows are sent as one XML string in an NVarChar parameter, and the
            // procedure's scalar result is returned as a string. On an exception the result is "",
            // the same as an empty reply.
            string FinalResult = "";
            try
            {
                FinalResult = await clConnObj.ExecuteSQLScalarAsync("sAlert.pAlertRecipientUpdate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAlertRecipientImpXml", SqlDbType.NVarChar, AlertRecipientImportDetailXml),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, _OrgId),
                    clConnObj.GetSqlParam("@rRecipientSourceTypeId", SqlDbType.Int, _UserSourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rRecipientSourceId", SqlDbType.BigInt, _UserId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FinalResult;
        }

        /// <summary>
        /// Get Dashlet List
        /// </summary>
        /// <param name="_UserId"></param>
        /// <returns></returns>
        public async Task<List<GetDashletlist>> DashletDataBind(long _UserId)
        {
            // Returns the dashlets linked to one user, one GetDashletlist per row; on failure the
            // list is empty.
            List<GetDashletlist> FinalResult = new List<GetDashletlist>();
            try
            {
                FinalResult = (await clConnObj.ExecuteSQLAsync<GetDashletlist>("sSecurity.pUserDashletGet", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, _UserId.ToString())
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FinalResult;
        }

        /// <summary>
        /// Save Dashlet
        /// </summary>
        /// <param name="_UserId"></param>
        /// <param name="RoleDashletImportDetailXml"></param>
        /// <returns></returns>
        public async Task<string> OnPostSaveDashlet(long _UserId, string RoleDashletImportDetailXml)
        {
            // Saves the user's dashlet selection, passed as XML, and returns the procedure's
            // scalar result, or "" if the call throws.
            string FinalResult = "";
            try
            {
                FinalResult = await clConnObj.ExecuteSQLScalarAsync("sSecurity.pUserDashletUpdate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rRoleDashletImpXml", SqlDbType.NVarChar, RoleDashletImportDetailXml),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, _UserId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FinalResult;
        }
        /// <summary>
        /// Get organization group settings
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public async Task<DataSet> GetOrgGroupSettings(int OrgId, bool Flag)
        {
            // Passes the organisation id, the Flag bit, and the output of Common.EncryptString
            // applied to the text "True" as @rIsPaymentReminder.
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSetup].[pGetOrgGroupSetting]", CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                , clConnObj.GetSqlParam("@rIsPaymentReminder", SqlDbType.NVarChar, Common.EncryptString(true.ToString()))
                , clConnObj.GetSqlParam("@rFlag", SqlDbType.Bit, Flag.ToString())
                );
            }
            catch (Exception)
            {
            }
            return ds;
        }


        #region Disease Record
        /// <summary>
        /// Get disease case list
        /// </summary>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="_OrgId"></param>
        /// <param name="_LocationId"></param>
        /// <returns></returns>
        public async Task<DataSet> GetDiseaseCaseList(DateTime FromDate, DateTime ToDate, int _OrgId, int _LocationId)
        {
            // The store location comes from the session, and every other filter is 0 or empty.
            // FromDate is typed Date, so its time is dropped, while ToDate is typed DateTime. Both
            // are sent as DateTime.ToString() text in the current culture's default format, not in
            // a fixed pattern.
            DataSet OPDds = new DataSet();
            try
            {
                OPDds = await clConnObj.getDataSetAsync("[sExamination].[pRptDiseaseCaseList]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rFilterId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rIsDrugCost", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ""),
                    clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ""),
                    clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ""),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, FromDate.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ToDate.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, _OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, _LocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rOtherTypeId", SqlDbType.Int, 0)

                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return OPDds;
        }
        #endregion



        /// <summary>
        /// Save External Safety login token
        /// </summary>
        /// <param name="loginDetail"></param>
        /// <returns></returns>
        public async Task<int> ExternalSafetyRedirect(SafetyLoginDetail loginDetail)
        {
            // Stores an externally supplied login token for a user and returns the affected-row
            // count: 1 when the insert succeeds, or 0 if it throws.
            int Result = 0;
            try
            {
                // Token and user id are bound as parameters. IsObsolete is set to 1 when the row
                // is inserted, and CreatedDateTime is the local clock written into the SQL text
                // with millisecond precision.
                var Query = $"INSERT INTO [sCommon].[tUserToken] ([Token],[UserId],[IsObsolete],[CreatedDateTime]) VALUES (@rToken ,@rUserId,1,'{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}')";

                Result = await clConnObj.ExecuteDMLSQLAsync(Query, CommandType.Text
                    , clConnObj.GetSqlParam("@rToken", SqlDbType.NVarChar, loginDetail.Token)
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, loginDetail.UserId)
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Get stock transfer request detail
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public async Task<DataSet> ManageDashLetGetStockTransferRequest(int orgId)
        {
            // Takes only the organisation id, so the result is not narrowed by user, location or
            // date.
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pManageDashletStockTransferRequestDetailGet]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Get Stock Issue Request
        /// </summary>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="OrgId"></param>
        /// <param name="StoreLocationId"></param>
        /// <returns></returns>
        public async Task<DataSet> GetStockIssueRequest(string FromDate, string ToDate, int OrgId, int StoreLocationId)
        {
            // The dates arrive as strings and are passed on unchanged under DateTime, so whatever
            // GetSqlParam and the database do with that text decides whether they parse; both ids
            // are passed as ints.
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockIssReqDetailGet]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)
                    , clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, FromDate)
                    , clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ToDate)
                    , clConnObj.GetSqlParam("@rstorelocationId", SqlDbType.Int, StoreLocationId)
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
