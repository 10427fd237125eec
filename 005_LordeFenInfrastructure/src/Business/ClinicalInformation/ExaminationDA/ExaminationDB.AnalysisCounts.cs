/*
 * Reads and writes examination data through stored procedures in the sExamination schema, using
 * the shared clConnObj connection object. The list methods register a column-name map with
 * customMapper, run ExecuteSQLAsync with parameters built by GetSqlParam, copy the rows into a
 * List and return null when it is empty. The scalar methods convert the procedure's single value
 * to an int or long and fall back to 0. The DataSet methods hand back whatever getDataSetAsync
 * returns. Every method catches exceptions, logs them through Serilog and returns its default
 * instead of rethrowing, so callers only ever see null, 0 or an empty DataSet on failure. Because
 * the column map lives on the shared connection object, each mapped query sets its own map just
 * before it runs.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
	public partial class ExaminationDB
    {
        /// <summary>
        /// Lists employees whose examination department is frozen, filtered by organisation, setup,
        /// status, location, sector, vertical and employee store location. Returns null rather than
        /// an empty list when nothing matches or the query fails.
        /// </summary>
        public async Task<List<Examination>> GetDepartmentFreezeEmployeeList(Examination examinationSearchObject)
        {
            // The list starts empty rather than null, so the count check after the catch still
            // works when the query throws before this variable is reassigned.
            List<Examination> ExaminationListObject = new List<Examination>();
            // The text is the schema-qualified procedure name. It is passed with
            // CommandType.StoredProcedure, so it is run as a procedure and not parsed as a SQL
            // statement.
            string _ExaminationListObject = "[sExamination].[pDepartmentFreezeEmployeeListGet]";
            try
            {
                var map = new Dictionary<string, string>
                {
                    {"EmployeeCode", "ParticipantCode"},
                    {"EmployeeName", "ParticipantName"},
                    {"DepartmentName", "Department"},
                    {"StatusName","Status"},
                    {"ExaminationDate","ExaminationDateStr"},
                    {"PlannedExaminationDate","AppointmentDate"},
                };
                // The mapper is set on the shared connection object just before each query. It
                // renames result columns onto Examination properties, such as EmployeeCode to
                // ParticipantCode. Keep it right before the call, because every method here sets
                // its own map on the same object.
                clConnObj.customMapper<Examination>(map);
                // Each filter value is passed to GetSqlParam as a string together with its
                // SqlDbType. For example, an OrgId of 12 goes in as "12" tagged Int. VerticalId is
                // the only filter here sent as BigInt. SqlClient binds stored-procedure parameters
                // by name, so the order of this array does not have to match the procedure's
                // declaration order.
                var Examinationlist = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationListObject, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                         clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                         clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                         clConnObj.GetSqlParam("@rSectorId",SqlDbType.Int,examinationSearchObject.SectorId.ToString()),
                         clConnObj.GetSqlParam("@rVerticalId",SqlDbType.BigInt,examinationSearchObject.VerticalId.ToString()),
                         clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString())
                   });
                // ToList copies the returned sequence into a List, so Count can be read in the
                // empty check below.
                ExaminationListObject = Examinationlist.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so control falls through to the count
                // check with the list still empty.
                Log.Error(ex, ex.Message);
            }

            // An error is only logged and leaves the list empty, so callers cannot tell a failure
            // from no results. Both come back as null.
            if (ExaminationListObject.Count <= 0)
            {
                return null;
            }
            return ExaminationListObject;
        }
        /// <summary>
        /// Records a department freeze for each employee in the list. CreatedUserId is sent as the
        /// acting user and ParticipantSourceId as the employee.
        /// </summary>
        public async Task<long> CreateDepartmentFreezeEmployeeAdd(List<Examination> ExaminationList)
        {
            // Result stays 0 for an empty input list, and also when the very first call throws.
            long Result = 0;
            // The procedure name is written here without square brackets. SQL Server accepts both
            // forms.
            string _PeriodicFreezeEmployeeAdd = "sExamination.pDepartmentFreezeEmployeeAdd";
            try
            {
                // An empty list makes no calls and returns 0. If one row fails, the catch ends the
                // loop, so rows already sent stay recorded and later rows are never sent.
                foreach (var m in ExaminationList)
                {
                    // Every row supplies its own SetupId and OrgId, so a single list can mix
                    // organisations and setups. AppointmentDate is sent as NVarChar text taken
                    // from its ToString, not as a date type, so the procedure receives whatever
                    // text that produces.
                    var status3 = await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeAdd, System.Data.CommandType.StoredProcedure,
                                new Microsoft.Data.SqlClient.SqlParameter[]
                                {
                                clConnObj.GetSqlParam("@rSetupId",System.Data.SqlDbType.Int,m.SetupId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,m.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rUserSourceId",System.Data.SqlDbType.BigInt,m.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rEmployeeId",System.Data.SqlDbType.BigInt,m.ParticipantSourceId.ToString()),
                                clConnObj.GetSqlParam("@rIsFreez",System.Data.SqlDbType.Bit,m.IsFreez.ToString()),
                                clConnObj.GetSqlParam("@rPlannedDate",System.Data.SqlDbType.NVarChar,m.AppointmentDate.ToString())
                                });
                    // Each freeze row runs as its own stored-procedure call, and every call
                    // overwrites Result. The method returns only the scalar from the last row that
                    // succeeded.
                    Result = Convert.ToInt64(status3);
                }

            }
            catch (Exception ex)
            {
                // Reaching here means a row failed. Result still holds the scalar from the last
                // row that succeeded, or 0 if none did, and the remaining rows are skipped.
                Log.Error(ex, ex.Message);
            }
            // A caller cannot tell from this value alone how many rows were written. With three
            // rows where the third throws, the result is the second row's scalar.
            return Result;
        }

        /// <summary>
        /// Deletes an examination identified by source, screen and template. Returns the
        /// procedure's scalar as an int, or 0 if the call throws.
        /// </summary>
        public async Task<int> ExaminationDelete(long SourceId, int ScreenId, int TemplateId)
        {
            // ReturnCode keeps its starting 0 when the call throws, so 0 stands for both a failure
            // and a procedure that itself returned 0.
            int ReturnCode = 0;
            try
            {

                // The procedure name is passed inline here rather than held in a local variable.
                // The three identifiers are sent as BigInt, Int and Int strings.
                var status = await clConnObj.ExecuteSQLScalarAsync("sExamination.pExaminationDelete", System.Data.CommandType.StoredProcedure,
                             new Microsoft.Data.SqlClient.SqlParameter[]
                             {
                                clConnObj.GetSqlParam("@rSourceId",System.Data.SqlDbType.BigInt,SourceId.ToString()),
                                clConnObj.GetSqlParam("@rScreenId",System.Data.SqlDbType.Int,ScreenId.ToString()),
                                clConnObj.GetSqlParam("@rTemplateId",System.Data.SqlDbType.Int,TemplateId.ToString())
                             });
                // Convert.ToInt32 turns a DBNull result into 0. A non-numeric result would throw
                // and be caught, which also gives 0.
                ReturnCode = Convert.ToInt32(status);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the method still completes and returns
                // ReturnCode.
                Log.Error(ex, ex.Message);
            }
            // Callers get the converted scalar, or 0 after a failure or a DBNull result.
            return ReturnCode;

        }

        /// <summary>
        /// Stores autosave state for an area of a participant's examination. Returns the
        /// procedure's scalar, or 0 on failure.
        /// </summary>
        public async Task<long> LastAutoSave(string AreaName, int OrgId, long SourceId, long ParticipantSourceId)
        {
            // StatusCode is the value returned when the call throws before the conversion below
            // runs.
            long StatusCode = 0;
            // The local holds the bracketed procedure name that is passed to
            // ExecuteSQLScalarAsync.
            string _Params = "[sExamination].[pLastAutoSave]";
            try
            {
                // AreaName is the only argument passed straight through as a string. The three
                // numeric ids are turned to text with ToString first.
                var status = await clConnObj.ExecuteSQLScalarAsync(_Params, System.Data.CommandType.StoredProcedure,
                             new Microsoft.Data.SqlClient.SqlParameter[]
                              {
                                clConnObj.GetSqlParam("@rAreaName",SqlDbType.NVarChar,AreaName),
                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                                clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,SourceId.ToString()),
                                clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,ParticipantSourceId.ToString())
                              });
                // This uses the same scalar conversion as ExaminationDelete but widened to long. A
                // DBNull result becomes 0, and a value that cannot convert throws into the catch,
                // which also leaves 0.
                StatusCode = Convert.ToInt64(status);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a 0 return is the single sign of an error here.
                Log.Error(ex, ex.Message);
            }
            // The caller receives the procedure's scalar, or 0.
            return StatusCode;
        }
		

        /// <summary>
        /// Returns per-test counts of employees done and not done for the given filters. Returns
        /// null when there are no rows or the query fails.
        /// </summary>
        public async Task<List<Examination>> GetTestAnalysisCount(Examination examinationSearchObject)
        {
            // The list starts empty so that the null-on-empty rule below also covers a query that
            // throws.
            List<Examination> ExaminationListObject = new List<Examination>();
            // This procedure name is passed with CommandType.StoredProcedure.
            string _ExaminationListObject = "[sExamination].[pTestAnalysisGet]";
            try
            {
                // The DONE and NOTDONE columns map to EmployeeDone and EmployeeNotDone. If the
                // procedure renames them, those properties stay at their defaults.
                var map = new Dictionary<string, string>
                {
                    {"TestName", "Test"},
                    {"DONE", "EmployeeDone"},
                    {"NOTDONE", "EmployeeNotDone"},
                  
                };
                // The map must be registered on the shared connection object before the query
                // below, or these columns would not be renamed.
                clConnObj.customMapper<Examination>(map);

                // A null ParticipantCode or ParticipantName is replaced with an empty string
                // before it is sent, so the procedure never receives a null for either. Both dates
                // go through Common.ConvertDateToString. OrgId and Flag are the last two filters
                // sent.
                var Examinationlist = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationListObject, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {
                                                        
                                    clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                                    clConnObj.GetSqlParam("@rFromdate",SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.FromDate)),
                                    clConnObj.GetSqlParam("@rTodate",SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.Todate)),
                                    clConnObj.GetSqlParam("@rParticipantCode",SqlDbType.NVarChar,examinationSearchObject.ParticipantCode==null?"":examinationSearchObject.ParticipantCode),
                                    clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar,examinationSearchObject.ParticipantName==null?"":examinationSearchObject.ParticipantName),
                                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rTargetGroupId",SqlDbType.Int,examinationSearchObject.TargetGroupId.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rFlag",SqlDbType.Int,examinationSearchObject.Flag.ToString())

                                                        
                   });
                // The result rows are copied into a List so the Count check below can run.
                ExaminationListObject = Examinationlist.ToList();
            }   
            catch (Exception ex)
            {
                // The exception is logged and the list stays empty, which leads to the null
                // return.
                Log.Error(ex, ex.Message);
            }

            // The count check covers both an empty result and a query that threw.
            if (ExaminationListObject.Count <= 0)
            {
                // Null is returned instead of an empty list, so callers must check for null before
                // iterating.
                return null;
            }
            // The caller receives one mapped Examination row for each row the procedure returned.
            return ExaminationListObject;
        }


        /// <summary>
        /// Returns the employee-level rows behind one test's analysis count, used for export. It
        /// takes the same filters as GetTestAnalysisCount plus TestId but without OrgId.
        /// </summary>
        public async Task<List<Examination>> GetExportTestAnalysisCountDetail(Examination examinationSearchObject)
        {
            // The list starts empty so the null-on-empty rule below also covers a query that
            // throws.
            List<Examination> ExaminationListObject = new List<Examination>();
            // This is the export-detail procedure, passed with CommandType.StoredProcedure.
            string _ExaminationListObject = "[sExamination].[pTestAnalysisExportDetailGet]";
            try
            {
                // This map only renames the code and name columns to ParticipantCode and
                // ParticipantName.
                var map = new Dictionary<string, string>
                {
                    {"EmployeeCode", "ParticipantCode"},
                    {"EmployeeName", "ParticipantName"},
                };
                // The map is registered on the shared connection object right before this query,
                // which replaces any map an earlier method set.
                clConnObj.customMapper<Examination>(map);

                // The null-to-empty-string handling for ParticipantCode and ParticipantName
                // matches GetTestAnalysisCount. TestId takes the place that OrgId has in that
                // method's parameter array, which does not matter because parameters are bound by
                // name.
                var Examinationlist = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationListObject, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {
                    clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rFromdate",SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.FromDate)),
                    clConnObj.GetSqlParam("@rTodate",SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.Todate)),
                    clConnObj.GetSqlParam("@rParticipantCode",SqlDbType.NVarChar,examinationSearchObject.ParticipantCode==null?"":examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar,examinationSearchObject.ParticipantName==null?"":examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId",SqlDbType.Int,examinationSearchObject.TargetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rTestId",SqlDbType.Int,examinationSearchObject.TestId.ToString()),
                    clConnObj.GetSqlParam("@rFlag",SqlDbType.Int,examinationSearchObject.Flag.ToString())

                   });
                // The result rows are copied into a List so they can be counted.
                ExaminationListObject = Examinationlist.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged only, so the method goes on to the empty check.
                Log.Error(ex, ex.Message);
            }

            // Having no rows and failing are treated the same way here.
            if (ExaminationListObject.Count <= 0)
            {
                // Null is returned when there are no detail rows, so callers exporting the result
                // must check for null.
                return null;
            }
            // The caller receives the mapped employee-level rows.
            return ExaminationListObject;
        }

        /// <summary>
        /// Returns the full, unpaged examination listing. Returns null when it is empty or the
        /// query fails.
        /// </summary>
        public async Task<List<Examination>> GetEmployeeExaminationListing(Examination examinationSearchObject)
        {
            // The list starts empty so the final count check is safe after a failure.
            List<Examination> ExaminationListObject = new List<Examination>();
            // This is the unpaged listing procedure, and it is the counterpart of the DataSet
            // version below.
            string _ExaminationListObject = "[sExamination].[pEmployeeExaminationListingGet]";
            // Any exception from the mapping or the query is caught below.
            try
            {
                // ExaminationId becomes Id, and ExaminationType becomes SourceType. Code,
                // EmployeeName and StatusName map to ParticipantCode, ParticipantName and Status.
                var map = new Dictionary<string, string>
                {
                    {"ExaminationId", "Id"},
                    {"Code", "ParticipantCode"},
                    {"EmployeeName", "ParticipantName"},
                    {"ExaminationType","SourceType"},
                   {"StatusName","Status"}
                };
                // The map is set on the shared connection object just before the query, like the
                // other mapped methods.
                clConnObj.customMapper<Examination>(map);       

                // A missing Fromdate or Todate is sent as the text of DBNull.Value tagged Date.
                // How GetSqlParam turns that into a parameter is left to it. A present date is
                // sent with the value's own ToString, not ConvertDateToString. ParticipantCode and
                // ParticipantName are passed as they are, so they can be null. @rType is filled
                // from Age.
                var Examinationlist = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationListObject, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {


                   clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                   clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                   clConnObj.GetSqlParam("@rDoctorEmployeeId",SqlDbType.BigInt,examinationSearchObject.DoctorEmployeeId.ToString()),
                   clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,examinationSearchObject.ParticipantSourceId.ToString()),
                   examinationSearchObject.Fromdate.HasValue? clConnObj.GetSqlParam("@rFromdate",SqlDbType.Date,examinationSearchObject.Fromdate.ToString()): clConnObj.GetSqlParam("@rFromdate",SqlDbType.Date, DBNull.Value.ToString()),
                   examinationSearchObject.Todate.HasValue? clConnObj.GetSqlParam("@rTodate",SqlDbType.Date,examinationSearchObject.Todate.ToString()): clConnObj.GetSqlParam("@rTodate",SqlDbType.Date, DBNull.Value.ToString()),
                   clConnObj.GetSqlParam("@rParticipantCode",SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                   clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                   clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,examinationSearchObject.MainTypeId.ToString()),  
                   clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,examinationSearchObject.sourceTypeId.ToString()),
                   clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                   clConnObj.GetSqlParam("@rTestId",SqlDbType.Int,examinationSearchObject.TestId.ToString()),
                   clConnObj.GetSqlParam("@rTestStatusId",SqlDbType.Int,examinationSearchObject.TestStatusId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rType",SqlDbType.Int,examinationSearchObject.Age.ToString()),
                   });
                // The result rows are copied into a List for the count check.
                ExaminationListObject = Examinationlist.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and the list stays empty.
                Log.Error(ex, ex.Message);
            }

            // An empty listing and a failed query are treated the same way.
            if (ExaminationListObject.Count <= 0)
            {
                // Callers must check for null before using the listing.
                return null;
            }
            // The caller receives the mapped listing rows.
            return ExaminationListObject;
        }
		
		public async Task<DataSet> GetEmployeeExaminationListingDS(Examination examinationSearchObject,int PageIndex)
        {
            // A non-null empty DataSet is the default return, so a failure never yields null.
            DataSet ExaminationListObject = new DataSet();
            // This is the DataSet variant of the listing procedure, passed with
            // CommandType.StoredProcedure.
            string _ExaminationListObject = "[sExamination].[pEmployeeExaminationListingGetDS]";
            try
            {
                // No column map is applied because a DataSet keeps the procedure's own column
                // names.
                ExaminationListObject = await clConnObj.getDataSetAsync(_ExaminationListObject, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rPageindex",SqlDbType.Int,PageIndex.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId",SqlDbType.BigInt,examinationSearchObject.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,examinationSearchObject.ParticipantSourceId.ToString()),
                        examinationSearchObject.Fromdate.HasValue? clConnObj.GetSqlParam("@rFromdate",SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.Fromdate)): clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, DBNull.Value.ToString()),
                        examinationSearchObject.Todate.HasValue? clConnObj.GetSqlParam("@rTodate",SqlDbType.Date,LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.Todate)): clConnObj.GetSqlParam("@rTodate",SqlDbType.Date, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rParticipantCode",SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                        clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                        clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,examinationSearchObject.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,examinationSearchObject.sourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rTestId",SqlDbType.Int,examinationSearchObject.TestId.ToString()),
                        clConnObj.GetSqlParam("@rTestStatusId",SqlDbType.Int,examinationSearchObject.TestStatusId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rType",SqlDbType.Int,examinationSearchObject.Age.ToString()),
                   });
            }
            catch (Exception ex)
            {
                // The exception is logged and the empty DataSet created at the start is returned.
                Log.Error(ex, ex.Message);
            }
            // On failure an empty DataSet with no tables is returned, never null. Callers must
            // check the table count before indexing Tables[0].
            return ExaminationListObject;
        }

        /// <summary>
        /// Loads the test catalogue from the procedure that includes audiometry and pulmonary
        /// tests. Returns null when no rows come back or the load fails.
        /// </summary>
        public async Task<List<TestMaster>> GetTestMaster()
        {
            // The list starts empty so the null return below also covers a failed load.
            List<TestMaster> TestMasterDataList = new List<TestMaster>();
            // This procedure takes no parameters.
            string _GetTestMaster = "[sExamination].[pTestMasterWithAudiometryPulmonaryGet]";
            // Any exception from the call or from ToList is caught below.
            try
            {
                // No parameter array is passed, and no column map is registered before this call.
                var _booths = await clConnObj.ExecuteSQLAsync<TestMaster>(_GetTestMaster, System.Data.CommandType.StoredProcedure);
                // The rows are copied into a List so they can be counted.
                TestMasterDataList = _booths.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the method continues with an empty
                // list.
                Log.Error(ex, ex.Message);
            }

            // An empty result and a failed load both lead to null.
            if (TestMasterDataList.Count <= 0)
            {
                // Callers must check for null before using the test catalogue.
                return null;
            }
            else
            {
                // The caller receives one TestMaster for each row returned.
                return TestMasterDataList;
            }
        }

        /// <summary>
        /// Returns per-target-group test counts for a setup, store location and test within a date
        /// range, as a DataSet.
        /// </summary>
        public async Task<DataSet> GetTargetGroupWiseTestCount(int SetupId, int StoreLocationId, int Testid, DateTime Fromdate, DateTime Todate)
        {
            // An empty DataSet is the value returned if the call throws.
            DataSet ExaminationListObject = new DataSet();
            // This procedure is run through getDataSetAsync, so no column map is needed.
            string _ExaminationListObject = "[sExamination].[pGetTargetGroupWiseTestCount]";
            // Convert.ToDateTime parses "01/01/1900" under the current culture, but the result is
            // the same whichever of day or month comes first, because both are 01.
            try
            {
                // A default DateTime (MinValue) means no start date was given, so 1 Jan 1900 is
                // sent in its place. Any other value passes through unchanged.
                DateTime RefDate = Fromdate == DateTime.MinValue ? Convert.ToDateTime("01/01/1900") : Convert.ToDateTime(Fromdate);
                // The same substitution applies to the end date. A caller that leaves both dates
                // unset sends 1900-01-01 for both.
                DateTime RefToDate = Todate == DateTime.MinValue ? Convert.ToDateTime("01/01/1900") : Convert.ToDateTime(Todate);
                // Both dates are sent as day-first text in the form dd-MM-yyyy under a Date type,
                // so day 5 of month 3 becomes "05-03-" followed by the four-digit year. A date
                // left unset is sent as "01-01-1900".
                ExaminationListObject = await clConnObj.getDataSetAsync(_ExaminationListObject, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {

                    clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,SetupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rTestId",SqlDbType.Int,Testid.ToString()),
                    clConnObj.GetSqlParam("@rFromdate",SqlDbType.Date,RefDate.ToString("dd-MM-yyyy")),
                    clConnObj.GetSqlParam("@rTodate",SqlDbType.Date,RefToDate.ToString("dd-MM-yyyy")),

                   });
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller cannot tell a failure
                // from a query with no tables.
                Log.Error(ex, ex.Message);
            }

            
            // A failed call returns the empty DataSet created at the start.
            return ExaminationListObject;
        }

        /// <summary>
        /// Returns per-department employee counts by examination status (in progress, draft,
        /// approved, completed, parked, closed), filtered by the freeze flag and the usual search
        /// fields.
        /// </summary>
        public async Task<List<Examination>> GetEmployeeAnalysisCount(Examination examinationSearchObject)
        {
            // The list starts empty so the null return below also covers a query that throws.
            List<Examination> ExaminationListObject = new List<Examination>();
            // This procedure name is passed with CommandType.StoredProcedure.
            string _ExaminationListObject = "[sExamination].[pEmployeeAnalysisisGet]";
            // Any exception from mapping or running the query is caught below.
            try
            {
                // Each status column is renamed onto a count property, for example Inprogress to
                // InProgressCount and Completed to CompleteCount. OrganizationDepartmentId becomes
                // DepartmentId.
                var map = new Dictionary<string, string>
                {
                    { "DepartmentName", "Department" },
                    { "OrganizationDepartmentId", "DepartmentId" },
                    { "Inprogress", "InProgressCount" },
                    { "Draft", "DraftCount" },
                    { "Approved", "ApprovedCount" },
                    {"Completed","CompleteCount" },
                    {"Parked","ParkedCount" },
                    {"Closed","ClosedCount" }
                };
                // The map is registered on the shared connection object right before the query.
                clConnObj.customMapper<Examination>(map);

                // A missing date is sent as a null string here, not as the text of DBNull.Value as
                // in the listing methods. Null ParticipantCode and ParticipantName become empty
                // strings through the null-coalescing operator. IsFreez is sent as Bit and selects
                // frozen or unfrozen employees.
                var Examinationlist = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationListObject, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,examinationSearchObject.ParticipantSourceId.ToString()),
                        examinationSearchObject.Fromdate.HasValue ? clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.Fromdate)) : clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, (string)null),
                        examinationSearchObject.Todate.HasValue ? clConnObj.GetSqlParam("@rTodate", SqlDbType.Date, LordeFen.Core.Common.Common.ConvertDateToString(examinationSearchObject.Todate)) : clConnObj.GetSqlParam("@rTodate", SqlDbType.Date, (string)null),
                        clConnObj.GetSqlParam("@rParticipantCode",SqlDbType.NVarChar,examinationSearchObject.ParticipantCode??""),
                        clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar,examinationSearchObject.ParticipantName??""),
                        clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,examinationSearchObject.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,examinationSearchObject.sourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsFreez",SqlDbType.Bit,examinationSearchObject.IsFreez.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString())

                   });
                // The result rows are copied into a List for the empty check.
                ExaminationListObject = Examinationlist.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and the list stays empty, which leads to a null return.
                Log.Error(ex, ex.Message);
            }
            // The null check is a guard. The list is created before the try and only replaced by
            // ToList, so in practice the count check decides.
            if (ExaminationListObject == null || ExaminationListObject.Count <= 0)
            {
                // Null is returned when there are no department rows or the query failed.
                return null;
            }
            // The caller receives one mapped row per department with its status counts.
            return ExaminationListObject;
        }
    }
}
