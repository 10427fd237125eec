/*
 * Reads data for the OPD dashboard. Two methods fill dropdown lists with parameterized SQL text,
 * and the rest call stored procedures in the sExamination schema and return their DataSet. Request
 * filters are copied from an OPDDashboard object, while the user id, organisation id and location
 * id, where used, come from SecuritySession, so results are scoped to the signed-in user. Numeric
 * filters that are zero or negative are sent as 0, empty strings fall back to fixed defaults, and
 * empty dates widen to DateTime.MinValue or DateTime.MaxValue; PrintData hands off to
 * LoadCostList, and the public methods log failures through Serilog.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Serilog;
namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class OPDDashboardDB
    {
        /// <summary>
        /// Injected connection settings from which every clConn instance is built.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public OPDDashboardDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Creates a fresh clConn on every access. GetSearchList alone reads this property more
        /// than twenty times, and each read yields a separate helper, so any state one clConn keeps
        /// does not carry over to the next call.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Lists the store locations linked to the session user through sSecurity.tUserLocation.
        /// Only rows in the session organisation that are not obsolete, are active for health and
        /// have OPD setup enabled are kept, sorted by Title.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> SubLocationList(OPDDashboard testRequest)
        {
            try
            {
                string sp = string.Empty;
                sp = "SELECT Id ,Title from sIp.tStoreLocationMaster SLM "
                    + " INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id "
                    + " WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId "
                    + " AND SLM.IsObsolete=0 AND SLM.IsActiveHealth=1 AND SLM.IsOPDSetup = 1 ORDER BY SLM.Title";

                // UserId is bound as BigInt and OrgId as Int, both taken from the session rather
                // than from the request.
                SqlParameter[] parameters = new SqlParameter[]
                           {
                                clConnObj.GetSqlParam("@rUserId",  SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                           };

                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(
                                       sp, CommandType.Text, parameters)).ToList();


            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the caller gets null instead of an empty
                // list.
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns departments of the session organisation whose department group is in a
        /// caller-supplied list, sorted by Title. The inner join also drops any department whose
        /// DepartmentGroupId matches no group row.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> LoadDepartment(CriteriaGroup criteriaGroup)
        {
            try
            {
                string getTitle = "";
                // The list is passed to sCommon.fnsplit with ',' as the separator, and
                // DepartmentGroupId, read as 0 when null, must equal one of the returned items. A
                // null or empty list makes the OR true for every row. For example, DepartmentGroup
                // "3,7" keeps departments in groups 3 and 7, while "" keeps all non-obsolete
                // departments.
                getTitle = "select ODM.Id ,ODM.Title from sCommon.tOrganizationDepartmentMaster ODM inner join sCommon.tDepartmentGroupMaster DGM on DGm.Id=ODM.DepartmentGroupId where ODM.IsObsolete = @rIsObsolete and ODM.OrgId = @rOrgId AND (ISNULL(ODM.DepartmentGroupId,0) IN(SELECT item FROM sCommon.fnsplit(@rDepartmentGroupIds,',')) OR ISNULL(@rDepartmentGroupIds,'')='') order by ODM.Title";

                // DepartmentGroup goes in as NVarChar text unchanged, so the format of the id list
                // is set by the caller.
                SqlParameter[] parameters = new SqlParameter[]
                                {
                           clConnObj.GetSqlParam("@rIsObsolete",  SqlDbType.Bit, false.ToString()),
                           clConnObj.GetSqlParam("@rOrgId",  SqlDbType.Int , SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rDepartmentGroupIds",  SqlDbType.NVarChar, criteriaGroup.DepartmentGroup)
                                };
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(
                                       getTitle, CommandType.Text, parameters)).ToList();

            }
            catch (Exception ex)
            {
                // Failures are logged and returned as null.
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Runs sExamination.pOPDDashboard with every dashboard filter and returns the procedure's
        /// DataSet, or null after logging if the call throws.
        /// </summary>
        public async Task<DataSet> GetSearchList(OPDDashboard testRequest, int CommandTimeOut)
        {
            // Starts as an empty DataSet that is replaced by the procedure result on success; the
            // catch returns null rather than this value.
            DataSet ds = new DataSet();
            try
            {
                // Each optional id is sent as given when positive and as 0 otherwise, so ShiftId
                // -1 and ShiftId 0 both arrive as 0. An empty AgeFrom falls back to 0, while an
                // empty AgeTo falls back to an empty string. A date whose string form is empty, as
                // a null nullable value's is, widens the range to DateTime.MinValue or
                // DateTime.MaxValue; otherwise Common.ConvertDateToString formats it. User,
                // location and organisation ids come from the session, with OrgId bound as BigInt
                // here.
                ds = await clConnObj.getDataSetAsync("sExamination.pOPDDashboard", CommandType.StoredProcedure,
                     (testRequest.SubLocation > 0 ? clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, testRequest.SubLocation.ToString()) : clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0)),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                     (testRequest.PaticipantType > 0 ? clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, testRequest.PaticipantType.ToString()) : clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, 0)),
                    (testRequest.CaseCause > 0 ? clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, testRequest.CaseCause.ToString()) : clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0)),
                    (testRequest.VisitTypeId > 0 ? clConnObj.GetSqlParam("@rVisitTypeId", SqlDbType.Int, testRequest.VisitTypeId.ToString()) : clConnObj.GetSqlParam("@rVisitTypeId", SqlDbType.Int, 0)),
                    (testRequest.ShiftId > 0 ? clConnObj.GetSqlParam("@rShiftId", SqlDbType.Int, testRequest.ShiftId.ToString()) : clConnObj.GetSqlParam("@rShiftId", SqlDbType.Int, 0)),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    (testRequest.Function > 0 ? clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, testRequest.Function.ToString()) : clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0)),
                    (testRequest.DepartmentGroup > 0 ? clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, testRequest.DepartmentGroup.ToString()) : clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0)),
                    (testRequest.Department > 0 ? clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, testRequest.Department.ToString()) : clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0)),
                    (testRequest.Grade > 0 ? clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, testRequest.Grade.ToString()) : clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0)),
                    (testRequest.Designation > 0 ? clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, testRequest.Designation.ToString()) : clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0)),
                    (testRequest.JobTitle > 0 ? clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, testRequest.JobTitle.ToString()) : clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0)),
                    (testRequest.Employeetype > 0 ? clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, testRequest.Employeetype.ToString()) : clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0)),
                    (testRequest.Company > 0 ? clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, testRequest.Company.ToString()) : clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0)),
                    (testRequest.Contractor > 0 ? clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, testRequest.Contractor.ToString()) : clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0)),
                    (testRequest.Gender > 0 ? clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, testRequest.Gender.ToString()) : clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0)),
                    (testRequest.Status > 0 ? clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, testRequest.Status.ToString()) : clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, 0)),
                    (!string.IsNullOrEmpty(testRequest.AgeFrom) ? clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, testRequest.AgeFrom) : clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, 0)),
                    (!string.IsNullOrEmpty(testRequest.AgeTo) ? clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, testRequest.AgeTo) : clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, string.Empty)),
                    (!string.IsNullOrEmpty(testRequest.FromDate.ToString())) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.FromDate)) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.MinValue.ToString()),
                    (!string.IsNullOrEmpty(testRequest.ToDate.ToString())) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.ToDate)) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DateTime.MaxValue.ToString()),
                    (!string.IsNullOrEmpty(testRequest.EmployeeCode) ? clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, testRequest.EmployeeCode) : clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty)),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                );
                
                // The DataSet is returned exactly as the procedure produced it; its tables are not
                // checked or renamed here.
                return ds;

            }
            catch (Exception ex)
            {
                // Unlike ExportButton, this method reports failure as null, so callers must test
                // for null before reading tables.
                Log.Error(ex, ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Private and without a try/catch, so database exceptions propagate to its caller instead
        /// of being logged here.
        /// </summary>
        private async Task<DataSet> PrintData(OPDDashboard testRequest)
        {
            if (!string.IsNullOrEmpty(testRequest.FromDate.ToString()))
            {
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.FromDate));
            }
            else
            {
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.MinValue.ToString());
            }
            if (!string.IsNullOrEmpty(testRequest.ToDate.ToString()))
            {
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.ToDate));
            }
            else
            {
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DateTime.MaxValue.ToString());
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
            // LoadCostList builds its own parameter list from testRequest and the session, so it
            // alone decides what reaches the procedure.
            return await LoadCostList(testRequest);
        }
        private async Task<DataSet> LoadCostList(OPDDashboard testRequest)
        {
            return await clConnObj.getDataSetAsync("[sExamination].[pOPDConsolidatedcostDashboard]", CommandType.StoredProcedure,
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
                                    (!string.IsNullOrEmpty(testRequest.FromDate.ToString())) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.FromDate)) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.MinValue.ToString()),
                                    (!string.IsNullOrEmpty(testRequest.ToDate.ToString())) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.ToDate)) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DateTime.MaxValue.ToString()),
                                    testRequest.SubLocation > 0 ? clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, testRequest.SubLocation.ToString()) : clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())
                                    );
           
        }

        /// <summary>
        /// Runs sExamination.pOPDAllDetailListGet with the same filters as GetSearchList except
        /// VisitTypeId and ShiftId. It applies the same rules for positive ids, empty strings and
        /// empty dates.
        /// </summary>
        public async Task<DataSet> ExportButton(OPDDashboard testRequest) 
        {
            // Returned unchanged when the procedure call throws, so a failed export yields an
            // empty DataSet with no tables rather than null.
            DataSet Result = new DataSet();
            try
            {
               Result = await clConnObj.getDataSetAsync("sExamination.pOPDAllDetailListGet", CommandType.StoredProcedure,
                   
                             (testRequest.SubLocation > 0 ? clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, testRequest.SubLocation.ToString()) : clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0)),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    (testRequest.PaticipantType > 0 ? clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, testRequest.PaticipantType.ToString()) : clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, 0)),
                    (testRequest.CaseCause > 0 ? clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, testRequest.CaseCause.ToString()) : clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0)),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    (testRequest.Function > 0 ? clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, testRequest.Function.ToString()) : clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0)),
                    (testRequest.DepartmentGroup > 0 ? clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, testRequest.DepartmentGroup.ToString()) : clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0)),
                    (testRequest.Department > 0 ? clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, testRequest.Department.ToString()) : clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0)),
                    (testRequest.Grade > 0 ? clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, testRequest.Grade.ToString()) : clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0)),
                    (testRequest.Designation > 0 ? clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, testRequest.Designation.ToString()) : clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0)),
                    (testRequest.JobTitle > 0 ? clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, testRequest.JobTitle.ToString()) : clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0)),
                    (testRequest.Employeetype > 0 ? clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, testRequest.Employeetype.ToString()) : clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0)),
                    (testRequest.Company > 0 ? clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, testRequest.Company.ToString()) : clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0)),
                    (testRequest.Contractor > 0 ? clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, testRequest.Contractor.ToString()) : clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0)),
                    (testRequest.Gender > 0 ? clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, testRequest.Gender.ToString()) : clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0)),
                    (testRequest.Status > 0 ? clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, testRequest.Status.ToString()) : clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, 0)),
                    (!string.IsNullOrEmpty(testRequest.AgeFrom) ? clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, testRequest.AgeFrom) : clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, 0)),
                    (!string.IsNullOrEmpty(testRequest.AgeTo) ? clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, testRequest.AgeTo) : clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, string.Empty)),
                    (!string.IsNullOrEmpty(testRequest.FromDate.ToString())) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.FromDate)) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.MinValue.ToString()),
                    (!string.IsNullOrEmpty(testRequest.ToDate.ToString())) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(testRequest.ToDate)) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DateTime.MaxValue.ToString()),
                    (!string.IsNullOrEmpty(testRequest.EmployeeCode) ? clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, testRequest.EmployeeCode) : clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty)),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                );

            }
            catch (Exception ex)
            {
                // The error is only logged; execution then falls through to return Result.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
    }
}
