/*
 * Runs the HRM import and temporary-employee stored procedures on SQL Server. Employee and
 * examination XML batches are validated and imported, temporary employees are fetched and updated,
 * and employee documents are read or moved between rounds. Every method builds its SqlParameters
 * through clConn.GetSqlParam, with each value turned into a string first, and then awaits one
 * clConn call. The only state the methods share is the injected connection-string options. Any
 * exception is logged with Serilog and swallowed, so the caller gets a default value (0, an empty
 * string, an empty DataSet, or nothing) instead of an error.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Business.Hrm.EmployeeBE;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class EmployeeImportDB
    {
        /// <summary>
        /// Injected connection settings, kept as the options wrapper and passed to every clConn
        /// built below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public EmployeeImportDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a new clConn, so each GetSqlParam call and the
        /// execute call in a method run on separate instances, and no instance state carries from
        /// one call to the next.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region Patient Master
        /// <summary>
        /// The result is 1 when the procedure succeeds and 0 when it throws.
        /// </summary>
        public async Task<int> ImportEmployee(int orgId, long UserId, string XmlString, int locationId)
        {
            int Result = 1;
            try
            {
                 // The DataSet the procedure returns is discarded, so any call that completes
                 // without throwing counts as success, whatever rows the procedure sends back.
                 await clConnObj.getDataSetAsync("sHrm.pImportEmployee",CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Result = 0;
            }
            return Result;
        }
        #endregion

        #region Import Examination
        public async Task<int> ImportExamination(int orgId, string XmlString, long UserId,int StoreLocationId, int SetupId, int locationId, int DoctorEmployeeId, string Remark)
        {
            int Result = 0;
            try
            {

                 // The scalar arrives as a string, and Convert.ToInt32 turns null into 0.
                 // Non-numeric text throws FormatException, which the catch logs, leaving Result
                 // at 0. For example, "12" gives 12, and a database error also gives 0.
                 Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sHrm.pImportExamination", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.Int, DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Remark)));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Returns the raw text of the validation procedure's scalar, so the caller decides what
        /// that text means. After an exception the empty string is returned, which looks the same
        /// as an empty reply.
        /// </summary>
        public async Task<string> ValidateImportEmployeeMaster(int orgId, string XmlString,int LocationoId)
        {
            string StoredProc = string.Empty;
            string StockItemCode = string.Empty;
            StoredProc = "[sHrm].[pValidateImportEmployee]";
            try
            {
                 StockItemCode = await clConnObj.ExecuteSQLScalarAsync(StoredProc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, LocationoId.ToString()));

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return StockItemCode;
        }

        #endregion
        /// <summary>
        /// Filters temporary employees by the fields of data plus flag. data.Code and data.Name are
        /// dereferenced with ToString, so a null in either throws inside the try. In that case, as
        /// on a database error, the empty DataSet created up front is returned rather than null.
        /// </summary>
        public async Task<DataSet>GetTemporaryEmployeeService(EmployeeSearchResultData data, int flag)
        {
            string sqlCommand = string.Empty;
            DataSet ds = new DataSet();
            sqlCommand = "sHrm.pTemporaryEmployeeGet";
            try
            {
                 ds = await clConnObj.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, data.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, data.Code.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, data.Name.ToString()),
                        clConnObj.GetSqlParam("@rContractor", SqlDbType.Int, data.ContractorId.ToString()),
                        clConnObj.GetSqlParam("@rflag", SqlDbType.Int, flag.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, data.EmployeeLocationId.ToString()),
                         clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, data.CompanyId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
           

        }

        /// <summary>
        /// Sends the edited temporary employees as one XML string for the given organisation. The
        /// task completes normally even when the procedure fails, because the exception is only
        /// logged, so callers cannot detect a failed update.
        /// </summary>
        public async Task UpdateEmployees(string strXML, int OrgId)
        {
            string StoredProc = string.Empty;
            StoredProc = "[sHrm].[pTemporaryEmployeeUpdate]";
            try
            {
                await clConnObj.ExecuteDMLSQLAsync( StoredProc, CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, strXML));

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
        }

        public async Task<DataSet> GetEmployeeDocuments(string Code, int OrgId, int TypeId, int SetupId)
        {
            string SQLCommand = string.Empty;
            SQLCommand = "getEmployeeDocumentDetail";
            DataSet ds = new DataSet();
            try
            {
                 ds = await clConnObj.getDataSetAsync(SQLCommand, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@Type", SqlDbType.Int, TypeId.ToString()),
                     clConnObj.GetSqlParam("@MainType", SqlDbType.Int, "2"),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@setupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@code", SqlDbType.NVarChar, Code));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;

        }

        /// <summary>
        /// Moves documents of the given code and type from FromRoundId to ToRoundId and returns the
        /// procedure's scalar as an int. A null reply, non-numeric text, or any exception all end
        /// as 0, so 0 cannot tell a failure apart from a real zero result.
        /// </summary>
        public async Task<int> UpdateDocumentRound(string Code, int OrgId, int TypeId,int FromRoundId, int ToRoundId)       {
           
            string SQLCommand = "updateDocumentRound";
            int result = 0;
            try
            {
                 result =  Convert.ToInt32( await clConnObj.ExecuteSQLScalarAsync(SQLCommand, CommandType.StoredProcedure,
                
                    clConnObj.GetSqlParam("@Type", SqlDbType.Int, TypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFromRoundId", SqlDbType.Int, FromRoundId.ToString()),
                    clConnObj.GetSqlParam("@rToRoundId", SqlDbType.Int, ToRoundId.ToString()),
                    clConnObj.GetSqlParam("@code", SqlDbType.NVarChar, Code)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;

        }

    }
}
