/*
 * Reads, adds, modifies and removes employee designation records through stored procedures, with
 * procedure names kept as constants. Each method builds a parameter array, runs it on a fresh
 * clConn, and converts the result into a list or an integer code. Every exception is caught and
 * logged, and the method then returns its default: an empty list or 0. So 0 can mean either a
 * failure or a procedure result of zero.
 */
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;


namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class EmployeeDesignationDB
    {
        #region "Constant Variables"
        /// <summary>
        /// Procedure names for read, add and modify. Removal instead uses the shared
        /// sCommon.pRecordRemove procedure with the table name as a parameter.
        /// </summary>
        const string _GetEmployeeDesignationMasterData = "sHrm.pEmployeeDesignationMasterGet";
        const string _InsertEmployeeDesignationMasterData = "sHrm.pEmployeeDesignationMasterAdd";
        const string _UpdateEmployeeDesignationMasterData = "sHrm.pEmployeeDesignationMasterModify";
        #endregion

        private readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeDesignationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Constructs a new clConn on every access, so parameters and the execute call each use
        /// their own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// The organization id comes in as its own argument rather than from the designation
        /// object. The call sends code, title, grade, obsolete flag and creating user.
        /// </summary>
        public async Task<int> InsertEmployeeDesignationMaster(int orgId, EmployeeDesignation EmployeeDesignationData)
        {
            int ReturnValue = 0;
            try
            {
                string returnResult = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeDesignationMasterData, CommandType.StoredProcedure, new[]
                    {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmployeeDesignationData.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, EmployeeDesignationData.Title),
                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.BigInt, EmployeeDesignationData.GradeId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, EmployeeDesignationData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EmployeeDesignationData.CreatedUserId.ToString()),
                    }
                );
                // The procedure's scalar string is converted with Convert.ToInt32. For example,
                // "42" becomes 42, and a null string becomes 0. A non-numeric string throws a
                // FormatException, which the catch block logs, leaving the return value at 0.
                ReturnValue = Convert.ToInt32(returnResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Identifies the record by Id and records UpdatedUserId. No organization id is sent.
        /// </summary>
        public async Task<int> UpdateEmployeeDesignationMaster(EmployeeDesignation EmployeeDesignationData)
        {
            int ReturnValue = 0;
            try
            {
                string returnResult = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeDesignationMasterData, CommandType.StoredProcedure, new[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeeDesignationData.Id.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmployeeDesignationData.Code.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, EmployeeDesignationData.Title.ToString()),
                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.BigInt, EmployeeDesignationData.GradeId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, EmployeeDesignationData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, EmployeeDesignationData.UpdatedUserId.ToString()),
                    }
                );
                // Same conversion as the insert: null gives 0, and unparsable text is logged and
                // gives 0.
                ReturnValue = Convert.ToInt32(returnResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }


        public async Task<List<EmployeeDesignation>> GetEmployeeDesignationMasterDetails(int orgId,int DesignationId,string Code,string Title,int GradeId)
        {
            List<EmployeeDesignation> EmployeeDesignationDataList = new();
            try
            {
                // Passes all five filters to the read procedure. The designation id is sent as
                // Int, but the grade id is sent as NVarChar.
                IEnumerable<EmployeeDesignation> EmployeeDesignationDataSet = await clConnObj.ExecuteSQLAsync<EmployeeDesignation>(_GetEmployeeDesignationMasterData, CommandType.StoredProcedure, new[]
                    {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int, DesignationId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.NVarChar, GradeId.ToString()),                     
                    }
                );
                // Materializes the rows. If the call throws, the empty list created above is
                // returned.
                EmployeeDesignationDataList = EmployeeDesignationDataSet.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDesignationDataList;
        }


        /// <summary>
        /// Remove Row
        /// </summary>
        /// <param name="DesignationId"> Id of row to remove </param>
        /// <returns></returns>
        public async Task<int> DeleteEmployeeDesignationMaster(int DesignationId)
        {
            var ReturnCode = 0;
            try
            {
                // Calls the generic removal procedure, passing the row id and the table name
                // sHrm.tEmployeeDesignationMaster. The scalar result is converted to int, and any
                // exception leaves ReturnCode at 0.
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new[]
                    {
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sHrm.tEmployeeDesignationMaster"),
                    }
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
    }

}
