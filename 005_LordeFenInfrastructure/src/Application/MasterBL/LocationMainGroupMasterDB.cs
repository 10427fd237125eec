/*
 * Handles two related masters, location main groups and their sub groups, each with a get
 * procedure and an add procedure in sCommon. A sub group carries LocationMainGroupId, which is
 * sent both as a search filter and as a stored field. The getters return the matching rows, or
 * null when the call throws. The create methods return the scalar as a long but differ on failure:
 * the sub-group create returns -1 and the main-group create returns 0.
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
    public class LocationMainGroupMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read returns a new clConn built from strConnectionString.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public LocationMainGroupMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _LocationSubGroupMasterAdd = "sCommon.pLocationSubGroupMasterAdd";
        const string _LocationSubGroupMasterGet = "sCommon.pLocationSubGroupMasterGet";
        const string _LocationMainGroupMasterAdd = "sCommon.pLocationMainGroupMasterAdd";
        const string _LocationMainGroupMasterGet = "sCommon.pLocationMainGroupMasterGet";
        #endregion

        /// <summary>
        /// Sends OrgId, Id, Code, Title and LocationMainGroupId as filters in one call. It returns
        /// null, not an empty list, if the call throws.
        /// </summary>
        public async Task<List<LocationSubGroupMaster>> GetLocationSubGroupMasterDetail(LocationSubGroupMaster locationSubGroup)
        {
            List<LocationSubGroupMaster> SubGroupList = null;
            try
            {
                SubGroupList = (await clConnObj.ExecuteSQLAsync<LocationSubGroupMaster>
                            (_LocationSubGroupMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, locationSubGroup.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, locationSubGroup.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, locationSubGroup.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, locationSubGroup.Title),
                            clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, locationSubGroup.LocationMainGroupId.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return SubGroupList;
        }

        /// <summary>
        /// Sends Id together with the new values and the parent LocationMainGroupId.
        /// Convert.ToInt64 turns a null scalar into 0.
        /// </summary>
        public async Task<long> CreateLocationSubGroupMaster(LocationSubGroupMaster locationSubGroup)
        {
            long Result = 0;
            try
            {
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(
                            _LocationSubGroupMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, locationSubGroup.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, locationSubGroup.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, locationSubGroup.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, locationSubGroup.Title),
                            clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, locationSubGroup.LocationMainGroupId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, locationSubGroup.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, locationSubGroup.CreatedUserId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                // Returning from the catch bypasses Result, so a failure gives -1 instead of the 0
                // a null scalar would produce.
                return -1;
            }
            return Result;
        }

        /// <summary>
        /// Uses the sub-group query's filter set without LocationMainGroupId; it returns null on
        /// failure.
        /// </summary>
        public async Task<List<LocationMainGroupMaster>> GetLocationMainGroupMasterDetail(LocationMainGroupMaster locationMainGroup)
        {
            List<LocationMainGroupMaster> MainGroupList = null;
            try
            {
                MainGroupList = (await clConnObj.ExecuteSQLAsync<LocationMainGroupMaster>
                            (_LocationMainGroupMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, locationMainGroup.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, locationMainGroup.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, locationMainGroup.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, locationMainGroup.Title))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return MainGroupList;
        }

        /// <summary>
        /// Sends the same values as the sub-group create, minus LocationMainGroupId.
        /// </summary>
        public async Task<long> CreateLocationMainGroupMaster(LocationMainGroupMaster locationMainGroup)
        {
            long Result = 0;
            try
            {
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(
                            _LocationMainGroupMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, locationMainGroup.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, locationMainGroup.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, locationMainGroup.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, locationMainGroup.Title),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, locationMainGroup.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, locationMainGroup.CreatedUserId.ToString())));
            }
            catch (Exception Exp)
            {
                // The catch only logs, so Result stays 0 and a failure looks the same to the
                // caller as a scalar of 0.
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }
    }
}
