/*
 * Reads, saves and removes permit section master rows through stored procedures, building each
 * call's parameters from the organisation and store location passed in as arguments. Each method
 * gets its connection helper from clConnObj. Each one logs any exception through Serilog and
 * returns a fallback instead of rethrowing: null for the list read and 0 for the two writes. A 0
 * from a write can therefore mean either a failure or a procedure result of 0.
 */
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.Safety.PermitDA
{
    public class PermitSectionMasterDB
    {
        /// <summary>
        /// Options wrapper handed to every clConn built by clConnObj; it is stored as given and no
        /// connection string is read here.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Procedure names for the read and save methods; the delete method names a shared removal
        /// procedure inline instead.
        /// </summary>
        private const string _CreateUpdatePermit = "sPermit.pPermitSectionMasterAdd";
        private const string _GetAvailablePermit = "[sPermit].[pPermitSectionMasterGet]";

        public PermitSectionMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on every access, so GetAvailablePermits constructs one instance for
        /// the query call and one more for each parameter it creates.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Filters by organisation, store location, id, name and code, all sent as parameters;
        /// numeric values travel as their string form with an Int type. Returns null rather than an
        /// empty list when the query throws, so callers must check for null.
        /// </summary>
        public async Task<List<PermitSectionMaster>> GetAvailablePermits(int orgId, int Id, string Code, string Name, int StoreLocationId)
        {
            // Stays null unless the query completes, which is what the failure path returns.
            List<PermitSectionMaster> ReturnListObject = null;

            try
            {
                ReturnListObject = (await clConnObj.ExecuteSQLAsync<PermitSectionMaster>(_GetAvailablePermit,
                                    CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, Name),
                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code)))
                                    .ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ReturnListObject;
        }

        public async Task<int> CreateUpdatePermit(int orgId, int StoreLocationId, PermitSectionMaster CountryMasterData)
        {
            int ReturnCode = 0;
            try
            {
                var countryMaster = await clConnObj.ExecuteSQLScalarAsync(_CreateUpdatePermit,
                                        CommandType.StoredProcedure,
                                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, CountryMasterData.Id.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CountryMasterData.Name),
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CountryMasterData.Code),
                                        clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, CountryMasterData.OrderIndex),
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CountryMasterData.IsActive.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, CountryMasterData.CreatedBy.ToString()));

                // Convert.ToInt32 on the scalar text turns null into 0 and throws on non-numeric
                // text; the catch below logs that and leaves ReturnCode at 0.
                ReturnCode = Convert.ToInt32(countryMaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        public async Task<int> DeletePermit(int orgId, int Id, int StoreLocationId)
        {
            int ReturnCode = 0;
            try
            {
                // Removal goes through a generic procedure that receives the target table name as
                // a parameter, scoped by id and organisation.
                var countryMaster = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove",
                                        CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                                        clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "[sPermit].[PermitSectionMaster]"),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));

                // int.Parse throws on a null scalar, where Convert.ToInt32 above would give 0;
                // either way the catch logs the exception and 0 is returned.
                ReturnCode = int.Parse(countryMaster);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ReturnCode;
        }
    }
}
