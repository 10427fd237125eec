/*
 * Reads and writes employee records and related lookups for wellness appointment scheduling, all
 * through the shared clConnObj connection helper. The write methods call stored procedures with
 * ExecuteSQLScalarAsync and convert the returned scalar into a long id. The read methods either
 * map rows into typed lists with ExecuteSQLAsync or return a raw DataSet. Several methods take the
 * organisation, user or store location from SecuritySession.UserProfile rather than from their
 * arguments, so they need a populated session. Most methods log failures with Serilog and return
 * an empty or zero result. The screen-help and doctor-list methods log and rethrow, and the
 * designation and alert methods do not catch at all.
 */
using LordeFen.Core.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class WellnessAppointmentSchedulingDB
    {
        /// <summary>
        /// This method to save the employee details
        /// </summary>
        /// <param name="employeeDetailsObject"></param>
        /// <returns></returns>
        public async Task<long> CreateEmployeeDetails(int orgId, EmployeeDetails employeeDetailsObject)
        {
            // Any exception is logged and swallowed, and the method then returns 0.
            // Convert.ToInt64 also yields 0 for a null scalar, so a caller cannot tell a failure
            // from an empty result by the value alone.
            try
            {
                // Both dates are sent as four-digit-year, two-digit-month, two-digit-day strings
                // joined by hyphens, even though the parameter type is DateTime. No
                // DateTime.MinValue check is made here, so an unset date is formatted and sent as
                // it stands. Several ids and flags are passed as ToString() text, and
                // @rIsTemporary and @rTargetGroupId go out as VarChar.
                return Convert.ToInt64(await this.clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeMasterAdd", CommandType.StoredProcedure,
                new Microsoft.Data.SqlClient.SqlParameter[]{  this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                                        this.clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, employeeDetailsObject.Code),
                                                        this.clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, employeeDetailsObject.FirstName),
                                                        this.clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, employeeDetailsObject.MiddleName),
                                                        this.clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, employeeDetailsObject.LastName),
                                                        this.clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, employeeDetailsObject.EmployeeTypeId),
                                                        this.clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, employeeDetailsObject.DepartmentId),
                                                        this.clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, employeeDetailsObject.EmployeeLocationId),
                                                        this.clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.DateTime, employeeDetailsObject.DateOfBirth.ToString("yyyy-MM-dd")),
                                                        this.clConnObj.GetSqlParam("@rDateOfJoining",SqlDbType.DateTime,employeeDetailsObject.DateOfJoining.ToString("yyyy-MM-dd")),
                                                        this.clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, employeeDetailsObject.GenderId),
                                                        this.clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, employeeDetailsObject.StatusId),
                                                        this.clConnObj.GetSqlParam("@rWorkLocationId", SqlDbType.Int, employeeDetailsObject.WorkLocationId.ToString()),
                                                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, employeeDetailsObject.IsObsolete.ToString()),
                                                        this.clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, employeeDetailsObject.CreatedUserId.ToString()),
                                                        this.clConnObj.GetSqlParam("@rIsBirthDateUnknown", SqlDbType.Bit, employeeDetailsObject.IsBirthDateUnknown.ToString()),
                                                        this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, employeeDetailsObject.StoreLocationId),
                                                        this.clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, employeeDetailsObject.ProcessTypeId),
                                                        this.clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.Int, employeeDetailsObject.EmployeeDesignationId),
                                                        this.clConnObj.GetSqlParam("@rTemporaryCode", SqlDbType.VarChar, employeeDetailsObject.TemporaryCode),
                                                        this.clConnObj.GetSqlParam("@rIsTemporary", SqlDbType.VarChar, employeeDetailsObject.IsTemporaryRegistration.ToString()),
                                                        this.clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.VarChar, employeeDetailsObject.TargetGroupId),
                                                        this.clConnObj.GetSqlParam("@rDesignatedPositionId", SqlDbType.Int, employeeDetailsObject.DesignatedPositionId)}));

            }
            catch (Exception exception)
            {
                // Only the exception is recorded; none of the employee fields are written to the
                // log.
                Log.Error(exception, exception.Message);
            }

            // Reached only after a caught exception, because the successful path returns from
            // inside the try.
            return 0;
        }

        /// <summary>
        /// DB method to save employee job details
        /// </summary>
        /// <param name="employeeJobDetailsData"></param>
        /// <returns></returns>
        public async Task<long> ModifyEmployeeJobDetails(EmployeeJobDetails employeeJobDetailsData)
        {
            // Follows the same convention as CreateEmployeeDetails: on failure the exception is
            // logged and 0 is returned.
            try
            {
                // Unset optional dates are recognised by DateTime.MinValue. ActiveUpto,
                // DateOfLeaving and MedicalDate then get a parameter built from a null string,
                // while DateOfJoining is sent as DBNull.Value.ToString() instead. Any other date
                // is formatted as hyphen-separated year, month and day. The row to change is
                // identified by @rId, and the procedure's scalar becomes the long result.
                return Convert.ToInt64(await this.clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeJobDetailModify",
                    CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                        {
                this.clConnObj.GetSqlParam("@rId",SqlDbType.BigInt, employeeJobDetailsData.Id.ToString()),
                this.clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,employeeJobDetailsData.EmployeeId.ToString()),
                this.clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.Int, employeeJobDetailsData.EmployeeJobTitleId),
                this.clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.Int, employeeJobDetailsData.EmployeeDesignationId),
                this.clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, employeeJobDetailsData.EmployeeLocationId),
                this.clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.Int, employeeJobDetailsData.OrganizationDepartmentId),
                this.clConnObj.GetSqlParam("@rDateOfJoining", SqlDbType.DateTime, (employeeJobDetailsData.DateOfJoining == DateTime.MinValue) ? DBNull.Value.ToString() : employeeJobDetailsData.DateOfJoining.ToString("yyyy-MM-dd")),
                this.clConnObj.GetSqlParam("@rEPFNumber", SqlDbType.VarChar, employeeJobDetailsData.EPFNumber),
                this.clConnObj.GetSqlParam("@rESINumber", SqlDbType.VarChar, employeeJobDetailsData.ESINumber),
                this.clConnObj.GetSqlParam("@rMedicalCoverageId",SqlDbType.Int,employeeJobDetailsData.MedicalCoverageId),
                this.clConnObj.GetSqlParam("@rIsSkilled",SqlDbType.Bit,employeeJobDetailsData.IsSkilled.ToString()),
                this.clConnObj.GetSqlParam("@rUpdatedUserID",SqlDbType.BigInt,employeeJobDetailsData.UpdatedUserId.ToString()),
                this.clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, employeeJobDetailsData.EmployeeCompanyId),
                this.clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, employeeJobDetailsData.EmployeeTypeId),
                this.clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, employeeJobDetailsData.ContractorId),
                this.clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, employeeJobDetailsData.ProcessTypeId),
                (employeeJobDetailsData.ActiveUpto != DateTime.MinValue) ? this.clConnObj.GetSqlParam("@rActiveUpto", SqlDbType.DateTime,employeeJobDetailsData.ActiveUpto.ToString("yyyy-MM-dd")): this.clConnObj.GetSqlParam("@rActiveUpto",SqlDbType.DateTime,(string)null),
                (employeeJobDetailsData.DateOfLeaving !=DateTime.MinValue)? this.clConnObj.GetSqlParam("@rDateOfLeaving",SqlDbType.DateTime,employeeJobDetailsData.DateOfLeaving.ToString("yyyy-MM-dd")):this.clConnObj.GetSqlParam("@rDateOfLeaving",SqlDbType.DateTime,(string)null),
                this.clConnObj.GetSqlParam("@rReasonOfLeaving", SqlDbType.VarChar, employeeJobDetailsData.ReasonOfLeaving),
                this.clConnObj.GetSqlParam("@rJobDescription",SqlDbType.VarChar, employeeJobDetailsData.JobDescription),
                this.clConnObj.GetSqlParam("@rIsWorkinginShift",SqlDbType.Bit,employeeJobDetailsData.IsWorkinginShift.ToString()),
                this.clConnObj.GetSqlParam("@rReportingManagerEmployeeId",SqlDbType.BigInt,employeeJobDetailsData.ReportingManagerId.ToString()),
                this.clConnObj.GetSqlParam("@rSkillId",SqlDbType.Int,(employeeJobDetailsData.SkillId)),
                this.clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, employeeJobDetailsData.EmployeeStoreLocationId),
                this.clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, employeeJobDetailsData.EmployeeGroupId),
                this.clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, employeeJobDetailsData.GradeId),
                this.clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, employeeJobDetailsData.EmployeeSubTypeId),
                this.clConnObj.GetSqlParam("@rEmployeeGroupCode",SqlDbType.VarChar, employeeJobDetailsData.EmployeeGroupCode),
                (employeeJobDetailsData.MedicalDate !=DateTime.MinValue)? this.clConnObj.GetSqlParam("@rMedicalDate",SqlDbType.DateTime,employeeJobDetailsData.MedicalDate.ToString("yyyy-MM-dd")):this.clConnObj.GetSqlParam("@rMedicalDate",SqlDbType.DateTime,(string)null),
                this.clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, employeeJobDetailsData.Verticalid),
                this.clConnObj.GetSqlParam("@rEmployeeLegalEntityId", SqlDbType.Int, employeeJobDetailsData.EmployeeLegalEntityId),
                this.clConnObj.GetSqlParam("@rRawMaterialUsed",SqlDbType.VarChar, employeeJobDetailsData.RawMaterialUsed),
                this.clConnObj.GetSqlParam("@rDesignatedPositionId", SqlDbType.Int, employeeJobDetailsData.DesignatedPositionId)
                }));
            }
            catch (Exception ex)
            {
                // Passing the exception object keeps its stack trace in the log; the caller only
                // receives 0.
                Log.Error(ex, ex.Message);
            }
            // Reached only when the procedure call or the conversion of its scalar threw.
            return 0;
        }

        /// <summary>
        /// this method to save the family details of employee
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="employeeFamilyDetails"></param>
        /// <returns></returns>
        public async Task<List<CommonIDTitle<long,string>>> CreateEmployeeFamilyDetails(int orgId,long employeeId, List<EmployeeFamilyDetails> employeeFamilyDetailsDataList)
        {
            // Collects one id and name pair per saved family member, in input order. It is
            // declared before the try so the catch path can still return the pairs already built.
            List<CommonIDTitle<long, string>> Outlist = new List<CommonIDTitle<long, string>>();
            try
            {
                // Each family member is saved with its own procedure call, with no shared
                // transaction. If the fourth call fails, the first three stay saved, and the method
                // returns the ids already written.
                foreach (EmployeeFamilyDetails EmployeeFamilyData in employeeFamilyDetailsDataList)
                {
                    // Each member's own Id is passed as @rId, and the scalar the procedure returns
                    // becomes the pair's Id. A DateTime.MinValue birth date is replaced by
                    // DBNull.Value.ToString(). Negative BloodGroupId or GenderId values are sent
                    // as 0, since TinyInt holds only 0 to 255; for example, a GenderId of -1 goes
                    // out as 0.
                    CommonIDTitle<long, string> dependant = new CommonIDTitle<long, string>
                    {
                        Id = Convert.ToInt64(await this.clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeFamilyDetailsAdd",
                        CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                        {
                        this.clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeeFamilyData.Id.ToString()),
                        this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, orgId),
                        this.clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                        this.clConnObj.GetSqlParam("@rRelationshipId", SqlDbType.Int, EmployeeFamilyData.RelationshipId),
                        this.clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, EmployeeFamilyData.Name),
                        this.clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.Date,(EmployeeFamilyData.DateOfBirth==DateTime.MinValue)? DBNull.Value.ToString(): EmployeeFamilyData.DateOfBirth.ToString("yyyy-MM-dd")),
                        this.clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.TinyInt, (EmployeeFamilyData.BloodGroupId<0)? 0 : EmployeeFamilyData.BloodGroupId),
                        this.clConnObj.GetSqlParam("@rIsActive",SqlDbType.Bit,EmployeeFamilyData.IsActive.ToString()),
                        this.clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,EmployeeFamilyData.CreatedUserId.ToString()),
                        this.clConnObj.GetSqlParam("@rGenderId",SqlDbType.TinyInt,(EmployeeFamilyData.GenderId<0)? 0 : EmployeeFamilyData.GenderId),
                        this.clConnObj.GetSqlParam("@rIsObsoleteMedicalRecord",SqlDbType.Bit,EmployeeFamilyData.IsObsoleteMedicalRecord.ToString())
                        }))
                    };
                    // Title is copied from the input name rather than read back from the database,
                    // so it shows exactly what was sent.
                    dependant.Title = EmployeeFamilyData.Name;
                    Outlist.Add(dependant);
                }
                // An empty input list makes no database calls and returns an empty list.
                return Outlist;

            }
            catch (Exception ex)
            {
                // After logging, the method falls through and returns the pairs collected before
                // the failing call.
                Log.Error(ex, ex.Message);
            }

            // The list returned here holds only the members saved before the exception; the member
            // whose call failed is not in it.
            return Outlist;
        }

        /// <summary>
        /// This method to get employee details
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public async Task<List<EmployeeSearchDetail>> GetEmployeeDetails(EmployeeSearch search)
        {
            // Starts empty so that a failure returns an empty list rather than null.
            var EmployeeDataList = new List<EmployeeSearchDetail>();
            try
            {
                // These pairs are handed to customMapper so that result columns whose names differ
                // from EmployeeSearchDetail properties can still be filled.
                // MobileGetEmployeeDetails uses the same three pairs.
                var mapColumn = new Dictionary<string, string>()
                {
                    {"ParticipantSourceTypeId", "ParticipantSourceType"},
                    {"DesignationId", "EmployeeDesignationId"},
                    {"TypeName", "EmployeetypeName"}
                };

                // Registered before ExecuteSQLAsync so the mapping is in place when the rows are
                // materialised.
                clConnObj.customMapper<EmployeeSearchDetail>(mapColumn);
                // An unset DOB (DateTime.MinValue) is replaced by 1 January 1900 before
                // formatting. ToShortDateString follows the current culture, so the exact text
                // sent in @rDOB depends on the server's culture settings. The organisation id
                // comes from the signed-in user's session, not from search.
                var ResultObj = await this.clConnObj.ExecuteSQLAsync<EmployeeSearchDetail>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                new Microsoft.Data.SqlClient.SqlParameter[]{
                    this.clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                    this.clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                    this.clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                    this.clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName),
                    this.clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, search.MobileNumber),
                    this.clConnObj.GetSqlParam("@rDOB", SqlDbType.VarChar, (search.DOB == DateTime.MinValue) ? new DateTime(1900, 1, 1).ToShortDateString() : search.DOB.ToShortDateString()),
                    this.clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, search.EmployeeLocationId),
                    this.clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, search.ParticipantSourceTypeId),
                    this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    this.clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, search.DepartmentId),
                    this.clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, search.EmployeeId.ToString()),
                    this.clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, search.EmployeeStoreLocationId),
                    this.clConnObj.GetSqlParam("@rIsIndividualWithOpd", SqlDbType.Bit, search.IsIndividualWithOpd.ToString())
                });
                // ToList materialises the rows; if any earlier step throws, the empty list created
                // above is returned instead.
                EmployeeDataList = ResultObj.ToList();
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
            }
            // Holds the search rows on success and the empty list on any logged failure.
            return EmployeeDataList;
        }

        /// <summary>
        /// This method to get employee details for mobile
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public async Task<List<EmployeeSearchDetail>> MobileGetEmployeeDetails(EmployeeSearch search)
        {
            var EmployeeDataList = new List<EmployeeSearchDetail>();
            try
            {
                var mapColumn = new Dictionary<string, string>()
                {
                    {"ParticipantSourceTypeId", "ParticipantSourceType"},
                    {"DesignationId", "EmployeeDesignationId"},
                    {"TypeName", "EmployeetypeName"}
                };

                clConnObj.customMapper<EmployeeSearchDetail>(mapColumn);
                // Makes the same procedure call with the same parameters as GetEmployeeDetails,
                // except that @rOrgId comes from search.OrgId. This method therefore does not read
                // SecuritySession at all.
                var ResultObj = await this.clConnObj.ExecuteSQLAsync<EmployeeSearchDetail>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                new Microsoft.Data.SqlClient.SqlParameter[]{
                    this.clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                    this.clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                    this.clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                    this.clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName),
                    this.clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, search.MobileNumber),
                    this.clConnObj.GetSqlParam("@rDOB", SqlDbType.VarChar, (search.DOB == DateTime.MinValue) ? new DateTime(1900, 1, 1).ToShortDateString() : search.DOB.ToShortDateString()),
                    this.clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, search.EmployeeLocationId),
                    this.clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, search.ParticipantSourceTypeId),
                    this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, search.OrgId.ToString()),
                    this.clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, search.DepartmentId),
                    this.clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, search.EmployeeId.ToString()),
                    this.clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, search.EmployeeStoreLocationId),
                    this.clConnObj.GetSqlParam("@rIsIndividualWithOpd", SqlDbType.Bit, search.IsIndividualWithOpd.ToString())
                });
                // As in GetEmployeeDetails, a failure anywhere before this point leaves the empty
                // list to be returned.
                EmployeeDataList = ResultObj.ToList();
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
            }
            return EmployeeDataList;
        }

        /// <summary>
        /// This method to get employee details based on employee code
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public async Task<DataSet> GetEmployeeDetailsNew(EmployeeSearch search)
        {
            // If getDataSetAsync throws, this empty DataSet is what the method returns.
            DataSet ds = new DataSet();
            try
            {
                // search.DOB is never passed here; @rDOB is always null. Unlike the list-returning
                // searches, this call also sends @rPageIndex and @rUserId, and it takes the
                // organisation from the session.
                ds = await this.clConnObj.getDataSetAsync("[sCommon].[pEmployeeSearchGetNEW]", CommandType.StoredProcedure,
                new Microsoft.Data.SqlClient.SqlParameter[]{
                    this.clConnObj.GetSqlParam("@rPageIndex",SqlDbType.Int, search.PageIndex),
                    this.clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    this.clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                    this.clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                    this.clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, search.MobileNumber),
                    this.clConnObj.GetSqlParam("@rDOB", SqlDbType.VarChar, (string)null),
                    this.clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, search.EmployeeLocationId),
                    this.clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                    this.clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, search.ParticipantSourceTypeId),
                    this.clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, search.DepartmentId),
                    this.clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, search.EmployeeId.ToString()),
                    this.clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, search.UserId.ToString()),
                    this.clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, search.EmployeeStoreLocationId),
                    this.clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName)
                });
                // The extra column is added only to the first table, and only after the fill. If
                // the procedure returns no table, Tables[0] throws and the catch returns the
                // DataSet as it was filled.
                ds.Tables[0].Columns.Add(new DataColumn("EncrypEmployeeId"));
                for (int i = 0; i <= (ds.Tables[0].Rows.Count - 1); i++)
                {
                    // Each row's EmployeeId is converted to text and passed through Common.Encode.
                    // The result is stored beside the plain id in the EncrypEmployeeId column.
                    ds.Tables[0].Rows[i]["EncrypEmployeeId"] = Common.Encode(ds.Tables[0].Rows[i]["EmployeeId"].ToString());
                }
                return ds;
            }
            catch (Exception exception)
            {
                // An exception raised partway through the loop leaves some rows with
                // EncrypEmployeeId filled and others without, and that DataSet is still returned.
                Log.Error(exception, exception.Message);
            }
            return ds;
        }

        /// <summary>
        /// This method to get employee designation
        /// </summary>
        /// <returns></returns>
        public async Task<List<EmployeeDesignation>> GetDesignationList()
        {
            // There is no try/catch, so a query failure propagates to the caller. Only
            // designations with IsObsolete = 0 for the session's organisation are read, and only
            // Id, Code and Title are selected.
            var EmpDesignationList = await this.clConnObj.ExecuteSQLAsync<EmployeeDesignation>("select Id, Code, Title from sHrm.tEmployeeDesignationMaster where  IsObsolete = @IsObsolete  AND OrgId = @OrgId", CommandType.Text,
               new Microsoft.Data.SqlClient.SqlParameter[]{
                            this.clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, 0),
                            this.clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
               });
            // Materialises the rows, so the caller gets a list that is independent of the query
            // enumeration.
            return EmpDesignationList.ToList();
        }

        /// <summary>
        /// This method to get help description
        /// </summary>
        /// <param name="ScreenId"></param>
        /// <returns></returns>
        public async Task<string> SearchscreenDetail(int ScreenId)
        {
            try
            {
                // Isnull turns a stored NULL description into an empty string. When no tScreenHelp
                // row exists for ScreenId, however, FirstOrDefault returns null, so callers see
                // two different results for "no help".
                var ResultObj = await this.clConnObj.ExecuteSQLAsync<string>("Select Isnull(HelpDescription,'') as HelpDescription from sSecurity.tScreenHelp WHERE ScreenId=@rScreenId", CommandType.Text,
               new Microsoft.Data.SqlClient.SqlParameter[]{
                            this.clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString()),});
                return ResultObj.FirstOrDefault<string>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, unlike the employee methods above, so the caller sees
                // the failure.
                throw;
            }
        }

        /// <summary>
        /// This method to get screen Dependence
        /// </summary>
        /// <param name="ScreenId"></param>
        /// <returns></returns>
        public async Task<string> SearchDependenceDescription(int ScreenId)
        {
            try
            {
                // Same lookup as SearchscreenDetail, but it reads DependencyDescription; a missing
                // row again gives null.
                var ResultObj = await this.clConnObj.ExecuteSQLAsync<string>("Select Isnull(DependencyDescription,'') as DependencyDescription from sSecurity.tScreenHelp WHERE ScreenId=@rScreenId", CommandType.Text,
               new Microsoft.Data.SqlClient.SqlParameter[]{
                            this.clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString()),});
                return ResultObj.FirstOrDefault<string>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, so the exception reaches the caller with its original
                // stack trace.
                throw;
            }
        }

        /// <summary>
        /// This method to load doctor dropdown
        /// </summary>
        /// <returns></returns>
        public async Task<List<CommonIDTitle<long, string>>> LoadDoctorDropDownLists()
        {
            var Outlistobj = new List<CommonIDTitle<long, string>>();
            try
            {

                // Joins doctors to their employee rows and to every store location they are linked
                // to, keeping only rows with e.StatusId = 7 and d.IsWellness = 1. A doctor linked
                // to several locations yields one row per location. Title is prefix plus first and
                // last name when a prefix is present, and first and last name alone otherwise.
                string ListQuery = "SELECT d.EmployeeId AS Id, CASE WHEN e.EmployeePrefix IS NULL OR e.EmployeePrefix = '' THEN e.FirstName + ' ' + e.LastName ELSE e.EmployeePrefix + ' ' + e.FirstName + ' ' + e.LastName END AS Title, S.SubLocationId AS StoreLocationId FROM sCwb.tDoctorMaster d INNER JOIN sHrm.tEmployeeMaster e ON d.EmployeeId = e.Id INNER JOIN sCwb.tDoctorStoreLocation S ON d.EmployeeId = S.EmployeeId AND e.StatusId = 7 and d.IsWellness = 1";
                var ds = await this.clConnObj.getDataSetAsync(ListQuery, CommandType.Text,
                      new Microsoft.Data.SqlClient.SqlParameter[]{
                        this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                      });
                // Rows are read only when Common.CheckDsIsNull returns true; otherwise the empty
                // list is returned.
                if (Common.CheckDsIsNull(ds))
                {
                    // Store-location filtering happens in memory: each row's StoreLocationId is
                    // compared with the session's StoreLocationId, which is parsed through its
                    // string form.
                    var filteredRows = ds.Tables[0].AsEnumerable().Where(r => r.Field<int>("StoreLocationId") == int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString())).ToList();
                    // CopyToDataTable throws when given no rows, so an empty match uses Clone
                    // instead, which copies the schema without any data.
                    var filteredData = filteredRows.Count > 0 ? filteredRows.CopyToDataTable() : ds.Tables[0].Clone();
                    if (filteredData.Rows.Count > 0)
                    {
                        // Only Id and Title are copied into the result; StoreLocationId serves
                        // only the filter above.
                        for (int i = 0; i < filteredData.Rows.Count; i++)
                        {
                            CommonIDTitle<long, string> outputobj = new CommonIDTitle<long, string>
                            {
                                Id = Convert.ToInt64(filteredData.Rows[i]["Id"].ToString()),
                                Title = filteredData.Rows[i]["Title"].ToString(),
                            };
                            Outlistobj.Add(outputobj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, so a query or parse failure reaches the caller instead
                // of producing an empty list.
                throw;
            }
            // Empty when the DataSet check failed or no row matched the session's store location.
            return Outlistobj;
        }

        /// <summary>
        /// Sent mail to nurse and doctor appointment details
        /// </summary>
        /// <param name="appointmenrId"></param>
        /// <returns></returns>
        public async Task SendRequestAppointmentMail(long appointmenrId, short EventId)
        {
            // Builds the alert request. The script type, source event and IsPresent flag are fixed
            // values, the organisation comes from the session, and AppointmentId comes from the
            // argument.
            var obj = new Core.Components.AlertBE.SMSPredefine();
            obj.ScriptType = "StoredProcedure";
            obj.SourceEvent = "Transactional";
            obj.IsPresent = false;
            obj.OrgId = SecuritySession.UserProfile.OrgId;
            obj.AppointmentId = appointmenrId;
            // EventId selects the alert to raise, and the organisation and user ids come from
            // SecuritySession, so a session must exist. Nothing is caught here, so a failure in
            // SendAlert reaches the caller.
            await AlertNotificationClient.SendAlert(EventId, obj, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
        }
    }
}
