/*
 * Reads health survey analysis data scoped to the signed-in user's organization, and in two
 * queries also to their store location. Both IDs are taken from SecuritySession.UserProfile, not
 * from callers. Each method builds SQL text or a stored procedure name, runs it through a clConn
 * from clConnObj, and logs any exception via Serilog. A failed call therefore yields an empty
 * DataSet, list or string, except GeneratePivotReport, which returns null.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
namespace LordeFen.Infrastructure.Business.Support.HealthSurveyDA
{
    public class HealthSurveyAnalysisDB
    {
        /// <summary>
        /// Injected options, kept only to build a clConn each time clConnObj is read.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public HealthSurveyAnalysisDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {
                // Creates a new clConn on every read, so one method call makes one instance for
                // the query and one per GetSqlParam call; nothing is cached.
                return new clConn(strConnectionString);
            }
        }
        public async Task<DataSet> GetAssignSurveyDropdownList()
        {
            DataSet _dataset = new DataSet();

            string strQuery = "Select Id as Value,Title as Text from sSupport.tAssignSurveyMaster where OrgId=@rOrgId and IsObsolete=0 and StoreLocationId=@rStoreLocationId";
            // The leading space separates this statement from the first; every appended fragment
            // starts with a space so keywords don't merge.
            strQuery += " select distinct ECS.OrganizationDepartmentId,ECS.OrganizationDepartment from sSupport.tAssignSurveyMaster ASM";
            strQuery +=" inner join sSupport.tAssignSurveyDetail ASD on ASM.Id=ASD.AssignSurveyId";
            strQuery += " inner join sHrm.vEmployeeCustomSearch ECS on ECS.EmployeeId=ASD.SourceId";
            strQuery += " where ASM.IsObsolete=0 and ASM.OrgId=@rOrgId and ASM.StoreLocationId=@rStoreLocationId";
            try
            {
                _dataset = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new[]{
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Still the empty DataSet created above if the query threw.
            return _dataset;
        }
        /// <summary>
        /// Sends the survey, employee and department filters as given, plus the session OrgId, and
        /// maps the rows to SurveyAnalysis; on error an empty list is returned.
        /// </summary>
        public async Task<List<SurveyAnalysis>> GetHealthSurveyAnalysisList(int AssignSurveyId, string EmployeeCode, string EmployeeName, int DepartmentId)
        {
            var _surveyAnalysesList = new List<SurveyAnalysis>();

            string strQuery = "[sSupport].[pHealthSurveyAnalysisGet]";
            try
            {
                _surveyAnalysesList = (await clConnObj.ExecuteSQLAsync<SurveyAnalysis>
                    (strQuery, CommandType.StoredProcedure, new[]{
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, AssignSurveyId),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, EmployeeCode),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, EmployeeName),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DepartmentId)})).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _surveyAnalysesList;
        }
        /// <summary>
        /// Returns the scalar result of pAssignSurveyDropdownGetByDepartmentId, or string.Empty if
        /// the call fails.
        /// </summary>
        public async Task<string> GetAssignSurveyDropdown(int _DepartmentId)
        {
            
            string strQuery = "sSupport.pAssignSurveyDropdownGetByDepartmentId";
            string Result= string.Empty;
            try
            {
                Result = await clConnObj.ExecuteSQLScalarAsync(strQuery, CommandType.StoredProcedure, new[]{
                    clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, _DepartmentId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())});
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Uses the same five parameters as GetHealthSurveyAnalysisList. On an exception it returns
        /// null rather than an empty DataSet, so callers must check for null.
        /// </summary>
        public async Task<DataSet> GeneratePivotReport(int AssignSurveyId, string EmployeeCode, string EmployeeName, int DepartmentId)
        {
            var _surveyAnalysesList = new List<SurveyAnalysis>();
            DataSet ds = new DataSet();
            string strQuery = "[sSupport].[pMobHealthSurveyAnalysisGeneratePivotReport]";
            try
            {
                ds =(await clConnObj.getDataSetAsync(strQuery, CommandType.StoredProcedure, new[]{
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, AssignSurveyId),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, EmployeeCode),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, EmployeeName),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DepartmentId)}));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return ds;

        }
    }
}
