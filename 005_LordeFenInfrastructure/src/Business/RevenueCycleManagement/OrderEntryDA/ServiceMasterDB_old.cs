/*
 * Reads and writes Service rows through the service master procedures in sOrderEntry;
 * ServiceItemMasterDB also calls the get procedure. Create and modify send the Code and Title
 * strings directly, take the acting user's id from a separate argument, and discard the scalar the
 * procedure returns. Lookups pass code and title to the get procedure and return either every
 * matching row or only the first one as an existence check. Deletion uses the shared
 * record-removal procedure with the tServiceMaster table name. Each method logs and rethrows on
 * failure.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using System.Data;
using LordeFen.Core;
using Serilog;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class ServiceMasterDB_old
    {
        
        /// <summary>
        /// Injected connection settings; clConnObj reads them each time it builds a clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        const string _ServiceMasterAdd = "sOrderEntry.pServiceMasterAdd";
        const string _ServiceMasterGet = "sOrderEntry.pServiceMasterGet";
        const string _ServiceMasterModify = "sOrderEntry.pServiceMasterModify";

        public ServiceMasterDB_old(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn per access, as in the other data classes here.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #region Create Service
        /// <summary>
        /// Inserts a service with its code, title and category and records logedInUser as creator.
        /// Code and Title are passed as they are, so a null string reaches GetSqlParam unchanged
        /// instead of throwing as a ToString() call would. The scalar result is discarded, so
        /// callers get no new id.
        /// </summary>
        public void CreateService(Service service, long logedInUser)

        {
            try
            {
                clConnObj.ExecuteSQLScalar(_ServiceMasterAdd,
                                            new SqlParameter[]  {
                                                                    clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,service.Code),
                                                                    clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,service.Title),
                                                                    clConnObj.GetSqlParam("@rServiceCategoryId",SqlDbType.Int,service.ServiceCategoryId.ToString()),
                                                                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,logedInUser.ToString())
                                                                    });
            }
            catch (Exception Ex)
            {
                // Logs and rethrows, so a failed insert surfaces as the original exception.
                Log.Error(Ex, Ex.Message);
                throw;
            }
        }

        #endregion

        #region Get Service Item
        /// <summary>
        /// Returns every Service row the get procedure yields for this code and title. Unlike
        /// ServiceItemMasterDB's list methods, it registers no customMapper first.
        /// </summary>
        public List<Service> GetServiceRecords(string serviceCode, string serviceTitle)
        {
            List<Service> lstServices = new List<Service>();
            try
            {
                // On success the procedure's rows replace the empty list created above.
                lstServices = clConnObj.ExecuteSQL<Service>(_ServiceMasterGet,
                                            new SqlParameter[]  {
                                                                    clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,serviceCode),
                                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,serviceTitle)
                                                                    });
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return lstServices;
        }
        #endregion

        #region Update Service Item
        /// <summary>
        /// Updates the service with service.Id and records logedInUser as updater. Like
        /// CreateService, it ignores the procedure's scalar, so callers cannot tell from the return
        /// whether a row changed.
        /// </summary>
        public void ModifyService(Service service, long logedInUser)
        {
            
            try
            {
                clConnObj.ExecuteSQLScalar(_ServiceMasterModify,
                                            new SqlParameter[]  {
                                                                   

                                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, service.Id.ToString()),
                                                                    clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,service.Code),
                                                                    clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,service.Title),
                                                                    clConnObj.GetSqlParam("@rServiceCategoryId",SqlDbType.Int,service.ServiceCategoryId.ToString()),
                                                                    clConnObj.GetSqlParam("@rUpdatedUserID",SqlDbType.BigInt,logedInUser.ToString())
                                                                   });
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                throw;
            }
        }
        #endregion

        #region Check If Service Exists
        /// <summary>
        /// Looks up a service with the same code and title and keeps only the first row of the get
        /// procedure's result.
        /// </summary>
        public Service ServiceExists(Service service)
        {
            Service serviceItem = new Service();
            try
            {
                // When no row matches, FirstOrDefault yields the default (null for a class type),
                // which replaces the new Service() created above. Callers should therefore test
                // for null rather than for an empty object.
                serviceItem = clConnObj.ExecuteSQL<Service>(_ServiceMasterGet,
                                                                                new SqlParameter[] {                                                                                                        
                                                                                                        clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,service.Code),
                                                                                                        clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar ,service.Title)                                                                                                      
                                                                                }).FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return serviceItem;
            
        }
        #endregion

        #region Delete Service Item
        /// <summary>
        /// Makes the same removal call as ServiceItemMasterDB.DeleteRecord: the id plus the
        /// sOrderEntry.tServiceMaster table name. Returns the scalar as an int.
        /// </summary>
        public int DeleteRecord(int id)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(clConnObj.ExecuteSQLScalar("sCommon.pRecordRemove",
                                                                                    new SqlParameter[] {
                                                                                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sOrderEntry.tServiceMaster")
                                                }));
            }
            catch (Exception Ex)
            {
                // Same log-and-rethrow handling as the other methods in this class.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return Result;
        }
        #endregion
    }
}
