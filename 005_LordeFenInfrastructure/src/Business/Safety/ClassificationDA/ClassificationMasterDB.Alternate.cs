/*
 * Creates, updates, deletes and reads safety classification master records through sSafety stored
 * procedures. It also asks CommonUtilityDB whether a record is still referenced. The save and
 * delete methods turn the integer status of their procedure into a message and return both as a
 * tuple. They also remove the cached classification drop-down entry, keyed by the organisation of
 * the signed-in session. Those two methods log exceptions and return a failure message instead of
 * rethrowing; the two read methods log and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.ClassificationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;

namespace LordeFen.Infrastructure.Business.Safety.ClassificationDA
{
    public class ClassificationMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public ClassificationMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Constructs a new clConn on every access.
        /// </summary>
        private clConn ClConnObj { get => new clConn(_strConnectionString); }
        /// <summary>
        /// Maps the status code to a message: any positive value is Success, -101 means no record,
        /// -102 a duplicate code, -103 a duplicate name, and anything else a save error. For
        /// example, a return of 0 gives the pair (0, "Error in Saving").
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateClassificationMaster(ClassificationMaster ClassificationMaster)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string result;
          
            try
            {
                string res = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pClassificationsMasterAddUpdate]", System.Data.CommandType.StoredProcedure,
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, ClassificationMaster.Id.ToString()),
                        ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,ClassificationMaster.Code),
                        ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ClassificationMaster.Title),
                        ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ClassificationMaster.IsObsolete.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ClassificationMaster.OrgId.ToString()),
                        ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ClassificationMaster.CreatedUserId.ToString())
                    );
                // Convert.ToInt32 turns a null string into 0, which falls through to the
                // save-error message. A non-numeric string throws and ends in the catch with
                // statusCode still 0.
                statusCode = Convert.ToInt32(res);
              
                     if (statusCode > 0)
                         result = "Success";
                     else if (statusCode == -101)
                         result = "No record found!!!";
                    else if (statusCode == -102)
                    result = "Code already exist";
                    else if (statusCode == -103)
                    result = "Name already exist";
                else
                         result = "Error in Saving";
                // The key uses the OrgId of the session, not the OrgId of the record. This removal
                // runs only when the procedure call and the conversion succeeded.
                cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId + "_GetClassificationmasterDropDownList");

            }
            catch (Exception ex)
            {

                // If the failure happens after the status was read, for example during cache
                // removal, the tuple carries the real status code together with this generic
                // message.
                result = "Something went wrong, Please contact to administrator";

                Log.Error(ex, ex.Message);
                }
            return new Tuple<int, string>(statusCode, result);
        }
        /// <summary>
        /// Follows the same pattern as the save: a positive status is Success, -101 means no
        /// record, and anything else is a delete error. The cache entry is removed for every
        /// status, but not when an exception occurs.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteClassificationMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string result;
            
            try
            {

                statusCode = Convert.ToInt32(await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pClassificationMasterDelete]", System.Data.CommandType.StoredProcedure,
                         ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                         ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)));

                if (statusCode > 0)
                    result = "Success";
                else if (statusCode == -101)
                    result = "No record found!!!";
                else
                    result = "Error in Deleting";
                cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId + "_GetClassificationmasterDropDownList");


            }
            catch (Exception ex)
            {
                result = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
                }
            return new Tuple<int, string>(statusCode, result);
        }

        /// <summary>
        /// When there is no table or no row, returns a new ClassificationMaster holding only
        /// default values. Otherwise it reads only the first row of the first table.
        /// </summary>
        public async Task<ClassificationMaster> GetClassificationMaster(int Id, int OrgId)
        {
            ClassificationMaster ClassificationMaster = new ClassificationMaster();
          
            try
            {
                DataSet ds = await ClConnObj.getDataSetAsync("[sSafety].[pClassificationMasterGet]", System.Data.CommandType.StoredProcedure,
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    ClassificationMaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    ClassificationMaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    ClassificationMaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    ClassificationMaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // Convert.ToInt16 throws OverflowException for an OrgId outside -32768 to
                    // 32767. That exception is logged and rethrown like any other.
                    ClassificationMaster.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ClassificationMaster;
        }

        /// <summary>
        /// Searches by code, title and organisation. The async ExecuteSQLAsync result is
        /// materialised into a list of ClassificationMaster rows.
        /// </summary>
        public async Task<List<ClassificationMaster>> GetClassificationMasterList(ClassificationMaster ClassificationMaster)
        {
            List<ClassificationMaster> ListClassificationMasterData = new List<ClassificationMaster>();
         
            try
            {
                ListClassificationMasterData = (await ClConnObj.ExecuteSQLAsync<ClassificationMaster>("[sSafety].[pClassificationMasterGetList]", System.Data.CommandType.StoredProcedure,
                       ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ClassificationMaster.Code),
                       ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ClassificationMaster.Title),
                       ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)ClassificationMaster.OrgId))).ToList();

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                throw;
            }

            return ListClassificationMasterData;
        }

        /// <summary>
        /// Delegates to CheckForReferalIntigrity, identifying the row by the classification table
        /// enum, the organisation and the record id, and returns its boolean result unchanged.
        /// </summary>
        public async Task<bool> IsReffered(ClassificationMaster ClassificationMaster)
        {
            bool IsReferred = false; 
            CommonUtilityDB commDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility commUtility = new CommonUtility()
            {
                TableEnumValue = LordeFen.Core.Framework.DatabaseBE.TableEnum.tClassificationMaster,
                IsScreenNameReturn=true,
                OrgId = Convert.ToInt32(ClassificationMaster.OrgId),
                TableRowId = Convert.ToInt32(ClassificationMaster.Id),
               
            };
            IsReferred = await commDB.CheckForReferalIntigrity(commUtility);
            return IsReferred;
        }
    }
}
