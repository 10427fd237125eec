/*
 * Creates, updates, deletes and reads meal master records through sSupport stored procedures, each
 * run on a new clConn built from the injected connection options. The two write methods turn the
 * procedure's scalar status into a (code, message) tuple. They log and swallow exceptions, so
 * callers must check the tuple rather than catch. The two read methods log and rethrow instead.
 * Every call limits records to an organisation and store location, alongside the id or filter
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.DietPlannerBE;

namespace LordeFen.Infrastructure.Business.Support.DietPlannerDA
{
    public class MealMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Each access constructs a new clConn, so one method call creates one for the execute call
        /// plus one per GetSqlParam.
        /// </summary>
        private Core.Common.clConn clConnObj => new Core.Common.clConn(_strConnectionString);

        public MealMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        public async Task<System.Tuple<int, string>> CreateorUpdateMealMaster(MealMaster mealMaster)
        {
            int statusCode = 0;
            string msg = string.Empty;

            try
            {
                string statuscode = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pMealMasterAddUpdate]",System.Data.CommandType.StoredProcedure,
                                       clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, mealMaster.Id),
                                       clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, mealMaster.Code),
                                       clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, mealMaster.Name),
                                       clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, mealMaster.IsObsolete.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, mealMaster.OrgId.ToString()),
                                       clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, mealMaster.StoreLocationId),
                                       clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, mealMaster.CreatedUserId.ToString()),
                                       clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, mealMaster.UpdatedUserId.ToString()));


                // Convert.ToInt32 turns a null scalar into 0, which falls through to "Error in
                // Saving". A value that is not numeric throws and ends in the catch with
                // statusCode still 0.
                statusCode = Convert.ToInt32(statuscode);
                // Any positive value counts as success. The codes -101, -102 and -103 each get
                // their own message, and every other value, zero included, is reported as a save
                // error.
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
                // The exception is not rethrown, so a database failure reaches the caller as (0,
                // this message) rather than as an exception.
                msg = "Something went wrong, Please contact to administrator";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, msg);
        }

        public async Task<System.Tuple<int, string>> DeleteMealMaster(int Id, int OrgId, int StorelocationId)
        {
            int statusCode = 0;
            string msg = string.Empty;
            try
            {
                string statuscode = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pMealMasterDelete]",System.Data.CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Id),
                                           clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId),
                                           clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StorelocationId));

                statusCode = Convert.ToInt32(statuscode);

                // Uses the same scheme as the save path, but only -101 is singled out. For
                // example, a scalar of "-101" returns (-101, "No record found!!!"), and 0 returns
                // "Error in Deleting".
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


        public async Task<MealMaster> GetMealMasterDetail(int Id, int OrgId, int StorelocationId)
        {
            MealMaster mealMaster = new MealMaster();
            try
            {
                // FirstOrDefault keeps only the first row and gives null when the procedure
                // returns none, replacing the empty MealMaster created above.
                mealMaster = (await clConnObj.ExecuteSQLAsync<MealMaster>("sSupport.pMealMasterDetailGet", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Id),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StorelocationId))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return mealMaster;
        }

        public async Task<List<MealMaster>> GetMealMasterList(MealMaster mealMaster)
        {
            List<MealMaster> clsMealMaster = new List<MealMaster>();
            string spName = "[sSupport].[pMealMasterListGet]";

            try
            {
                // Null Code or Name filters are sent as empty strings, so these parameters always
                // carry a value. OrgId is cast to int before it is passed.
                clsMealMaster = (await clConnObj.ExecuteSQLAsync<MealMaster>(spName,System.Data.CommandType.StoredProcedure,
                                  clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, mealMaster.Code ?? ""),
                                  clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, mealMaster.Name ?? ""),
                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, (int)mealMaster.OrgId),
                                  clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, mealMaster.StoreLocationId))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return clsMealMaster;
        }
    }
}
