/*
 * Create, read, update and delete for service category records. They go through sOrderEntry
 * sub-group stored procedures and a shared sCommon removal procedure.
 * ServiceCategory.ServiceItemType is written as @rServiceMainGroupId. The read pairs column names
 * with ServiceCategory properties through customMapper and then runs the query asynchronously.
 * Create and modify return 1 once the call completes, so a failure shows up only as the rethrown
 * exception, while delete returns the count the procedure yields.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class ServiceCategoryMasterDB
    {
        /// <summary>
        /// Connection settings used to build each clConn instance.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _ServiceCategoryMasterAdd = "sOrderEntry.pServiceSubGroupMasterAdd";
        private const string _ServiceCategoryMasterGet = "sOrderEntry.pServiceSubGroupMasterGet";
        private const string _ServiceCategoryMasterModify = "sOrderEntry.pServiceSubGroupMasterModify";
        public ServiceCategoryMasterDB(IOptions<ConnectionStrings> _strConnectionString)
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
        /// Inserts one service category for the category's own OrgId, recording logedInUser as the
        /// creator. Code and Title are passed as raw strings.
        /// </summary>
        public int CreateServiceCategory(ServiceCategory serviceCategory, long logedInUser)
        {
            try
            {
                clConnObj.ExecuteNonQuerySQL(_ServiceCategoryMasterAdd, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, serviceCategory.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.Int, serviceCategory.ServiceItemType.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, serviceCategory.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, serviceCategory.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,  serviceCategory.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,  logedInUser.ToString())
                });

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            // The result of ExecuteNonQuerySQL is not read, so any call that does not throw
            // returns 1.
            return 1;
        }

        /// <summary>
        /// Searches service categories by org, id, code and title. The matches come back as a list.
        /// </summary>
        public async Task<List<ServiceCategory>> GetServiceCategoryRecords(ServiceCategory serviceCategoryEntity)
        {
            var _item1 = new List<ServiceCategory>();
            try
            {
                // Pairs the ServiceMainGroupId and ServiceSubGroupTitle names with the
                // ServiceItemType and ServiceItemTypeTitle properties. This matches how create and
                // modify send ServiceItemType as @rServiceMainGroupId.
                Dictionary<string, string> testar = new Dictionary<string, string>
                {
                    { "ServiceMainGroupId", "ServiceItemType" },
                    {"ServiceSubGroupTitle","ServiceItemTypeTitle" }
                };

                clConnObj.customMapper<ServiceCategory>(testar);
                // Id is turned into a string and then into an int before it is passed. A value
                // outside the Int32 range throws an OverflowException, which is logged and
                // rethrown.
                _item1 = (await clConnObj.ExecuteSQLAsync<ServiceCategory>(_ServiceCategoryMasterGet, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, serviceCategoryEntity.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Convert.ToInt32(serviceCategoryEntity.Id.ToString())),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, serviceCategoryEntity.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, serviceCategoryEntity.Title),
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return _item1;
        }

        public int ModifyServiceCategory(ServiceCategory serviceCategory, long logedInUser)
        {
            try
            {
                clConnObj.ExecuteNonQuerySQL(_ServiceCategoryMasterModify, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, serviceCategory.Id.ToString()),
                    clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.Int, serviceCategory.ServiceItemType.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,  serviceCategory.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, serviceCategory.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, serviceCategory.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, logedInUser.ToString())
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return 1;
        }

        /// <summary>
        /// Removes one row from sOrderEntry.tServiceCategoryMaster by calling the generic
        /// sCommon.pRecordRemove with the table name. The scalar the procedure returns comes back
        /// as an int count.
        /// </summary>
        public int DeleteRecord(int id)
        {
            int count = 0;
            try
            {
                count = Convert.ToInt32(clConnObj.ExecuteSQLScalar("sCommon.pRecordRemove", new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar,"sOrderEntry.tServiceCategoryMaster")
                }));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return count;
        }
    }
}
