/*
 * Stores, changes, removes and reads TDS rate setup records by calling SQL Server stored
 * procedures through clConn helpers. Write methods turn the fields of a TdsRateSetup into
 * string-valued SqlParameters and parse the scalar the procedure returns as an int. Read methods
 * map the first result set into dynamic rows and copy them into new TdsRateSetup objects with
 * nested assessee and expense masters. Each step builds its helper through clConnObj, so the class
 * holds no connection state between calls.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FinancialManagement.TaxDA
{
    /// <summary>
    /// Data-access class for TDS rate setup rows; its only state is the injected connection options
    /// and one procedure-name field.
    /// </summary>
    public class TdsRateSetupDB
    {
        #region Variable Declaration

        /// <summary>
        /// Passed into each clConn that clConnObj builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _CreatetdsRateSetUp = "[sTax].[pTdsRateSetupAdd]";
        private const string _UpdateTdsRateSetup = "[sTax].[pTdsRateSetupModify]";
        /// <summary>
        /// Public and mutable; GetCurrentRateSetUp assigns the procedure name here right before it
        /// runs the query.
        /// </summary>
        public string _GetTdsCurrentRateSetupGet = "";
        #endregion
        #region Constructor

        public TdsRateSetupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #endregion
        #region Common

        /// <summary>
        /// A new clConn is built on every get, so each GetSqlParam call and each Execute call in
        /// the methods below uses its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                clConn clConnObj = new(strConnectionString);
                return clConnObj;
            }
        }
        #endregion

        /// <summary>
        /// Inserts one rate setup row and returns the key the procedure sends back as its scalar
        /// result.
        /// </summary>
        public async System.Threading.Tasks.Task<int> CreateTdsRateSetUp(TdsRateSetup tdsRateData)
        {
            int PrimaryKeyId = 0;
            try
            {
                // Each value goes in as a string with its SqlDbType. The effective date is
                // formatted "yyyy-MM-dd", so its time part is dropped. AssesseeMasterData and
                // ExpenseMasterData must be non-null here.
                string _PrimaryKeyId = await clConnObj.ExecuteSQLScalarAsync(_CreatetdsRateSetUp, CommandType.StoredProcedure,
                    new SqlParameter[] {
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, tdsRateData.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rAssesseeId", SqlDbType.Int, tdsRateData.AssesseeMasterData.Id.ToString()),
                            clConnObj.GetSqlParam("@rTdsExpenseId", SqlDbType.Int, tdsRateData.ExpenseMasterData.Id.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, tdsRateData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rIsHistory",SqlDbType.Bit, tdsRateData.IsHistory.ToString()),
                            clConnObj.GetSqlParam("@rEffectiveFromDateTime", SqlDbType.DateTime, tdsRateData.EffectiveFromDateTime.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rtdsRate", SqlDbType.Decimal, tdsRateData.Rate.ToString()),


                    });
                    
                    
                // The scalar comes back as text, for example "42" becomes 42. A null or
                // non-numeric result makes int.Parse throw, and the catch below logs and rethrows
                // it.
                PrimaryKeyId = int.Parse(_PrimaryKeyId);

            }
            catch (Exception ec)
            {
                // The exception is logged, then the bare throw rethrows it with its original stack
                // trace, so callers still see the failure.
                Log.Error(ec, ec.Message);
                throw;
            }
            return PrimaryKeyId;
        }

        /// <summary>
        /// Searches rate setups by id, assessee code, expense code and effective date, and returns
        /// them as a new list.
        /// </summary>
        public async Task<List<TdsRateSetup>> GetTdsRateSetUpList(TdsRateSetup tdsRateData, bool IsWildCardSearch)
        {
            string _GetTdsRateSetup = "";
            List<TdsRateSetup> TdsItemDataList = new();
            if(tdsRateData.IsHistroyBool)
            {
                _GetTdsRateSetup = "[sTax].[pTdsRateSetupHistoryGet]";
            }
            else
            {
                _GetTdsRateSetup = "[sTax].[pTdsRateSetupGet]";
            }
            try
            {
                if (!tdsRateData.IsHistroyBool)
                {
                    // Asks ExecuteQueryMultipleAsync to map the result set into TdsRateSetup rows
                    // under the name Object1, which is the name read back from Data below.
                    List<MapItem> mapItems = new()
                    {
                        new MapItem(typeof(TdsRateSetup), "ToList", "Object1")
                    };

                    // Null or empty codes are sent as String.Empty. A default DateTime (MinValue,
                    // year 1) is swapped for 1 Jan 1900, because year 1 lies outside the range of
                    // the SQL DateTime type.
                    dynamic Data = await clConnObj.ExecuteQueryMultipleAsync(_GetTdsRateSetup, CommandType.StoredProcedure,
                         mapItems, new SqlParameter[] {
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, tdsRateData.Id.ToString()),
                            clConnObj.GetSqlParam("@rAssesseeCode", SqlDbType.VarChar, String.IsNullOrEmpty(tdsRateData.AssesseeMasterData.Code)?String.Empty:tdsRateData.AssesseeMasterData.Code),
                            clConnObj.GetSqlParam("@rTdsExpenseCode", SqlDbType.VarChar, String.IsNullOrEmpty(tdsRateData.ExpenseMasterData.Code)?String.Empty:tdsRateData.ExpenseMasterData.Code),
                            clConnObj.GetSqlParam("@rEffectiveFromDate", SqlDbType.DateTime, tdsRateData.EffectiveFromDateTime == DateTime.MinValue ? DateTime.Parse("1900/1/1").ToString() : tdsRateData.EffectiveFromDateTime.ToString()),
                            clConnObj.GetSqlParam("@rExcludeObsolete", SqlDbType.Bit, tdsRateData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rIsHistory",SqlDbType.Bit, tdsRateData.IsHistory.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, tdsRateData.IsWildCardSearch.ToString()),
                         });
                    // Data is dynamic, so column names such as AssesseeTitle and tdsRate are bound
                    // only at runtime. A renamed column fails here, not at compile time.
                    foreach (var input in Data.Object1)
                    {
                        // Row columns are copied into a new TdsRateSetup, and the assessee and
                        // expense id and title are wrapped in fresh master objects.
                        TdsItemDataList.Add(new TdsRateSetup
                        {
                            #region Assessee Details
                            Id = input.Id,
                            AssesseeMasterData = new AssesseeMaster() { Id=input.AssesseeId,Title= input.AssesseeTitle},
                            ExpenseMasterData = new TdsExpenseMaster() { Id = input.TdsExpenseId, Title= input.TdsExpenseTitle} ,
                            EffectiveFromDateTime =input.EffectiveFromDateTime,
                            Rate = input.tdsRate,
                            IsObsolete = input.IsObsolete
                            #endregion
                        });
                    }
                }
             
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return TdsItemDataList;
        }

        /// <summary>
        /// Changes the row with the given Id and records UpdatedUserId. The remaining parameters
        /// match those of the insert in CreateTdsRateSetUp.
        /// </summary>
        public async System.Threading.Tasks.Task<int> UpdateTdsRateSetUp(TdsRateSetup TdsRateSetupData)
        {

            int PrimaryKeyId = 0;
            try
            {
                // The parameters here have the same string forms as in CreateTdsRateSetUp, so the
                // effective date again loses its time part.
                string _PrimaryKeyId = await clConnObj.ExecuteSQLScalarAsync(_UpdateTdsRateSetup, CommandType.StoredProcedure,
                    new SqlParameter[] {
                            #region Configuration Details
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, TdsRateSetupData.Id.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, TdsRateSetupData.UpdatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rAssesseeId", SqlDbType.Int, TdsRateSetupData.AssesseeMasterData.Id.ToString()),
                            clConnObj.GetSqlParam("@rTdsExpenseId", SqlDbType.Int, TdsRateSetupData.ExpenseMasterData.Id.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, TdsRateSetupData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rIsHistory",SqlDbType.Bit, TdsRateSetupData.IsHistory.ToString()),
                            clConnObj.GetSqlParam("@rEffectiveFromDateTime", SqlDbType.DateTime, TdsRateSetupData.EffectiveFromDateTime.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rtdsRate", SqlDbType.Decimal, TdsRateSetupData.Rate.ToString()),
                            #endregion

                    });

                // Parsed the same way as in CreateTdsRateSetUp, so a non-numeric scalar throws and
                // is logged by the catch below.
                PrimaryKeyId = int.Parse(_PrimaryKeyId);

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return PrimaryKeyId;
        }

        /// <summary>
        /// Removes a row by id through a procedure that takes the table name as a parameter, and
        /// returns its scalar result as an int.
        /// </summary>
        public async System.Threading.Tasks.Task<int> DeleteRecord(int id)
        {

            int PrimaryKeyId = 0;
            try
            {
                    // The table name "sTax.tTdsRateSetup" is passed as data, so the procedure
                    // decides which row to remove from the id and that name together.
                    string _PrimaryKeyId = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                   new SqlParameter[] {
                            #region Configuration Details
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                            clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sTax.tTdsRateSetup"),
                            #endregion

                   });

                // A null or non-numeric scalar makes int.Parse throw, and the catch below logs it
                // and rethrows it.
                PrimaryKeyId = int.Parse(_PrimaryKeyId);

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return PrimaryKeyId;
        }

        /// <summary>
        /// Looks up the current rate setup rows for an assessee and expense as of an effective
        /// date.
        /// </summary>
        public async Task<List<TdsRateSetup>> GetCurrentRateSetUp(TdsRateSetup taxRateData)
        {
            List<TdsRateSetup> TdsItemDataList = [];
            _GetTdsCurrentRateSetupGet = "[sTax].[pTdsCurrentRateSetupGet]";
            try
            {
                List<MapItem> mapItems = new()
                {
                    new MapItem(typeof(TdsRateSetup), "ToList", "Object1")
                };

                // Uses taxRateData.AssesseeId directly, not AssesseeMasterData.Id, and sends both
                // the expense code and the expense id. A default date is swapped for 1 Jan 1900,
                // as in the list search.
                dynamic Data = await clConnObj.ExecuteQueryMultipleAsync(_GetTdsCurrentRateSetupGet, CommandType.StoredProcedure,
                        mapItems, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, taxRateData.Id.ToString()),
                        clConnObj.GetSqlParam("@rAssesseeId", SqlDbType.Int, taxRateData.AssesseeId.ToString()),
                        clConnObj.GetSqlParam("@rTdsExpenseCode", SqlDbType.VarChar, String.IsNullOrEmpty(taxRateData.ExpenseMasterData.Code)?String.Empty:taxRateData.ExpenseMasterData.Code),
                        clConnObj.GetSqlParam("@rTdsExpenseId", SqlDbType.Int, taxRateData.ExpenseMasterData.Id.ToString()),
                        clConnObj.GetSqlParam("@rEffectiveFromDate", SqlDbType.DateTime, taxRateData.EffectiveFromDateTime == DateTime.MinValue ? DateTime.Parse("1900/1/1").ToString() : taxRateData.EffectiveFromDateTime.ToString()),
                        });
                // Rows are mapped like the list search, but only the assessee Id is filled, so
                // AssesseeMasterData.Title stays unset.
                foreach (var input in Data.Object1)
                    {
                        TdsItemDataList.Add(new TdsRateSetup
                        {
                            #region Assessee Details
                            Id = input.Id,
                            AssesseeMasterData = new AssesseeMaster() { Id=input.AssesseeId},
                            ExpenseMasterData = new TdsExpenseMaster() { Id = input.TdsExpenseId, Title= input.TdsExpenseTitle} ,
                            EffectiveFromDateTime =input.EffectiveFromDateTime,
                            Rate = input.tdsRate,
                            IsObsolete = input.IsObsolete
                            #endregion
                        });
                    }
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return TdsItemDataList;
        }
    }
}
