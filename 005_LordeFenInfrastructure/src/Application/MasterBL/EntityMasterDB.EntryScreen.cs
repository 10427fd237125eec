using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Application.MasterBE;
using Serilog;

namespace LordeFen.Infrastructure.Application.MasterBL
{
    public partial class EntityMasterDB
    {
        const string _EntityMasterAdd = "sCommon.pEntityMasterAdd";
        const string _EntityMasterDelete = "sCommon.pEntityMasterDelete";
        const string _EntityMasterImport = "sCommon.pEntityMasterImport";

        public async Task<int> SaveEntity(EntityMaster entity)
        {
            return await ExecuteEntity(_EntityMasterAdd, entity);
        }

        public async Task<int> DeleteEntity(EntityMaster entity)
        {
            return await ExecuteEntity(_EntityMasterDelete, entity);
        }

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
    }
}
