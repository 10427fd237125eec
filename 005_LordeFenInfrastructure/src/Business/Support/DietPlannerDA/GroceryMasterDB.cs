/*
 * Lists, saves and deletes grocery records through sSupport stored procedures, and lists food
 * groups as id and title pairs. The food group list is the only query given as SQL text, and it
 * takes the organisation from SecuritySession.UserProfile rather than from an argument. The other
 * methods pass fields of a GroceryMaster, or plain ids, as parameters through a clConn built per
 * access from the injected connection-string options. Lists come back wrapped in a
 * GroceryMasterList, saves return the scalar id or 0 on failure, and deletes return the parsed
 * scalar.
 */
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.DietPlannerDA
{
    #region GroceryMasterDB Class
    /*
        * Description  : Contains methods related to Groceries database
        */
    public class GroceryMasterDB
    {
        #region Context access methods
        /// <summary>
        /// Used to create conection string
        /// </summary> 
        /// <param name="_strConnectionString"></param> 
        /// <param name="_appSettingProperties"></param>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public GroceryMasterDB(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Options.IOptions<AppSettings> _appSettingProperties)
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
        /// Used to get FoodGroupNameList
        /// </summary>
        /// <returns></returns>
        public async Task<List<CommonIDTitle<int, string>>> GetFoodGroupList()
        {
            try
            {
                // Name is aliased as Title so rows map onto CommonIDTitle<int, string>. Rows are
                // limited to the OrgId of SecuritySession.UserProfile.
                string commandText = "Select Id,Name as Title from sSupport.tFoodGroupMaster where OrgId=@rOrgId ";
                return (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(commandText, CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                // A failure is logged and rethrown, so callers never receive a partial list.
                Log.Error(ex, ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Used to get GroceryList
        /// </summary>
        /// <param name="GroceryMasterEntity"></param>
        /// <returns></returns>
        public async Task<GroceryMasterList> GetGroceryList(GroceryMaster GroceryMasterEntity)
        {
            // Both lists start empty, so a call that returns no rows still yields a wrapper with
            // an empty GroceryMasterListOut.
            GroceryMasterList groceryMasterList = new GroceryMasterList();
            List<GroceryMaster> GroceryMasterEntityList = new List<GroceryMaster>();
            try
            {

                // Null Code and Name are sent as empty strings; FoodGroupId is passed as it is,
                // without ToString.
                IEnumerable<GroceryMaster> groceryMasterListOutt = (await clConnObj.ExecuteSQLAsync<GroceryMaster>("[sSupport].[pGroceryMasterListGet]", CommandType.StoredProcedure
                    , new[] { clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,GroceryMasterEntity.Code??""),
                     clConnObj.GetSqlParam("@rName",SqlDbType.VarChar,GroceryMasterEntity.Name??""),
                      clConnObj.GetSqlParam("@rFoodGroupId",SqlDbType.Int,GroceryMasterEntity.FoodGroupId),
                      clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,GroceryMasterEntity.StoreLocationId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,GroceryMasterEntity.OrgId.ToString()),
               clConnObj.GetSqlParam("@rId",SqlDbType.Int,GroceryMasterEntity.Id.ToString())}));

                GroceryMasterEntityList = groceryMasterListOutt.ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown to the caller.
                Log.Error(ex, ex.Message);
                throw;
            }
            groceryMasterList.GroceryMasterListOut = GroceryMasterEntityList;
            return groceryMasterList;
        }

        /// <summary>
        /// Used to Create Or Update Grocery
        /// </summary>
        /// <param name="GroceryMasterEntity"></param>
        /// <returns></returns>
        public async Task<long> CreateorUpdateGrocery(GroceryMaster GroceryMasterEntity)
        {
            GroceryMasterList groceryMasterList = new GroceryMasterList();
            List<GroceryMaster> GroceryMasterEntityList = new List<GroceryMaster>();
            long id = 0;
            try
            {
                // pGroceryMasterAddUpdate returns the id as a scalar, and Id is sent as a
                // parameter as well. The same CreatedUserId value fills both the created and the
                // updated user parameters.
                var resGroceryMaster = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pGroceryMasterAddUpdate]", CommandType.StoredProcedure, new[] {
                 clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,GroceryMasterEntity.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,GroceryMasterEntity.Code),
                  clConnObj.GetSqlParam("@rName",SqlDbType.VarChar,GroceryMasterEntity.Name),
                    clConnObj.GetSqlParam("@rFoodGroupId",SqlDbType.VarChar,GroceryMasterEntity.FoodGroupId),
                     clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,GroceryMasterEntity.IsObsolete.ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,GroceryMasterEntity.CreatedUserId.ToString()),
                      clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,GroceryMasterEntity.CreatedUserId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,GroceryMasterEntity.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rId",SqlDbType.Int,GroceryMasterEntity.Id.ToString()),

                });
                // A null scalar converts to 0. Any exception, including a non-numeric scalar, is
                // logged in the catch and leaves id at 0.
                id = Convert.ToInt64(resGroceryMaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return id;
            }
            return id;
        }
        /// <summary>
        /// Used to Delete Record by Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<int> DeleteRecord(int id, Int16 OrgId, long StoreLocationId)
        {
            int returnVal = 0;
            try
            {
                // StoreLocationId arrives as long here but is sent as an Int parameter from its
                // ToString text.
                string val = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pGroceryMasterDelete]", CommandType.StoredProcedure, new[] {
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,OrgId.ToString()),
                         clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,id.ToString())
                    });

                // Int32.Parse throws on a null or non-numeric result, which is logged and rethrown
                // to the caller.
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
