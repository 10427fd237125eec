/*
 * Manages an organization's country records through four sCommon procedures: add, modify, delete
 * and get. The organization id always comes in as a separate argument rather than from the entity,
 * and each call runs on a newly built clConn. Write methods convert the returned scalar to int and
 * give 0 when an exception is logged; read methods give null in that case. One get procedure
 * serves both the filtered list and the single-country lookup, with different parameter sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class CountryMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Nothing is cached here: each read constructs a fresh clConn from the stored options.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public CountryMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _CountryMasterAdd = "sCommon.pCountryMasterAdd";
        const string _CountryMasterGet = "sCommon.pCountryMasterGet";
        const string _CountryMasterModify = "sCommon.pCountryMasterModify";
        const string _CountryMasterDelete = "sCommon.pCountryMasterDelete";
        #endregion

        /// <summary>
        /// The org id comes from the argument, and countryMaster supplies title, nationality and
        /// CreatedBy. The scalar goes through Convert.ToInt32, where a null scalar becomes 0, the
        /// same value returned when the call throws.
        /// </summary>
        public async Task<int> CreateCountry(int orgId, CountryMaster countryMaster)
        {
            int Result = 0;
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(
                            _CountryMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, countryMaster.Title),
                            clConnObj.GetSqlParam("@rNationality", SqlDbType.NVarChar, countryMaster.Nationality),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, countryMaster.CreatedBy.ToString()));
                Result = Convert.ToInt32(result);
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Sends Id and IsObsolete together with the editable title and nationality, so one call
        /// can change the flag and the text. It returns 0 when an exception is caught.
        /// </summary>
        public async Task<int> UpdateCountry(int orgId, CountryMaster countryMaster)
        {
            int Result = 0;
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(
                            _CountryMasterModify,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, countryMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, countryMaster.Title),
                            clConnObj.GetSqlParam("@rNationality", SqlDbType.NVarChar, countryMaster.Nationality),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, countryMaster.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, countryMaster.CreatedBy.ToString()));
                Result = Convert.ToInt32(result);
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Needs only the org id and the country id. The procedure's scalar comes back as int, or 0
        /// after a logged failure.
        /// </summary>
        public async Task<int> DeleteCountry(int orgId, int countryId)
        {
            int Result = 0;
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(
                            _CountryMasterDelete,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, countryId.ToString()));
                Result = Convert.ToInt32(result);
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Filters by id and title in a single call. The list stays null, not empty, when the call
        /// throws, so callers must check for null before iterating.
        /// </summary>
        public async Task<List<CountryMaster>> GetAvailableCountries(int orgId, int countryId, string countryName)
        {
            List<CountryMaster> CountryList = null;
            try
            {
                CountryList = (await clConnObj.ExecuteSQLAsync<CountryMaster>
                            (_CountryMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, countryId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, countryName))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return CountryList;
        }

        public async Task<CountryMaster> GetSelectedCountryDetails(int orgId, string countryName)
        {
            CountryMaster CountryMasterObject = null;
            try
            {
                CountryMasterObject = (await clConnObj.ExecuteSQLAsync<CountryMaster>
                    (_CountryMasterGet,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, countryName))).FirstOrDefault();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return CountryMasterObject;
        }
    }
}
