/*
 * Employee records are written and read through the shared clConnObj helper, using stored
 * procedures and, for designations and screen help, inline parameterised SQL. The writes add an
 * employee master row, change job details, and add family members with one procedure call per
 * member, then return the scalar each call yields. Employee searches come back either as a typed
 * list or as a paged DataSet with an extra encoded-id column. Organisation scope comes from the
 * session's user profile, except in MobileGetEmployeeDetails, which takes it from the search
 * object. Most methods log failures with Serilog and return 0 or an empty result, but
 * GetDesignationList lets exceptions through and both help-text lookups log and rethrow.
 */
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using LordeFen.SessionHelper;
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class AppointmentSchedulingDB
    {
        /// <summary>
        /// Adds an employee master row through sHrm.pEmployeeMasterAdd and returns the procedure's
        /// scalar as a long, or 0 on any exception. Both dates are sent as "yyyy-MM-dd" strings on
        /// DateTime-typed parameters. The bool fields go as their ToString text, "True" or "False",
        /// on Bit parameters.
        /// </summary>
        public async Task<long> CreateEmployeeDetails(int orgId, EmployeeDetails employeeDetailsObject)
        {
            // 0 stays the result when the call throws, so callers cannot tell a failed insert from
            // one whose scalar converts to 0.
            long employeeMasterId = 0;
            try
            {
                // Convert.ToInt64 turns a null scalar into 0, so a procedure that returns no row
                // also yields 0. A DBNull scalar throws InvalidCastException here and falls into
                // the catch below.
                employeeMasterId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeMasterAdd", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, employeeDetailsObject.Code),
                    clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, employeeDetailsObject.FirstName),
                    clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, employeeDetailsObject.MiddleName),
                    clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, employeeDetailsObject.LastName),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, employeeDetailsObject.EmployeeTypeId),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, employeeDetailsObject.DepartmentId),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, employeeDetailsObject.EmployeeLocationId),
                     clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.DateTime, employeeDetailsObject.DateOfBirth.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rDateOfJoining", SqlDbType.DateTime, employeeDetailsObject.DateOfJoining.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, employeeDetailsObject.GenderId),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, employeeDetailsObject.StatusId),
                    clConnObj.GetSqlParam("@rWorkLocationId", SqlDbType.Int, employeeDetailsObject.WorkLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, employeeDetailsObject.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, employeeDetailsObject.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rIsBirthDateUnknown", SqlDbType.Bit, employeeDetailsObject.IsBirthDateUnknown.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, employeeDetailsObject.StoreLocationId),
                     clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, employeeDetailsObject.ProcessTypeId),
                     clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.Int, employeeDetailsObject.EmployeeDesignationId),
                       clConnObj.GetSqlParam("@rTemporaryCode", SqlDbType.VarChar, employeeDetailsObject.TemporaryCode),
                     clConnObj.GetSqlParam("@rIsTemporary", SqlDbType.VarChar, employeeDetailsObject.IsTemporaryRegistration.ToString()),
                      clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.VarChar, employeeDetailsObject.TargetGroupId),
                      clConnObj.GetSqlParam("@rDesignatedPositionId", SqlDbType.Int, employeeDetailsObject.DesignatedPositionId)));
            }
            catch (Exception ex)
            {
                // Only the exception is logged and the error is not rethrown; the caller sees only
                // the 0 result.
                Log.Error(ex, ex.Message);
                employeeMasterId = 0;
            }

            return employeeMasterId;
        }

        public async Task<long> ModifyEmployeeJobDetails(EmployeeJobDetails employeeJobDetailsData)
        {
            // The name is reused from the create method; the value holds whatever scalar the
            // modify procedure returns.
            long employeeMasterId = 0;
            try
            {
                // Id and EmployeeId identify the record to change. The ToString calls send the
                // numbers as text on BigInt parameters, as the create method does.
                employeeMasterId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeJobDetailModify", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, employeeJobDetailsData.Id.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeJobDetailsData.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.Int, employeeJobDetailsData.EmployeeJobTitleId),
                    clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.Int, employeeJobDetailsData.EmployeeDesignationId),
                    clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, employeeJobDetailsData.EmployeeLocationId),
                    clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.Int, employeeJobDetailsData.OrganizationDepartmentId),
                     clConnObj.GetSqlParam("@rDateOfJoining", SqlDbType.DateTime, ((employeeJobDetailsData.DateOfJoining == DateTime.MinValue) ? (DBNull.Value.ToString()) : employeeJobDetailsData.DateOfJoining.ToString("yyyy-MM-dd"))),
                    clConnObj.GetSqlParam("@rEPFNumber", SqlDbType.VarChar, employeeJobDetailsData.EPFNumber),
                    clConnObj.GetSqlParam("@rESINumber", SqlDbType.VarChar, employeeJobDetailsData.ESINumber),
                    clConnObj.GetSqlParam("@rMedicalCoverageId", SqlDbType.Int, employeeJobDetailsData.MedicalCoverageId),
                    clConnObj.GetSqlParam("@rIsSkilled", SqlDbType.Bit, employeeJobDetailsData.IsSkilled.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, employeeJobDetailsData.UpdatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, employeeJobDetailsData.EmployeeCompanyId),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, employeeJobDetailsData.EmployeeTypeId),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, employeeJobDetailsData.ContractorId),
                    clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, employeeJobDetailsData.ProcessTypeId),
                     employeeJobDetailsData.ActiveUpto != DateTime.MinValue ? clConnObj.GetSqlParam("@rActiveUpto", SqlDbType.DateTime, employeeJobDetailsData.ActiveUpto.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rActiveUpto", SqlDbType.DateTime, (string)null),
                    employeeJobDetailsData.DateOfLeaving != DateTime.MinValue ? clConnObj.GetSqlParam("@rDateOfLeaving", SqlDbType.DateTime, employeeJobDetailsData.DateOfLeaving.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rDateOfLeaving", SqlDbType.DateTime, (string)null),
                    clConnObj.GetSqlParam("@rReasonOfLeaving", SqlDbType.VarChar, employeeJobDetailsData.ReasonOfLeaving),
                    clConnObj.GetSqlParam("@rJobDescription", SqlDbType.VarChar, employeeJobDetailsData.JobDescription),
                    clConnObj.GetSqlParam("@rIsWorkinginShift", SqlDbType.Bit, employeeJobDetailsData.IsWorkinginShift.ToString()),
                    clConnObj.GetSqlParam("@rReportingManagerEmployeeId", SqlDbType.BigInt, employeeJobDetailsData.ReportingManagerId.ToString()),
                    clConnObj.GetSqlParam("@rSkillId", SqlDbType.Int, employeeJobDetailsData.SkillId),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, employeeJobDetailsData.EmployeeStoreLocationId),
                    clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, employeeJobDetailsData.EmployeeGroupId),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, employeeJobDetailsData.GradeId),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, employeeJobDetailsData.EmployeeSubTypeId),
                    clConnObj.GetSqlParam("@rEmployeeGroupCode", SqlDbType.VarChar, employeeJobDetailsData.EmployeeGroupCode),
                    employeeJobDetailsData.MedicalDate != DateTime.MinValue ? clConnObj.GetSqlParam("@rMedicalDate", SqlDbType.DateTime, employeeJobDetailsData.MedicalDate.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rMedicalDate", SqlDbType.DateTime, (string)null),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, employeeJobDetailsData.Verticalid),
                    clConnObj.GetSqlParam("@rEmployeeLegalEntityId", SqlDbType.Int, employeeJobDetailsData.EmployeeLegalEntityId),
                    clConnObj.GetSqlParam("@rRawMaterialUsed", SqlDbType.VarChar, employeeJobDetailsData.RawMaterialUsed),
                    clConnObj.GetSqlParam("@rDesignatedPositionId", SqlDbType.Int, employeeJobDetailsData.DesignatedPositionId)));
            }
            catch (Exception ex)
            {
                // A failed update is logged and reported to the caller only as 0.
                Log.Error(ex, ex.Message);
                employeeMasterId = 0;
            }

            return employeeMasterId;
        }

        /// <summary>
        /// Saves each family member with its own awaited call to sHrm.pEmployeeFamilyDetailsAdd, in
        /// list order, all under the same orgId and employeeId. It returns id–name pairs for the
        /// members saved. If one call throws, the loop stops there. The returned list then holds
        /// only the members saved before the failing one, and the caller gets no other sign of the
        /// error. A null input list throws in the foreach and comes back as an empty list.
        /// </summary>
        public async Task<List<CommonIDTitle<long, string>>> CreateEmployeeFamilyDetails(int orgId, long employeeId, List<EmployeeFamilyDetails> employeeFamilyDetailsDataList)
        {
            // Created before the try, so the partial list built so far survives an exception and
            // is returned.
            List<CommonIDTitle<long, string>> dependantList = new List<CommonIDTitle<long, string>>();
            try
            {
                foreach (EmployeeFamilyDetails EmployeeFamilyData in employeeFamilyDetailsDataList)
                {
                    CommonIDTitle<long, string> dependant = new CommonIDTitle<long, string>();
                    // The member's own Id is passed as @rId. The procedure's scalar becomes the
                    // pair's Id. A negative BloodGroupId or GenderId is clamped to 0 before the
                    // TinyInt parameter, so -1 becomes 0 and 3 stays 3. A DateOfBirth of
                    // DateTime.MinValue is sent as an empty string, not as a date.
                    dependant.Id = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeFamilyDetailsAdd", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeeFamilyData.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                        clConnObj.GetSqlParam("@rRelationshipId", SqlDbType.Int, EmployeeFamilyData.RelationshipId),
                        clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, EmployeeFamilyData.Name),
                        clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.Date, ((EmployeeFamilyData.DateOfBirth == DateTime.MinValue) ? (DBNull.Value.ToString()) : (EmployeeFamilyData.DateOfBirth.ToString("yyyy-MM-dd")))),
                        clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.TinyInt, (EmployeeFamilyData.BloodGroupId < 0) ? 0 : EmployeeFamilyData.BloodGroupId),
                        clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, EmployeeFamilyData.IsActive.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EmployeeFamilyData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.TinyInt, (EmployeeFamilyData.GenderId < 0) ? 0 : EmployeeFamilyData.GenderId),
                        clConnObj.GetSqlParam("@rIsObsoleteMedicalRecord", SqlDbType.Bit, EmployeeFamilyData.IsObsoleteMedicalRecord.ToString())
                        ));
                    // Title is copied from the input name, not read back from the database.
                    dependant.Title = EmployeeFamilyData.Name;
                    dependantList.Add(dependant);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed; whatever entries were added before it remain
                // in the result.
                Log.Error(ex, ex.Message);
            }

            return dependantList;
        }

        /// <summary>
        /// Searches employees with [sCommon].[pEmployeeSearchGet] for the signed-in user's
        /// organisation, read from SecuritySession.UserProfile. It returns the rows as a list, or
        /// an empty list on any error.
        /// </summary>
        public async Task<List<EmployeeSearchDetail>> GetEmployeeDetails(EmployeeSearch search)
        {
            // Starts empty so that a failed query returns an empty list rather than null.
            List<EmployeeSearchDetail> EmployeeDataList = new List<EmployeeSearchDetail>();
            try
            {
                // Pairs of names that customMapper uses to line up result columns with
                // EmployeeSearchDetail properties whose names differ.
                Dictionary<string, string> mappings = new Dictionary<string, string>
                {
                { "ParticipantSourceTypeId", "ParticipantSourceType" },
                { "DesignationId", "EmployeeDesignationId" },
                { "TypeName", "EmployeetypeName" }
                };

                // Must run before ExecuteSQLAsync so that the mapping is in place on clConnObj
                // when the rows are read.
                clConnObj.customMapper<EmployeeSearchDetail>(mappings);

                // An unset DOB (DateTime.MinValue) is replaced by 1 January 1900 before
                // formatting. ToShortDateString follows the current culture, so under en-US it
                // sends "1/1/1900".
                var response = await clConnObj.ExecuteSQLAsync<EmployeeSearchDetail>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                     clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                      clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                      clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName),
                      clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, search.MobileNumber),
                      clConnObj.GetSqlParam("@rDOB", SqlDbType.VarChar, (search.DOB == DateTime.MinValue ? new DateTime(1900, 1, 1) : search.DOB).ToShortDateString()),
                       clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, search.EmployeeLocationId),
                       clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, search.ParticipantSourceTypeId),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, search.DepartmentId),
                       clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, search.EmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, search.EmployeeStoreLocationId),
                          clConnObj.GetSqlParam("@rIsIndividualWithOpd", SqlDbType.Bit, search.IsIndividualWithOpd.ToString()));
                // Materialises the rows into a list while still inside the try, so enumeration
                // errors are also caught.
                EmployeeDataList = response.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Either the full result list or the empty list created above.
            return EmployeeDataList;
        }
        public async Task<List<EmployeeSearchDetail>> MobileGetEmployeeDetails(EmployeeSearch search)
        {
            List<EmployeeSearchDetail> EmployeeDataList = new List<EmployeeSearchDetail>();
            try
            {
                Dictionary<string, string> mappings = new Dictionary<string, string>
                {
                { "ParticipantSourceTypeId", "ParticipantSourceType" },
                { "DesignationId", "EmployeeDesignationId" },
                { "TypeName", "EmployeetypeName" }
                };

                // Registered before the query, as in GetEmployeeDetails, so that the mapping is in
                // place for this read.
                clConnObj.customMapper<EmployeeSearchDetail>(mappings);

                var response = await clConnObj.ExecuteSQLAsync<EmployeeSearchDetail>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                     clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                      clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                      clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName),
                      clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, search.MobileNumber),
                      clConnObj.GetSqlParam("@rDOB", SqlDbType.VarChar, (search.DOB == DateTime.MinValue ? new DateTime(1900, 1, 1) : search.DOB).ToShortDateString()),
                       clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, search.EmployeeLocationId),
                       clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, search.ParticipantSourceTypeId),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, search.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, search.DepartmentId),
                       clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, search.EmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, search.EmployeeStoreLocationId),
                          clConnObj.GetSqlParam("@rIsIndividualWithOpd", SqlDbType.Bit, search.IsIndividualWithOpd.ToString()));
                EmployeeDataList = response.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDataList;
        }
        /// <summary>
        /// Runs the paged search [sCommon].[pEmployeeSearchGetNEW] for the session's organisation
        /// and page search.PageIndex. It passes UserId, always sends a null DOB, and has no
        /// IsIndividualWithOpd filter. It then adds an EncrypEmployeeId column to the first table.
        /// On error it returns whatever DataSet it holds at that point.
        /// </summary>
        public async Task<DataSet> GetEmployeeDetailsNew(EmployeeSearch search)
        {
            // If getDataSetAsync throws, this empty DataSet with no tables is what the caller
            // receives.
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sCommon].[pEmployeeSearchGetNEW]", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, search.PageIndex),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, search.EmployeeCode),
                      clConnObj.GetSqlParam("@rFirstName", System.Data.SqlDbType.VarChar, search.FirstName),
                       clConnObj.GetSqlParam("@rMobileNumber", System.Data.SqlDbType.VarChar, search.MobileNumber),
                        clConnObj.GetSqlParam("@rDOB", System.Data.SqlDbType.VarChar, (string)null),
                       clConnObj.GetSqlParam("@rEmployeeLocationId", System.Data.SqlDbType.Int, search.EmployeeLocationId),
                          clConnObj.GetSqlParam("@rLastName", System.Data.SqlDbType.VarChar, search.LastName),
                          clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, search.ParticipantSourceTypeId),
                          clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, search.DepartmentId),
                            clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.Int, search.EmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, search.UserId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, search.EmployeeStoreLocationId),
                          clConnObj.GetSqlParam("@rMiddleName", System.Data.SqlDbType.VarChar, search.MiddleName));

                // The column is added before the loop writes into it. If the procedure returns no
                // table, Tables[0] throws here and the caught path returns the loaded DataSet
                // without the new column.
                ds.Tables[0].Columns.Add(new DataColumn("EncrypEmployeeId"));
                // Walks every row of the first table; an empty table means no iterations.
                for(int i=0;i<=ds.Tables[0].Rows.Count-1;i++)
                {
                    // Each row gets Common.Encode of its EmployeeId text; a DBNull EmployeeId
                    // becomes an empty string before encoding.
                    ds.Tables[0].Rows[i]["EncrypEmployeeId"] = Common.Encode(ds.Tables[0].Rows[i]["EmployeeId"].ToString());
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns Id, Code and Title of designations that are not obsolete and belong to the
        /// session user's organisation. There is no try/catch here, so database or session errors
        /// reach the caller instead of producing an empty list.
        /// </summary>
        public async Task<List<EmployeeDesignation>> GetDesignationList()
        {
            return (await clConnObj.ExecuteSQLAsync<EmployeeDesignation>("select Id, Code, Title from sHrm.tEmployeeDesignationMaster " +
                "where  IsObsolete = @IsObsolete  AND OrgId = @OrgId", CommandType.Text,
                clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, 0),
                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }
        /// <summary>
        /// Reads the help description for one screen from sSecurity.tScreenHelp. ISNULL turns a
        /// null column into "". FirstOrDefault yields null when no row matches. So null means the
        /// screen has no help row, while "" means the row exists with no text.
        /// </summary>
        public async Task<string> SearchscreenDetail(int ScreenId) 
        {
            try
            {

                // Only the first row is used if several rows share the ScreenId.
                string HelpDescription = (await clConnObj.ExecuteSQLAsync<string>("Select Isnull(HelpDescription,'') as HelpDescription from sSecurity.tScreenHelp WHERE ScreenId=@rScreenId",
                     CommandType.Text, clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString()))).FirstOrDefault();
                return HelpDescription;
            }
            catch (Exception ex)
            {
                // Unlike the employee methods, this one logs the exception and rethrows it, so the
                // caller must handle the failure.
                Log.Error(ex, ex.Message);

                throw;
            }

            
        }
        /// <summary>
        /// Same lookup as SearchscreenDetail, but it reads DependencyDescription from the same
        /// table. A missing row gives null and a null column gives "".
        /// </summary>
        public async Task<string> SearchDependenceDescription(int ScreenId)
        {
            try
            {

                // ISNULL maps a null DependencyDescription to "", and FirstOrDefault takes the
                // first matching row or null.
                string DependencyDescription = (await clConnObj.ExecuteSQLAsync<string>("Select Isnull(DependencyDescription,'') as DependencyDescription from sSecurity.tScreenHelp WHERE ScreenId=@rScreenId",
                     CommandType.Text, clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString()))).FirstOrDefault();
                return DependencyDescription;
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown unchanged to the caller.
                Log.Error(ex, ex.Message);

                throw;
            }


        }

    }

}
