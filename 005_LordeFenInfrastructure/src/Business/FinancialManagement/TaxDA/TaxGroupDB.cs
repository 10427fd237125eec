/*
 * Wraps the tax-group stored procedures in the sTax schema, plus a shared record-removal
 * procedure, by building a parameter array from a TaxGroup and handing it to clConn. Create,
 * update and delete parse the procedure's scalar result with int.Parse. Get returns every mapped
 * row as a list, and validate keeps only the first row or null. The only state is the injected
 * connection-string options, from which each read of clConnObj builds a fresh clConn. Every method
 * logs a failure through Serilog and rethrows it, so callers still receive the original exception.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.FinancialManagement.TaxDA
{
    public class TaxGroupDB
    {
        /// <summary>
        /// Injected options object, kept as given; it is the only input to each clConn built by
        /// clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Procedure names sent as command text together with CommandType.StoredProcedure.
        /// </summary>
        private const string _CreateTaxGroup = "[sTax].[pTaxGroupMasterAdd]";
        private const string _GetTaxGroup = "[sTax].[pTaxGroupMasterGet]";
        private const string _UpdateTaxGroup = "[sTax].[pTaxGroupMasterModify]";
        private const string _ValidateTaxGroup = "[sTax].[pTaxGroupMasterValidate]";
        public TaxGroupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Not cached: every read constructs a new clConn, so one method call creates several
        /// instances, one for the execute call and one for each GetSqlParam.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        
        /// <summary>
        /// Sends organisation, creating user, tax type, obsolete flag (taken from InActivate), code
        /// and title, each turned into a string for GetSqlParam along with its SQL type. If the
        /// returned scalar is not integer text, int.Parse throws and that exception is logged and
        /// rethrown like a database error.
        /// </summary>
        public async Task<int> CreateTaxGroup(TaxGroup taxGroupData)
        {
            int intRowsAffected = 0;
            try
            {
                intRowsAffected =int.Parse(await clConnObj.ExecuteSQLScalarAsync(_CreateTaxGroup, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, taxGroupData.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, taxGroupData.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rTaxTypeId", SqlDbType.Int, taxGroupData.TaxType.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, taxGroupData.InActivate.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, taxGroupData.Code),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, taxGroupData.Title)
                                                    
                                                    }));


            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return intRowsAffected;
        }

        /// <summary>
        /// All four filters (organisation, Id, code, title) are always sent, so how empty or zero
        /// values narrow the result is decided in SQL. Every returned row is materialised as a
        /// TaxGroup.
        /// </summary>
        public async Task<List<TaxGroup>> GetTaxGroup(TaxGroup taxGroupData)
        {
            List<TaxGroup> taxGroupObj = null;
            try
            {
                taxGroupObj = (await clConnObj.ExecuteSQLAsync<TaxGroup>(_GetTaxGroup, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, taxGroupData.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, taxGroupData.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, taxGroupData.Code),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, taxGroupData.Title),
                                                    
                                                    })).ToList();


            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return taxGroupObj;
        }

        public async Task<int> UpdateTaxGroup(TaxGroup taxGroupData)
        {
            int intRowsAffected = 0;
            try
            {
                intRowsAffected =int.Parse(await clConnObj.ExecuteSQLScalarAsync(_UpdateTaxGroup, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, taxGroupData.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, taxGroupData.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rTaxTypeId", SqlDbType.Int, taxGroupData.TaxType.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, taxGroupData.InActivate.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, taxGroupData.Code),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, taxGroupData.Title)

                                                    }));


            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return intRowsAffected;
        }
        /// <summary>
        /// Sends only organisation, code and title. FirstOrDefault gives null when no row comes
        /// back, so callers must handle a null result.
        /// </summary>
        public async Task<TaxGroup> ValidateTaxGroup(TaxGroup taxGroupData)
        {
            TaxGroup taxGroupObj = null;
            try
            {
                taxGroupObj = (await clConnObj.ExecuteSQLAsync<TaxGroup>(_ValidateTaxGroup, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, taxGroupData.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, taxGroupData.Code),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, taxGroupData.Title)

                                                    })).FirstOrDefault();


            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return taxGroupObj;
        }

        /// <summary>
        /// Goes through the shared sCommon.pRecordRemove procedure with the literal table name
        /// sTax.tTaxGroupMaster. TaxRateDB calls the same procedure with its own table, so this
        /// string alone decides which table is touched.
        /// </summary>
        public async Task<int> DeleteRecord(int id)
        {
            int intRowsAffected = 0;
            try
            {
                intRowsAffected = int.Parse(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, id.ToString()),
                                                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sTax.tTaxGroupMaster")

                                                    }));


            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return intRowsAffected;
        }

    }
}
