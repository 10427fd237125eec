/*
 * Reads and writes wellness sessions, their documents, drop-down lists and location doctors by
 * calling stored procedures in the sWellness schema through clConn. Each public method builds its
 * parameters, runs one procedure, and either maps the rows onto model types or returns the raw
 * DataSet. Several methods take the organisation or user from SecuritySession.UserProfile, so they
 * need a signed-in session. Others take the organisation from their arguments. Writes that return
 * an id parse a scalar reply, and GetDropDownData splits a two-table result through Rows.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class WellnessSessionDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;

        /// <summary>
        /// Holds the status code and message that the document-delete procedure returns in its
        /// first row.
        /// </summary>
        private class StatusRow
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
        }

        public WellnessSessionDA(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }

        /// <summary>
        /// Each access builds a new clConn from the stored connection options, so one method call
        /// creates a separate instance for every reference to this property.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// Filters sessions of the signed-in user's organisation; the organisation id comes from
        /// the session, never from the search object.
        /// </summary>
        public async Task<List<WellnessSession>> GetWellnessSessionList(WellnessSession search)
        {
            // An unset date (DateTime.MinValue) is sent as null rather than as that minimum value.
            // The integer filters go as their string forms, so a zero id is sent as "0".
            return (await clConnObj.ExecuteSQLAsync<WellnessSession>("[sWellness].[pWellnessSessionListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rWellnessSessionTypeId", SqlDbType.Int, search.WellnessSessionTypeId.ToString()),
                clConnObj.GetSqlParam("@rWellnessSessionSubTypeId", SqlDbType.Int, search.WellnessSessionSubTypeId.ToString()),
                clConnObj.GetSqlParam("@rSessionFromDate", SqlDbType.DateTime, search.SessionFromDate == DateTime.MinValue ? null : search.SessionFromDate),
                clConnObj.GetSqlParam("@rSessionToDate", SqlDbType.DateTime, search.SessionToDate == DateTime.MinValue ? null : search.SessionToDate),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, search.StoreLocationId.ToString()))).ToList();
        }

        /// <summary>
        /// Inserts or updates one session and reads the procedure's scalar reply as the session id.
        /// </summary>
        public async Task<int> AddOrUpdateWellnessSession(WellnessSession session)
        {
            // Unlike the list filters, SessionDate is passed as it stands, and EmployeeCount goes
            // as NVarChar text; organisation and user come from the session.
            string value = await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pWellnessSessionAddUpdate]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSessionId", SqlDbType.Int, session.SessionId.ToString()),
                clConnObj.GetSqlParam("@rSessionTitle", SqlDbType.NVarChar, session.SessionTitle),
                clConnObj.GetSqlParam("@rSessionDescription", SqlDbType.NVarChar, session.SessionDescription),
                clConnObj.GetSqlParam("@rSessionDate", SqlDbType.DateTime, session.SessionDate),
                clConnObj.GetSqlParam("@rWellnessSessionTypeId", SqlDbType.Int, session.WellnessSessionTypeId.ToString()),
                clConnObj.GetSqlParam("@rWellnessSessionSubTypeId", SqlDbType.Int, session.WellnessSessionSubTypeId.ToString()),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, session.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, session.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCount", SqlDbType.NVarChar, session.EmployeeCount),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, session.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // A null or non-numeric scalar yields 0, for example "57" gives 57 and an empty reply
            // gives 0, so 0 marks a reply that is not an integer.
            return int.TryParse(value, out int id) ? id : 0;
        }

        /// <summary>
        /// Takes one id but returns every row the procedure gives for it within the signed-in
        /// organisation, as a list.
        /// </summary>
        public async Task<List<WellnessSession>> GetWellnessSessionListByid(int sessionId)
        {
            return (await clConnObj.ExecuteSQLAsync<WellnessSession>("[sWellness].[pWellnessSessionGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSessionId", SqlDbType.Int, sessionId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }

        public async Task<(List<WellnessSession>, List<WellnessSessionSybType>)> GetDropDownData()
        {
            // The procedure must return the session rows as table 0 and the sub-type rows as table
            // 1; a missing table yields an empty list for that half of the tuple.
            DataSet ds = await clConnObj.getDataSetAsync("[sWellness].[pWellnessSessionDropDownGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return (Rows<WellnessSession>(ds, 0), Rows<WellnessSessionSybType>(ds, 1));
        }

        /// <summary>
        /// Organisation and creating user come from the document itself, not from the session, so
        /// callers must fill them before calling.
        /// </summary>
        public async Task<int> AddWellnessSessionDocument(WellnessSessionDocument document)
        {
            string value = await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pWellnessSessionDocumentAdd]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rWellnessSessionActivityId", SqlDbType.BigInt, document.WellnessSessionActivityId.ToString()),
                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, document.FileName),
                clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, document.FilePath),
                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, document.ConfigId.ToString()),
                clConnObj.GetSqlParam("@rFileSize", SqlDbType.NVarChar, document.fileSize),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, document.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, document.CreatedUserId.ToString()));
            return int.TryParse(value, out int id) ? id : 0;
        }

        /// <summary>
        /// Deletes one document of an activity and returns the procedure's status code and message.
        /// </summary>
        public async Task<Tuple<int, string>> WellnessSessionDocumentDelete(int id, long wellnessSessionActivityId)
        {
            try
            {
                var row = (await clConnObj.ExecuteSQLAsync<StatusRow>("[sWellness].[pWellnessSessionDocumentDelete]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                    clConnObj.GetSqlParam("@rWellnessSessionActivityId", SqlDbType.BigInt, wellnessSessionActivityId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()))).FirstOrDefault();
                // No row and any exception both fall through to the fixed -101 pair below;
                // exceptions are logged and not rethrown.
                if (row != null)
                    return Tuple.Create(row.StatusCode, row.StatusMessage);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Tuple.Create(-101, "Request failure, please contact to system administrator.");
        }

        /// <summary>
        /// Returns the task without awaiting it, so the caller receives the raw DataSet, and any
        /// exception surfaces when the caller awaits.
        /// </summary>
        public Task<DataSet> GetWellnessSessionDocuments(long sessionId, int orgId)
        {
            return clConnObj.getDataSetAsync("[sWellness].[pWellnessSessionDocumentGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSessionId", SqlDbType.BigInt, sessionId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
        }

        /// <summary>
        /// Deletes a session through a DataSet call and returns whatever tables the procedure
        /// yields; the organisation comes from the argument, the deleting user from the session.
        /// </summary>
        public Task<DataSet> GetWellnessSessionDelete(long sessionId, int orgId)
        {
            return clConnObj.getDataSetAsync("[sWellness].[pWellnessSessionDelete]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSessionId", SqlDbType.BigInt, sessionId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        /// <summary>
        /// Both the location and the organisation come from the request.
        /// </summary>
        public async Task<List<SubLocationDoctor>> GetStoreLocationWiseWellnessDoctor(WellnessSessionSubLocation request)
        {
            return (await clConnObj.ExecuteSQLAsync<SubLocationDoctor>("[sWellness].[pStoreLocationWiseWellnessDoctorGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, request.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()))).ToList();
        }

        /// <summary>
        /// Maps the table at index of ds onto T. For example, a DataSet with one table and index 1
        /// gives an empty list instead of throwing.
        /// </summary>
        private List<T> Rows<T>(DataSet ds, int index) where T : new()
        {
            if (ds == null || ds.Tables.Count <= index)
                return new List<T>();
            // The table is copied into a fresh DataSet because DataSetToList takes a DataSet, and
            // a DataTable can belong to only one DataSet, so adding the original would throw.
            var single = new DataSet();
            single.Tables.Add(ds.Tables[index].Copy());
            return clConnObj.DataSetToList<T>(single);
        }
    }
}
