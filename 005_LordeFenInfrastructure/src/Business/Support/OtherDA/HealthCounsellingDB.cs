/*
 * Stores health counselling sessions and the employees attached to them through stored procedures
 * in the sSupport schema, and reads and removes them again. CreateHealthCounselling writes the
 * header first. Only when the returned Code is positive and employee rows were passed does it call
 * CreateHealthCounsellingEmployee with the new header's Id, making one procedure call per row.
 * Each method catches and logs any exception through Serilog and returns its default value instead
 * of throwing. The only state kept is the injected connection settings, from which clConnObj
 * builds a fresh clConn on every access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class HealthCounsellingDB
    {
        #region Constructor
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public HealthCounsellingDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// This property is public, unlike the private one in the contact store, so code outside
        /// the class can reach it too.
        /// </summary>
        public clConn clConnObj => new clConn(this.strConnectionString);
        #endregion Constructor
        /// <summary>
        /// ResultData starts as an empty Result, so an exception thrown during the header call
        /// leaves that empty object to be returned.
        /// </summary>
        public async Task<Result> CreateHealthCounselling(HealthCounselling HealthData, List<HealthCounselling> HealthListData)
        {
            Result ResultData = new Result();
            List<Result> StatutoryReportList = new List<Result>();
            string _sSpName = "sSupport.pHealthCounsellingAdd";
            try
            {
                // Pairs Result with Code and Number with DocumentNumber for the Result type. Code
                // and Id are read from the returned row below.
                Dictionary<string, string> _oDictionary = new Dictionary<string, string>
                {
                    { "Result", "Code" },
                    { "Number","DocumentNumber" }
                };
                this.clConnObj.customMapper<Result>(_oDictionary);

                // Faculty is converted with ToString, while EmployeeTypeId is passed unchanged
                // under VarChar. CounsellingDate keeps only its date part.
                StatutoryReportList = (await clConnObj.ExecuteSQLAsync<Result>(_sSpName, CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, HealthData.Id.ToString()),
                                           clConnObj.GetSqlParam("@rHealthCounsellingNumber", SqlDbType.VarChar, HealthData.HealthCounsellingNumber),
                                           clConnObj.GetSqlParam("@rCounsellingDate", SqlDbType.DateTime, HealthData.CounsellingDate.ToString("yyyy-MM-dd")),
                                           clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, HealthData.DoctorEmployeeId.ToString()),
                                           clConnObj.GetSqlParam("@rNoOfEmployee", SqlDbType.Int, HealthData.NoOfEmployee.ToString()),
                                           clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, HealthData.Remark),
                                           clConnObj.GetSqlParam("@rHealthCounsellingTypeId", SqlDbType.Int, HealthData.HealthCounsellingTypeId.ToString()),
                                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, HealthData.CreatedUserId.ToString()),
                                           clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, HealthData.UpdatedUserId.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthData.OrgId.ToString()),
                                           clConnObj.GetSqlParam("@rFaculty", SqlDbType.VarChar, HealthData.Faculty.ToString()),
                                           clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.VarChar, HealthData.EmployeeTypeId),
                                           clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, HealthData.Duration.ToString()),
                                           clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, HealthData.StoreLocationId.ToString())
                                              )).ToList();
                // If the procedure returns no rows, FirstOrDefault gives null. Reading Code then
                // throws, the catch logs the error, and null is returned.
                ResultData = StatutoryReportList.FirstOrDefault();
                // Employee rows are written only after a positive Code. When Code is 0 or
                // negative, or the list is empty, no employee rows are written. A null
                // HealthListData with a positive Code throws here and ends in the catch.
                if (ResultData.Code > 0 && HealthListData.Count > 0)
                {
                    // ResultData.Id becomes the parent id for every employee row. The returned
                    // value is not used.
                    await this.CreateHealthCounsellingEmployee(HealthListData, ResultData.Id);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ResultData;
        }
        /// <summary>
        /// Calls the employee procedure once per list item, in list order, each time with that
        /// item's own id, org, employee and delete flag. Returns 0 for an empty list.
        /// </summary>
        public async Task<long> CreateHealthCounsellingEmployee(List<HealthCounselling> HealthListData, long HealthCounsellingId)
        {
            long Result = 0;
            string _HealthEmployeeAdd = "sSupport.pHealthCounsellingEmployeeAdd";
            try
            {
                foreach (HealthCounselling _oHealthCounselling in HealthListData)
                {
                    string _SQLResult = await clConnObj.ExecuteSQLScalarAsync(_HealthEmployeeAdd, CommandType.StoredProcedure,
                                              clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, _oHealthCounselling.HealthCounsellingEmployeeId.ToString()),
                                              clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, HealthCounsellingId.ToString()),
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, _oHealthCounselling.OrgId.ToString()),
                                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, _oHealthCounselling.EmployeeId.ToString()),
                                              clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Bit, _oHealthCounselling.IsDelete.ToString())
                                              );
                    // This value is overwritten on each pass, so if three rows return 5, 6 and 7,
                    // the method returns 7. An exception stops the loop: earlier rows stay
                    // written, later ones are never sent, and Result keeps the last successful
                    // value.
                    Result = Convert.ToInt64(_SQLResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public List<HealthCounselling> GetHealthCounselling(HealthCounselling HealthObject)
        {
            List<HealthCounselling> result = new List<HealthCounselling>();
            string _sSpName = "sSupport.pHealthCounsellingGet";
            try
            {
                result = clConnObj.ExecuteSQL<HealthCounselling>(_sSpName,
                                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, HealthObject.Id.ToString()),
                                                        clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, HealthObject.HealthCounsellingNumber)
                                                            );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Loads the employee rows of one counselling session by its id. No name pairing is
        /// registered before this query.
        /// </summary>
        public async Task<List<HealthCounselling>> GetHealthCounsellingEmployee(long HealthCounsellingId)
        {
            List<HealthCounselling> HealthCounsellingEmployeeList = new List<HealthCounselling>();
            string _sSpName = "sSupport.pHealthCounsellingEmployeeGet";
            try
            {
                HealthCounsellingEmployeeList =  (await clConnObj.ExecuteSQLAsync<HealthCounselling>(_sSpName, CommandType.StoredProcedure,
                                                         clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, HealthCounsellingId.ToString())
                                                         )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HealthCounsellingEmployeeList;
        }
        /// <summary>
        /// Passes only the Id and converts the procedure's scalar result to a long. A thrown error,
        /// a non-numeric result and a null result all leave 0.
        /// </summary>
        public async Task<long> DeleteHealthCounsellingRecord(HealthCounselling HealthObject)
        {
            long ReturnCode = 0;
            string _sSpName = "[sSupport].[pHealthCounsellingRemove]";
            try
            {
                string Result = await clConnObj.ExecuteSQLScalarAsync(_sSpName, CommandType.StoredProcedure,
                                                                  clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, HealthObject.Id.ToString())
                                                          );
                ReturnCode = Convert.ToInt64(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
    }
}
