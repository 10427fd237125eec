/*
 * Saves, deletes, imports and lists entity-to-employee assignments through sCommon procedures.
 * Save and delete both go through one private helper that sends an identical parameter set, so a
 * parameter added for one procedure is sent to the other as well. Import takes an XML string, and
 * the list call filters by type, entity id and employee code. Exceptions are logged and swallowed,
 * giving 0 from scalar calls and an empty list from the list call.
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
    public class EntityMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// A fresh clConn is constructed from the injected options on every read.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public EntityMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _EntityMasterAdd = "sCommon.pEntityMasterAdd";
        const string _EntityMasterGet = "sCommon.pEntityMasterGet";
        const string _EntityMasterDelete = "sCommon.pEntityMasterDelete";
        const string _EntityMasterImport = "sCommon.pEntityMasterImport";
        #endregion

        /// <summary>
        /// Differs from DeleteEntity only in the procedure name it hands to ExecuteEntity.
        /// </summary>
        public async Task<int> SaveEntity(EntityMaster entity)
        {
            return await ExecuteEntity(_EntityMasterAdd, entity);
        }

        public async Task<int> DeleteEntity(EntityMaster entity)
        {
            return await ExecuteEntity(_EntityMasterDelete, entity);
        }

        /// <summary>
        /// Sends Id, type, entity, employee and designation to whichever procedure is named.
        /// DesignationId goes as SmallInt, while the other ids go as Int or BigInt. The scalar is
        /// converted to int, or left at 0 when an exception is logged.
        /// </summary>
        private async Task<int> ExecuteEntity(string procedure, EntityMaster entity)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            procedure,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, entity.Id.ToString()),
                            clConnObj.GetSqlParam("@rEntityTypeId", SqlDbType.BigInt, Convert.ToString(entity.EntityTypeId)),
                            clConnObj.GetSqlParam("@rEntityId", SqlDbType.BigInt, Convert.ToString(entity.EntityId)),
                            clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, Convert.ToString(entity.EmployeeId)),
                            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.SmallInt, entity.DesignationId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// The XML string is the only parameter, with no org, type or user id beside it. The scalar
        /// comes back as int, or 0 on failure.
        /// </summary>
        public async Task<int> ImportEntity(string xmlString)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _EntityMasterImport,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rXml", SqlDbType.NVarChar, xmlString)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Filters by EmployeeCode, not by the EmployeeId that saves send. Because the list starts
        /// empty, a failed call returns an empty list rather than null.
        /// </summary>
        public async Task<List<EntityMaster>> GetAllEntitys(EntityMaster entity)
        {
            List<EntityMaster> EntityList = new List<EntityMaster>();
            try
            {
                EntityList = (await clConnObj.ExecuteSQLAsync<EntityMaster>
                            (_EntityMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rEntityTypeId", SqlDbType.BigInt, Convert.ToString(entity.EntityTypeId)),
                            clConnObj.GetSqlParam("@rEntityId", SqlDbType.BigInt, Convert.ToString(entity.EntityId)),
                            clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, entity.EmployeeCode))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return EntityList;
        }
    }
}
