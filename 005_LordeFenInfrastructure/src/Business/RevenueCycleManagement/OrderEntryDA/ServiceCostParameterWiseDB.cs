/*
 * Stores and reads per-parameter service costs through two stored procedures in the sOrderEntry
 * schema. Both public methods get a fresh clConn from clConnObj and turn every argument into its
 * ToString() text for GetSqlParam, with an explicit SqlDbType. They then pass the procedure name
 * and parameter array to ExecuteSQLScalar or ExecuteSQL. CreateServiceCost returns the procedure's
 * scalar as an int, while GetServiceCost registers a column-to-property map and returns the rows
 * as ServiceItemParameterWise objects. Failures are logged with Serilog and rethrown, so callers
 * see the original exception.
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
    public class ServiceCostParameterWiseDB
    {
        /// <summary>
        /// Injected connection settings and the only state this class keeps; clConnObj reads them
        /// each time it builds a connection helper.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Schema-qualified, bracketed procedure names: CreateServiceCost runs the add procedure
        /// and GetServiceCost the get procedure.
        /// </summary>
        const string _CreateServiceCost = "[sOrderEntry].[pServiceCostParameterAdd]";
        const string _GetServiceCost = "[sOrderEntry].[pServiceCostParameterGet]";

        public ServiceCostParameterWiseDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on every access, so each GetSqlParam, customMapper and Execute call
        /// below works on its own instance and nothing is cached between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #region Insert Service Cost Parameter Wise
        /// <summary>
        /// Store location and organisation come from the arguments. The row's Id, source type and
        /// source id, cost, main type and consumer category and type ids come from
        /// ServiceItemParameterWiseObject.
        /// </summary>
        public int CreateServiceCost(int StoreLocationId, int OrgId, ServiceItemParameterWise ServiceItemParameterWiseObject)
        {
            // Returned only when the call succeeds; after an exception the catch rethrows, so this
            // 0 never reaches a caller as a failure signal.
            int ServiceCostId = 0;
            try
            {
                // Each value is sent as text with the SqlDbType naming its target type, e.g. OrgId
                // 7 becomes "7" typed Int. Convert.ToInt32 turns the returned scalar into the
                // result, and a null scalar gives 0.
                ServiceCostId = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateServiceCost,
                                                                                     new SqlParameter[] {
                                                                                                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                                                                                               clConnObj.GetSqlParam("@rId", SqlDbType.Int, ServiceItemParameterWiseObject.Id.ToString()),
                                                                                                               clConnObj.GetSqlParam("@ServiceSourceTypeId", SqlDbType.Int, ServiceItemParameterWiseObject.ServiceSourceTypeId.ToString()),
                                                                                                               clConnObj.GetSqlParam("@ServiceSourceId", SqlDbType.Int, ServiceItemParameterWiseObject.ServiceSourceId.ToString()),
                                                                                                               clConnObj.GetSqlParam("@rServiceCost", SqlDbType.Decimal, ServiceItemParameterWiseObject.ServiceCost.ToString()),
                                                                                                               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                                                                               clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ServiceItemParameterWiseObject.MainTypeId.ToString()),
                                                                                                               clConnObj.GetSqlParam("@rConsumerCategoryId", SqlDbType.Int, ServiceItemParameterWiseObject.ConsumerCategoryId.ToString()),
                                                                                                               clConnObj.GetSqlParam("@rConsumerTypeId", SqlDbType.Int, ServiceItemParameterWiseObject.ConsumerTypeId.ToString())
                                                                                                            }
                                                                                     ));


            }
            catch (Exception Ex)
            {
                // Logs with the exception attached, then rethrows with a bare throw so the
                // original stack trace reaches the caller.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return ServiceCostId;
        }
        #endregion

        #region Get Service Cost Parameter Wise


        /// <summary>
        /// Filters costs by organisation, store location, main type, consumer category and type,
        /// two area type ids and a test id. The short arguments go out as Int parameters and TestId
        /// goes out as BigInt.
        /// </summary>
        public List<ServiceItemParameterWise> GetServiceCost(int StoreLocationId, int OrgId, short MainTypeId, short ConsumerCategoryId
                                                                 , int ConsumerTypeId, short AreaTypeId1,short AreaTypeId2, long TestId)
        {
            // Only a placeholder: a successful ExecuteSQL call replaces it, and a failed one
            // rethrows before the return.
            List<ServiceItemParameterWise> lstServiceItemParameterWise = new List<ServiceItemParameterWise>();
            try
            {
                // Keys are result column names and values are ServiceItemParameterWise property
                // names, so a ServiceCostId column fills Id and a Title column fills Name.
                Dictionary<string, string> propertyMap = new Dictionary<string, string>
                {
                    {"ServiceCostId","Id" },
                    {"Title","Name" }
                };
                // Registered before ExecuteSQL so the pairing is in place when the rows are read.
                clConnObj.customMapper<ServiceItemParameterWise>(propertyMap);

                // The parameter array lists names in a different order from the method's
                // arguments; each value is tied to its parameter by the name given to GetSqlParam.
                lstServiceItemParameterWise = clConnObj.ExecuteSQL<ServiceItemParameterWise>(_GetServiceCost,
                                                                                 new SqlParameter[] {
                                                                                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rTestId", SqlDbType.BigInt, TestId.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rAreaTypeId2", SqlDbType.Int, AreaTypeId2.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rAreaTypeId1", SqlDbType.Int, AreaTypeId1.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,MainTypeId.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rConsumerCategoryId", SqlDbType.Int,ConsumerCategoryId.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rConsumerTypeId",SqlDbType.Int,ConsumerTypeId.ToString()),
                                                                                                        }
                                                                                 );
            }
            catch (Exception Ex)
            {
                // Same log-and-rethrow pattern as CreateServiceCost.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return lstServiceItemParameterWise;
        }


        #endregion
    }
}
