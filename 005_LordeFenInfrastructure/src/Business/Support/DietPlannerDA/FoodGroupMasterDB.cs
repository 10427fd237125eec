/*
 * Lists, saves and deletes food group records through sSupport stored procedures, using
 * GroceryMaster as the record type with its Name sent as the title. Each database call goes
 * through a clConn built from the injected connection-string options. Lists come back wrapped in a
 * GroceryMasterList, a save returns the id from the procedure's scalar, and a delete returns the
 * parsed scalar. Save failures are logged and yield 0; list and delete failures are logged and
 * rethrown.
 */
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.DietPlannerDA
{

    #region FoodGroupMasterBAL Class
    /*
        * Description  : Contains methods related to Food Groups database
        */
    public class FoodGroupMasterDB
    {
        #region Context access methods
        /// <summary>
        /// Used to create conection string
        /// </summary> 
        /// <param name="_strConnectionString"></param> 
        /// <param name="_appSettingProperties"></param> 
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public FoodGroupMasterDB(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Options.IOptions<AppSettings> _appSettingProperties)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access creates a new clConn from the stored options.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        #endregion
        /// <summary>
        /// Used to get Food Group List 
        /// </summary>
        /// <param name="FoodGroupMasterEntity"></param>
        /// <returns></returns>

        public async Task<GroceryMasterList> GetFoodGroupList(GroceryMaster FoodGroupMasterEntity)
        {
            // The rows are returned inside GroceryMasterListOut, the same wrapper
            // GroceryMasterDB.GetGroceryList returns.
            GroceryMasterList foodGroupEntityList = new GroceryMasterList();
            List<GroceryMaster> foodGroupMasterEntityListOut = new List<GroceryMaster>();
            try
            {

                // Code and Name are passed without the ?? "" used in the diet plan getters; the
                // entity's Name is what goes into @rTitle.
                foodGroupMasterEntityListOut = (await clConnObj.ExecuteSQLAsync<GroceryMaster>("[sSupport].[pFoodGroupMasterListGet]", CommandType.StoredProcedure, new[] {
                         clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,FoodGroupMasterEntity.Code),
                         clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,FoodGroupMasterEntity.Name),
                         clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,FoodGroupMasterEntity.StoreLocationId.ToString()),
                         clConnObj.GetSqlParam("@rId",SqlDbType.Int,FoodGroupMasterEntity.Id.ToString())
            })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the exception is logged and rethrown to the caller.
                throw;
            }
            foodGroupEntityList.GroceryMasterListOut = foodGroupMasterEntityListOut;
            return foodGroupEntityList;
        }

        /// <summary>
        /// Used to Create Or Update Food Group
        /// </summary>
        /// <param name="FoodGroupMasterEntity"></param>
        /// <returns></returns>
        public async Task<long> CreateorUpdateFoodGroup(GroceryMaster FoodGroupMasterEntity)
        {
            long Result = 0;
            long id = 0;
            try
            {
                // The scalar from pFoodGroupMasterAddUpdate, which also receives the record Id, is
                // taken as the resulting id.
                var resFoodGroupMaster = await clConnObj.ExecuteSQLScalarAsync("sSupport.pFoodGroupMasterAddUpdate", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,FoodGroupMasterEntity.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,FoodGroupMasterEntity.Code),
                      clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,FoodGroupMasterEntity.Name),
                     clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,FoodGroupMasterEntity.IsObsolete.ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,FoodGroupMasterEntity.CreatedUserId.ToString()),
                      clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,FoodGroupMasterEntity.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rId",SqlDbType.Int,FoodGroupMasterEntity.Id.ToString()),

                });
                // Convert.ToInt64 turns a null scalar into 0; a non-numeric one throws and is
                // caught below.
                id = Convert.ToInt64(resFoodGroupMaster);
                Result = id;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Result is set only after a successful conversion, so any failure returns 0.
                return Result;
            }
            return Result;
        }

        /// <summary>
        /// Used to Delete Record by Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<int> DeleteRecord(int id, Int16 OrgId, int StoreLocationId)
        {
            int returnVal = 0;
            try
            {
                // The delete procedure receives OrgId, Id and StoreLocationId, and its scalar
                // comes back as a string.
                string val = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pFoodGroupMasterDelete]", CommandType.StoredProcedure, new[] {
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,id.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreLocationId.ToString())
                    });

                // Unlike Convert in the save path, Int32.Parse throws on a null or non-numeric
                // scalar, so such a result reaches the caller as an exception after logging.
                returnVal = Int32.Parse(val);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return returnVal;
        }


    }
    #endregion

}
