/*
 * Maintains feedback master records, each holding a code, a title and an obsolete flag per
 * organisation, through stored procedures for add-or-update, delete, single fetch and list. The
 * write methods read a scalar status from the procedure and map it to a message: positive means
 * success, and fixed negative codes name specific failures. The read methods rethrow after
 * logging, while the write methods log and return a failure message instead. IsReffered delegates
 * the reference check to CommonUtilityDB.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using System.Data;
using Serilog;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class FeedbackMasterDB
    {
        private const string _PostFeedbackMasterData = "[sSupport].[pFeedbackMasterAddUpdate]";
        private const string _DeleteFeedbackMaster = "[sSupport].[pFeedbackMasterDelete]";
        private const string _GetFeedbackMasterdata = "[sSupport].[pFeedbackMasterGet]";
        private const string _GetFeedbackMasterlist = "[sSupport].[pFeedbackMasterGetList]";

        private readonly IOptions<ConnectionStrings> strConnectionString;

        public FeedbackMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }


        /// <summary>
        /// Each access builds a new clConn from the connection-string options, so no connection is
        /// held by this class.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Sends Id, code, title, obsolete flag, organisation and creating user to the
        /// add-or-update procedure. Returns the numeric status together with a readable message.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateFeedbackMaster(FeedbackMaster FeedbackMaster)
        {
            int statusCode = 0;
            string output = string.Empty;
            try
            {
                string _spResult = await clConnObj.ExecuteSQLScalarAsync(_PostFeedbackMasterData, CommandType.StoredProcedure, new[]
                   {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,FeedbackMaster.Id),
                    clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,FeedbackMaster.Code),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,FeedbackMaster.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,FeedbackMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FeedbackMaster.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt, FeedbackMaster.CreatedUserId.ToString()),
                });
                // Maps the scalar result to a message. Above 0 gives Success, -101 no record, -102
                // duplicate code and -103 duplicate title; anything else, including 0 from a null
                // result, gives the generic save error. For example, 12 yields (12, "Success") and
                // -102 yields (-102, "Code already exist").
                statusCode = Convert.ToInt32(_spResult);
                if (statusCode > 0)
                {
                    output = "Success";
                }
                else if (statusCode == -101)
                {
                    output = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    output = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    output = "Title already exist";
                }
                else
                {
                    output = "Error in Saving";
                }
            }
            catch (Exception EX)
            {
                // statusCode keeps its initial 0, since it is assigned only after the conversion
                // succeeds.
                output = "Something went wrong, Please contact to administrator";
                Log.Error(EX, EX.Message);
            }
            return new Tuple<int, string>(statusCode,output);
        }

        public async Task<Tuple<int, string>> DeleteFeedbackMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            string output = string.Empty;
            try
            {
                string _spResult = await clConnObj.ExecuteSQLScalarAsync(_DeleteFeedbackMaster, CommandType.StoredProcedure, new[]
                   {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,Id),                    
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                });
                // Uses the same mapping as saving, but only -101 has its own message. Codes such
                // as -102 fall through to "Error in Deleting".
                statusCode = Convert.ToInt32(_spResult);
                if (statusCode > 0)
                {
                    output = "Success";
                }
                else if (statusCode == -101)
                {
                    output = "No record found!!!";
                }
                else
                {
                    output = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                // statusCode stays 0 here, so callers can tell a failed request by the 0 status
                // paired with this message.
                output = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, output);
        }

        /// <summary>
        /// When no table or no row comes back, an empty FeedbackMaster is returned.
        /// </summary>
        public async Task<FeedbackMaster> GetFeedbackMaster(int Id, int OrgId)
        {
            // Created up front so it can be returned with default values. Fields are filled only
            // from the first row of the first table, and any further rows are ignored.
            FeedbackMaster Feedbackmaster = new FeedbackMaster();
            try
            {
                var dataset = await clConnObj.getDataSetAsync(_GetFeedbackMasterdata, CommandType.StoredProcedure, new[] {
                clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,Id),
                clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,OrgId),
               });

                if (dataset != null && dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                {
                    Feedbackmaster.Id = Convert.ToInt32(dataset.Tables[0].Rows[0]["Id"]);
                    Feedbackmaster.Code = Convert.ToString(dataset.Tables[0].Rows[0]["Code"]);
                    Feedbackmaster.Title = Convert.ToString(dataset.Tables[0].Rows[0]["Title"]);
                    Feedbackmaster.IsObsolete = Convert.ToBoolean(dataset.Tables[0].Rows[0]["IsObsolete"]);
                    // OrgId is read with Convert.ToInt16, so an organisation id above 32767 in the
                    // row throws an OverflowException, which is then logged and rethrown.
                    Feedbackmaster.OrgId = Convert.ToInt16(dataset.Tables[0].Rows[0]["OrgId"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown, so callers see database or conversion failures instead of receiving a
                // default object.
                throw;
            }
            return Feedbackmaster;
        }

        public async Task<List<FeedbackMaster>> GetFeedbackMasterList(FeedbackMaster FeedbackMaster)
        {
            List<FeedbackMaster> list = new List<FeedbackMaster>();
            try
            {
                // Code, title and organisation are passed to the procedure as filters, and
                // ExecuteSQLAsync maps the returned rows onto FeedbackMaster objects.
                list = (await clConnObj.ExecuteSQLAsync<FeedbackMaster>(_GetFeedbackMasterlist, CommandType.StoredProcedure, new[]
                   {
                    clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,FeedbackMaster.Code),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,FeedbackMaster.Title),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,FeedbackMaster.OrgId)
                })).ToList();
               
                // When IsActive is set, obsolete entries are removed in memory after the query;
                // for example, three rows with one obsolete yield two. Without IsActive, obsolete
                // rows stay in the list.
                if (FeedbackMaster.IsActive)
                {
                    list = list.Where(x => x.IsObsolete == false).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                list = null;
                // Rethrown after logging, so a failed call never hands the caller a list.
                throw;
            }
            return list;
        }

        public async Task<bool> IsReffered(FeedbackMaster FeedbackMaster)
        {
            var _iCommonUtility = new CommonUtilityDB(strConnectionString);
            //To check referred for FeedbackMaster in Master screen use below TableEnum
            CommonUtility commonUtility = new CommonUtility()
            {
                TableEnumValue = TableEnum.Med_FeedbackMaster,
                IsScreenNameReturn = true,
                OrgId = FeedbackMaster.OrgId,
                TableRowId = Convert.ToInt32(FeedbackMaster.Id)
            };
            // Returns the CommonUtilityDB result directly. The record's Id is converted with
            // Convert.ToInt32 to fill TableRowId, and OrgId scopes the check to the organisation.
            return await _iCommonUtility.CheckForReferalIntigrity(commonUtility);
        }
    }
}
