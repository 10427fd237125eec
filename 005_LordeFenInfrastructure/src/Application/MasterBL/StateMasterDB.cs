/*
 * Wraps the stored procedures for the state master table. Each public method builds typed SQL
 * parameters and runs one procedure through a clConn built from the connection-string options. It
 * then maps the returned rows or scalar to StateMaster or CityMaster objects. No method lets an
 * exception escape; each logs it through Serilog and returns a default instead, so callers get 0,
 * null or an empty object when the database call fails. ModifyState is the only method that asks
 * Common whether a row may be marked obsolete before it updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.UtilityBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class StateMasterDB
    {
        /// <summary>
        /// Connection-string options received from the constructor; both helper properties build
        /// their objects from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Returns a new clConn on every read, so one method call creates several instances: one
        /// for the execute call and one for each GetSqlParam.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Builds a new Common, with null as its second argument, on every read; only ModifyState
        /// uses it.
        /// </summary>
        private Common commonObj
        {
            get
            {
                return new Common(strConnectionString, null);
            }
        }

        public StateMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        /// <summary>
        /// Add and modify each have their own procedure, while every read that returns StateMaster
        /// rows shares the get procedure and differs only in which parameters it sends.
        /// </summary>
        const string _StateMasterAdd = "sCommon.pStateMasterAdd";
        const string _StateMasterGet = "sCommon.pStateMasterGet";
        const string _StateMasterModify = "sCommon.pStateMasterModify";
        const string _GetStateId = "sCommon.pStateIdByCityIdGet";
        #endregion

        /// <summary>
        /// Inserts a state for the given organisation with IsShow set to true and returns the add
        /// procedure's scalar as a long, or 0 if the call or the conversion throws.
        /// </summary>
        public async Task<long> CreateState(int orgId, StateMaster stateMaster, long logedInUser)
        {
            long Result = 0;
            try
            {
                var cityId = await clConnObj.ExecuteSQLScalarAsync(
                            _StateMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                            clConnObj.GetSqlParam("@rCountryId",SqlDbType.Int,stateMaster.CountryId.ToString()),
                            clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,stateMaster.Title),
                            clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,logedInUser.ToString()),
                            clConnObj.GetSqlParam("@rIsShow",SqlDbType.Bit,"true"));

                // Convert.ToInt64 turns a null scalar into 0, so a missing result and a failed
                // call look the same to the caller.
                Result = Convert.ToInt64(cityId);
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Filters only by country and returns the full list, or null if the call throws, so
        /// callers must check for null as well as for an empty list.
        /// </summary>
        public async Task<List<StateMaster>> GetStateByCountryId(int countryId)
        {
            List<StateMaster> StateList = null;
            try
            {
                StateList = (await clConnObj.ExecuteSQLAsync<StateMaster>
                            (_StateMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rCountryId",SqlDbType.Int,countryId.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return StateList;
        }

        /// <summary>
        /// Search by name within a country; IsWildCardSearch is sent as 1 or 0 into an Int
        /// parameter.
        /// </summary>
        public async Task<List<StateMaster>> GetStates(int orgId, string stateName,int countryId,bool IsWildCardSearch)
        {
            List<StateMaster> StateList = null;
            try
            {
                StateList = (await clConnObj.ExecuteSQLAsync<StateMaster>
                            (_StateMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, stateName),
                            clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, countryId.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch",SqlDbType.Int,(IsWildCardSearch ? 1 : 0).ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return StateList;
        }

        /// <summary>
        /// Updates a state and returns the modify procedure's scalar as an int, -401 when the
        /// obsolete check refuses, or 0 when anything throws.
        /// </summary>
        public async Task<int> ModifyState(StateMaster stateMaster, long logedInUser)
        {
            int Result = 0;
            try
            {
                // When IsObsolete is false, this fresh instance never reaches CanObsolete, so its
                // default Status alone decides whether the update below runs.
                ObsoleteItem obsoleteItem = new ObsoleteItem();
                if (stateMaster.IsObsolete)
                {
                    obsoleteItem.OrgId = stateMaster.OrgId;
                    obsoleteItem.Id = stateMaster.Id;
                    obsoleteItem.TableName = "sCommon.tStateMaster";
                    // Blocks on the task's Result inside an async method; the returned item
                    // replaces the local one and supplies the Status checked next.
                    obsoleteItem = commonObj.CanObsolete(obsoleteItem).Result;
                }
                if (!obsoleteItem.Status)
                {
                    // Example: IsObsolete is true and CanObsolete reports Status false, so the
                    // method returns -401 and never calls the modify procedure.
                    Result = -401;
                }
                else
                {
                    var cityId = await clConnObj.ExecuteSQLScalarAsync(
                                _StateMasterModify,
                                CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stateMaster.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, stateMaster.Id.ToString()),
                                clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, stateMaster.CountryId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, stateMaster.Title),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, stateMaster.IsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, logedInUser.ToString()));

                    Result = Convert.ToInt32(cityId);
                }
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }
        

        /// <summary>
        /// Looks up one state by id within an organisation and returns the first row, or null; it
        /// also returns null when the call throws, so a missing row and a failure cannot be told
        /// apart.
        /// </summary>
        public async Task<StateMaster> StateExists(int OrgId,int stateId)
        {
            StateMaster StateMasterObject = null;
            try
            {
                StateMasterObject = (await clConnObj.ExecuteSQLAsync<StateMaster>
                    (_StateMasterGet,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, stateId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return StateMasterObject;
        }

        /// <summary>
        /// Looks up by city id and organisation through its own procedure and returns the first row
        /// as a CityMaster.
        /// </summary>
        public async Task<CityMaster> GetStateIdFromCityId(int CityId,int OrgId)
        {
            // Starts as an empty CityMaster, so a thrown call returns an empty object, while a
            // query with no rows returns null from FirstOrDefault.
            CityMaster StateData = new CityMaster();
            try
            {
                StateData = (await clConnObj.ExecuteSQLAsync<CityMaster>
                    (_GetStateId,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCityId", SqlDbType.Int, CityId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return StateData;
        }

        /// <summary>
        /// Sends the add-style parameters with IsShow false to the add procedure; returns 0 if
        /// the call throws.
        /// </summary>
        public async Task<int> InsertState(StateMaster stateMaster, long logedInUser)
        {
            int StateId = 0;
            try
            {
                var insertedId = await clConnObj.ExecuteSQLScalarAsync(
                            _StateMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stateMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, stateMaster.CountryId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, stateMaster.Title),
                            clConnObj.GetSqlParam("@rIsShow",SqlDbType.Bit, "false"),
                            clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,logedInUser.ToString()));

                StateId = Convert.ToInt32(insertedId);
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return StateId;
        }
    }
}
