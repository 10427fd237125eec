/*
 * Wraps stored procedures in the sSupport schema for trip type records: save, delete, fetch one,
 * fetch a filtered list, and check whether a record is referenced elsewhere. Every database call
 * goes through the clConnObj property, which builds a clConn from the injected connection strings.
 * Save and delete turn the scalar status returned by the procedure into a (status, message) tuple
 * and absorb exceptions into a fixed message. The two read methods log and rethrow instead. Save
 * and list also read the store location from the current SecuritySession user profile, so a
 * signed-in session must exist when they run.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupBE
{
    public class TripTypeDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public TripTypeDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Creates a new clConn on each access, so one method call builds several instances: one
        /// for the execute and one for each GetSqlParam.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }
        /// <summary>
        /// Saves a trip type and returns (status, message): a positive status is success, and a few
        /// negative codes are mapped to user messages.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateTripType(TripType TripType)
        {
            int statusCode = 0;
            string message = string.Empty;
            try
            {
                // The sub-location sent to the procedure comes from the session profile, not from
                // the TripType argument, so the caller cannot override it.
                string _result = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pTripTypeAddUpdate]", CommandType.StoredProcedure,
                new SqlParameter[]{
                               clConnObj.GetSqlParam("@rId", SqlDbType.Int, TripType.Id),
                               clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, TripType.Code),
                               clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,TripType.Title),
                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,TripType.IsObsolete.ToString()),
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,TripType.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.NVarChar,SecuritySession.UserProfile.StoreLocationId.ToString()),
                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,TripType.CreatedUserId.ToString())});
                // A null scalar converts to 0 and falls through to "Error in Saving". Non-numeric
                // text throws here and is caught below. For example, a result of "-103" gives
                // status -103 and "Name already exist".
                statusCode = Convert.ToInt32(_result);
                if (statusCode > 0)
                {
                    message = "Success";
                }
                else if (statusCode == -101)
                {
                    message = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    message = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    message = "Name already exist";
                }
                else { message = "Error in Saving"; }
            }
            catch (Exception ex)
            {
                // If the execute or the conversion throws, statusCode keeps its initial 0, so
                // callers see (0, this message) rather than an exception.
                message = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return Tuple.Create(statusCode, message);
        }
        /// <summary>
        /// Deletes by Id within an organisation and uses the same status convention as save, with
        /// only -101 mapped to a specific message.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteTripType(int Id, int OrgId)
        {
            int statusCode = 0;
            string message = string.Empty;
            try
            {
                string _result = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pTripTypeDelete]", CommandType.StoredProcedure,
                new SqlParameter[]{
                               clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)});
                // Any status of zero or below other than -101 gives "Error in Deleting". A thrown
                // exception instead returns status 0 with the failure message below.
                statusCode = Convert.ToInt32(_result);
                if (statusCode > 0)
                {
                    message = "Success";
                }
                else if (statusCode == -101)
                {
                    message = "No record found!!!";
                }
                else { message = "Error in Deleting"; }
            }
            catch (Exception ex)
            {
                message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return Tuple.Create(statusCode, message);
        }
        /// <summary>
        /// Returns a TripType with default values, not null, when no row matches, so callers cannot
        /// tell "not found" from an empty record by the return value alone.
        /// </summary>
        public async Task<TripType> GetTripType(int Id, int OrgId)
        {
            TripType TripType = new TripType();
            try
            {
                DataSet _ds = await clConnObj.getDataSetAsync("[sSupport].[pTripTypeGet]", CommandType.StoredProcedure,
                new SqlParameter[]{
                               clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)});
                // Only the first row of the first table is mapped. Extra rows are ignored.
                if (_ds != null && _ds.Tables.Count > 0 && _ds.Tables[0].Rows.Count > 0)
                {
                    TripType.Id = Convert.ToInt32(_ds.Tables[0].Rows[0]["Id"]);
                    TripType.Code = Convert.ToString(_ds.Tables[0].Rows[0]["Code"]);
                    TripType.Title = Convert.ToString(_ds.Tables[0].Rows[0]["Title"]);
                    TripType.IsObsolete = Convert.ToBoolean(_ds.Tables[0].Rows[0]["IsObsolete"]);
                    // OrgId is converted with Convert.ToInt16, so a value outside the short range
                    // throws and is rethrown to the caller.
                    TripType.OrgId = Convert.ToInt16(_ds.Tables[0].Rows[0]["OrgId"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return TripType;
        }

        /// <summary>
        /// Filters by Code, Title and organisation, plus the session's store location, and
        /// materialises the mapped results into a list.
        /// </summary>
        public async Task<List<TripType>> GetTripTypeList(TripType TripType)
        {
            List<TripType> lstTripType = new List<TripType>();
            try
            {
                lstTripType = (await clConnObj.ExecuteSQLAsync<TripType>("[sSupport].[pTripTypeGetList]", CommandType.StoredProcedure, new SqlParameter[]{
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,TripType.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,TripType.Title),
                clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,(int)TripType.OrgId)})).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                lstTripType = null;
                // Rethrowing means the caller never receives the null assigned above.
                throw;
            }
            return lstTripType;
        }
       
        /// <summary>
        /// Delegates the reference check to CommonUtilityDB using the same connection options and
        /// returns its boolean result unchanged.
        /// </summary>
        public async Task<bool> IsReffered(TripType TripType)
        {
            CommonUtilityDB _commonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility _commonUtility;
            // Identifies the row to check by table enum, organisation and row id, and asks for
            // screen names to be returned.
            _commonUtility = new CommonUtility
            {
                TableEnumValue = Core.Framework.DatabaseBE.TableEnum.Truck,
                IsScreenNameReturn = true,
                OrgId = (int)TripType.OrgId,
                TableRowId = Convert.ToInt32(TripType.Id)
            };
            return await _commonUtilityDB.CheckForReferalIntigrity(_commonUtility);
        }
    }
}
