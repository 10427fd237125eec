/*
 * Maintains training type master records through stored procedures and keeps the cached training
 * type dropdown in step with them. Create/update and delete turn the procedure's scalar result
 * into a status code and a message, then drop the organisation's cached dropdown entry. The
 * single-record and list reads map rows into TrainingTypeMaster objects and rethrow failures after
 * logging them. A reference check builds a CommonUtility request and hands it to CommonUtilityDB.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class TrainingTypeMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public TrainingTypeMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        private Core.Common.clConn ClConnObj => new Core.Common.clConn(_strConnectionString);

        /// <summary>
        /// One procedure serves both create and update; every field, OrgId and CreatedUserId
        /// included, comes from the argument rather than the session.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateTrainingTypeMaster(TrainingTypeMaster TrainingTypeMaster)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string message;
            try
            {
                string returnStatus =  await ClConnObj.ExecuteSQLScalarAsync("[sHrm].[pTrainingTypeMasterAddUpdate]", CommandType.StoredProcedure, new SqlParameter[]
                       {
                        ClConnObj.GetSqlParam("@rId",SqlDbType.Int, TrainingTypeMaster.Id.ToString()),
                        ClConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,TrainingTypeMaster.Code),
                        ClConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,TrainingTypeMaster.Title),
                        ClConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,TrainingTypeMaster.IsObsolete.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,TrainingTypeMaster.OrgId.ToString()),
                        ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, TrainingTypeMaster.CreatedUserId.ToString())
                       });
                // A null scalar converts to 0 and ends as "Error in Saving"; a non-numeric one
                // throws and lands in the catch with statusCode still 0.
                statusCode = Convert.ToInt32(returnStatus);

                // A positive value means saved; -101, -102 and -103 mean not found, duplicate code
                // and duplicate name; any other value, 0 included, is a generic save error. E.g. a
                // result of -102 returns (-102, "Code already exist").
                if (statusCode > 0)
                {
                    message = "Success";
                }
                else if (statusCode == -101)
                {
                    message = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    message = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    message = "Name already exist";
                }

                else
                {
                    message = "Error in Saving";

                }
                // Runs for every status, success or not, but is skipped when an exception is
                // thrown; the key uses the session organisation, matching the key
                // GetTrainingTypeDropDownList caches under.
                cache.Remove(SecuritySession.UserProfile.OrgId + "_GetTrainingTypeDropDownList");
            }
            catch (Exception ex)
            {
                // An exception produces a generic message paired with whatever status was set so
                // far, normally 0.
                message = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, message);
        }
        /// <summary>
        /// Deletes by id within the given organisation; only a positive result and -101 get their
        /// own messages, and anything else is "Error in Deleting".
        /// </summary>
        public async Task<Tuple<int, string>> DeleteTrainingTypeMaster(int Id, int OrgId)
        {

            int statusCode = 0;
            IAppCache cache = new CachingService();
            string message;
            try
            {
                string returnStatus = await ClConnObj.ExecuteSQLScalarAsync("[sHrm].[pTrainingTypeMasterDelete]", CommandType.StoredProcedure, new SqlParameter[]
                       {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)

                       });
                statusCode = Convert.ToInt32(returnStatus);
                if (statusCode > 0)
                {
                    message = "Success";
                }
                else if (statusCode == -101)
                {
                    message = "No record found!!!";
                }
                else
                {
                    message = "Error in Deleting";

                }
                // The key is built from the session organisation, not the OrgId argument, so it
                // clears that organisation's cached dropdown.
                cache.Remove(SecuritySession.UserProfile.OrgId + "_GetTrainingTypeDropDownList");

            }
            catch (Exception ex)
            {
                message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, message);

        }

        /// <summary>
        /// Returns a new, empty TrainingTypeMaster rather than null when nothing matches; OrgId is
        /// read with ToInt16, so the stored value must fit in a short.
        /// </summary>
        public async Task<TrainingTypeMaster> GetTrainingTypeMaster(int Id, int OrgId)
        {
            TrainingTypeMaster TrainingTypeMaster = new TrainingTypeMaster();


            try
            {
                var _dataSet = await ClConnObj.getDataSetAsync("[sHrm].[pTrainingTypeMasterGet]", CommandType.StoredProcedure, new SqlParameter[]
                        {
                            ClConnObj.GetSqlParam("@rId",SqlDbType.Int, Id),
                            ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId)

                        });

                if (_dataSet != null)
                {
                    if (_dataSet.Tables.Count > 0 && _dataSet.Tables[0].Rows.Count > 0)
                    {

                        // Reads only the first row; an empty first table leaves the object
                        // empty.
                        TrainingTypeMaster.Id = Convert.ToInt32(_dataSet.Tables[0].Rows[0]["Id"]);
                        TrainingTypeMaster.Code = Convert.ToString(_dataSet.Tables[0].Rows[0]["Code"]);
                        TrainingTypeMaster.Title = Convert.ToString(_dataSet.Tables[0].Rows[0]["Title"]);
                        TrainingTypeMaster.IsObsolete = Convert.ToBoolean(_dataSet.Tables[0].Rows[0]["IsObsolete"]);
                        TrainingTypeMaster.OrgId = Convert.ToInt16(_dataSet.Tables[0].Rows[0]["OrgId"]);

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the save and delete methods, the reads log and then rethrow, so the
                // caller sees the failure.
                throw;
            }
            return TrainingTypeMaster;
        }
        /// <summary>
        /// Code and Title are passed as filters alongside the organisation; how blank values match
        /// is decided by the procedure.
        /// </summary>
        public async Task<List<TrainingTypeMaster>> GetTrainingTypeMasterList(TrainingTypeMaster TrainingTypeMaster)
        {
            List<TrainingTypeMaster>? TrainingTypeMasters = new List<TrainingTypeMaster>();
            try
            {
                var param = new SqlParameter[]
                {
                       ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, TrainingTypeMaster.Code),
                       ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, TrainingTypeMaster.Title),
                       ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)TrainingTypeMaster.OrgId)
                };
                TrainingTypeMasters = (await ClConnObj.ExecuteSQLAsync<TrainingTypeMaster>
                         ("[sHrm].[pTrainingTypeMasterGetList]", CommandType.StoredProcedure, param)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return TrainingTypeMasters;
        }

        /// <summary>
        /// Returns CommonUtilityDB's referral-integrity result for this row, identified by the
        /// training type table enum, its organisation and its id, with IsScreenNameReturn set.
        /// There is no try/catch, so failures reach the caller.
        /// </summary>
        public async Task<bool> IsReffered(TrainingTypeMaster TrainingTypeMaster)
        {
            var _referralIntegrity = new CommonUtilityDB(_strConnectionString);
            var _cmnUtility = new CommonUtility
            {
                TableEnumValue = TableEnum.tTrainingTypeMaster,
                IsScreenNameReturn = true,
                OrgId = (int)TrainingTypeMaster.OrgId,
                TableRowId = Convert.ToInt32(TrainingTypeMaster.Id)
            };
            return await _referralIntegrity.CheckForReferalIntigrity(_cmnUtility);

        }

    }
}
