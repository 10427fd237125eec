/*
 * Serves the biometric screens of an examination flow through stored procedures. The flow loads
 * dropdowns of store locations and main types, then rounds for a chosen main type and store, then
 * one employee's biometric details, and finally adds or deletes a signature or thumb-impression
 * record. Each method builds a fresh clConn from the injected options, runs one procedure and maps
 * the result into an output object carrying StatusCode and StatusMessage. Success is 1, -103 means
 * no data, and -101 means an exception was caught and logged. GetDropdownList instead uses -1 on
 * failure.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Every public method catches all exceptions, logs them through Serilog and returns a status
    /// object instead of throwing.
    /// </summary>
    public class ExaminationEmployeeBiometricService
    {
        /// <summary>
        /// Holds the injected connection-string options that every query is built from.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;


        public ExaminationEmployeeBiometricService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every access; no connection object is kept between calls.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Builds two lists from one call: store locations from the first result table and main
        /// types from the second.
        /// </summary>
        public async Task<GetDropdownListOut> GetDropdownList(GetDropdownListIn GetDropdownListInObj)
        {
            string sql = "[sExamination].[pMobExaminationBiometricEmpDropdownListGet]";
            GetDropdownListOut GetDropdownListOutObj = new GetDropdownListOut();
            try
            {
                List<StoreLocationOut> _StoreLocationList = new List<StoreLocationOut>();
                List<DropdownList> _MainTypeList = new List<DropdownList>();

                // UserId and OrgId are passed as given, without a string conversion.
                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, GetDropdownListInObj.UserId),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, GetDropdownListInObj.OrgId),
                    });


                // If the data set is null or has no tables, no status is assigned, and the caller
                // gets whatever defaults the output type has.
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Each row of the first table becomes one StoreLocationOut, using
                    // StoreLocationId and StoreName.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        StoreLocationOut _objStoreLocationList = new StoreLocationOut();
                        _objStoreLocationList.Id = Convert.ToInt32(ds.Tables[0].Rows[i]["StoreLocationId"]);
                        _objStoreLocationList.Title = Convert.ToString(ds.Tables[0].Rows[i]["StoreName"]);
                        _StoreLocationList.Add(_objStoreLocationList);
                    }

                    // This loop assumes a second table exists. If only one comes back, indexing
                    // Tables[1] throws, and the catch returns -1.
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        DropdownList _objMainTypeList = new DropdownList();
                        _objMainTypeList.Id = Convert.ToInt32(ds.Tables[1].Rows[i]["Id"]);
                        _objMainTypeList.Title = Convert.ToString(ds.Tables[1].Rows[i]["Title"]);
                        _MainTypeList.Add(_objMainTypeList);
                    }

                    GetDropdownListOutObj.StatusCode = 1;
                    GetDropdownListOutObj.StatusMessage = "Success";
                    GetDropdownListOutObj.MainTypeList = _MainTypeList;
                    GetDropdownListOutObj.StoreLocationList = _StoreLocationList;

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                GetDropdownListOutObj.StatusCode = -1;
                GetDropdownListOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return GetDropdownListOutObj;
            }
            return GetDropdownListOutObj;
        }

        /// <summary>
        /// Lists the rounds for a main type, organisation and store location, mapped straight into
        /// DropdownList items.
        /// </summary>
        public async Task<GetRoundListOut> GetRoundList(GetRoundListIn GetRoundListInObj)
        {
            string sql = "[sExamination].[pMobExaminationBiometricEmpRoundListGet]";
            GetRoundListOut GetRoundListOutObj = new GetRoundListOut();
            try
            {

                // The store location id is sent as a string, while MainTypeId and OrgId are passed
                // unconverted.
                List<DropdownList> _RoundList = (await clConnObj.ExecuteSQLAsync<DropdownList>(sql, CommandType.StoredProcedure,
                new SqlParameter[] {
                      clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, GetRoundListInObj.MainTypeId),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, GetRoundListInObj.OrgId),
                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, GetRoundListInObj.StoreLocationId.ToString()),
                })).ToList();

                // An empty result returns -103 "No Data Found" without assigning RoundList.
                if (_RoundList.Count <= 0)
                {
                    GetRoundListOutObj.StatusCode = -103;
                    GetRoundListOutObj.StatusMessage = "No Data Found";
                    return GetRoundListOutObj;
                }

                // Reached only when at least one round was returned.
                GetRoundListOutObj.StatusCode = 1;
                GetRoundListOutObj.StatusMessage = "Success";
                GetRoundListOutObj.RoundList = _RoundList;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                GetRoundListOutObj.StatusCode = -101;
                GetRoundListOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return GetRoundListOutObj;
            }
            return GetRoundListOutObj;
        }

        /// <summary>
        /// Looks up one employee's biometric record for a main type, store, setup and employee
        /// code. All the key ids are returned so that AddEmployeeBiometricDetails can send them
        /// back.
        /// </summary>
        public async Task<GetEmployeeBiometricDetailsOut> GetEmployeeBiometricDetails(GetEmployeeBiometricDetailsIn GetEmployeeBiometricDetailsInObj)
        {
            string sql = "[sExamination].[pMobExaminationBiometricEmployeeDetailsGet]";
            GetEmployeeBiometricDetailsOut _GetEmployeeBiometricDetailsOutObj = new GetEmployeeBiometricDetailsOut();
            try
            {
                GetEmployeeBiometricDetails GetEmployeeBiometricDetailsObj = new GetEmployeeBiometricDetails();
                // Both the store location id and the setup id are sent as strings into BigInt
                // parameters.
                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure,
                new SqlParameter[] {
                       clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, GetEmployeeBiometricDetailsInObj.MainTypeId),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, GetEmployeeBiometricDetailsInObj.OrgId),
                       clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, GetEmployeeBiometricDetailsInObj.EmployeeCode),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, Convert.ToString(GetEmployeeBiometricDetailsInObj.StoreLocationId)),
                       clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, Convert.ToString(GetEmployeeBiometricDetailsInObj.SetupId)),
                });

                // Proceeds only when the first column of the first row is the string "1". With no
                // tables at all, indexing Tables[0] throws, and the catch returns -101.
                if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "1") {
                    // Each row overwrites StatusCode and StatusMessage, and copies its fields only
                    // when its own StatusCode is 1. With two rows, the first with code 1 and the
                    // second with code 0, the details come from the first row. The status is then
                    // reset below.
                    for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                    {
                        _GetEmployeeBiometricDetailsOutObj.StatusCode = Convert.ToInt32(ds.Tables[0].Rows[j]["StatusCode"]);
                            _GetEmployeeBiometricDetailsOutObj.StatusMessage = Convert.ToString(ds.Tables[0].Rows[j]["StatusMessage"]);
                            if (_GetEmployeeBiometricDetailsOutObj.StatusCode == 1)
                            {
                                GetEmployeeBiometricDetailsObj.Id = Convert.ToInt32(ds.Tables[0].Rows[j]["Id"]);
                                GetEmployeeBiometricDetailsObj.OrgId = Convert.ToInt32(ds.Tables[0].Rows[j]["OrgId"]);
                                GetEmployeeBiometricDetailsObj.ExaminationId = Convert.ToInt64(ds.Tables[0].Rows[j]["ExaminationId"]);
                                GetEmployeeBiometricDetailsObj.SourceTypeId = Convert.ToInt32(ds.Tables[0].Rows[j]["SourceTypeId"]);
                                GetEmployeeBiometricDetailsObj.SourceId = Convert.ToInt64(ds.Tables[0].Rows[j]["SourceId"]);
                                GetEmployeeBiometricDetailsObj.IsSignature = Convert.ToBoolean(ds.Tables[0].Rows[j]["IsSignature"]);
                                GetEmployeeBiometricDetailsObj.IsThumbImpression = Convert.ToBoolean(ds.Tables[0].Rows[j]["IsThumbImpression"]);
                                GetEmployeeBiometricDetailsObj.EmployeeCode = Convert.ToString(ds.Tables[0].Rows[j]["EmployeeCode"]);
                                GetEmployeeBiometricDetailsObj.EmployeeName = Convert.ToString(ds.Tables[0].Rows[j]["EmployeeName"]);
                                GetEmployeeBiometricDetailsObj.ExaminationDate = Convert.ToDateTime(ds.Tables[0].Rows[j]["ExaminationDate"]);
                        }
                    }

                        
                    // The status is set to 1 "Success" regardless of what the loop left in it.
                    _GetEmployeeBiometricDetailsOutObj.StatusCode = 1;
                    _GetEmployeeBiometricDetailsOutObj.StatusMessage = "Success";
                    _GetEmployeeBiometricDetailsOutObj.EmployeeBiometricDetails = GetEmployeeBiometricDetailsObj;
 
                }
                else
                {
                    // This covers a null data set, an empty first table, or a first value other
                    // than "1".
                    _GetEmployeeBiometricDetailsOutObj.StatusCode = -103;
                    _GetEmployeeBiometricDetailsOutObj.StatusMessage = "No Data Found";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _GetEmployeeBiometricDetailsOutObj.StatusCode = -101;
                _GetEmployeeBiometricDetailsOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return _GetEmployeeBiometricDetailsOutObj;
            }
            return _GetEmployeeBiometricDetailsOutObj;
        }

        /// <summary>
        /// Saves an employee's signature and/or thumb impression for an examination. The ids and
        /// flags are typically the ones returned by GetEmployeeBiometricDetails.
        /// </summary>
        public async Task<AddEmployeeBiometricDetailsOut> AddEmployeeBiometricDetails(AddEmployeeBiometricDetailsIn AddEmployeeBiometricDetailsInObj)
        {
            string sql = "[sExamination].[pMobExaminationBiometricEmployeeDetailsAdd]";
            AddEmployeeBiometricDetailsOut _AddEmployeeBiometricDetailsOutObj = new AddEmployeeBiometricDetailsOut();
            try
            {
                AddEmployeeBiometricDetailsIn _AddEmployeeBiometricDetailsInObj = new AddEmployeeBiometricDetailsIn();
                // The procedure's scalar result is converted to int. A null scalar converts to 0,
                // while a non-numeric value throws and lands in the catch as -101.
                int intFlag = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
                  new SqlParameter[] {
                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, AddEmployeeBiometricDetailsInObj.Id),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AddEmployeeBiometricDetailsInObj.OrgId),
                       clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, Convert.ToString(AddEmployeeBiometricDetailsInObj.ExaminationId)),
                       clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, AddEmployeeBiometricDetailsInObj.SourceTypeId),
                       clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, Convert.ToString(AddEmployeeBiometricDetailsInObj.SourceId)),
                       clConnObj.GetSqlParam("@rEmpSignature", SqlDbType.NVarChar, AddEmployeeBiometricDetailsInObj.EmpSignature),
                       clConnObj.GetSqlParam("@rEmpThumbImpression", SqlDbType.NVarChar, AddEmployeeBiometricDetailsInObj.EmpThumbImpression),
                       clConnObj.GetSqlParam("@rIsEmpSignature", SqlDbType.Bit, Convert.ToString(AddEmployeeBiometricDetailsInObj.IsEmpSignature)),
                       clConnObj.GetSqlParam("@rIsEmpThumbImpression", SqlDbType.Bit, Convert.ToString(AddEmployeeBiometricDetailsInObj.IsEmpThumbImpression)),
                }));
                // Any positive result counts as success. Zero or a negative value returns -103
                // "Data Not Found".
                if (intFlag > 0)
                {
                    _AddEmployeeBiometricDetailsOutObj.StatusCode = 1;
                    _AddEmployeeBiometricDetailsOutObj.StatusMessage = "Success";
                    return _AddEmployeeBiometricDetailsOutObj;
                }
                else
                {
                    _AddEmployeeBiometricDetailsOutObj.StatusCode = -103;
                    _AddEmployeeBiometricDetailsOutObj.StatusMessage = "Data Not Found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _AddEmployeeBiometricDetailsOutObj.StatusCode = -101;
                _AddEmployeeBiometricDetailsOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return _AddEmployeeBiometricDetailsOutObj;
            }
            return _AddEmployeeBiometricDetailsOutObj;
        }

        /// <summary>
        /// Removes a biometric record, identified by its Id, OrgId and ExaminationId, and reports
        /// the outcome from the procedure's scalar result.
        /// </summary>
        public async Task<DeleteEmployeeBiometricDetailsOut> DeleteEmployeeBiometricDetails(DeleteEmployeeBiometricDetailsIn DeleteEmployeeBiometricDetailsInObj)
        {
            string sql = "[sExamination].[pMobExaminationBiometricEmployeeDetailsDelete]";
            DeleteEmployeeBiometricDetailsOut _DeleteEmployeeBiometricDetailsOutObj = new DeleteEmployeeBiometricDetailsOut();
            try
            {
                // The examination id is sent as its string form in a BigInt parameter.
                int intFlag = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
                  new SqlParameter[] {
                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, DeleteEmployeeBiometricDetailsInObj.Id),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DeleteEmployeeBiometricDetailsInObj.OrgId),
                       clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, Convert.ToString(DeleteEmployeeBiometricDetailsInObj.ExaminationId)),
                }));
                // A positive scalar means success. Zero, a negative value or a null scalar gives
                // -103.
                if (intFlag > 0)
                {
                    _DeleteEmployeeBiometricDetailsOutObj.StatusCode = 1;
                    _DeleteEmployeeBiometricDetailsOutObj.StatusMessage = "Success";
                    return _DeleteEmployeeBiometricDetailsOutObj;
                }
                else
                {
                    _DeleteEmployeeBiometricDetailsOutObj.StatusCode = -103;
                    _DeleteEmployeeBiometricDetailsOutObj.StatusMessage = "Data Not Found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _DeleteEmployeeBiometricDetailsOutObj.StatusCode = -101;
                _DeleteEmployeeBiometricDetailsOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return _DeleteEmployeeBiometricDetailsOutObj;
            }
            return _DeleteEmployeeBiometricDetailsOutObj;
        }

    }
}
