/*
 * Reads and writes city records for an organisation, each linked to a state, through three stored
 * procedures executed on a clConn built from the injected connection-string options. CreateCity
 * and ModifyCity return the procedure's scalar converted to a number, and any exception becomes a
 * logged -1. The two read methods log exceptions and return null. Before a city is marked
 * obsolete, ModifyCity asks Common.CanObsolete for approval.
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
using LordeFen.Core.Framework.UtilityBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class CityMasterDB
    {
        /// <summary>
        /// This options object is the only state the class keeps. It is passed to each clConn and
        /// Common created below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Returns a newly constructed clConn on every access. Each GetSqlParam argument and the
        /// execute call therefore use separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Created anew on each access, with null as its second argument. Only ModifyCity's
        /// obsolete check uses it.
        /// </summary>
        private Common commonObj
        {
            get
            {
                return new Common(strConnectionString, null);
            }
        }

        public CityMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        /// <summary>
        /// CityExists and GetCities both call _CityMasterGet.
        /// </summary>
        const string _CityMasterAdd = "sCommon.pCityMasterAdd";
        const string _CityMasterGet = "sCommon.pCityMasterGet";
        const string _CityMasterModify = "sCommon.pCityMasterModify";
        #endregion

        public async Task<long> CreateCity(int orgId, CityMaster cityMaster, long logedInUser)
        {
            long Result = 0;
            try
            {
                var cityId = await clConnObj.ExecuteSQLScalarAsync(
                            _CityMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, cityMaster.StateId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, cityMaster.Title),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, logedInUser.ToString()),
                            clConnObj.GetSqlParam("@rIsShow", SqlDbType.Bit, "true"));
                // A null scalar becomes 0 through Convert.ToInt64 rather than throwing.
                Result = Convert.ToInt64(cityId);
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                return -1;
            }
            return Result;
        }

        /// <summary>
        /// Searches cities by organisation, title and state. If the query throws, the result is
        /// null.
        /// </summary>
        public async Task<List<CityMaster>> GetCities(int orgId, string cityName, int stateId, bool IsWildCardSearch)
        {
            List<CityMaster> CityList = null;
            try
            {
                CityList = (await clConnObj.ExecuteSQLAsync<CityMaster>
                            (_CityMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, cityName),
                            clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, stateId.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Int, (IsWildCardSearch ? 1 : 0).ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return CityList;
        }

        /// <summary>
        /// Returns the modify procedure's scalar narrowed to int, -401 when obsoleting is refused,
        /// or -1 after a logged exception.
        /// </summary>
        public async Task<int> ModifyCity(CityMaster cityMaster, long logedInUser)
        {
            int Result = 0;
            try
            {
                // Stays at its defaults unless IsObsolete is set. The short-circuit && below never
                // reads its Status in that case.
                ObsoleteItem obsoleteItem = new ObsoleteItem();
                if (cityMaster.IsObsolete)
                {
                    obsoleteItem.OrgId = cityMaster.OrgId;
                    obsoleteItem.Id = cityMaster.Id;
                    obsoleteItem.TableName = "sCommon.tCityMaster";
                    obsoleteItem = await commonObj.CanObsolete(obsoleteItem);
                }
                // Reaching the modify procedure needs either no obsolete request or a Status of
                // true from CanObsolete.
                if (cityMaster.IsObsolete && !obsoleteItem.Status)
                {
                    Result = -401;
                }
                else
                {
                    var cityId = await clConnObj.ExecuteSQLScalarAsync(
                                _CityMasterModify,
                                CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cityMaster.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, cityMaster.Id.ToString()),
                                clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, cityMaster.StateId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, cityMaster.Title),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, cityMaster.IsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, logedInUser.ToString()));
                    // Convert.ToInt32 throws on a value outside the int range. The catch below
                    // turns that into -1.
                    Result = Convert.ToInt32(cityId);
                }
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                return -1;
            }
            return Result;
        }

        public async Task<CityMaster> CityExists(int OrgId, int cityId)
        {
            CityMaster CityMasterObject = null;
            try
            {
                CityMasterObject = (await clConnObj.ExecuteSQLAsync<CityMaster>
                    (_CityMasterGet,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, cityId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return CityMasterObject;
        }
    }
}
