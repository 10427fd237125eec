/*
 * Wraps the tax-rate setup stored procedures in the sTax schema, mapping TaxRate fields to SQL
 * parameters through a fresh clConn on each property read. Create and update send the rate, its
 * tax group and an effective date cut down to yyyy-MM-dd text. Get returns the matching rows as a
 * list, and an unset effective date changes which date and obsolete-flag values it sends.
 * GetTaxRateSetUpCurrent queries by tax group alone and converts the scalar to decimal. Delete
 * uses the shared record-removal procedure, and every method logs failures with Serilog before
 * rethrowing them.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.FinancialManagement.TaxDA
{
    public class TaxRateDB
    {
        /// <summary>
        /// Injected options object; each clConn built by clConnObj receives it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _CreateTaxRateSetUp = "[sTax].[pTaxRateSetupAdd]";
        private const string _GetTaxRateSetUp = "[sTax].[pTaxRateSetupGet]";
        private const string _UpdateTaxRateSetUp = "[sTax].[pTaxRateSetupModify]";
        private const string _GetTaxRateSetUpCurrent = "[sTax].[pTaxRateSetupCurrentGet]";
        public TaxRateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn per read; nothing besides the options is shared between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// The effective date is formatted as yyyy-MM-dd, so only its date part reaches the
        /// DateTime parameter and a value at 14:30 loses its time of day. The scalar result goes
        /// through int.Parse, which throws on non-integer text; the catch logs and rethrows that
        /// like any other failure.
        /// </summary>
        public async Task<int> CreateTaxRateSetUp(TaxRate taxRateData)
        {
            int intRowsAffected = 0;
            try
            {
                intRowsAffected = int.Parse(await clConnObj.ExecuteSQLScalarAsync(_CreateTaxRateSetUp, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, taxRateData.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, taxRateData.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rTaxGroupId", SqlDbType.Int, taxRateData.TaxGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, taxRateData.InActivate.ToString()),
                                                    clConnObj.GetSqlParam("@rEffectiveFromDateTime", SqlDbType.DateTime, taxRateData.EffectiveFromDateTime.ToString("yyyy-MM-dd")),
                                                    clConnObj.GetSqlParam("@rTaxRate", SqlDbType.Decimal, taxRateData.Rate.ToString())
                                                    }));
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return intRowsAffected;
        }

        public async Task<List<TaxRate>> GetTaxRateSetUp(TaxRate taxRateData)
        {
            List<TaxRate> taxRateObj = null;
            try
            {
                taxRateObj = (await clConnObj.ExecuteSQLAsync<TaxRate>(_GetTaxRateSetUp, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, taxRateData.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, taxRateData.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rTaxGroupId", SqlDbType.Int, taxRateData.TaxGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rTaxGroupCode", SqlDbType.VarChar, taxRateData.TaxGroupCode),
                                                    clConnObj.GetSqlParam("@rTaxGroupTitle", SqlDbType.VarChar, taxRateData.TaxGroupTitle),
                                                    clConnObj.GetSqlParam("@rEffectiveFromDate", SqlDbType.DateTime, (taxRateData.EffectiveFromDateTime > DateTime.MinValue) ? taxRateData.EffectiveFromDateTime.ToString("yyyy-MM-dd") : ""),
                                                    clConnObj.GetSqlParam("@rExcludeObsolete", SqlDbType.Bit, (taxRateData.EffectiveFromDateTime > DateTime.MinValue) ? "true":"false")

                                                    })).ToList();


            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return taxRateObj;
        }

        /// <summary>
        /// Locates the row by Id and records the updating user. The date is trimmed to yyyy-MM-dd
        /// exactly as in create.
        /// </summary>
        public async Task<int> UpdateTaxRateSetUp(TaxRate taxRateData)
        {
            int intRowsAffected = 0;
            try
            {
                intRowsAffected = int.Parse(await clConnObj.ExecuteSQLScalarAsync(_UpdateTaxRateSetUp, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, taxRateData.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, taxRateData.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rTaxGroupId", SqlDbType.Int, taxRateData.TaxGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, taxRateData.InActivate.ToString()),
                                                    clConnObj.GetSqlParam("@rEffectiveFromDateTime", SqlDbType.DateTime, taxRateData.EffectiveFromDateTime.ToString("yyyy-MM-dd")),
                                                    clConnObj.GetSqlParam("@rTaxRate", SqlDbType.Decimal, taxRateData.Rate.ToString())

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
        /// Only TaxGroupId is taken from the input. Convert.ToDecimal turns a null scalar into 0
        /// instead of throwing, unlike the int.Parse calls elsewhere, so a 0 result may come either
        /// from a zero rate or from a null scalar.
        /// </summary>
        public async Task<decimal> GetTaxRateSetUpCurrent(TaxRateInput taxRateInputData)
        {
            decimal taxCurrentRate = -1;
            try
            {
                taxCurrentRate =Convert.ToDecimal(await clConnObj.ExecuteSQLScalarAsync(_GetTaxRateSetUpCurrent, CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rTaxGroupId",SqlDbType.Int, taxRateInputData.TaxGroupId.ToString())

                                                    }));


            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return taxCurrentRate;
        }

        /// <summary>
        /// Same shared removal procedure as TaxGroupDB.DeleteRecord, pointed at sTax.tTaxRateSetup
        /// by the literal table name. The scalar is parsed to int and returned.
        /// </summary>
        public async Task<int> DeleteRecord(int id)
        {
            int intRowsAffected = 0;
            try
            {
                intRowsAffected = int.Parse(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new[] {
                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, id.ToString()),
                                                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sTax.tTaxRateSetup")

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
