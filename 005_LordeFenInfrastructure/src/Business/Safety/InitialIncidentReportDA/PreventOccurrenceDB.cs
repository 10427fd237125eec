/*
 * Reads and writes an incident's prevent-occurrence data by running stored procedures and one text
 * query in the sSafety schema through clConn. The data is the main record, found by incident id,
 * and its team, responsible parties and preventive measures, plus attached documents and a
 * document-standard dropdown. All methods except the document delete pick the organisation the
 * same way: the session profile's OrgId if a profile exists, otherwise the caller's cOrgId. The
 * add methods pick user and store location by the same rule. The team, responsible and measure
 * saves take the parent id as a plain parameter. Failures are always logged, but some methods
 * rethrow while others return an empty or zero result.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using Serilog;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    /// <summary>
    /// Holds nothing but the injected connection-string options, so any number of instances behave
    /// the same and every call opens its own clConn.
    /// </summary>
    public class PreventOccurrenceDB
    {
        /// <summary>
        /// The options are stored as given and only read later, when clConnObj builds a clConn from
        /// them.
        /// </summary>
        public PreventOccurrenceDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public IOptions<ConnectionStrings> strConnectionString { get; }


        /// <summary>
        /// Each read builds a new clConn from the same options, so one method call creates several
        /// instances: one for the execute call and one for each GetSqlParam in its parameter array.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }


        /// <summary>
        /// Returns the first matching row, or null when the procedure returns none, because
        /// FirstOrDefault replaces the empty object created up front. The org id resolved here goes
        /// into PreventOccurrenceGet, which applies the same session check again and gets the same
        /// value.
        /// </summary>
        public async Task<PreventOccurrence> PreventOccurrenceGetList(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            PreventOccurrence PreventOccurrences = new PreventOccurrence();

            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                PreventOccurrences = (await PreventOccurrenceGet(PreventOccurrence, OrgId)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // The exception is logged here and rethrown, and PreventOccurrenceGet has already
                // logged it once, so one failure gives two log entries.
                Log.Error(ex, ex.Message);
                throw;
            }
            return PreventOccurrences;
        }
        /// <summary>
        /// Same lookup as PreventOccurrenceGetList but keeps every row, so no match gives an empty
        /// list, never null.
        /// </summary>
        public async Task<List<PreventOccurrence>> PreventOccurrenceGetAllList(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            List<PreventOccurrence> PreventOccurrences = new List<PreventOccurrence>();

            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                PreventOccurrences = await PreventOccurrenceGet(PreventOccurrence, OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return PreventOccurrences;

        }

        /// <summary>
        /// The record is looked up by the argument's IncidentId, not its Id, so a caller only has
        /// to fill in IncidentId. The org is sent as SmallInt, and both values go through ToString
        /// before GetSqlParam.
        /// </summary>
        public async Task<List<PreventOccurrence>> PreventOccurrenceGet(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            List<PreventOccurrence> dbEntity = new List<PreventOccurrence>();
            string strProcedureName = "sSafety.pIncidentPreventOccurrenceGet";
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                // The mapped rows are copied into a List so the caller gets a concrete collection
                // it can change.
                dbEntity = (await clConnObj.ExecuteSQLAsync<PreventOccurrence>(strProcedureName,
                   System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,PreventOccurrence.IncidentId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dbEntity;
        }

        /// <summary>
        /// Builds dropdown items for document standards that belong to the org and are not
        /// obsolete.
        /// </summary>
        public async Task<List<SelectListItem>> LoadPreDocStandard(int? cOrgId)
        {
            List<SelectListItem> tubeItems = new List<SelectListItem>();
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                // The column aliases Value and Text match SelectListItem's property names, so each
                // row can be mapped straight onto an item. The org and obsolete flag are
                // parameters, not concatenated values.
                string query = "select Id as Value,Title as Text from sSafety.tIncidentDocStandardMaster where OrgId=@rOrgId" +
                    " and IsObsolete=@rIsObsolete";
                // false.ToString() gives "False", which is the bit value that selects only current
                // standards.
                var dt = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, OrgId.ToString()),  });
                tubeItems = dt.ToList();
            }
            catch (Exception ex)
            {
                // Unlike the record lookups, this logs and does not rethrow, so a failed query
                // shows up as an empty dropdown rather than an error.
                Log.Error(ex, ex.Message);
            }
            return tubeItems;

        }


        public async Task<DataSet> GetPreventOccurrenceDocument(long Id, int? cOrgId)
        {
            DataSet ds = new DataSet();
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                ds = await clConnObj.getDataSetAsync("sSafety.tPreventOccurrenceDocumentsGet", CommandType.StoredProcedure,
             new SqlParameter[]{
                    clConnObj.GetSqlParam("@rPreventOccurrenceId", SqlDbType.Int, Id.ToString()),
                     clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int, 4, OrgId.ToString()) });
            }
            catch (Exception ex)
            {
                // Failure is swallowed, and the caller gets the empty DataSet created at the
                // start, with no tables.
                Log.Error(ex, ex.Message);
            }
            return ds;

        }
        public async Task<string> GetDocument(long ExpId, bool ReadPermission, bool DeletePermission, string _flag, int? cOrgId)
        {
            string strData = string.Empty;
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                // _flag is passed through unchanged as the Int value of @rConfVal, so it must be a
                // numeric string for the parameter to hold an integer.
                strData = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pGetPreventOccurrenceDocumentsDatas]",
                          CommandType.StoredProcedure, new SqlParameter[] {
                   clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, ExpId.ToString()),
                    clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, ReadPermission.ToString()),
                     clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, DeletePermission.ToString()),
                      clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, _flag) ,
                       clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, OrgId.ToString()) });
            }
            catch (Exception ex)
            {
                // On any error the method returns string.Empty, so callers cannot tell a failure
                // from a procedure that returned nothing.
                Log.Error(ex, ex.Message);
            }
            return strData;
        }


        /// <summary>
        /// Unlike PreventOccurrenceGet, this keys on the record's own Id, and it returns the raw
        /// DataSet from a detail procedure that can hold several result sets.
        /// </summary>
        public async Task<DataSet> PreventOccurrenceMasterDetailGet(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            DataSet ds = new DataSet();
            var procedureName = "sSafety.pIncidentPreventOccurrenceDetailGet";
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                ds = await clConnObj.getDataSetAsync(procedureName,
                        CommandType.StoredProcedure,
                        new SqlParameter[] {
                                clConnObj.GetSqlParam("@rPreventOccurrenceId",System.Data.SqlDbType.Int, PreventOccurrence.Id.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }




        /// <summary>
        /// Deletes by document row id and flag only. No org or user is resolved or sent, so any
        /// scoping must happen inside the procedure.
        /// </summary>
        public async Task<DataSet> DeletePreventOccurrenceDocuments(int DELId, string _flg)
        {
            DataSet dataSet = new DataSet();
            try
            {
                // The procedure's output comes back as a DataSet, and the caller gets it as
                // returned. Errors are logged and rethrown.
                dataSet = await clConnObj.getDataSetAsync("[sSafety].[pdeletePreventOccurrenceDocumentsDatas]",
                    CommandType.StoredProcedure, new SqlParameter[] {
                   clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4,DELId.ToString()),
                      clConnObj.GetSqlParam("@flag", System.Data.SqlDbType.SmallInt, _flg)});

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dataSet;
        }

        /// <summary>
        /// Preventive measures are keyed by the prevent-occurrence Id, not by IncidentId as the
        /// main record is.
        /// </summary>
        public async Task<List<PreventiveMeasures>> PreventiveMeasuresGet(PreventOccurrence PreventOccurrence, int? cOrgId)
        {


            List<PreventiveMeasures> dbEntity = new List<PreventiveMeasures>();
            string strProcedureName = "[sSafety].[pPreventiveMeasuresGet]";
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                dbEntity = (await clConnObj.ExecuteSQLAsync<PreventiveMeasures>(strProcedureName,
                   System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,PreventOccurrence.Id.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dbEntity;
        }
        /// <summary>
        /// Wraps PreventiveMeasuresGet and returns only the first row, or null when there are no
        /// measures.
        /// </summary>
        public async Task<PreventiveMeasures> PreventiveMeasuresGetList(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            PreventiveMeasures PreventiveMeasures = new PreventiveMeasures();

            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                PreventiveMeasures = (await PreventiveMeasuresGet(PreventOccurrence, OrgId)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return PreventiveMeasures;
        }
        /// <summary>
        /// Wraps PreventiveMeasuresGet and returns the whole list, so it is empty rather than null
        /// when nothing matches.
        /// </summary>
        public async Task<List<PreventiveMeasures>> PreventiveMeasuresGetAllList(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            List<PreventiveMeasures> PreventiveMeasuress = new List<PreventiveMeasures>();

            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                PreventiveMeasuress = await PreventiveMeasuresGet(PreventOccurrence, OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return PreventiveMeasuress;

        }
        /// <summary>
        /// Runs the same procedure with the same IncidentId and org arguments as
        /// PreventOccurrenceGet, but takes FirstOrDefault directly, so it matches
        /// PreventOccurrenceGetList in one call and returns null on no rows.
        /// </summary>
        public async Task<PreventOccurrence> PreventOccurrenceDetailGet(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            PreventOccurrence dbEntity = new PreventOccurrence();
            string strProcedureName = "sSafety.pIncidentPreventOccurrenceGet";
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                dbEntity = (await clConnObj.ExecuteSQLAsync<PreventOccurrence>(strProcedureName,
                   System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,PreventOccurrence.IncidentId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dbEntity;
        }
        /// <summary>
        /// Saves the main record and returns the procedure's scalar converted to int. Id and
        /// IncidentId are both sent, so the procedure gets the record's own id as well as its
        /// incident. A null FeasibleHorizontalDeployment is sent as an empty string.
        /// </summary>
        public async Task<int> PreventOccurrenceAdd(PreventOccurrence PreventOccurrence, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {
            var result = 0;
            string strProcedureName = "[sSafety].[pIncidentPreventOccurrenceAdd]";
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                var UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                // The long? cast gives both branches of the conditional one common type, so an
                // int? argument and the profile's value can share the variable.
                var StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : (long?)SecuritySession.UserProfile.StoreLocationId;


                // ExecuteSQLScalarAsync yields a string here. Convert.ToInt32 turns null into 0
                // and throws FormatException for non-numeric text, which the catch logs and
                // rethrows.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strProcedureName,
                    CommandType.StoredProcedure, new SqlParameter[] {

                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,PreventOccurrence.Id.ToString()),
                        clConnObj.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int,PreventOccurrence.IncidentId.ToString()),
                        clConnObj.GetSqlParam("@rFeasibleHorizontalDeployment", System.Data.SqlDbType.NVarChar,PreventOccurrence.FeasibleHorizontalDeployment??""),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,PreventOccurrence.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) }));
            }


            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;

            }

            return result;
        }


        /// <summary>
        /// Saves team members one procedure call per list item, in list order. A
        /// PreventOccurrenceId of 0 or less skips all calls and returns 0.
        /// </summary>
        public async Task<int> PreventOccurrenceTeamAdd(int PreventOccurrenceId, List<PreventOccurrenceTeam> lPreventOccurrenceTeamList, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {
            var result = 0;
            try
            {

                if (PreventOccurrenceId > 0)
                {
                    var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                    var UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                    var StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : (long?)SecuritySession.UserProfile.StoreLocationId;

                    // result is overwritten on each pass, so only the last item's scalar is
                    // returned. An empty list returns 0.
                    foreach (PreventOccurrenceTeam item in lPreventOccurrenceTeamList)
                    {
                        result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pPreventOccurrenceTeamAdd]",
                        CommandType.StoredProcedure, new SqlParameter[] {
                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,item.Id.ToString()),
                            clConnObj.GetSqlParam("@rPreventOccurenceId", System.Data.SqlDbType.Int, PreventOccurrenceId.ToString()),
                            clConnObj.GetSqlParam("@rTrainedEmployeeId", System.Data.SqlDbType.NVarChar, item.TrainedEmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rOtherEmployeeName", System.Data.SqlDbType.NVarChar, item.OtherEmployeeName??""),
                            clConnObj.GetSqlParam("@rOrderIndex", System.Data.SqlDbType.Int, item.OrderIndex.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,item.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()) }));

                    }
                }

            }


            catch (Exception ex)
            {
                // Any failure, including a null list, returns 0 even if items before the failing
                // one were already sent.
                Log.Error(ex, ex.Message);
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Team rows are fetched by the prevent-occurrence Id. Errors are logged and rethrown.
        /// </summary>
        public async Task<List<PreventOccurrenceTeam>> PreventOccurrenceTeamGet(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            List<PreventOccurrenceTeam> dbEntity = new List<PreventOccurrenceTeam>();
            string strProcedureName = "[sSafety].[pPreventOccurrenceTeamGet]";
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                dbEntity = (await clConnObj.ExecuteSQLAsync<PreventOccurrenceTeam>(strProcedureName,
                   System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,PreventOccurrence.Id.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dbEntity;
        }
        /// <summary>
        /// Responsible rows are fetched by the prevent-occurrence Id, the same way as the team
        /// rows.
        /// </summary>
        public async Task<List<PreventOccurrenceResponsible>> PreventOccurrenceResponsibleGet(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            List<PreventOccurrenceResponsible> dbEntity = new List<PreventOccurrenceResponsible>();
            string strProcedureName = "sSafety.pPreventOccurrenceResponsibleGet";
            try
            {
                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                dbEntity = (await clConnObj.ExecuteSQLAsync<PreventOccurrenceResponsible>(strProcedureName,
                   System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,PreventOccurrence.Id.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dbEntity;
        }

        /// <summary>
        /// Same per-item loop as the team save, but without the id-greater-than-zero guard. A zero
        /// id is still sent for every item.
        /// </summary>
        public async Task<int> PreventiveMeasuresAdd(int PreventOccurenceId, List<PreventiveMeasures> preventiveMeasuresList, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {
            var result = 0;
            try
            {

                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                var UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                var StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : (long?)SecuritySession.UserProfile.StoreLocationId;

                foreach (PreventiveMeasures item in preventiveMeasuresList)
                {
                    result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pPreventiveMeasuresAdd]",
                        CommandType.StoredProcedure, new SqlParameter[] {
                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,item.Id.ToString()),
                            clConnObj.GetSqlParam("@rPreventOccurenceId", System.Data.SqlDbType.Int, PreventOccurenceId.ToString()),
                            clConnObj.GetSqlParam("@rDoctorStandardised", System.Data.SqlDbType.NVarChar,item.DoctorStandardised??""),
                            clConnObj.GetSqlParam("@rDoctorName", System.Data.SqlDbType.NVarChar,item.DoctorName??""),
                            clConnObj.GetSqlParam("@rDoctorNo", System.Data.SqlDbType.NVarChar,item.DoctorNo??""),
                            clConnObj.GetSqlParam("@rVersion", System.Data.SqlDbType.NVarChar,item.Version??""),
                            clConnObj.GetSqlParam("@rDate", System.Data.SqlDbType.NVarChar,item.Date.ToString("MM/dd/yyyy")),
                            clConnObj.GetSqlParam("@rRemarks", System.Data.SqlDbType.NVarChar,item.Remarks??""),
                            clConnObj.GetSqlParam("@rOrderIndex", System.Data.SqlDbType.Int, item.OrderIndex.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,item.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()) }));

                }
                // Returns the scalar from the last item only. An empty list returns the initial 0.
                return result;
            }


            catch (Exception ex)
            {
                // Failures are logged and turned into 0 instead of being rethrown, as in the team
                // save.
                Log.Error(ex, ex.Message);
                return 0;
            }


        }

        /// <summary>
        /// Sends only the record Id and resolved org. The scalar result is converted with
        /// Convert.ToInt32, so a null result becomes 0.
        /// </summary>
        public async Task<int> PreventOccurrenceDelete(PreventOccurrence PreventOccurrence, int? cOrgId)
        {
            var result = 0;
            string strProcedureName = "[sSafety].[pPreventOccurrenceDelete]";
            try
            {

                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strProcedureName,
                    CommandType.StoredProcedure, new SqlParameter[] {

                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,PreventOccurrence.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()) }));
            }


            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;

            }

            return result;
        }
        /// <summary>
        /// Saves responsible parties one call per item and returns the last scalar, or 0 on an
        /// empty list or any exception.
        /// </summary>
        public async Task<int> PreventOccurrenceResponsibleAdd(int PreventOccurenceId, List<PreventOccurrenceResponsible> lPreventOccurrenceResponsibleList, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {

            var result = 0;
            try
            {

                var OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                var UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                var StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : (long?)SecuritySession.UserProfile.StoreLocationId;

                foreach (PreventOccurrenceResponsible item in lPreventOccurrenceResponsibleList)
                {
                    result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pPreventOccurrenceResponsibleAdd]",
                    CommandType.StoredProcedure, new SqlParameter[] {
                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,item.Id.ToString()),
                            clConnObj.GetSqlParam("@rPreventOccurenceId", System.Data.SqlDbType.Int, PreventOccurenceId.ToString()),
                            clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, item.DepartmentId.ToString()),
                            clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, item.CompanyId.ToString()),
                            clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, item.StatusId.ToString()),
                            clConnObj.GetSqlParam("@rResponsibleEmployeeId", System.Data.SqlDbType.BigInt, item.ResponsibleEmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rTargetDate", System.Data.SqlDbType.DateTime,item.TargetDate.ToString("MM/dd/yyyy")),
                            clConnObj.GetSqlParam("@rOrderIndex", System.Data.SqlDbType.Int, item.OrderIndex.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,item.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()) }));
                }
                return result;
            }


            catch (Exception ex)
            {
                // Errors here are logged and swallowed, so the caller sees 0 for both a failed
                // save and a procedure that returned zero.
                Log.Error(ex, ex.Message);
                return 0;
            }

        }
    }
}
