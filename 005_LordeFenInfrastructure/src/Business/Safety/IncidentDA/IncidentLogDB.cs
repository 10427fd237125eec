/*
 * Data access for incident logs and accident follow-ups, where each method calls one SQL Server
 * stored procedure through clConn. Each method turns the fields of an IncidentListing, or plain
 * arguments, into string parameters with GetSqlParam, then runs the procedure. It returns rows, a
 * list or a scalar converted to long. Each read of clConnObj builds a fresh clConn from the stored
 * connection options, so no connection object is kept between calls. Failures are logged with
 * Serilog; every method rethrows except the dashboard query, which returns null.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog; 

namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
    public class IncidentLogDB
    {
        /// <summary>
        /// Connection settings from the options system; this is the only state the class keeps, and
        /// every clConnObj access reads it again.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        public IncidentLogDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on every get, so two uses of clConnObj in one method are two
        /// separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Lists incident logs filtered by id, source, type, employee, date range and locations;
        /// isCustomLog only matters when a specific Id is requested.
        /// </summary>
        public List<IncidentListing> GetIncidentLogList(IncidentListing IncidentLogListObject,bool isCustomLog = false)
        {
            List<IncidentListing> lstIncidentLogStatusList = new List<IncidentListing>();
            string spName = "sIncident.pIncidentLogGet";
            try
            {
                // Hands customMapper<IncidentListing> one name pair, TreatmenttTypeId to
                // TreatmentType, before the query runs.
                Dictionary<string, string> mappingDictnory = new Dictionary<string, string>()
                {
                    { "TreatmenttTypeId",  "TreatmentType" }
                };
                clConnObj.customMapper<IncidentListing>(mappingDictnory);

                // Numbers travel as their ToString text, and dates travel as yyyy-MM-dd text in
                // NVarChar parameters, so any time part of FromDate and ToDate is dropped and the
                // procedure receives calendar days only.
                lstIncidentLogStatusList = clConnObj.ExecuteSQL<IncidentListing>(spName,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, IncidentLogListObject.Id.ToString()),
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, IncidentLogListObject.SourceId.ToString()),
                clConnObj.GetSqlParam("@rIncidentTypeId", SqlDbType.Int, IncidentLogListObject.IncidentTypeId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, IncidentLogListObject.EmployeeCode),
                clConnObj.GetSqlParam("@rIncidentFromDate", SqlDbType.NVarChar, IncidentLogListObject.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rIncidentToDate", SqlDbType.NVarChar, IncidentLogListObject.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, IncidentLogListObject.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, IncidentLogListObject.EmployeeStoreLocationId.ToString())
                );

                // The IsCustomLog filter runs only for Id > 0: with Id 5 and isCustomLog false,
                // only rows whose IsCustomLog is false are kept, while with Id 0 every returned
                // row is kept whatever isCustomLog is.
                if (IncidentLogListObject.Id > 0)
                {
                    lstIncidentLogStatusList = lstIncidentLogStatusList.Where(x => x.IsCustomLog == isCustomLog).ToList();
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A plain throw keeps the original stack trace after logging.
                throw;
            }
            return lstIncidentLogStatusList;
        }
        public async Task<List<IncidentListing>> IncidentDashboardLogGet(long UserSourceId, int StoreLocationId, int OrgId)
        {
            try
            {
                return (await clConnObj.ExecuteSQLAsync<IncidentListing>("[sIncident].[pIncidentLogDashboardGet]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, UserSourceId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other methods, a failure here is logged and swallowed, so callers get
                // null instead of an exception and must check for it.
                return null;
            }
        }

        public long CreateAccidentFollowUp(IncidentListing FollowUpData)
        {
            long FollowUpId = 0;
            string spName = "sIncident.pAccidentFollowupAdd";
            try
            {
                // Convert.ToInt64 turns a null scalar into 0. FollowUpDate is sent as date-only
                // text into a DateTime parameter, so its time part is lost; the time travels
                // separately as the FollowUpTime string.
                FollowUpId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(spName,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FollowUpData.Id.ToString()),
                        clConnObj.GetSqlParam("@rAcidentLogId", SqlDbType.BigInt, FollowUpData.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rIncidentId", SqlDbType.BigInt, FollowUpData.IncidentId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FollowUpData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rFollowUpTime", SqlDbType.VarChar, FollowUpData.FollowUpTime),
                        clConnObj.GetSqlParam("@rFollowUpDate", SqlDbType.DateTime, FollowUpData.FollowUpDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rConsultingDoctor", SqlDbType.VarChar, FollowUpData.ConsultingDoctor),
                        clConnObj.GetSqlParam("@rAddress", SqlDbType.VarChar, FollowUpData.Address),
                        clConnObj.GetSqlParam("@rMobileNo", SqlDbType.VarChar, FollowUpData.MobileNo),
                        clConnObj.GetSqlParam("@rPresentFindings", SqlDbType.VarChar, FollowUpData.PresentFindings),
                        clConnObj.GetSqlParam("@rLineOfTreatment", SqlDbType.VarChar, FollowUpData.LineOfTreatment),
                        clConnObj.GetSqlParam("@rPatientConditionId", SqlDbType.Int, FollowUpData.PatientConditionId.ToString()),
                        clConnObj.GetSqlParam("@rTimeToResume", SqlDbType.VarChar, FollowUpData.TimeToResume),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, FollowUpData.Remark),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, FollowUpData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, FollowUpData.UpdatedUserId.ToString())
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return FollowUpId;
        }
        public List<IncidentListing> GetFollowUpList(IncidentListing FollowUpListListObject)
        {
            List<IncidentListing> FollowerUpLogListList = new List<IncidentListing>();
            string spName = "sIncident.pFollowUpGet";
            try
            {
                FollowerUpLogListList = clConnObj.ExecuteSQL<IncidentListing>(spName,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FollowUpListListObject.Id.ToString()),
                clConnObj.GetSqlParam("@rAcidentLogId", SqlDbType.BigInt, FollowUpListListObject.SourceId.ToString()),
                clConnObj.GetSqlParam("@rIncidentId", SqlDbType.BigInt, FollowUpListListObject.IncidentId.ToString())
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return FollowerUpLogListList;
        }

        /// <summary>
        /// Removes follow-ups by IncidentId alone, so the Id and SourceId of the argument are not
        /// sent; returns the procedure's scalar converted to long.
        /// </summary>
        public long DeleteFollowUpRecord(IncidentListing FollowUpDeleteObject)
        {
            long FollowUpId = 0;
            string spName = "[sIncident].[pIncidentFollowUpRemove]";
            try
            {
                FollowUpId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(spName,
                        clConnObj.GetSqlParam("@rIncidentId", SqlDbType.BigInt, FollowUpDeleteObject.IncidentId.ToString())
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return FollowUpId;
        }
    }
}
