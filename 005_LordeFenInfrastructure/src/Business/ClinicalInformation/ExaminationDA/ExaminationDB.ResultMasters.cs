/*
 * Reads and writes examination analysis data through stored procedures in the sExamination schema,
 * using the shared clConnObj helper for every call. Readers cover the department analysis,
 * well-employee, Ishihara, diagnosis and dashboard queries, and return lists of Examination or
 * master-data rows. Several of them register a column-to-property map on clConnObj with
 * customMapper<T> just before they query. Writers call a procedure through ExecuteSQLScalarAsync
 * and turn the scalar into a status code, and a group of temporary-row methods add and remove rows
 * keyed by a user id. Every method catches any exception and logs it with Serilog; list readers
 * then return null both on failure and on an empty result, while scalar methods return 0 or false.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        #region '--Functions--'

        /// <summary>
        /// Adds one Examination per department with its not-started count to the caller's list,
        /// which may be null or already filled by another analysis. Departments already present by
        /// DepartmentId are left as they are. Returns the merged list, or null if it ends up empty.
        /// </summary>
        public async Task<List<Examination>> EmployeeAnalysisNotGet(Examination examdata, List<Examination> ExaminationListObject)
        {
            Examination ExaminationObject = null;
            // A null list is replaced so that the merge below can always call Count and Find; this
            // new list is the one that gets returned.
            if (ExaminationListObject == null)
            {
                ExaminationListObject = new List<Examination>();
            }
            string SQLQuery = "[sExamination].[pEmployeeAnalysisisNotStartedGet]";

            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
            {
                _ = SecuritySession.UserProfile.StoreLocationId;
            }

            // A null ParticipantName or ParticipantCode throws NullReferenceException at its
            // ToString call inside this try. The query is then skipped and the caller's list comes
            // back unchanged, or null if it is empty.
            try
            {
                // The map pairs result column names with Examination property names and is
                // registered on clConnObj, which the other methods in this class set with their
                // own maps. The loop below still reads the raw column names from the reader.
                var attributeModifications = new Dictionary<string, string> {
                { "DepartmentName", "Department" },
                { "OrganizationDepartmentId", "DepartmentId" },
                { "NotStarted", "NotStartedCount" }
                };

                clConnObj.customMapper<Examination>(attributeModifications);

                using IDataReader result = await clConnObj.getIDataReaderAsync(
                    SQLQuery,
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.NVarChar,examdata.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examdata.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examdata.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantName",SqlDbType.NVarChar,examdata.ParticipantName.ToString()),
                    clConnObj.GetSqlParam("@rParticipantCode",SqlDbType.NVarChar,examdata.ParticipantCode.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,examdata.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsFreez",SqlDbType.Bit,examdata.IsFreez.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examdata.EmployeeStoreLocationId.ToString())

                    });
                // Each row is one department. A DBNull or non-numeric OrganizationDepartmentId or
                // NotStarted makes Int32.Parse throw, and the catch keeps whatever rows were
                // merged before it, so the result can be partial.
                while (result.Read())
                {
                    ExaminationObject = new Examination();
                    ExaminationObject.Department = result["DepartmentName"].ToString();
                    ExaminationObject.DepartmentId = Int32.Parse(result["OrganizationDepartmentId"].ToString());
                    // Only the not-started figure comes from this query, so every other status
                    // count on the row is set to zero.
                    ExaminationObject.InProgressCount = 0;
                    ExaminationObject.DraftCount = 0;
                    ExaminationObject.ApprovedCount = 0;
                    ExaminationObject.CompleteCount = 0;
                    ExaminationObject.ParkedCount = 0;
                    ExaminationObject.ClosedCount = 0;
                    ExaminationObject.NotStartedCount = Int32.Parse(result["NotStarted"].ToString());
                    // With all other counts at zero, the total equals the not-started count: a row
                    // with NotStarted 12 gets TotalCount 12.
                    ExaminationObject.TotalCount = ExaminationObject.NotStartedCount;
                    // A row is added only when no entry with its DepartmentId is in the list yet,
                    // so the first entry for a department wins. If the list already holds
                    // DepartmentId 5 from an earlier call, a row for 5 is dropped and a row for 7
                    // is appended. A second row for 7 in the same result is dropped too.
                    if (ExaminationListObject.Count > 0)
                    {
                        var IsExist = ExaminationListObject.Find(x => x.DepartmentId == ExaminationObject.DepartmentId);
                        if (IsExist == null)
                        {
                            ExaminationListObject.Add(ExaminationObject);
                        }
                    }

                    // This covers the first row going into an empty list, where Find is never
                    // reached. The two checks cannot both add one row, because after an add in the
                    // first block Count is at least 1.
                    if (ExaminationListObject.Count == 0)
                    {
                        ExaminationListObject.Add(ExaminationObject);
                    }


                }
            }
            catch (Exception ex)
            {

                // Only the exception is logged; the caller gets the list as merged so far, with no
                // sign that reading stopped early.
                Log.Error(ex, ex.Message);
            }
            // An empty merged list is reported as null, so callers must test for null rather than
            // for an empty list.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the employees listed by pWellEmployee for the organisation, setup, report and
        /// store locations, mapped onto Examination. Returns null when the procedure yields nothing
        /// or fails.
        /// </summary>
        public async Task<List<Examination>> GetWellEmployee(int OrgId, int ReportId, int SetupId, string UserId, int StoreLocationId, int EmployeeStoreLocationId)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string SQLQuery = "[sExamination].[pWellEmployee]";
            try
            {
                // These renames let one Examination carry an employee row: EmployeeId lands in
                // ParticipantSourceId, EmployeeDesignationId in Designation and ProcessId in
                // ProcessTypeId.
                var attributeModifications = new Dictionary<string, string> {
                { "EmployeeId", "ParticipantSourceId" },
                { "EmployeeCode", "ParticipantCode" },
                { "EmployeeName", "ParticipantName" },
                { "OrganizationDepartmentId", "DepartmentId" },
                { "OrganizationDepartment", "Department" },
                { "EmployeeDesignationId", "Designation" },
                { "StatusName","Status"},
                 { "ProcessId","ProcessTypeId"}

                };

                clConnObj.customMapper<Examination>(attributeModifications);

                // The builder strings, examination type id and type name are sent as empty strings
                // or zero, and UserId is passed under the @rSetup parameter name.
                var result = await clConnObj.ExecuteSQLAsync<Examination>(SQLQuery, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rBuilder1",SqlDbType.NVarChar,""),
                        clConnObj.GetSqlParam("@rBuilder2",SqlDbType.NVarChar,""),
                        clConnObj.GetSqlParam("@rExaminationTypeId",SqlDbType.Int,0.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,SetupId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationType",SqlDbType.NVarChar,""),
                        clConnObj.GetSqlParam("@rSetup",SqlDbType.NVarChar,UserId),
                        clConnObj.GetSqlParam("@rReportId",SqlDbType.NVarChar,ReportId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.NVarChar,StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,EmployeeStoreLocationId.ToString()),
                    });
                // If the call throws before this assignment, the list stays empty and the method
                // returns null below.
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Adds a row through pTempWellEmployeeAdd for the given user and returns the procedure's
        /// scalar as a long. A null scalar converts to 0, and a DBNull or non-numeric one throws
        /// inside the try. So 0 is returned for that case and for any other failure.
        /// </summary>
        public async Task<long> CreateTempWellEmployee(Examination examinationObj, string DiagnosisRemark, string UserId)
        {
            long StatusCode = 0;
            string SQLQuery = "[sExamination].[pTempWellEmployeeAdd]";
            try
            {
                // MainTypeId is sent as the examination type id, and ParameterTypeId goes under
                // the @rParmeterTypeId name, which the diagnosis procedures in this class also
                // use.
                var result = await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationTypeId",SqlDbType.BigInt,examinationObj.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.BigInt,examinationObj.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rDiagnosisRemark",SqlDbType.NVarChar,DiagnosisRemark),
                    clConnObj.GetSqlParam("@rParmeterTypeId",SqlDbType.BigInt,examinationObj.ParameterTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examinationObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt,examinationObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.BigInt,examinationObj.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rUserId",SqlDbType.NVarChar,UserId),

                });
                StatusCode = Convert.ToInt64(result); ;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Adds one parameter row for a setup and user through pTempWellEmployeeDiseaseHabitAdd and
        /// returns the scalar as a long. A null user id throws at UserId.ToString(); that error, a
        /// null result and any other failure all give 0.
        /// </summary>
        public async Task<long> CreateTempWellEmployeeDiseaseHabitSetup(int SetupId, int ParameterId, int TypeId, string UserId, int StoreLocationId)
        {
            long StatusCode = 0;
            string SQLQuery = "[sExamination].[pTempWellEmployeeDiseaseHabitAdd]";
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.BigInt,SetupId.ToString()),
                    clConnObj.GetSqlParam("@rTypeId",SqlDbType.NVarChar,TypeId.ToString()),
                    clConnObj.GetSqlParam("@rParmeterId",SqlDbType.BigInt,ParameterId.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.NVarChar,UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.NVarChar,StoreLocationId.ToString())
                     });
                StatusCode = Convert.ToInt64(result); ;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Removes the rows held for the user through pTempWellEmployeeRemove. The scalar is never
        /// read, so the method returns 0 whether or not the call succeeds, and a failure shows only
        /// in the log.
        /// </summary>
        public async Task<long> TempWellEmployeeRemove(string UserId)
        {
            long StatusCode = 0;
            string SQLQuery = "[sExamination].[pTempWellEmployeeRemove]";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.NVarChar,UserId),
                    });

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Loads the audiometry result master rows with no parameters; no column map is registered
        /// for Auditory here. Returns null when no rows come back or the call fails.
        /// </summary>
        public async Task<List<Auditory>> GetAudiometryResultMaster()
        {
            List<Auditory> AuditoryList = new List<Auditory>();
            string SQLQuery = "[sExamination].[pAudiometryResultMasterGet]";
            try
            {
                AuditoryList = (await clConnObj.ExecuteSQLAsync<Auditory>(SQLQuery, CommandType.StoredProcedure)).ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (AuditoryList.Count > 0)
            {
                return AuditoryList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Asks pGetDefaultAudiometryByRule for a yes/no answer for one examination.
        /// Convert.ToBoolean maps a null scalar to false and a numeric 1 or the string "True" to
        /// true. A DBNull or any other string throws and is caught, so false also stands for
        /// failure.
        /// </summary>
        public async Task<bool> GetDefaultAudiometryByrule(long ExaminationId)
        {
            bool StatusCode = false;
            string SQLQuery = "[sExamination].[pGetDefaultAudiometryByRule]";
            try
            {
                // The long id is sent as NVarChar here, while the Ishihara methods send the same
                // kind of examination id as BigInt.
                var result = await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] {
                     clConnObj.GetSqlParam("@rExaminationId",SqlDbType.NVarChar,ExaminationId.ToString()),
                     });
                StatusCode = Convert.ToBoolean(result); ;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Has the same contract as GetDefaultAudiometryByrule but calls
        /// pGetDefaultAudiometryIsExamination. It is true only when the scalar converts to true,
        /// and false for a false, null or failed result.
        /// </summary>
        public async Task<bool> GetDefaultAudiometryIsExamiantion(long ExaminationId)
        {
            bool StatusCode = false;
            string SQLQuery = "[sExamination].[pGetDefaultAudiometryIsExamination]";
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] {
                     clConnObj.GetSqlParam("@rExaminationId",SqlDbType.NVarChar,ExaminationId.ToString()),
                     });
                StatusCode = Convert.ToBoolean(result); ;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }


        /// <summary>
        /// Loads the pulmonary result master rows without parameters; an empty result and a failure
        /// both return null.
        /// </summary>
        public async Task<List<Pulmonary>> GetPulmonaryResultMaster()
        {
            List<Pulmonary> PulmonaryDataList = new List<Pulmonary>();
            string SQLQuery = "[sExamination].[pPulmonaryResultMasterGet]";
            try
            {
                PulmonaryDataList = (await clConnObj.ExecuteSQLAsync<Pulmonary>(SQLQuery, CommandType.StoredProcedure)).ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (PulmonaryDataList.Count > 0)
            {
                return PulmonaryDataList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Loads the BMI value rows from pBMIValueGet into Vital objects and, like the other master
        /// loaders, returns null rather than an empty list.
        /// </summary>
        public async Task<List<Vital>> GetBMIValueMaster()
        {
            List<Vital> VitalDataList = new List<Vital>();
            string SQLQuery = "[sExamination].[pBMIValueGet]";
            try
            {
                VitalDataList = (await clConnObj.ExecuteSQLAsync<Vital>(SQLQuery, CommandType.StoredProcedure)).ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (VitalDataList.Count > 0)
            {
                return VitalDataList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the Ishihara chart rows for one examination; returns null when the examination has
        /// no rows or the query fails.
        /// </summary>
        public async Task<List<IshiharaChartMaster>> GetIshiharaChartMaster(long ExaminationId)
        {
            List<IshiharaChartMaster> IshiharaChartMasterDataList = new List<IshiharaChartMaster>();
            string SQLQuery = "[sExamination].[pIshiharaChartMasterGet]";
            try
            {

                IshiharaChartMasterDataList = (await clConnObj.ExecuteSQLAsync<IshiharaChartMaster>(SQLQuery, CommandType.StoredProcedure,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()),
                    })).ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (IshiharaChartMasterDataList.Count > 0)
            {
                return IshiharaChartMasterDataList;
            }
            else
            {
                return null;
            }
        }
        public async Task<long> CreateIshiharaChart(IshiharaChartMaster IshiharaChartObject, int OrgId)
        {
            long StatusCode = 0;
            string SQLQuery = "[sExamination].[pIshiharaChartAdd]";
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIshiharaChartId",SqlDbType.Int,IshiharaChartObject.IshiharaChartId.ToString()),
                        clConnObj.GetSqlParam("@rAnswer",SqlDbType.Int,IshiharaChartObject.Answer.ToString()),
                        clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,IshiharaChartObject.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),

                    });
                StatusCode = Convert.ToInt64(result); ;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Reads back the Ishihara results for an examination from pIshiharaChartResultGet into the
        /// same IshiharaChartMaster type used for the master rows. Returns null when empty or on
        /// failure.
        /// </summary>
        public async Task<List<IshiharaChartMaster>> GetIshiharaChartResult(long ExaminationId)
        {
            List<IshiharaChartMaster> IshiharaChartMasterDataList = new List<IshiharaChartMaster>();
            string SQLQuery = "[sExamination].[pIshiharaChartResultGet]";
            try
            {

                IshiharaChartMasterDataList = (await clConnObj.ExecuteSQLAsync<IshiharaChartMaster>(SQLQuery, CommandType.StoredProcedure,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()),
                    })).ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (IshiharaChartMasterDataList.Count > 0)
            {
                return IshiharaChartMasterDataList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns per-department counts for a diagnosis filter from pDiagnosisAnalysisGet, passing
        /// Builder1 and Builder2 through unchanged. Returns null when empty or on failure.
        /// </summary>
        public async Task<List<Examination>> GetDepartmentDiagnosiswiseCount(Examination ExaminationData, string Builder1,string Builder2)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string SQLQuery = "[sExamination].[pDiagnosisAnalysisGet]";
            try
            {

                // Only the department id column is renamed here. The map is registered again
                // because other methods in this class set different maps for Examination on the
                // same clConnObj.
                var attributeModifications = new Dictionary<string, string> {
                { "OrganizationDepartmentId", "DepartmentId" }
                 };

                clConnObj.customMapper<Examination>(attributeModifications);

                // The Diagnosis property is sent as @rDiagnosisRemark, and ParameterId (not
                // TestParameterId) as @rParameterId, unlike CreateTempDiagnosisRemark.
                var result = await clConnObj.ExecuteSQLAsync<Examination>(SQLQuery, CommandType.StoredProcedure,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rBuilder1",SqlDbType.NVarChar,Builder1),
                        clConnObj.GetSqlParam("@rBuilder2",SqlDbType.NVarChar,Builder2),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,ExaminationData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDiagnosisRemark",SqlDbType.NVarChar,ExaminationData.Diagnosis),
                        clConnObj.GetSqlParam("@rParmeterTypeId",SqlDbType.NVarChar,ExaminationData.ParameterTypeId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.NVarChar,ExaminationData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rTypeId",SqlDbType.Int,ExaminationData.TypeId.ToString()),
                        clConnObj.GetSqlParam("@rParameterId",SqlDbType.Int,ExaminationData.ParameterId.ToString()),
                   

                    });
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Adds one diagnosis remark row for the creating user through pTempDiagnosisRemarkAdd and
        /// returns the scalar as an int. A null CreatedUserId, Diagnosis or ParameterName throws at
        /// ToString, and a scalar above Int32.MaxValue throws OverflowException; both are caught
        /// and give 0.
        /// </summary>
        public async Task<int> CreateTempDiagnosisRemark(Examination ExaminationData)
        {
            int StatusCode = 0;
            string SQLQuery = "[sExamination].[pTempDiagnosisRemarkAdd]";
            try
            {
                // ParameterName is stored as the remark name and TestParameterId as the parameter
                // id. GetTempDiagnosisRemark maps those two columns back onto Department and
                // ParameterId.
                var result = await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.NVarChar,ExaminationData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,ExaminationData.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rDiagnosisRemark",SqlDbType.NVarChar,ExaminationData.Diagnosis.ToString()),
                    clConnObj.GetSqlParam("@rParmeterTypeId",SqlDbType.Int,ExaminationData.ParameterTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,ExaminationData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrganizationDepartmentId",SqlDbType.Int,ExaminationData.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rDiagnosisRemarkName",SqlDbType.NVarChar,ExaminationData.ParameterName.ToString()),
                    clConnObj.GetSqlParam("@rTypeId",SqlDbType.Int,ExaminationData.TypeId.ToString()),
                    clConnObj.GetSqlParam("@rParameterId",SqlDbType.Int,ExaminationData.TestParameterId.ToString()),

                    });
                StatusCode = Convert.ToInt32(result); ;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Reads the diagnosis remark rows for a user. The user id is sent here as BigInt, while
        /// CreateTempDiagnosisRemark sends CreatedUserId as NVarChar. Returns null when empty or on
        /// failure.
        /// </summary>
        public async Task<List<Examination>> GetTempDiagnosisRemark(long UserId,string Builder1,string Builder2)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string SQLQuery = "[sExamination].[pTempDiagnosisRemarkGet]";
            try
            {

                // DiagnosisRemarkName is read into Department and TestParameterId into
                // ParameterId, so each returned row carries the remark name in Department.
                var attributeModifications = new Dictionary<string, string> {
                { "DiagnosisRemarkName", "Department" },
                { "TestParameterId", "ParameterId" }
                 };

                clConnObj.customMapper<Examination>(attributeModifications);

                ExaminationListObject = (await clConnObj.ExecuteSQLAsync<Examination>(SQLQuery, CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,UserId.ToString()),
                    clConnObj.GetSqlParam("@rBuilder1",SqlDbType.NVarChar,Builder1),
                    clConnObj.GetSqlParam("@rBuilder2",SqlDbType.NVarChar,Builder2)})).ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Calls pTempDiagnosisRemarkRemove and returns its scalar as an int, or 0 for a null
        /// result or any failure.
        /// </summary>
        public async Task<int> TempDiagnosisRemarkRemove(string UserId)
        {
            
            int StatusCode = 0;
            string SQLQuery = "[sExamination].[pTempDiagnosisRemarkRemove]";
            try
            {
                // The user id is bound to the @rBuilder2 parameter name, the same name the
                // diagnosis readers use for their Builder2 argument.
                var result = await clConnObj.ExecuteSQLScalarAsync(SQLQuery, CommandType.StoredProcedure,
                new SqlParameter[] { 
                    clConnObj.GetSqlParam("@rBuilder2",SqlDbType.NVarChar,UserId),});
                StatusCode = Convert.ToInt32(result); 

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Lists the employees behind one department's diagnosis count. It takes the same filter
        /// fields as GetDepartmentDiagnosiswiseCount, plus DepartmentId, and returns null when
        /// empty or on failure.
        /// </summary>
        public async Task<List<Examination>> GetDiagnosiswiseEmployeeDetail(Examination ExaminationData)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string SQLQuery = "[sExamination].[pDiagnosisAnalysisEmployeeDataGet]";
            try
            {
                // EmployeeId is mapped to Id here, whereas GetWellEmployee maps it to
                // ParticipantSourceId. Code reading these rows must look at the matching property.
                var attributeModifications = new Dictionary<string, string> {
                { "EmployeeId", "Id" },
                { "EmployeeCode", "ParticipantCode" },
                { "EmployeeName", "ParticipantName" },
                { "DepartmentName", "Department" },
                { "EmployeeDesignation", "Designation" },
                { "MobileNumber","MobileNo"},
                { "ProcessId","ProcessTypeId"}
                 };

                clConnObj.customMapper<Examination>(attributeModifications);

                var result = await clConnObj.ExecuteSQLAsync<Examination>(SQLQuery, CommandType.StoredProcedure,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,ExaminationData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDiagnosisRemark",SqlDbType.NVarChar,ExaminationData.Diagnosis),
                        clConnObj.GetSqlParam("@rParmeterTypeId",SqlDbType.NVarChar,ExaminationData.ParameterTypeId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.NVarChar,ExaminationData.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rTypeId",SqlDbType.Int,ExaminationData.TypeId.ToString()),
                        clConnObj.GetSqlParam("@rParameterId",SqlDbType.Int,ExaminationData.ParameterId.ToString()),
                        clConnObj.GetSqlParam("@rOrganizationDepartmentId",SqlDbType.Int,ExaminationData.DepartmentId.ToString()),
                   

                    });
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns alert rows for the doctor dashboard for one store location and organisation;
        /// returns null when there are none or on failure.
        /// </summary>
        public async Task<List<Examination>> GetDoctorDashboardAlert(int StoreLocationId, int OrgId)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string SQLQuery = "[sExamination].[pDoctorDashboardAlertGet]";
            try
            {

                // Each row's Name lands in MainTypeName and its AlertCount in EmployeeCount, so
                // the alert total is read from EmployeeCount.
                var attributeModifications = new Dictionary<string, string> {
                { "Name", "MainTypeName" },
                { "AlertCount", "EmployeeCount" }
                
                 };

                clConnObj.customMapper<Examination>(attributeModifications);

                ExaminationListObject = (await clConnObj.ExecuteSQLAsync<Examination>(SQLQuery, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }

        }
        #endregion
    }
}
