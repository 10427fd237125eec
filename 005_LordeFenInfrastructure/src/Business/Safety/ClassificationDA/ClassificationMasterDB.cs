/*
 * Data access for classification master records in the sSafety schema: create or update, delete,
 * fetch one, list, and check whether a row is referenced. The two write methods turn the
 * procedure's integer status into a message and return both as a tuple. After a call that returns,
 * they also remove two organisation-scoped dropdown cache entries. Writes log exceptions and
 * report them only through the message, while reads log and rethrow. IsReffered delegates to
 * CommonUtilityDB using the same connection options.
 */
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.ClassificationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.Safety.ClassificationDA
{
    public class ClassificationMasterDB
    {
        readonly IOptions<ConnectionStrings> _strConnectionString;
        public ClassificationMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Private; each access builds a new clConn from the stored options.
        /// </summary>
        clConn ClConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// To create Classification Master
        /// </summary>
        /// <param name="ClassificationMaster"></param>
        /// <returns></returns>
        public async Task<Tuple<int, string>> CreateorUpdateClassificationMaster(ClassificationMaster ClassificationMaster)
        {
            int statusCode = 0;
            string result;
            // A fresh CachingService is created for each call and used only to remove the dropdown
            // keys once the procedure returns.
            IAppCache cache = new CachingService();
            try
            {

                object obj = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pClassificationsMasterAddUpdate]", CommandType.StoredProcedure, ClConnObj.GetSqlParam("@rId", SqlDbType.Int, ClassificationMaster.Id.ToString()),
               ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ClassificationMaster.Code),
               ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ClassificationMaster.Title),
               ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ClassificationMaster.IsObsolete.ToString()),
               ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ClassificationMaster.OrgId.ToString()),
               ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ClassificationMaster.CreatedUserId.ToString()));
                // Examples: a status of 12 gives Success, -101 gives No record found, -102 means
                // the code exists, -103 means the name exists, and 0 or any other value gives
                // Error in Saving.
                statusCode = Convert.ToInt32(obj);
                if (statusCode > 0)
                {
                    result = "Success";
                }
                else if (statusCode == -101)
                {
                    result = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    result = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    result = "Name already exist";
                }
                else
                {
                    result = "Error in Saving";
                }

                // Don't change this below string key we are using in Save/Delete operation of Classification Master system admin
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetClassificationmasterDropDownList");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetClassificationmasterDropDownList_Obsolete");

            }
            catch (Exception ex)
            {
                // The message is replaced here, while statusCode keeps its last value. It is 0 if
                // the procedure call threw, or the real status if the cache step threw.
                result = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return Tuple.Create(statusCode, result);
        }
        /// <summary>
        /// To Delete Classification Master
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<Tuple<int, string>> DeleteClassificationMaster(int Id, int OrgId)
        {
            int statusCode = 0;
			string result;
			IAppCache cache = new CachingService();
            try
            {
                // Only a positive status and -101 get their own message here; any other status,
                // such as -102, becomes Error in Deleting.
                object obj = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pClassificationMasterDelete]", CommandType.StoredProcedure, ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                statusCode = Convert.ToInt32(obj);
                if (statusCode > 0)
                {
                    result = "Success";
                }
                else if (statusCode == -101)
                {
                    result = "No record found!!!";
                }
                else
                {
                    result = "Error in Deleting";
                }

                // Don't change this below string key we are using in Save and Delete operation of Classification Master system admin
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetClassificationmasterDropDownList");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetClassificationmasterDropDownList_Obsolete");

            }
            catch (Exception ex)
            {
                result = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return Tuple.Create(statusCode, result);
        }
        /// <summary>
        /// To Get Classification Master Details by Id
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<ClassificationMaster> GetClassificationMaster(int Id, int OrgId)
        {
            ClassificationMaster ClassificationMaster = new ClassificationMaster();
            try
            {
                DataSet ds = await ClConnObj.getDataSetAsync("[sSafety].[pClassificationMasterGet]", CommandType.StoredProcedure,
                ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));


                // Only the table count is checked. A first table with no rows makes Rows[0] throw,
                // which is logged and rethrown, while a DataSet with no tables returns the default
                // object created above.
                if (ds != null && ds.Tables.Count > 0)
                {
                    ClassificationMaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    ClassificationMaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    ClassificationMaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    ClassificationMaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // OrgId is read with Convert.ToInt16, so the column value must fit in 16 bits
                    // or the conversion throws.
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
        /// TO Get Classification Master List
        /// </summary>
        /// <param name="ClassificationMaster"></param>
        /// <returns></returns>
        public async Task<List<ClassificationMaster>> GetClassificationMasterList(ClassificationMaster ClassificationMaster)
        {
            List<ClassificationMaster> ClassificationsMasterList;
            try
            {
                // Code and Title are sent as NVarChar filters together with the organisation id,
                // and the mapped rows are copied into a list.
                ClassificationsMasterList = (await ClConnObj.ExecuteSQLAsync<ClassificationMaster>("[sSafety].[pClassificationMasterGetList]", CommandType.StoredProcedure, ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ClassificationMaster.Code),
                ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ClassificationMaster.Title),
                ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)ClassificationMaster.OrgId))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ClassificationsMasterList;
        }
        /// <summary>
        /// Calls CommonUtilityDB.CheckForReferalIntigrity with table tClassificationMaster, this
        /// row's Id, its OrgId and IsScreenNameReturn set to true, and returns that bool unchanged.
        /// </summary>
        public async Task<bool> IsReffered(ClassificationMaster ClassificationMaster)
        {
            CommonUtilityDB _CommonUtilityDB = new CommonUtilityDB(_strConnectionString);

            CommonUtility _CommonUtility = new CommonUtility()
            {
                TableEnumValue = TableEnum.tClassificationMaster,
                IsScreenNameReturn = true,
                OrgId = (int)ClassificationMaster.OrgId,
                TableRowId = Convert.ToInt32(ClassificationMaster.Id),
            };

            return await _CommonUtilityDB.CheckForReferalIntigrity(_CommonUtility);
        }
    }

}
