/*
 * Manages recipe master records and supplies the food group choices they refer to, using sSupport
 * stored procedures plus one inline parameterised query. Save and delete turn the procedure's
 * scalar into a (code, message) tuple and log exceptions without rethrowing. The detail, list and
 * food group reads log and rethrow instead. Each operation is limited to an organisation and store
 * location. A recipe also carries a food group id, which is saved and can be used as a list
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;

namespace LordeFen.Infrastructure.Business.Support.DietPlannerDA
{
    public class RecipeMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// A new clConn is built on every access to this property, so no clConn instance is reused
        /// between calls or between the parameters of one call.
        /// </summary>
        private Core.Common.clConn clConnObj => new Core.Common.clConn(_strConnectionString);
        public RecipeMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        public async Task<System.Tuple<int, string>> CreateorUpdateRecipeMaster(RecipeMaster RecipeMaster)
        {
            int statusCode = 0;
            string msg = string.Empty;

            try
            {
                string statuscode = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pRecipeMasterAddUpdate]", System.Data.CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, RecipeMaster.Id),
                                        clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, RecipeMaster.Code),
                                        clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, RecipeMaster.Name),
                                        clConnObj.GetSqlParam("@rFoodGroupId", System.Data.SqlDbType.Int, RecipeMaster.FoodGroupId),
                                        clConnObj.GetSqlParam("@rIngredientDescription", System.Data.SqlDbType.VarChar, RecipeMaster.IngredientDescription),
                                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, RecipeMaster.IsObsolete.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, RecipeMaster.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, RecipeMaster.StoreLocationId),
                                        clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, RecipeMaster.CreatedUserId.ToString()));



                // A null scalar converts to 0 and ends as "Error in Saving". A value that is not
                // numeric throws and is reported by the catch with statusCode left at 0.
                statusCode = Convert.ToInt32(statuscode);
                // Positive means success, and -101, -102 and -103 have fixed messages. For
                // example, "-103" returns (-103, "Name already exist"), while 0 or another
                // negative such as -1 returns "Error in Saving".
                if (statusCode > 0)
                    msg = "Success";
                else if (statusCode == -101)
                    msg = "No record found!!!";
                else if (statusCode == -102)
                    msg = "Code already exist";
                else if (statusCode == -103)
                    msg = "Name already exist";
                else
                    msg = "Error in Saving";
            }
            catch (Exception ex)
            {
                // The failure is logged and folded into the tuple, so the caller sees (0, this
                // message) and no exception.
                msg = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, msg);
        }

        public async Task<System.Tuple<int, string>> DeleteRecipeMaster(int Id, int OrgId, int StorelocationId)
        {
            int statusCode = 0;
            string msg = string.Empty;
            try
            {
                string statuscode = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pRecipeMasterDelete]",System.Data.CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Id),
                                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId),
                                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StorelocationId));

                statusCode = Convert.ToInt32(statuscode);

                // Deletes by id within the organisation and store location. Only -101 has its own
                // message, and any other value that is not positive becomes "Error in Deleting".
                if (statusCode > 0)
                    msg = "Success";
                else if (statusCode == -101)
                    msg = "No record found!!!";
                else
                    msg = "Error in Deleting";
            }
            catch (Exception ex)
            {
                msg = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, msg);
        }



        public async Task<RecipeMaster> GetRecipeMasterDetail(int Id, int OrgId, int StorelocationId)
        {
            RecipeMaster RecipeMaster = new RecipeMaster();
            try
            {
                // Only the first returned row is used. With no rows, FirstOrDefault gives null, so
                // callers get null rather than the empty RecipeMaster created above.
                RecipeMaster = (await clConnObj.ExecuteSQLAsync<RecipeMaster>("sSupport.pRecipeMasterDetailGet", System.Data.CommandType.StoredProcedure,
                                 clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Id),
                                 clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId),
                                 clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StorelocationId))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return RecipeMaster;
        }

        public async Task<List<RecipeMaster>> GetRecipeMasterList(RecipeMaster RecipeMaster)
        {
            List<RecipeMaster> clsRecipeMaster = new List<RecipeMaster>();
            string spName = "[sSupport].[pRecipeMasterListGet]";

            try
            {
                // Null code and name filters become empty strings. FoodGroupId, OrgId (cast to
                // int) and StoreLocationId are passed through.
                clsRecipeMaster = (await clConnObj.ExecuteSQLAsync<RecipeMaster>(spName, System.Data.CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, RecipeMaster.Code ?? ""),
                                        clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, RecipeMaster.Name ?? ""),
                                        clConnObj.GetSqlParam("@rFoodGroupId", System.Data.SqlDbType.Int, RecipeMaster.FoodGroupId),
                                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, (int)RecipeMaster.OrgId),
                                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, RecipeMaster.StoreLocationId))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return clsRecipeMaster;
        }


        /// <summary>
        /// Returns the food groups a recipe can be assigned to within the recipe's organisation and
        /// store location. Only OrgId and StoreLocationId are read from the object passed in.
        /// </summary>
        public async Task<List<CommonIDTitle<string, string>>> GetFoodGroupList(RecipeMaster RecipeMaster)
        {
            try
            {
                // Name is aliased to Title so rows map onto CommonIDTitle's Id and Title. The
                // filter values are bound as parameters rather than joined into the query text.
                string sqlCmd = "Select Id,Name as Title from sSupport.tFoodGroupMaster where OrgId=@rOrgId and StoreLocationId = @rStoreLocationId and IsObsolete = @rIsObsolete";

                // IsObsolete is bound to false, so only food groups not marked obsolete come back.
                // This call uses the GetSqlParam overload that takes an extra numeric argument
                // before the value.
                return (await clConnObj.ExecuteSQLAsync<CommonIDTitle<string, string>>(sqlCmd, System.Data.CommandType.Text,
                                           clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, RecipeMaster.OrgId.ToString()),
                                           clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 4, RecipeMaster.StoreLocationId.ToString())
                                           )).ToList();
            }
            catch (Exception ex)
            {
                // Failures here are logged and rethrown, unlike in the save and delete methods, so
                // the caller receives the exception.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
