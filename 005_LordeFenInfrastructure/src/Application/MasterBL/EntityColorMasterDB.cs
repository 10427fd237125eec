/*
 * Saves, imports, lists and deletes color assignments keyed by entity type and entity id, each
 * through its own sCommon procedure. Save, get and delete take an EntityColorMaster and send the
 * same three values: type id, entity id and color. The entity therefore serves as both the record
 * and the filter. Bulk import sends an XML string for one entity type. Failures are logged and
 * swallowed: scalar calls then return 0 and the list call returns an empty list.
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
    public class EntityColorMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read yields a separate clConn built from strConnectionString.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public EntityColorMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _EntityColorMasterAdd = "sCommon.pEntityColorMasterAdd";
        const string _EntityColorMasterGet = "sCommon.pEntityColorMasterGet";
        const string _EntityColorMasterDelete = "sCommon.pEntityColorMasterDelete";
        const string _EntityColorMasterImport = "sCommon.pEntityColorMasterImport";
        #endregion

        /// <summary>
        /// Convert.ToString turns each id into the text form GetSqlParam takes for a BigInt
        /// parameter. The scalar comes back as int, or 0 after a logged failure.
        /// </summary>
        public async Task<int> SaveEntity(EntityColorMaster entityColor)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _EntityColorMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rEntityTypeId", SqlDbType.BigInt, Convert.ToString(entityColor.EntityTypeId)),
                            clConnObj.GetSqlParam("@rEntityId", SqlDbType.BigInt, Convert.ToString(entityColor.EntityId)),
                            clConnObj.GetSqlParam("@rColor", SqlDbType.NVarChar, entityColor.Color)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// The whole XML payload goes as a single NVarChar parameter next to the type id, and this
        /// method does not inspect it. It returns the scalar as int, or 0 when an exception is
        /// caught.
        /// </summary>
        public async Task<int> ImportBulkColor(long entityTypeId, string xmlString)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _EntityColorMasterImport,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rEntityTypeId", SqlDbType.BigInt, entityTypeId.ToString()),
                            clConnObj.GetSqlParam("@rXml", SqlDbType.NVarChar, xmlString)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// The list starts empty, so a failed call returns an empty list rather than null. A
        /// successful call replaces it with the returned rows.
        /// </summary>
        public async Task<List<EntityColorMaster>> GetAllEntitys(EntityColorMaster entityColor)
        {
            List<EntityColorMaster> EntityList = new List<EntityColorMaster>();
            try
            {
                EntityList = (await clConnObj.ExecuteSQLAsync<EntityColorMaster>
                            (_EntityColorMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rEntityTypeId", SqlDbType.BigInt, Convert.ToString(entityColor.EntityTypeId)),
                            clConnObj.GetSqlParam("@rEntityId", SqlDbType.BigInt, Convert.ToString(entityColor.EntityId)),
                            clConnObj.GetSqlParam("@rColor", SqlDbType.NVarChar, entityColor.Color))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return EntityList;
        }

        /// <summary>
        /// Sends exactly the parameters SaveEntity sends, color included; only the procedure name
        /// differs.
        /// </summary>
        public async Task<int> DeleteEntity(EntityColorMaster entityColor)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _EntityColorMasterDelete,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rEntityTypeId", SqlDbType.BigInt, Convert.ToString(entityColor.EntityTypeId)),
                            clConnObj.GetSqlParam("@rEntityId", SqlDbType.BigInt, Convert.ToString(entityColor.EntityId)),
                            clConnObj.GetSqlParam("@rColor", SqlDbType.NVarChar, entityColor.Color)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }
    }
}
