/*
 * Reads and saves employee job-title master rows through three stored procedures whose names are
 * held in constants. The search registers a name mapping for EmployeeJobTitleMaster with clConn
 * before running the query, then copies the returned items into a list. The save chooses the
 * insert or the modify procedure from the record's id and converts the scalar reply to an int.
 * Errors are logged and swallowed, leaving an empty list or 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class EmployeeJobTitleMasterDB
    {
        private const string _GetEmployeeJobTitleMasterData = "sHrm.pEmployeeJobTitleMasterGet";
        private const string _InsertEmployeeJobTitleMasterData = "sHrm.pEmployeeJobTitleMasterAdd";
        private const string _UpdateEmployeeJobTitleMasterData = "sHrm.pEmployeeJobTitleMasterModify";
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public EmployeeJobTitleMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every read, so the customMapper call and the query in the
        /// search method run on different instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// To get EmployeeJobTitleMaster list based on search parameters
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="sTitleName"></param>
        /// <param name="sCode"></param>
        /// <param name="iGradeId"></param>
        /// <returns></returns>
        public async Task<List<EmployeeJobTitleMaster>> GetEmployeeJobTitleMaster(int orgId, string sTitleName, string sCode, int iGradeId)
        {
            List<EmployeeJobTitleMaster> EmpJobTitleMstList = new List<EmployeeJobTitleMaster>();
            try
            {
                // Name pairs passed to clConn.customMapper for EmployeeJobTitleMaster. They are
                // registered before the query is executed.
                var customParameter = new Dictionary<string, string>()
                {
                    { "Id", "EmployeeJobTitleMasterId" },
                    { "Code", "EmployeeJobTitleMasterCode" },
                    { "Title", "EmployeeJobTitle" },
                    { "Grade", "EmployeeGrade" }
                };

                clConnObj.customMapper<EmployeeJobTitleMaster>(customParameter);

                // Code and title are wrapped in percent signs, so sCode "AB" is sent as "%AB%",
                // and a null or empty value becomes "%%". The grade id is sent unchanged.
                IEnumerable<EmployeeJobTitleMaster> Empjobtitle = await clConnObj.ExecuteSQLAsync<EmployeeJobTitleMaster>(_GetEmployeeJobTitleMasterData, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, "%" + sCode + "%"),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, "%" + sTitleName + "%"),
                        clConnObj.GetSqlParam("@rEmployeeGradeId", SqlDbType.Int, iGradeId.ToString()));

                // A null result keeps the empty list created above, so callers receive an empty
                // list, never null, both here and after an exception.
                if (Empjobtitle != null)
                {
                    EmpJobTitleMstList = Empjobtitle.ToList();
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmpJobTitleMstList;
        }

        /// <summary>
        /// To save EmployeeJobTitleMaster details with id as 0 and to update with id
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="EmpJobTitleMstData"></param>
        /// <returns></returns>
        public async Task<int> InsertUpdateEmployeeJobTitleMaster(int orgId, EmployeeJobTitleMaster EmpJobTitleMstData)
        {
            bool IionsertOrUpdate = true;
            int ReturnCode = 0;
            try
            {

                // Only a nonzero id selects the modify procedure. For example, id 0 takes the
                // insert path, while id 15 is sent as @rId to the modify procedure.
                if (!string.IsNullOrEmpty(EmpJobTitleMstData.EmployeeJobTitleMasterId.ToString()) && EmpJobTitleMstData.EmployeeJobTitleMasterId != 0)
                {
                    IionsertOrUpdate = false;
                }
                string Result = "";
                if (IionsertOrUpdate == true)
                {
                    // The insert sends the organisation and the creating user. The modify call
                    // below instead sends the id and the updating user, and sends no organisation.
                    Result = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeJobTitleMasterData, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, orgId.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmpJobTitleMstData.EmployeeJobTitleMasterCode.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, EmpJobTitleMstData.EmployeeJobTitle.ToString()),


                            clConnObj.GetSqlParam("@rEmployeeGradeId", SqlDbType.Int, EmpJobTitleMstData.EmployeeGradeId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, EmpJobTitleMstData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.NVarChar, EmpJobTitleMstData.CreatedUserId.ToString()));
                }
                else
                {

                    Result = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeJobTitleMasterData, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, EmpJobTitleMstData.EmployeeJobTitleMasterId.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmpJobTitleMstData.EmployeeJobTitleMasterCode.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, EmpJobTitleMstData.EmployeeJobTitle.ToString()),

                        clConnObj.GetSqlParam("@rEmployeeGradeId", SqlDbType.Int, EmpJobTitleMstData.EmployeeGradeId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, EmpJobTitleMstData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.NVarChar, EmpJobTitleMstData.UpdatedUserId.ToString()));
                }
                // Both procedures answer with a scalar string. Convert.ToInt32 gives 0 for null
                // and throws on non-numeric text, which the catch logs, so ReturnCode stays 0
                // whenever the save cannot be read as a number.
                ReturnCode = Convert.ToInt32(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
    }
}
