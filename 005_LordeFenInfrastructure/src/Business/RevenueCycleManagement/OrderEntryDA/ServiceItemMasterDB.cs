/*
 * Creates, updates, searches and removes service item rows through stored procedures, mapping
 * ServiceItem fields to named SQL parameters. Each method gets a new clConn from clConnObj and
 * builds its parameter array with GetSqlParam from string values. Writes go through
 * ExecuteSQLScalar and lists through ExecuteSQL. The two search methods run the same list
 * procedure with different filters: one is paged by start index and page size, the other is
 * narrowed by service item type and category. Deletion goes through a shared removal procedure
 * that is given this table's name, and every method logs and rethrows on failure.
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
    public class ServiceItemMasterDB
    {
        /// <summary>
        /// Injected connection settings; clConnObj hands them to each new clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Create and update use separate procedures, while both list methods share
        /// pServiceMasterGet.
        /// </summary>
        const string _CreateServiceItem = "sOrderEntry.pServiceItemMasterAdd";
        const string _UpdateServiceItem = "sOrderEntry.pServiceItemMasterModify";
        const string _GetServiceItemList = "sOrderEntry.pServiceMasterGet";


        public ServiceItemMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn per access, so the mapper call and the query in the list methods run on
        /// separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #region Create Service Item
        public int CreateServiceItem(ServiceItem serviceItemObject)

        {
            // Returned only after a successful call; the catch rethrows, so 0 here is not a
            // failure code.
            int ServiceItemId = 0;
            try
            {
                // A ServiceCategoryId of 0 or below is sent as null instead of its number, e.g. 0
                // and -1 both become null while 4 becomes "4". IsOutSource goes as "True" or
                // "False" under SqlDbType.Bit, and the creating user goes as BigInt.
                ServiceItemId = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateServiceItem,
                                                                                     new SqlParameter[] {
                                                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, serviceItemObject.OrgId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, serviceItemObject.Code.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, serviceItemObject.Name.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rServiceItemTypeId", SqlDbType.Int, serviceItemObject.ServiceItemTypeId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rServiceCategoryId", SqlDbType.Int, serviceItemObject.ServiceCategoryId <=0 ? null : serviceItemObject.ServiceCategoryId.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rIsOutSource", SqlDbType.Bit, serviceItemObject.IsOutSource.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rStandardPrice", SqlDbType.Decimal, serviceItemObject.StandardPrice.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, serviceItemObject.CreatedBy.ToString()),

                                                                                }
                                                                                     ));
            }
            catch (Exception Ex)
            {
                // Logs and rethrows, so the caller handles the failure.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return ServiceItemId;
        }

        #endregion

        #region Update Service Item
        /// <summary>
        /// Updates the row with serviceItemObject.Id using the same fields as create plus
        /// IsObsolete, and records UpdatedBy instead of CreatedBy. OrgId is not sent, and the
        /// procedure's scalar comes back as an int.
        /// </summary>
        public int UpdateServiceItem(ServiceItem serviceItemObject)
        {
            // Holds the converted scalar. The same rule applies as in create: a ServiceCategoryId
            // of 0 or below goes out as null.
            int Result = 0;
            try
            {
                // @rId is the service item's own Id, the row the procedure updates.
                Result = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_UpdateServiceItem,
                                                                                    new SqlParameter[] {
                                                                                                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, serviceItemObject.Id.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, serviceItemObject.Code.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, serviceItemObject.Name.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rServiceItemTypeId", SqlDbType.Int, serviceItemObject.ServiceItemTypeId.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rServiceCategoryId", SqlDbType.Int, serviceItemObject.ServiceCategoryId <=0 ? null : serviceItemObject.ServiceCategoryId.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rIsOutSource", SqlDbType.Bit, serviceItemObject.IsOutSource.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,serviceItemObject.IsObsolete.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rStandardPrice", SqlDbType.Decimal, serviceItemObject.StandardPrice.ToString()),
                                                    	                                                   clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, serviceItemObject.UpdatedBy.ToString()),

                                                }));
            }
            catch (Exception Ex)
            {
                // Same log-and-rethrow handling as CreateServiceItem.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return Result;
        }
        #endregion

        #region Get Service Item List
        /// <summary>
        /// Searches service items by code and name, sending IsWildCardSearch as a Bit flag.
        /// StartIndex and PageSize from serviceItemObject select which page of matches the
        /// procedure returns.
        /// </summary>
        public List<ServiceItem> GetServiceItemList(ServiceItem serviceItemObject,bool IsWildCardSearch)
        {
            List<ServiceItem> lstServiceItemParameters = new List<ServiceItem>();
            try
            {
                // The Title column fills ServiceItem.Name, the same pairing CreateServiceItem uses
                // when it sends Name as @rTitle.
                Dictionary<string, string> propertyMap = new Dictionary<string, string>
                {
                    {"Title","Name" }
                };
                // Registered before the query so the Title-to-Name pairing is set when the rows
                // are read.
                clConnObj.customMapper<ServiceItem>(propertyMap);

                // Code and Name are passed through ToString(), so a null reference in either
                // throws before the query. On success the returned list replaces the empty one
                // above.
                lstServiceItemParameters = clConnObj.ExecuteSQL<ServiceItem>(_GetServiceItemList,
                                                                                 new SqlParameter[] {
                                                                                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, serviceItemObject.OrgId.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, serviceItemObject.Code.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, serviceItemObject.Name.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rIsWildCardSearch",SqlDbType.Bit,IsWildCardSearch.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rStartIndex",SqlDbType.Int,serviceItemObject.StartIndex.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rPageSize",SqlDbType.Int,serviceItemObject.PageSize.ToString())

                                                                                }
                                                                                 );
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return lstServiceItemParameters;
        }


        #endregion

        #region Delete Service Item
        /// <summary>
        /// Removes a service item by id through the shared sCommon.pRecordRemove procedure, which
        /// receives the table name as a parameter. ServiceMasterDB_old.DeleteRecord sends the
        /// identical pair.
        /// </summary>
        public int DeleteRecord(int id)
        {

            int Result = 0;
            try
            {
                // The table name is fixed, so this method can only target rows in
                // sOrderEntry.tServiceMaster. The procedure's scalar is converted to int and
                // returned.
                Result = Convert.ToInt32(clConnObj.ExecuteSQLScalar("sCommon.pRecordRemove",
                                                                                    new SqlParameter[] {
                                                                                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                                                                                                            clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sOrderEntry.tServiceMaster")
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

        #region Get Service Item List Enquiry
        /// <summary>
        /// Uses the same procedure and Title-to-Name map as GetServiceItemList. It sends
        /// ServiceItemTypeId and ServiceCategoryId filters instead of StartIndex and PageSize.
        /// </summary>
        public List<ServiceItem> GetServiceItemListForEnquiry(ServiceItem serviceItemObject, bool IsWildCardSearch)
        {
            List<ServiceItem> lstServiceItemParameters = new List<ServiceItem>();
            try
            {
                Dictionary<string, string> propertyMap = new Dictionary<string, string>
                {
                    {"Title","Name" }
                };
                clConnObj.customMapper<ServiceItem>(propertyMap);

                // Unlike the create and update paths, a ServiceCategoryId of 0 is sent here as
                // "0", not null.
                lstServiceItemParameters = clConnObj.ExecuteSQL<ServiceItem>(_GetServiceItemList,
                                                                                 new SqlParameter[] {
                                                                                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, serviceItemObject.OrgId.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, serviceItemObject.Code.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, serviceItemObject.Name.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rServiceItemType", SqlDbType.Int, serviceItemObject.ServiceItemTypeId.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rServiceCategoryId", SqlDbType.Int, serviceItemObject.ServiceCategoryId.ToString())

                                                                                }
                                                                                 );
            }
            catch (Exception Ex)
            {
                // Same log-and-rethrow handling as the other methods.
                Log.Error(Ex, Ex.Message);
                throw;
            }
            return lstServiceItemParameters;
        }


        #endregion
    }
}
