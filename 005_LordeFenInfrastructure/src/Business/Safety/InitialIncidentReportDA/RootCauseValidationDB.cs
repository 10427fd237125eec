/*
 * Reads and writes incident root-cause validation data: a validation header, its per-cause check
 * results, the list of valid causes, and question-and-answer rows, mostly through stored
 * procedures in the sSafety schema. Every method first picks its organisation, store location and,
 * for writes, user scope: it uses the session's user profile when one exists and falls back to the
 * caller's c-prefixed arguments only when it does not. Save methods turn the scalar returned by
 * their procedure into a two-key status dictionary through GetResultMessage. Failures are logged
 * with Serilog; only RootCauseValidationDelete rethrows what it catches, while the other methods
 * return a default value instead.
 */
#region Using

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

#endregion

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    /// <summary>
    /// Holds only the connection options, so the same instance can serve any request; the scope of
    /// each call comes from SecuritySession or from the method's arguments, never from fields.
    /// </summary>
    public class RootCauseValidationDB
    {
        #region Global Variables

        /// <summary>
        /// Connection settings handed to every clConn that the clConn property builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion

        #region Constructors

        public RootCauseValidationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #endregion

        /// <summary>
        /// Every read of this property builds a new clConn from the stored options, so one
        /// statement that calls clConn.ExecuteSQLAsync and several clConn.GetSqlParam calls works
        /// on separate instances.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }

        #region Root Cause Validation

        /// <summary>
        /// This method is used to get Incident Root Cause Validation
        /// </summary>
        /// <param name="incidentId">Incident Id</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <returns>Root Cause Validation</returns>
        public async Task<RootCauseValidation> GetRootCauseValidation(int incidentId, int? cOrgId, int? cStoreLocationId)
        {
            // Starts as an empty object, so the method still returns an instance when the query
            // throws before the assignment below runs.
            RootCauseValidation RootCauseValidation = new RootCauseValidation();
            try
            {
                int? OrgId = null; int? StoreLocationId = null;

                // When a session profile exists, its org and store win and the cOrgId and
                // cStoreLocationId arguments are ignored; the arguments matter only for calls made
                // without a session profile.
                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                }

                // Nullable ids are sent as text through ToString; a null int? gives an empty
                // string here rather than throwing. Only the first row the procedure returns is
                // kept.
                RootCauseValidation = (await clConn.ExecuteSQLAsync<RootCauseValidation>("sSafety.pRootCauseValidationGet", CommandType.StoredProcedure
                      , clConn.GetSqlParam("@rIncidentId", SqlDbType.Int, incidentId.ToString())
                      , clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                      , clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()))).FirstOrDefault();
                // When no row matches the incident within the scope, an empty instance replaces
                // the null from FirstOrDefault, so callers never receive null from this method.
                if (RootCauseValidation == null)
                {
                    RootCauseValidation = new RootCauseValidation();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers get the empty instance and cannot
                // tell a failure from a missing record.
                Log.Error(ex, ex.Message);
            }
            return RootCauseValidation;
        }

        /// <summary>
        /// This method is used to get Incident Root Cause Validation Result List
        /// </summary>
        /// <param name="incidentId">Incident Id</param>
        /// <param name="id">Root Cause Validation Id</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <returns>Root Cause Validation Result List</returns>
        public async Task<List<RootCauseValidationResult>> GetRootCauseValidationResultList(int incidentId, int id, int? cOrgId, int? cStoreLocationId)
        {
            // Left empty if the query throws, so an error and a validation with no results both
            // come back as an empty list.
            List<RootCauseValidationResult> rootCauseValidationResults = new List<RootCauseValidationResult>();
            try
            {
                int? OrgId = null; int? StoreLocationId = null;

                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                }

                // The results are narrowed by incident, by validation id and by the org and store
                // scope chosen above; rows are returned in whatever order the procedure gives
                // them.
                rootCauseValidationResults = (await clConn.ExecuteSQLAsync<RootCauseValidationResult>("sSafety.pRootCauseValidationResultGet", CommandType.StoredProcedure
                    , clConn.GetSqlParam("@rIncidentId", SqlDbType.Int, incidentId.ToString())
                    , clConn.GetSqlParam("@rRootCauseValidationId", SqlDbType.Int, id.ToString())
                    , clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    , clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // Swallowed after logging; the empty list set at the start is returned.
                Log.Error(ex, ex.Message);
            }
            return rootCauseValidationResults;
        }

        /// <summary>
        /// This method is used to get Incident Valid Root Causes List
        /// </summary>
        /// <param name="incidentId">Incident Id</param>
        /// <param name="id">Root Cause Validation Id</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <returns>Valid Root Causes List</returns>
        public async Task<List<RootCauseValidationResult>> GetValidRootCausesList(int incidentId, int id, int? cOrgId, int? cStoreLocationId)
        {
            // Uses the same RootCauseValidationResult shape as the results list, but the rows come
            // from a different procedure, pValidRootCausesGet.
            List<RootCauseValidationResult> validRootCausesLists = new List<RootCauseValidationResult>();
            try
            {
                int? OrgId = null; int? StoreLocationId = null;

                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                }

                // Same four parameters as GetRootCauseValidationResultList; only the procedure
                // name differs, so a change to the parameter set must be made in both places.
                validRootCausesLists = (await clConn.ExecuteSQLAsync<RootCauseValidationResult>("sSafety.pValidRootCausesGet", CommandType.StoredProcedure
                    , clConn.GetSqlParam("@rIncidentId", SqlDbType.Int, incidentId.ToString())
                    , clConn.GetSqlParam("@rRootCauseValidationId", SqlDbType.Int, id.ToString())
                    , clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    , clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Empty when nothing matched or when the query failed.
            return validRootCausesLists;
        }

        /// <summary>
        /// This method is used to get Incident Root Cause Q&A List
        /// </summary>
        /// <param name="incidentId">Incident Id</param>
        /// <param name="id">Id</param>
        /// <param name="rootCauseValidationId">Root Cause Validation Id</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <returns>Root Cause Q&A List</returns>
        public async Task<List<RootCauseValidationQA>> GetRootCausesQAList(int incidentId, int id, int rootCauseValidationId, int? cOrgId, int? cStoreLocationId)
        {
            // Both an id and a rootCauseValidationId are taken here; they are bound separately as
            // @rId and @rRootCauseValidationId.
            List<RootCauseValidationQA> rootCauseValidationQAs = new List<RootCauseValidationQA>();
            try
            {
                int? OrgId = null; int? StoreLocationId = null;

                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                }

                // A third key, @rId, is sent in addition to the incident, validation and scope
                // keys.
                rootCauseValidationQAs = (await clConn.ExecuteSQLAsync<RootCauseValidationQA>("sSafety.pRootCauseValidationQAGet", CommandType.StoredProcedure
                    , clConn.GetSqlParam("@rIncidentId", SqlDbType.Int, incidentId.ToString())
                    , clConn.GetSqlParam("@rRootCauseValidationId", SqlDbType.Int, rootCauseValidationId.ToString())
                    , clConn.GetSqlParam("@rId", SqlDbType.Int, id.ToString())
                    , clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    , clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Empty list on no rows or on a logged failure.
            return rootCauseValidationQAs;
        }

        /// <summary>
        /// This method is used to add Edit RootCauseValidation
        /// </summary>
        /// <param name="rootCauseValidation">rootCauseValidation</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <param name="cUserId">cUserId</param>
        /// <returns>Dictionary</returns>
        public async Task<Dictionary<string, string>> AddUpdateRootCauseValidation(RootCauseValidation rootCauseValidation, int? cOrgId, int? cStoreLocationId, long? cUserId)
        {
            // Holds the scalar that comes back from the procedure as text; the catch block sets it
            // to "0" so GetResultMessage reports an error.
            string result = "";
            try
            {
                // For writes, the user id is taken from the same source as the scope: from the
                // session profile when present, otherwise from cUserId.
                int? OrgId = null; int? StoreLocationId = null; long? UserId = null;

                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    UserId = SecuritySession.UserProfile.UserId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                    UserId = cUserId;
                }

                // One procedure handles both insert and update, and rootCauseValidation.Id is
                // passed through as @rId. A null RootCause is sent as an empty string. The
                // procedure's scalar is expected to be the saved row's id, and GetResultMessage
                // treats any value above zero as success.
                result = await clConn.ExecuteSQLScalarAsync("sSafety.pRootCauseValidationAdd",
                 CommandType.StoredProcedure,
                 clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                 clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                 clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                 clConn.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, rootCauseValidation.IncidentId.ToString()),
                 clConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, rootCauseValidation.Id.ToString()),
                 clConn.GetSqlParam("@rRootCause", System.Data.SqlDbType.NVarChar, rootCauseValidation.RootCause ?? ""),
                 clConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, rootCauseValidation.IsObsolete.ToString())
                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // "0" makes GetResultMessage return the error dictionary, with Id "-1" and an
                // "Error in Adding/Updating Data" message.
                result = "0";
            }
            // The conversion runs outside the try block. The caller's Id decides whether the
            // message says Added or Updated: with Id 0 and a returned 15, the result is Id "15"
            // and "Added Successfully".
            return GetResultMessage(rootCauseValidation.Id, Convert.ToInt32(result));
        }

        /// <summary>
        /// This method is used to add Edit RootCauseValidationResult
        /// </summary>
        /// <param name="rootCauseValidationResults">rootCauseValidationResults</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <param name="cUserId">cUserId</param>
        /// <returns>Dictionary</returns>
        public async Task<Dictionary<string, string>> AddUpdateRootCauseValidationResult(List<RootCauseValidationResult> rootCauseValidationResults, int? cOrgId, int? cStoreLocationId, long? cUserId)
        {
            // Scope is resolved outside the try block, once for the whole list, and every item is
            // saved under the same org, store and user.
            int? OrgId = null; int? StoreLocationId = null; long? UserId = null;
            string result = "";
            if (SecuritySession.UserProfile != null)
            {
                OrgId = SecuritySession.UserProfile.OrgId;
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                UserId = SecuritySession.UserProfile.UserId;
            }
            else
            {
                OrgId = cOrgId;
                StoreLocationId = cStoreLocationId;
                UserId = cUserId;
            }

            // Collects the numeric id returned for each item, in the order the items were saved.
            List<int> results = new();
            // One status dictionary per saved item, kept in the order of the input list.
            List<Dictionary<string, string>> keyValuePairs = new();
            try
            {
                // Items are saved one at a time with a separate procedure call each, not as one
                // batch. If a call throws, the loop stops, the items already saved stay saved, and
                // the rest are skipped.
                foreach (var item in rootCauseValidationResults)
                {
                    // Each item carries its own Id, so new rows (Id 0) and existing rows can be
                    // mixed in one list. HowChecked falls back to an empty string, and Result and
                    // IsObsolete are sent as Bit values.
                    result = await clConn.ExecuteSQLScalarAsync("sSafety.pRootCauseValidationResultAdd",
                        CommandType.StoredProcedure,
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                        clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                        clConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, item.Id.ToString()),
                        clConn.GetSqlParam("@rRootCauseValidationId", System.Data.SqlDbType.Int, item.RootCauseValidationId.ToString()),
                        clConn.GetSqlParam("@rRootCauseInvestigationId", System.Data.SqlDbType.Int, item.RootCauseInvestigationId.ToString()),
                        clConn.GetSqlParam("@rHowChecked", System.Data.SqlDbType.NVarChar, item.HowChecked ?? ""),
                        clConn.GetSqlParam("@rResult", System.Data.SqlDbType.Bit, item.Result.ToString()),
                        clConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, item.IsObsolete.ToString())
                    );

                    // Convert.ToInt32 on the returned text; text that cannot be parsed throws
                    // here, is caught below and ends the loop.
                    results.Add(Convert.ToInt32(result));
                    // The status for this item is built from its own Id and the value returned for
                    // it.
                    keyValuePairs.Add(GetResultMessage(item.Id, Convert.ToInt32(result)));
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; no error dictionary is added for the failing item.
                Log.Error(ex, ex.Message);
            }
            // Only the first item's status is returned. For an empty input list, or when the first
            // call fails, FirstOrDefault yields null.
            return keyValuePairs.FirstOrDefault();
        }

        /// <summary>
        /// This method is used to add Edit RootCauseValidationQA
        /// </summary>
        /// <param name="rootCauseValidationQA">rootCauseValidationQA</param>
        /// <param name="drpValidRootCausesListId">drpValidRootCausesListId</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <param name="cUserId">cUserId</param>
        /// <returns>Dictionary</returns>
        public async Task<Dictionary<string, string>> AddUpdateRootCauseValidationQA(RootCauseValidationQA rootCauseValidationQA, int drpValidRootCausesListId, int? cOrgId, int? cStoreLocationId, long? cUserId)
        {
            // Set to "0" on failure so the error dictionary is returned instead of an exception.
            string result = "";
            try
            {
                int? OrgId = null; int? StoreLocationId = null; long? UserId = null;

                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    UserId = SecuritySession.UserProfile.UserId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                    UserId = cUserId;
                }

                // The root cause investigation id comes from the drpValidRootCausesListId
                // argument, not from the QA object. OrderIndex is stored as given and is not
                // checked against other rows.
                result = await clConn.ExecuteSQLScalarAsync("sSafety.pRootCauseValidationQAAdd",
                 CommandType.StoredProcedure,
                 clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                 clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                 clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                 clConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, rootCauseValidationQA.Id.ToString()),
                 clConn.GetSqlParam("@rRootCauseValidationId", System.Data.SqlDbType.Int, rootCauseValidationQA.RootCauseValidationId.ToString()),
                 clConn.GetSqlParam("@rRootCauseInvestigationId", System.Data.SqlDbType.Int, drpValidRootCausesListId.ToString()),
                 clConn.GetSqlParam("@rQuestion", System.Data.SqlDbType.NVarChar, rootCauseValidationQA.Question.ToString()),
                 clConn.GetSqlParam("@rAnswer", System.Data.SqlDbType.NVarChar, rootCauseValidationQA.Answer.ToString()),
                 clConn.GetSqlParam("@rOrderIndex", System.Data.SqlDbType.Int, rootCauseValidationQA.OrderIndex.ToString()),
                 clConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, rootCauseValidationQA.IsObsolete.ToString())
                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Forces the failure branch of GetResultMessage, which returns Id "-1".
                result = "0";
            }
            // Like the header save, Added or Updated depends on whether rootCauseValidationQA.Id
            // was 0 before the call.
            return GetResultMessage(rootCauseValidationQA.Id, Convert.ToInt32(result));
        }

        /// <summary>
        /// This method is used to get Result Message
        /// </summary>
        /// <param name="mainId">mainId</param>
        /// <param name="resultNumber">resultNumber</param>
        /// <returns>Dictionary</returns>
        private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
        {
            // Shared by the three save methods. It maps the caller's original id and the
            // procedure's returned number onto the "Id" and "TempData" keys.
            string mainMessageString = "";
            // Only a positive returned number counts as success; zero and negative values both
            // take the error branch.
            if (resultNumber > 0)
            {
                // A non-zero original id means an existing row was edited, so the message reads
                // Updated.
                if (mainId != 0)
                {
                    mainMessageString = "Updated";
                }
                else
                {
                    mainMessageString = "Added";
                }

                // On success, "Id" holds the returned number as text, for example
                // {"Id":"42","TempData":"Added Successfully"} for mainId 0 and resultNumber 42.
                return new Dictionary<string, string>
                {
                    { "Id", resultNumber.ToString() },
                    { "TempData", mainMessageString + " Successfully" }
                };
            }
            else
            {
                // The wording on failure follows the same rule: mainId 7 with resultNumber 0 gives
                // "Error in Updating Data".
                if (mainId != 0)
                {
                    mainMessageString = "Updating";
                }
                else
                {
                    mainMessageString = "Adding";
                }

                // On any failure "Id" is always "-1", whatever number the procedure returned.
                return new Dictionary<string, string>
                {
                    { "Id", "-1" },
                    { "TempData", "Error in " + mainMessageString + " Data"}
                };
            }
        }

        /// <summary>
        /// This method is used to get Root Cause Validation Delete
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <returns>int</returns>
        public async Task<int> RootCauseValidationDelete(int id, int? cOrgId)
        {
            // Stays 0 only if the procedure's scalar converts to 0, because any exception is
            // rethrown rather than turned into a default.
            int result = 0;
            string procedureName = "sSafety.pIncidentRootCauseValidationDelete";
            try
            {
                // Only the org scope is used for this delete; there is no store location or user
                // parameter.
                int? OrgId = null;
                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                }
                else
                {
                    OrgId = cOrgId;
                }

                // The org id is bound as SmallInt here, while most other methods in this class
                // bind it as Int.
                result = Convert.ToInt32(
                    await clConn.ExecuteSQLScalarAsync(
                        procedureName,
                        CommandType.StoredProcedure,
                        clConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()),
                        clConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId.ToString())
                        )
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // This is the only method in the class that rethrows, so callers must handle
                // failures of the delete themselves.
                throw;
            }
            // Whatever number the delete procedure returns, converted with Convert.ToInt32.
            return result;
        }

        /// <summary>
        /// This method is used to remove Root Cause Q&A record
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="cOrgId">cOrgId</param>
        /// <param name="cStoreLocationId">cStoreLocationId</param>
        /// <returns></returns>
        public int DeleteRootCauseQARecord(int id, int? cOrgId, int? cStoreLocationId)
        {
            // Runs synchronously, unlike the other data methods, and uses inline SQL instead of a
            // stored procedure.
            try
            {
                int? OrgId = null; int? StoreLocationId = null;

                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                }

                // The delete is limited to the current org and store, so an id from another scope
                // matches no rows.
                string rQuerySQL = @"Delete FROM sSafety.tRootCauseValidationQA WHERE Id = @rId AND OrgId = @rOrgId AND StoreLocationId = @rStoreLocationId";
                // The return value of ExecuteQuerySQL is not read, so the number of rows deleted
                // does not affect the result.
                clConn.ExecuteQuerySQL(rQuerySQL
                , clConn.GetSqlParam("@rId", SqlDbType.Int, id.ToString())
                , clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                , clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString())
                );

                // Returns 1 whenever the statement runs without throwing, including when no row
                // matched.
                return 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception.
            return 0;
        }

        /// <summary>
        /// This method is used to get Incident IIR No
        /// </summary>
        /// <returns>String</returns>
        public async Task<string> GetIncidentIIRNo(int IncidentId, int? cOrgId, int? cStoreLocationId)
        {
            // string.Empty is what comes back when the query throws; a query with no matching row
            // leaves null from FirstOrDefault instead.
            string IncidentNo = string.Empty;
            try
            {
                int? OrgId = null; int? StoreLocationId = null;

                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                }

                // Only non-obsolete incident log rows in the current org and store are read;
                // IsObsolete is bound to false.
                string rQuerySQL = @"select IIRNo from sSafety.tIncidentLog where Id=@rId and OrgId=@rOrgId and IsObsolete=@rIsObsolete and StoreLocationId = @rStoreLocationId";
                // false.ToString() gives "False", which is the text passed for the Bit parameter;
                // org and store are bound as SmallInt here.
                var result = await clConn.ExecuteSQLAsync<string>(rQuerySQL, CommandType.Text,
                     clConn.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                     clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                     clConn.GetSqlParam("@rStoreLocationId", SqlDbType.SmallInt, StoreLocationId.ToString())
                );

                // Takes the first IIRNo when more than one row matches the filter.
                IncidentNo = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Either the incident number, null when no row matched, or string.Empty after an
            // error.
            return IncidentNo;
        }

        /// <summary>
        /// This method is used to check if root cause validation exists
        /// </summary>
        /// <returns>Bool</returns>
        public async Task<bool> CheckIfValidationExists(int incidentLog_Id, int? cOrgId, int? cStoreLocationId)
        {
            // Defaults to false, so a failed query reads the same as "no validation exists".
            bool result = false;
            try
            {
                int? OrgId = null; int? StoreLocationId = null;
                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    OrgId = cOrgId;
                    StoreLocationId = cStoreLocationId;
                }

                // The store location value is bound under the name @rStoreProcedureId, because
                // that is the name this query text uses, so the SQL and the parameter below must
                // be renamed together. EXISTS stops at the first match, whatever the number of
                // rows.
                string rQuerySQL = @"SELECT CASE WHEN EXISTS (Select * from sSafety.tIncidentRootCauseValidation WHERE IncidentId = @rIncidentId and OrgId = @rOrgId and StoreLocationId = @rStoreProcedureId) THEN 'TRUE' ELSE 'FALSE' END";
                // The query returns the text 'TRUE' or 'FALSE', which Convert.ToBoolean parses
                // ignoring case.
                result = Convert.ToBoolean(await clConn.ExecuteSQLScalarAsync(rQuerySQL, CommandType.Text,
                     clConn.GetSqlParam("@rIncidentId", SqlDbType.Int, incidentLog_Id.ToString()),
                     clConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     clConn.GetSqlParam("@rStoreProcedureId", SqlDbType.Int, StoreLocationId.ToString())
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // True only when at least one validation row exists for the incident in the current
            // org and store.
            return result;
        }

        #endregion
    }
}
