/*
 * Stores and reads circulars, their scope entries and view records through sCommunication stored
 * procedures, sending every value to clConn as a string and every date as yyyy-MM-dd.
 * CreateCircular inserts the circular first. Only when that returns a positive id and scope
 * entries were supplied does it pass the id to CreateCircularScope, which inserts one scope row
 * per entry. Read methods cast the dynamic query result to IEnumerable<Circular> and copy it into
 * a List. Each method logs any exception through Serilog and rethrows it.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ActivityBE;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    public class CircularDB
    {
        /// <summary>
        /// Connection settings handed to every clConn this class creates; nothing else in the class
        /// reads them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CircularDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every access, so CreateCircularScope with three entries creates
        /// 15 instances: three times four parameters plus one execute call.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region  pCircularAdd
        /// <summary>
        /// Returns the id from pCircularAdd as a long, whether or not any scopes were written.
        /// CircularScopeList must not be null, because its Count is read; a null list raises
        /// NullReferenceException, which is logged and rethrown.
        /// </summary>
        public async Task<long> CreateCircular(Circular CircularData, List<Circular> CircularScopeList)
        {
            long StatusCode = 0;
            long returnScope = 0;
            string _circularAdd = "sCommunication.pCircularAdd";
            try
            {
                // StartDate is formatted as yyyy-MM-dd, so the time of day never reaches the
                // procedure; a StartDate at 14:30 is sent as the bare date.
                string id = await clConnObj.ExecuteSQLScalarAsync(_circularAdd, CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, CircularData.CircularId.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CircularData.OrgId.ToString()),
                                           clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, CircularData.Title),
                                           clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, CircularData.Remark),
                                           clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, CircularData.StartDate.ToString("yyyy-MM-dd")),
                                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CircularData.CreatedUserId.ToString()));
                // Converts the string result: "42" gives 42, null gives 0, and non-numeric text
                // throws FormatException.
                StatusCode = Convert.ToInt64(id);
                // Scope rows need the new circular's id, so they are written only after the insert
                // and only for a positive id. For example, id 42 with two entries calls
                // CreateCircularScope(list, 42), while id 0 or an empty list skips it.
                if (StatusCode > 0 && CircularScopeList.Count > 0)
                {
                    returnScope = await CreateCircularScope(CircularScopeList, StatusCode);
                }
                else
                {
                    returnScope = StatusCode;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            if (StatusCode > 0 )
            {
                return StatusCode;
            }
            else
            {
                return StatusCode;
            }         
        }
        #endregion
        public async Task<long> CreateCircularScope(List<Circular>CircularList,long CircularId)
        {
            long lReturn = 0;
            string _SetupMasterAdd = "sCommunication.pCircularScopeAdd";
            try
            {
                foreach(var rCircularList in CircularList)
                {
                    // The scalar is still converted, so a non-numeric result throws and stops the
                    // loop; this method does not undo rows already inserted for earlier entries.
                    lReturn = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rCircularId", SqlDbType.BigInt, CircularId.ToString()),
                                           clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, rCircularList.SourceTypeId.ToString()),
                                           clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, rCircularList.SourceId.ToString()),
                                            clConnObj.GetSqlParam("@rIsDeleted", SqlDbType.Bit, rCircularList.IsObsolete.ToString())));
                    // Overwrites the procedure's scalar, so the method reports the circular id
                    // rather than any per-row result.
                    lReturn = CircularId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lReturn;
        }
        /// <summary>
        /// Records that UserId viewed CircularId via pCircularViewAdd. Returns the scalar as a
        /// long, or 0 when it is null.
        /// </summary>
        public async Task<long> CreateCircularView(Circular CircularData)
        {
            long lReturn = 0;
            string _circularViewAdd = "sCommunication.pCircularViewAdd";
            try
            {
                lReturn = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_circularViewAdd, CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rCircularId", SqlDbType.BigInt, CircularData.CircularId.ToString()),
                                           clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CircularData.UserId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lReturn;
        }
        #region CircularGet
        /// <summary>
        /// Queries circulars by id, title, org and date range. FromDate and ToDate are sent as
        /// yyyy-MM-dd, so their times are dropped, and IsSearch goes as "True" or "False"; how
        /// these combine is decided by pCircularGet.
        /// </summary>
        public async Task<List<Circular>> GetCircularList(Circular SetupObject, bool IsSearch)
        {
            List<Circular> lReturn = new();
            string _SetupMasterGet = "sCommunication.pCircularGet";
            dynamic rowsAffected = null;
            try
            {
                rowsAffected = await clConnObj.ExecuteSQLAsync<Circular>(_SetupMasterGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.CircularId.ToString()),
                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, SetupObject.FromDate.ToString("yyyy-MM-dd")),
                                   clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, SetupObject.ToDate.ToString("yyyy-MM-dd")),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // The rethrow above means execution reaches this line only after the query returned; a
            // result that cannot be converted to IEnumerable<Circular> throws at this cast.
            return ((IEnumerable<Circular>)rowsAffected).ToList();
        }
        #endregion

        #region pCircularListGet
        /// <summary>
        /// Lists circulars for one viewer, identified by UserSourceId, UserSourceTypeId, UserId and
        /// OrgId; no circular id, title or date is sent.
        /// </summary>
        public async Task<List<Circular>> GetCircularViewList(Circular SetupObject)
        {
            List<Circular> lReturn = new();
            string _SetupMasterGet = "sCommunication.pCircularListGet";
            dynamic rowsAffected = null;
            try
            {
                rowsAffected = await clConnObj.ExecuteSQLAsync<Circular>(_SetupMasterGet, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, SetupObject.UserSourceId.ToString()),
                                   clConnObj.GetSqlParam("@rUserSourceTypeId", SqlDbType.Int, SetupObject.UserSourceTypeId.ToString()),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SetupObject.UserId.ToString()),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString())
                                   );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ((IEnumerable<Circular>)rowsAffected).ToList();
        }
        #endregion
        /// <summary>
        /// Lists the scope rows of one circular by sending CircularId and OrgId to
        /// pCircularScopeGet, using the bracketed schema-qualified procedure name.
        /// </summary>
        public async Task<List<Circular>> GetCircularScopeList(Circular setupObject)
        {
          List<Circular> entityList = new();
          dynamic rowsAffected = null;
          string storedProcedure = "[sCommunication].[pCircularScopeGet]";
          try
          {   
            rowsAffected = await clConnObj.ExecuteSQLAsync<Circular>(storedProcedure, CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rCircularId", SqlDbType.BigInt, setupObject.CircularId.ToString()),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, setupObject.OrgId.ToString()));
          }
          catch (Exception ex)
          {
            Log.Error(ex, ex.Message);
            throw;
          }
          return ((IEnumerable<Circular>)rowsAffected).ToList();
        }

    }
}
