/*
 * Manages which stock items a service consumes at a store location, and in what quantity, through
 * four sOrderEntry procedures. Writes send ids and the consumption quantity as text via
 * GetSqlParam and read back a scalar converted to int. Reads register a column-to-property map for
 * ServiceItem and return rows from ExecuteSQL. A setup line is removed by the combination of
 * service, store location and stock item rather than by a single id. All methods log failures with
 * Serilog and rethrow them.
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
    public class ServiceItemSetupDB
    {
        /// <summary>
        /// Injected connection settings, passed to every clConn built by clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// One procedure per public method: add, get, remove and the master list.
        /// </summary>
        const string _CreateServiceItemSetup = "[sOrderEntry].[pServiceItemSetupAdd]";
        const string _GetServiceItemSetup = "[sOrderEntry].[pServiceItemSetupGet]";
        const string _RecordRemove = "[sOrderEntry].[pServiceItemRemove]";
        const string _GetServiceItemSetupmaster = "[sOrderEntry].[pServiceItemSetupmasterGet]";


        public ServiceItemSetupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn per access; no connection helper is held between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #region Create Service Item setup

        /// <summary>
        /// Adds one stock-item line to a service's setup for the given store location and
        /// organisation. Id, ServiceId, StockItemId and the quantity come from serviceItemObject.
        /// Returns the procedure's scalar as an int, or 0 if the scalar is null.
        /// </summary>
        public int CreateServiceItemSetup(int StoreLocationId, int OrgId, ServiceItem serviceItemObject)

        {
            int ServiceItemSetupId = 0;
            try
            {
                // The property ItemConsumptionQunatity feeds @rItemConsumptionQuantity as decimal
                // text. GetServiceItemSetup maps the ItemConsumptionQuantity column back to that
                // property on read.
                ServiceItemSetupId = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateServiceItemSetup,
                                                                                     new SqlParameter[] {
                                                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, serviceItemObject.Id.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rServiceId", SqlDbType.Int, serviceItemObject.ServiceId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rItemConsumptionQuantity", SqlDbType.Decimal, serviceItemObject.ItemConsumptionQunatity.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, serviceItemObject.StockItemId.ToString())


                                                                                }
                                                                                     ));
            }
            catch (Exception Ex)
            {
                // Logs and rethrows, so the 0 default is not returned on failure.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return ServiceItemSetupId;
        }

        #endregion

        #region Get Service Item Setup
        /// <summary>
        /// Lists the setup lines of one service at one store location.
        /// </summary>
        public List<ServiceItem> GetServiceItemSetup(int StoreLocationId,int ServiceId)
        {
            List<ServiceItem> lstServiceItemSetup = new List<ServiceItem>();
            try
            {
                // The key is the result column and the value is the ServiceItem property it fills,
                // so the quantity column lands on ItemConsumptionQunatity.
                Dictionary<string, string> propertyMap = new Dictionary<string, string>
                {
                    {"ItemConsumptionQuantity","ItemConsumptionQunatity" }
                };
                clConnObj.customMapper<ServiceItem>(propertyMap);

                // On success the procedure's rows replace the empty list created above.
                lstServiceItemSetup = clConnObj.ExecuteSQL<ServiceItem>(_GetServiceItemSetup,
                                                                                 new SqlParameter[] {
                                                                                                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                     clConnObj.GetSqlParam("@rServiceId", SqlDbType.Int, ServiceId.ToString())

                                                                                }
                                                                                 );

            }

            catch (Exception Ex)
            {
                // Same log-and-rethrow handling as the add method.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return lstServiceItemSetup;
        }
        #endregion

        #region RecordRemove
        /// <summary>
        /// Callers must pass StoreLocationId, StockItemId, ServiceId in that order. All three are
        /// plain ints, so swapping two arguments still compiles but matches a different setup line.
        /// </summary>
        public int DeleteRecord(int StoreLocationId, int StockItemId,int ServiceId)
        {
            
            int Result = 0;
            try
            {
                // Each id is bound by parameter name, and the procedure's scalar is returned as an
                // int.
                Result = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_RecordRemove,
                                                                                    new SqlParameter[] {
                                                                                                            clConnObj.GetSqlParam("@rServiceId", SqlDbType.Int, ServiceId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, StockItemId.ToString())
                                                }));
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return Result;
        }

        #endregion

        #region Get Service Item Setup Master
        /// <summary>
        /// Lists setup master rows for a store location and organisation. ServiceCostId fills Id
        /// and Title fills Name, the same map ServiceCostParameterWiseDB.GetServiceCost uses.
        /// </summary>
        public List<ServiceItem> ServiceItemSetupmasterGet(int StoreLocationId,int OrgId)
        {
            List<ServiceItem> lstServiceItemSetup = new List<ServiceItem>();
            try
            {
                Dictionary<string, string> propertyMap = new Dictionary<string, string>
                {
                    {"ServiceCostId","Id" },
                    {"Title","Name" }
                };
                clConnObj.customMapper<ServiceItem>(propertyMap);

                lstServiceItemSetup = clConnObj.ExecuteSQL<ServiceItem>(_GetServiceItemSetupmaster,
                                                                                 new SqlParameter[] {
                                                                                                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                                                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())

                                                                                }
                                                                                 );

            }

            catch (Exception Ex)
            {
                // Logs and rethrows; the empty list is returned only when the query succeeds.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return lstServiceItemSetup;
        }
        #endregion
    }
}
