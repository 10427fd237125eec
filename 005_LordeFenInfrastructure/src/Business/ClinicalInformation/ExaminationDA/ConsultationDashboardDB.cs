/*
 * Reads the data behind an outpatient consultation dashboard from SQL Server: the sub-location and
 * department drop-down lists, the consultation search list, a consolidated cost data set and a
 * detailed export. Each query method turns the request's filter values into SQL parameters,
 * putting in a default such as 0, -1, an empty string or an extreme date when a filter is unset,
 * and adds the session user's organisation and user ids from SecuritySession. Every query runs
 * through a clConn built from the injected connection strings. The multi-sub-location overload
 * runs the single-location search once per id and merges the results into one DataSet.
 */
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Linq;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ConsultationDashboardDB
    {
        /// <summary>
        /// Connection options from dependency injection; they are kept only so that clConnObj can
        /// build a connection helper from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ConsultationDashboardDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a new clConn, so the parameter-building calls and
        /// the query call in one method each get their own instance.
        /// </summary>
        public Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }

        public async Task<List<DDlRoundDropDownList>> SubLocationList(OPDDashboard testRequest)
        {
            try
            {
                string query = string.Empty;
                // Returns the store locations the current user is mapped to through
                // sSecurity.tUserLocation, limited to the user's organisation and to locations
                // that are not obsolete, are health-active and have OPD set up, sorted by title.
                query = "SELECT Id ,Title from sIp.tStoreLocationMaster SLM  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId  AND SLM.IsObsolete=0 AND SLM.IsActiveHealth=1 AND SLM.IsOPDSetup = 1 ORDER BY SLM.Title";
                // User and organisation come from the session profile, not from testRequest. They
                // are passed as strings and typed as BigInt and Int by GetSqlParam.
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList<DDlRoundDropDownList>();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failed query is logged and returns null rather than an empty list, so callers
                // must check for null before binding the list.
                return null;
            }
        }
        public async Task<List<DDlRoundDropDownList>> LoadDepartment(CriteriaGroup criteriaGroup)
        {
            try
            {
                // Lists the organisation's non-obsolete departments, sorted by title. A null group
                // id counts as 0 and must be among the items sCommon.fnsplit returns for the
                // comma-separated @rDepartmentGroupIds. A null or empty list returns all
                // departments. Because of the inner join, a department whose DepartmentGroupId
                // matches no group row is never returned, even when the list is empty.
                string query = "select ODM.Id ,ODM.Title from sCommon.tOrganizationDepartmentMaster ODM inner join sCommon.tDepartmentGroupMaster DGM on DGm.Id=ODM.DepartmentGroupId where ODM.IsObsolete = @rIsObsolete and ODM.OrgId = @rOrgId AND (ISNULL(ODM.DepartmentGroupId,0) IN(SELECT item FROM sCommon.fnsplit(@rDepartmentGroupIds,',')) OR ISNULL(@rDepartmentGroupIds,'')='') order by ODM.Title";
                // The group filter goes through as one NVarChar text, such as "3,7". The caller's
                // string is passed unchanged, so its separators must be commas.
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, criteriaGroup.DepartmentGroup))).ToList<DDlRoundDropDownList>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // As in SubLocationList, an error gives null, not an empty list.
                return null;
            }
        }

        /// <summary>
        /// Runs sWellness.pConsultationDashboard for one sub-location. The caller's request
        /// supplies the filters, and the session supplies the user and organisation.
        /// </summary>
        public async Task<DataSet> GetConsultationSearchList(OPDDashboard testRequest)
        {
            DataSet Result = new DataSet();
            try
            {
                // A filter that is zero or negative is replaced by its "not set" value. Store
                // location, department, gender, status and doctor become 0, while cause and
                // program become -1. For example, CaseCause 0 sends @rCauseId = -1, and CaseCause
                // 4 sends "4". When a date's string form is empty, the range stays open through
                // DateTime.MinValue or DateTime.MaxValue as text. Otherwise
                // Common.ConvertDateToString formats the date.
                Result = await clConnObj.getDataSetAsync("[sWellness].[pConsultationDashboard]",
                                   CommandType.StoredProcedure,                                  
                                  testRequest.SubLocation > 0 ? clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, testRequest.SubLocation.ToString()) : clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                  testRequest.CaseCause > 0 ? clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, testRequest.CaseCause.ToString()) : clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, -1),                                 
                                  testRequest.Department > 0 ? clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, testRequest.Department.ToString()) : clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0),
                                  testRequest.Gender > 0 ? clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, testRequest.Gender.ToString()) : clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0),
                                  testRequest.Status > 0 ? clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, testRequest.Status.ToString()) : clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, 0),
                                  (!string.IsNullOrEmpty(testRequest.FromDate.ToString()) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.FromDate)) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, System.DateTime.MinValue.ToString())),
                                  (!string.IsNullOrEmpty(testRequest.ToDate.ToString()) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.ToDate)) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, System.DateTime.MaxValue.ToString())),
                                   !string.IsNullOrEmpty(testRequest.EmployeeCode) ? clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, testRequest.EmployeeCode) : clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty),                                                                      
                                    testRequest.DoctorId > 0 ? clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, testRequest.DoctorId.ToString()) : clConnObj.GetSqlParam("@rDoctorId", SqlDbType.Int, 0),
                                      testRequest.ProgramId > 0 ? clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, testRequest.ProgramId.ToString()) : clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, -1),
                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike ExportButton, this method discards the empty DataSet made above and
                // returns null on error. The merging overload below receives that null for each
                // sub-location whose query fails.
                return null;
            }
            return Result;
        }

        /// <summary>
        /// Produces the consolidated cost data set for the request by awaiting LoadCostList. It has
        /// no try/catch, so a database error reaches its caller. The query that runs uses only the
        /// parameters LoadCostList builds itself. That list takes the store location from
        /// SubLocation, while the branches here read StoreLocation.
        /// </summary>
        private async Task<DataSet> PrintData(OPDDashboard testRequest)
        {
            if (!string.IsNullOrEmpty(testRequest.FromDate.ToString()))
            {
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.FromDate));
            }
            else
            {
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, System.DateTime.MinValue.ToString());
            }
            if (!string.IsNullOrEmpty(testRequest.ToDate.ToString()))
            {
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.ToDate));
            }
            else
            {
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, System.DateTime.MaxValue.ToString());
            }

            if (testRequest.StoreLocation > 0)
            {
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, testRequest.StoreLocation.ToString());
            }
            else
            {
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, 0);
            }
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString());
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString());
            clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString());

            return await LoadCostList(testRequest);
        }

        /// <summary>
        /// Runs sExamination.pOPDConsolidatedcostDashboard with every demographic and
        /// organisational filter fixed at 0 or an empty string. Only the date range, the
        /// sub-location and the session's organisation, user and location vary. Exceptions are not
        /// caught here.
        /// </summary>
        private async Task<DataSet> LoadCostList(OPDDashboard testRequest)
        {
            // The date and store-location parameters follow the same defaults as the search list.
            // Dates with an empty string form become MinValue or MaxValue text, and a sub-location
            // of zero or less sends 0.
            return await clConnObj.getDataSetAsync("[sExamination].[pOPDConsolidatedcostDashboard]",
                           CommandType.StoredProcedure,                         
                            clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, 0),
                            clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, 0),
                            clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, 0),
                            clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, string.Empty),
                            clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty),
                            clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0),
                            (!string.IsNullOrEmpty(testRequest.FromDate.ToString()) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.FromDate)) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, System.DateTime.MinValue.ToString())),
                            (!string.IsNullOrEmpty(testRequest.ToDate.ToString()) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.ToDate)) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, System.DateTime.MaxValue.ToString())),
                            testRequest.SubLocation > 0 ? clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, testRequest.SubLocation.ToString()) : clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0),                            
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));
        }

        /// <summary>
        /// Fetches the detailed row export from sExamination.pOPDAllDetailListGet with the full set
        /// of filters, including participant type, function, grade, designation, job title,
        /// employee type, company, contractor and age range.
        /// </summary>
        public async Task<DataSet> ExportButton(OPDDashboard testRequest)
        {
            // Created before the try block, so an error still returns this empty DataSet instead
            // of null. Callers therefore see a failed export as "no tables" rather than as null.
            DataSet Result = new DataSet();
            try
            {
                // Each numeric filter that is zero or negative is sent as 0, and the location id
                // always comes from the session. An empty AgeFrom is sent as 0, while an empty
                // AgeTo is sent as an empty string. For example, AgeFrom "" with AgeTo "40" sends
                // 0 and "40".
                Result = await clConnObj.getDataSetAsync("sExamination.pOPDAllDetailListGet",                          
                            CommandType.StoredProcedure,                            
                            testRequest.SubLocation > 0 ? clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, testRequest.SubLocation.ToString()) : clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                            testRequest.PaticipantType > 0 ? clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, testRequest.PaticipantType.ToString()) : clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, 0),
                            testRequest.CaseCause > 0 ? clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, testRequest.CaseCause.ToString()) : clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0),                             
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            testRequest.Function > 0 ? clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, testRequest.Function.ToString()) : clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0),
                            testRequest.DepartmentGroup > 0 ? clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, testRequest.DepartmentGroup.ToString()) : clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0),
                            testRequest.Department > 0 ? clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, testRequest.Department.ToString()) : clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0),
                            testRequest.Grade > 0 ? clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, testRequest.Grade.ToString()) : clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0),
                            testRequest.Designation > 0 ? clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, testRequest.Designation.ToString()) : clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0),                            
                            testRequest.JobTitle > 0 ? clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, testRequest.JobTitle.ToString()) : clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0),
                            testRequest.Employeetype > 0 ? clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, testRequest.Employeetype.ToString()) : clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0),
                            testRequest.Company > 0 ? clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, testRequest.Company.ToString()) : clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0),
                            testRequest.Contractor > 0 ? clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, testRequest.Contractor.ToString()) : clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0),
                            testRequest.Gender > 0 ? clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, testRequest.Gender.ToString()) : clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0),                            
                            testRequest.Status > 0 ? clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, testRequest.Status.ToString()) : clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, 0),
                            !string.IsNullOrEmpty(testRequest.AgeFrom) ? clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, testRequest.AgeFrom) : clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, 0),                                                          
                            !string.IsNullOrEmpty(testRequest.AgeTo) ? clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, testRequest.AgeTo) : clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, string.Empty),                           
                            (!string.IsNullOrEmpty(testRequest.FromDate.ToString()) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.FromDate)) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, System.DateTime.MinValue.ToString())),
                            (!string.IsNullOrEmpty(testRequest.ToDate.ToString()) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(testRequest.ToDate)) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, System.DateTime.MaxValue.ToString())),                           
                            !string.IsNullOrEmpty(testRequest.EmployeeCode) ? clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, testRequest.EmployeeCode) : clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty),
                                                                                                                                                  
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));                          
            }
            catch (Exception ex)
            {
                // The error is only logged here, and execution falls through to return the DataSet
                // as it stands.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }    

        /// <summary>
        /// The consultation list of several sub-locations: one search per sub-location, the rows put together.
        /// </summary>
        public async Task<DataSet> GetConsultationSearchList(ConsultationDashboard testRequest, string subLocationIds)
        {
            // Parses the comma-separated ids and drops empty entries before trimming and
            // converting each one. For example, "3, 5,,7" gives [3, 5, 7]. A non-numeric entry
            // makes Convert.ToInt32 throw, and this method does not catch that.
            var ids = (subLocationIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => Convert.ToInt32(id.Trim())).ToList();
            // With no ids, the request's own SubLocation is used for one ordinary search.
            if (ids.Count == 0)
                return await GetConsultationSearchList((OPDDashboard)testRequest);
            DataSet result = null;
            foreach (int id in ids)
            {
                // The caller's request object is changed in place. After the loop, its SubLocation
                // holds the last id in the list.
                testRequest.SubLocation = id;
                DataSet ds = await GetConsultationSearchList((OPDDashboard)testRequest);
                // The first sub-location's DataSet becomes the result, and DataSet.Merge adds each
                // later one into it. For "2,5", the rows for location 2 are kept and the tables
                // for location 5 are merged in. Rows are matched by primary key where the tables
                // define one.
                if (result == null)
                    result = ds;
                else
                    result.Merge(ds);
            }
            // Holds the merged sets. The caller's request keeps the last sub-location id, as set
            // in the loop.
            return result;
        }
    }
}
