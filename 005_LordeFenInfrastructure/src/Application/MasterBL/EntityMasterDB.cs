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
    public partial class EntityMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private clConn clConnObj => new clConn(strConnectionString);

        public EntityMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        const string _EntityMasterGet = "sCommon.pEntityMasterGet";

        /// <summary>
        /// Entities (people named for an entity type, e.g. alert recipients) matching the filled filters.
        /// </summary>
        public async Task<List<EntityMaster>> GetAllEntitys(EntityMaster entity)
        {
            List<EntityMaster> entityList = new List<EntityMaster>();
            try
            {
                entityList = (await clConnObj.ExecuteSQLAsync<EntityMaster>(_EntityMasterGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEntityTypeId", SqlDbType.BigInt, Convert.ToString(entity.EntityTypeId)),
                    clConnObj.GetSqlParam("@rEntityId", SqlDbType.BigInt, Convert.ToString(entity.EntityId)),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.SmallInt, Convert.ToString(entity.DesignationId)),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, Convert.ToString(entity.EmployeeId)),
                    clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, entity.EmployeeName))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return entityList;
        }
    }
}
