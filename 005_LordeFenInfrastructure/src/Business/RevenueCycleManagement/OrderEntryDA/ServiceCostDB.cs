/*
 * Stores and lists service costs through two bracket-quoted stored procedures in the sOrderEntry
 * schema. A cost is keyed by org, store location, main type, consumer category and consumer type.
 * Creation passes the item's own Id and ServiceId along with these keys and returns the
 * procedure's scalar as an int. The listing widens its short arguments to strings and maps the
 * ServiceCostId and Title columns onto ServiceItem's Id and Name through customMapper.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class ServiceCostDB
    {
        /// <summary>
        /// Connection settings used to build each clConn instance.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _CreateServiceCost = "[sOrderEntry].[pServiceCostAdd]";
        private const string _GetServiceCost = "[sOrderEntry].[pServiceCostGet]";
        public ServiceCostDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read creates a new clConn from the stored options.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Saves one service cost row and returns the procedure's scalar converted to an int. An
        /// exception is logged and rethrown.
        /// </summary>
        public int CreateServiceCost(int StoreLocationId, int OrgId, ServiceItem serviceItemObject)
        {
            int i = 0;
            try
            {
                // ServiceCost is sent as Decimal text produced by ToString. The store location and
                // org come from the arguments, not from serviceItemObject.
                i = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateServiceCost, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, serviceItemObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rServiceId", SqlDbType.Int, serviceItemObject.ServiceId.ToString()),                    
                    clConnObj.GetSqlParam("@rServiceCost", SqlDbType.Decimal, serviceItemObject.ServiceCost.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, serviceItemObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rConsumerCategoryId", SqlDbType.Int, serviceItemObject.ConsumerCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rConsumerTypeId", SqlDbType.Int, serviceItemObject.ConsumerTypeId.ToString())
                }));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return i;
        }

        /// <summary>
        /// Lists service costs for a store location and org, filtered by main type, consumer
        /// category, consumer type and two area type ids. The short arguments are sent as Int
        /// parameters.
        /// </summary>
        public List<ServiceItem> GetServiceCost(int StoreLocationId, int OrgId, short MainTypeId, short ConsumerCategoryId, int ConsumerTypeId, short AreaTypeId1, short AreaTypeId2)
        {
            var _item1 = new List<ServiceItem>();
            try
            {
                // Pairs the procedure's ServiceCostId and Title names with ServiceItem's Id and
                // Name.
                Dictionary<string, string> testar = new Dictionary<string, string>
                {
                    { "ServiceCostId", "Id" },
                    {"Title","Name" }
                };

                clConnObj.customMapper<ServiceItem>(testar);

                // The parameters are given by name, so their order here, with AreaTypeId2 before
                // AreaTypeId1, does not decide which value each one carries.
                _item1 = clConnObj.ExecuteSQL<ServiceItem>(_GetServiceCost, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rAreaTypeId2", SqlDbType.Int, AreaTypeId2.ToString()),
                    clConnObj.GetSqlParam("@rAreaTypeId1", SqlDbType.Int, AreaTypeId1.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rConsumerCategoryId", SqlDbType.Int, ConsumerCategoryId.ToString()),
                    clConnObj.GetSqlParam("@rConsumerTypeId", SqlDbType.Int, ConsumerTypeId.ToString())
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            // Returns the mapped rows, or the empty list created above if nothing replaced it.
            return _item1;
        }
    }
}
