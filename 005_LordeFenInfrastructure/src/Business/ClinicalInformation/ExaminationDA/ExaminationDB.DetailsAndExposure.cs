/*
 * Reads and writes examination data through stored procedures in the sExamination schema, building
 * typed parameters with clConnObj.GetSqlParam and running them on the shared clConnObj. Read
 * methods that fill Examination or Exposure objects first hand clConnObj.customMapper a name map
 * whose values are properties of that type, then keep either the first row or the whole list. Save
 * methods run a scalar procedure and convert its returned string to a long. Every method except
 * GetDetails and DetailGetForChart catches all exceptions, logs them through Serilog and falls
 * back to null, an empty or partial list, or 0, so callers must check those values rather than
 * expect an exception. GetDetails and DetailGetForChart let errors reach the caller and take store
 * location and organisation from SecuritySession.UserProfile instead of from arguments.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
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
        /// Looks up one examination by participant code, filtered by organisation, main type, store
        /// location, location and setup. It returns the first matching row, or null when nothing
        /// matches or the call fails; a failure is only logged.
        /// </summary>
        public async Task<Examination> GetExaminationlistUsingCode(Examination examinationSearchObject)
        {
            Examination ExaminationObject = null;
            string strSPName = "sExamination.pGetExaminationListUsingCode";
            try
            {
                // Pairs each key with the Examination property named as its value, so for example
                // EmployeeCode fills ParticipantCode and ProcessTypeId fills ProcessId.
                var mapping = new Dictionary<string, string>() {
            {"EmployeeId", "ParticipantSourceId"},
            {"EmployeeCode","ParticipantCode"},
            {"EmployeeName","ParticipantName"},
            {"OrganizationDepartmentId","DepartmentId"},
            {"OrganizationDepartment","Department"},
            {"ProcessTypeId","ProcessId"},
                };
                // Registered on the shared clConnObj directly ahead of the query it serves,
                // because the other methods here register different maps for the same type; keep
                // this call immediately before ExecuteSQLAsync.
                clConnObj.customMapper<Examination>(mapping);
                // Numeric filters are passed as strings together with their SqlDbType, while
                // ParticipantCode is passed as it is.
                IEnumerable<Examination> eSearchData = await clConnObj.ExecuteSQLAsync<Examination>(strSPName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString())
                        );
                // Only the first row is kept, and any further matches are discarded.
                ExaminationObject = eSearchData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so the caller gets null exactly as it would for no
                // match.
                Log.Error(ex, ex.Message);
            }
            return ExaminationObject;
        }

        /// <summary>
        /// Runs pFullViewGet once for each input item and wraps that item's rows in a new
        /// FullView's FullViewList. The output therefore has one entry per input, in input order;
        /// for example, three inputs give three calls and a three-element list. An exception stops
        /// the loop, and the entries built so far are returned.
        /// </summary>
        public async Task<List<FullView>> GetFullViewDetails(List<FullView> ViewData)
        {
            List<FullView> ViewList = new List<FullView>();
            FullView FullView = new FullView();
            string strSPName = "sExamination.pFullViewGet";
            try
            {
                foreach (FullView item in ViewData)
                {
                    // A new instance on every pass is required because ViewList holds references;
                    // reusing one object would make every entry show the last item's rows.
                    FullView = new FullView();
                    // Each call is awaited before the next item starts, so N items cost N
                    // sequential round trips.
                    IEnumerable<FullView> eSearchData = await clConnObj.ExecuteSQLAsync<FullView>(strSPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, item.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, item.SourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, item.AreaId.ToString()),
                     clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, item.ParticipantSourceId.ToString()),
                     clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, item.ParticipantSourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, item.GenderId.ToString()),
                     clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt, item.Age.ToString())
                    );
                    // Only FullViewList is set on the wrapper; none of the input item's own fields
                    // are copied into it.
                    FullView.FullViewList = eSearchData.ToList();
                    ViewList.Add(FullView);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ViewList;
        }
        /// <summary>
        /// Searches unfit listings using an optional date range and several filters. It returns the
        /// matching rows, or null when there are none or the query failed, and never returns an
        /// empty list.
        /// </summary>
        public async Task<List<Examination>> GetUnfitlistingExaminationSearchList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string strSPName = "[sExamination].[pUnfitListingListGet]";
            try
            {
                // Uses the same participant and department renames as the code lookup, plus
                // ExaminationType filling MainTypeName.
                var mapping = new Dictionary<string, string>() {
            {"EmployeeId", "ParticipantSourceId"},
            {"EmployeeCode","ParticipantCode"},
            {"EmployeeName","ParticipantName"},
            {"OrganizationDepartmentId","DepartmentId"},
            {"ExaminationType","MainTypeName"},
            {"OrganizationDepartment","Department"}
                };
                clConnObj.customMapper<Examination>(mapping);
                // Parameters are collected in a list because the two date parameters are chosen
                // conditionally before the call.
                List<SqlParameter> listSQLParams = new List<SqlParameter>();
                listSQLParams.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()));
                // A missing Fromdate still sends @rFromdate, using the string form of DBNull.Value
                // instead of a formatted date, so the parameter set stays the same whatever the
                // caller supplies.
                if (examinationSearchObject.Fromdate.HasValue)
                    listSQLParams.Add(clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, Common.ConvertDateToString(examinationSearchObject.Fromdate)));
                else
                    listSQLParams.Add(clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, DBNull.Value.ToString()));
                // Todate follows the same rule, and either bound can be absent independently of
                // the other.
                if (examinationSearchObject.Todate.HasValue)
                    listSQLParams.Add(clConnObj.GetSqlParam("@rTodate", SqlDbType.Date, Common.ConvertDateToString(examinationSearchObject.Todate)));
                else
                    listSQLParams.Add(clConnObj.GetSqlParam("@rTodate", SqlDbType.Date, DBNull.Value.ToString()));

                listSQLParams.Add(clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode));
                listSQLParams.Add(clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName));
                listSQLParams.Add(clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()));
                listSQLParams.Add(clConnObj.GetSqlParam("@rUnfitTypeId", SqlDbType.Int, examinationSearchObject.UnfitId.ToString()));
                listSQLParams.Add(clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationSearchObject.LocationId.ToString()));
                listSQLParams.Add(clConnObj.GetSqlParam("@rIsUnderObservation", SqlDbType.Int, examinationSearchObject.IsUnderObservation.ToString()));
                listSQLParams.Add(clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()));
                listSQLParams.Add(clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()));
                listSQLParams.Add(clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, examinationSearchObject.FitUnfitId.ToString()));
                IEnumerable<Examination> eSearchData = await clConnObj.ExecuteSQLAsync<Examination>(strSPName, CommandType.StoredProcedure,
                        listSQLParams.ToArray()
                        );
                ExaminationListObject = eSearchData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // An empty result is reported as null, so callers must check for null rather than test
            // Count.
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
        /// Fetches one examination by id and main type id. GetExaminationHistoryDetaile and
        /// GetArchieveExaminationDetail send the same parameters and register the same map; only
        /// the procedure they call differs.
        /// </summary>
        public async Task<Examination> GetExaminationDetaile(long examinationId, int MainTyepId)
        {
            Examination ExaminationData = null;
            string strSPName = "[sExamination].[pExaminationDetaileGet]";
            try
            {
                // Maps ExaminationId onto Id and several longer names onto shorter Examination
                // properties, for example MobileNumber onto MobileNo and EmployeeDesignationId
                // onto DesignationId.
                var mapping = new Dictionary<string, string>() {
            {"ExaminationId", "Id"},
            {"StoreLocationName","StoreLocation"},
            {"LocationName","Location"},
            {"EmployeeDesignation","Designation"},
            {"RelationName","Relation"},
            {"OrganizationDepartmentId","DepartmentId"},
            {"EmployeeDesignationId","DesignationId"},
            {"ProcessTypeId","ProcessId"},
            {"MobileNumber","MobileNo"},
                };
                clConnObj.customMapper<Examination>(mapping);
                IEnumerable<Examination> eSearchData = await clConnObj.ExecuteSQLAsync<Examination>(strSPName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()),
                        clConnObj.GetSqlParam("@rMainTyepId", SqlDbType.Int, MainTyepId.ToString())
                        );
                // The result is null when no row exists or the query failed.
                ExaminationData = eSearchData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationData;
        }

        /// <summary>
        /// Performs the same lookup as GetExaminationDetaile against the history procedure; keep
        /// its map in step with that method's map when Examination properties change.
        /// </summary>
        public async Task<Examination> GetExaminationHistoryDetaile(long examinationId, int MainTyepId)
        {
            Examination ExaminationData = null;
            string strSPName = "[sExamination].[pExaminationDetaileHistoryGet]";
            try
            {
                var mapping = new Dictionary<string, string>() {
            {"ExaminationId", "Id"},
            {"StoreLocationName","StoreLocation"},
            {"LocationName","Location"},
            {"EmployeeDesignation","Designation"},
            {"RelationName","Relation"},
            {"OrganizationDepartmentId","DepartmentId"},
            {"EmployeeDesignationId","DesignationId"},
            {"ProcessTypeId","ProcessId"},
            {"MobileNumber","MobileNo" },
                };
                clConnObj.customMapper<Examination>(mapping);
                IEnumerable<Examination> eSearchData = await clConnObj.ExecuteSQLAsync<Examination>(strSPName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()),
                        clConnObj.GetSqlParam("@rMainTyepId", SqlDbType.Int, MainTyepId.ToString())
                        );
                ExaminationData = eSearchData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationData;
        }
        /// <summary>
        /// The archive counterpart of GetExaminationDetaile, with identical parameters and map; it
        /// returns null when there is no row or the query fails.
        /// </summary>
        public async Task<Examination> GetArchieveExaminationDetail(long examinationId, int MainTyepId)
        {
            Examination ExaminationData = null;
            string strSPName = "[sExamination].[pArchieveExaminationDetaileGet]";
            try
            {
                var mapping = new Dictionary<string, string>() {
            {"ExaminationId", "Id"},
            {"StoreLocationName","StoreLocation"},
            {"LocationName","Location"},
            {"EmployeeDesignation","Designation"},
            {"RelationName","Relation"},
            {"OrganizationDepartmentId","DepartmentId"},
            {"EmployeeDesignationId","DesignationId"},
            {"ProcessTypeId","ProcessId"},
            {"MobileNumber","MobileNo"}
                };
                clConnObj.customMapper<Examination>(mapping);
                IEnumerable<Examination> eSearchData = await clConnObj.ExecuteSQLAsync<Examination>(strSPName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()),
                        clConnObj.GetSqlParam("@rMainTyepId", SqlDbType.Int, MainTyepId.ToString())
                        );
                ExaminationData = eSearchData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationData;
        }
        /// <summary>
        /// Lists pending examinations for one participant at an organisation, location and store
        /// location, and returns null instead of an empty list.
        /// </summary>
        public async Task<List<Examination>> GetPendingEmployeeList(Examination PassExaminationData)
        {
            List<Examination> ExaminationDataList = new List<Examination>();
            string strSPName = "[sExamination].[pPendingExaminationListGet]";
            try
            {
                // Only MainType and SetupName are renamed here, to MainTypeName and Setup.
                var mapping = new Dictionary<string, string>() {
            {"MainType", "MainTypeName"},
            {"SetupName","Setup"}
                };
                clConnObj.customMapper<Examination>(mapping);
                // The parameters are added in this order: org, location, participant, store
                // location.
                IEnumerable<Examination> eDataList = await clConnObj.ExecuteSQLAsync<Examination>(strSPName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PassExaminationData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, PassExaminationData.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PassExaminationData.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, PassExaminationData.StoreLocationId.ToString())
                        );
                ExaminationDataList = eDataList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (ExaminationDataList.Count > 0)
            {
                return ExaminationDataList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a raw DataSet of an employee's examination details, filtered by
        /// chkAbnormalNormal, rather than mapped objects. Store location and organisation come from
        /// SecuritySession.UserProfile, so a populated session is a precondition. There is no
        /// try/catch, so database errors reach the caller.
        /// </summary>
        public async Task<DataSet> GetDetails(long EmployeeId, int chkAbnormalNormal)
        {
            return await clConnObj.getDataSetAsync("sExamination.pExaminationEmployeeDetailGet", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rEmployeeID", SqlDbType.Int, EmployeeId.ToString()),
                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                         clConnObj.GetSqlParam("@rOrgID", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rAbnoraml", SqlDbType.Int, chkAbnormalNormal.ToString())

                         );
        }
        /// <summary>
        /// The chart variant of GetDetails takes ParameterId in place of the abnormal flag, with
        /// the same session dependency and the same unhandled errors.
        /// </summary>
        public async Task<DataSet> DetailGetForChart(long EmployeeId, int ParameterId)
        {
            return await clConnObj.getDataSetAsync("[sExamination].[pExaminationEmployeeDetailGetForChart]", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rEmployeeID", SqlDbType.Int, EmployeeId.ToString()),
                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                         clConnObj.GetSqlParam("@rOrgID", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int, ParameterId.ToString())

                         );
        }

        /// <summary>
        /// Saves personal measurements for an examination through pPersonalAdd and returns the
        /// procedure's scalar result as a long. The result is 0 when the call fails or the result
        /// cannot be converted.
        /// </summary>
        public async Task<long> CreatePersonal(Personal personalData)
        {
            long StatusCode = 0;
            string _PersonalAdd = "sExamination.pPersonalAdd";
            try
            {

                // Each nullable measurement is sent either as its value or as the string form of
                // DBNull.Value. WeightInKg follows its own HasValue, while Bmi,
                // ChestExpansionInCm, WestInCm, HipInCm and ElbowWidthInCm follow
                // HeightInMt.HasValue. For example, a null height with Bmi 22.5 sends @rBmi as
                // DBNull.
                string result = await clConnObj.ExecuteSQLScalarAsync(_PersonalAdd, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, personalData.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, personalData.Id.ToString()),
                   clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, personalData.ExaminationId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.Int, personalData.EmployeeDesignationId.ToString()),
                   clConnObj.GetSqlParam("@rNatureOfWorkId", SqlDbType.Int, personalData.NatureOfWorkId.ToString()),
                   personalData.HeightInMt.HasValue ? clConnObj.GetSqlParam("@rHeightInMt", SqlDbType.Int, personalData.HeightInMt.ToString()) : clConnObj.GetSqlParam("@rHeightInMt", SqlDbType.Int, DBNull.Value.ToString()),
                   personalData.WeightInKg.HasValue ? clConnObj.GetSqlParam("@rWeightInKg", SqlDbType.Decimal, personalData.WeightInKg.ToString()) : clConnObj.GetSqlParam("@rWeightInKg", SqlDbType.Decimal, DBNull.Value.ToString()),
                   personalData.HeightInMt.HasValue ? clConnObj.GetSqlParam("@rBmi", SqlDbType.Decimal, personalData.Bmi.ToString()) : clConnObj.GetSqlParam("@rBmi", SqlDbType.Decimal, DBNull.Value.ToString()),
                   personalData.HeightInMt.HasValue ? clConnObj.GetSqlParam("@rChestExpansionInCm", SqlDbType.Decimal, personalData.ChestExpansionInCm.ToString()) : clConnObj.GetSqlParam("@rChestExpansionInCm", SqlDbType.Decimal, DBNull.Value.ToString()),
                   personalData.HeightInMt.HasValue ? clConnObj.GetSqlParam("@rWestInCm", SqlDbType.Decimal, personalData.WestInCm.ToString()) : clConnObj.GetSqlParam("@rWestInCm", SqlDbType.Decimal, DBNull.Value.ToString()),
                   personalData.HeightInMt.HasValue ? clConnObj.GetSqlParam("@rHipInCm", SqlDbType.Decimal, personalData.HipInCm.ToString()) : clConnObj.GetSqlParam("@rHipInCm", SqlDbType.Decimal, DBNull.Value.ToString()),
                   personalData.HeightInMt.HasValue ? clConnObj.GetSqlParam("@rElbowWidthInCm", SqlDbType.Decimal, personalData.ElbowWidthInCm.ToString()) : clConnObj.GetSqlParam("@rElbowWidthInCm", SqlDbType.Decimal, DBNull.Value.ToString())
                );
                // Convert.ToInt64 turns a null result into 0 and throws on non-numeric text; the
                // catch then leaves the return value at 0.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Returns the first personal record for the examination and participant, or null when
        /// there is no row or the query fails. Unlike the examination reads, it registers no name
        /// map.
        /// </summary>
        public async Task<Personal> GetPersonal(long examinationId, int ParticipantSourceId)
        {
            Personal PersonalData = null;
            string strpPersonalGet = "sExamination.pPersonalGet";
            try
            {
                IEnumerable<Personal> ePersonalData = await clConnObj.ExecuteSQLAsync<Personal>(strpPersonalGet, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                     clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ParticipantSourceId.ToString())
                                               );
                PersonalData = ePersonalData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PersonalData;

        }

        /// <summary>
        /// Synchronises a list of exposure selections. A new, selected item (Id 0) is added; a
        /// saved item that is deselected is removed; a new, unselected item is skipped. The return
        /// value is whatever StatusCode holds after the last item, not a total. For example, [Id 0
        /// selected, whose add returns 5; Id 7 selected with ExposureHarzardId 2] returns 5, [Id 7
        /// selected with ExposureHarzardId 2] alone returns 1, and an empty list returns 0.
        /// </summary>
        public async Task<long> CreateExposurelist(List<Exposure> exposureList)
        {
            long StatusCode = 0;
            string _ExposureAdd = "sExamination.pExposureAdd";
            string _ExpoSureRemove = "sExamination.pExposureRemove";
            try
            {
                foreach (Exposure item in exposureList)
                {
                    long Exposureid = item.Id;
                    bool Selected = item.Selected;
                    // Id 0 marks an exposure with no saved row, so only a selected one is
                    // inserted; the examination id is sent as @rSourceId.
                    if (Exposureid == 0 && Selected != false)
                    {
                        List<SqlParameter> listSQLParams = new List<SqlParameter>();
                        listSQLParams.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString()));
                        listSQLParams.Add(clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, item.Id.ToString()));
                        listSQLParams.Add(clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, item.ExaminationId.ToString()));
                        listSQLParams.Add(clConnObj.GetSqlParam("@rExposureHarzardId", SqlDbType.Int, item.ExposureHarzardId.ToString()));
                       string result = await clConnObj.ExecuteSQLScalarAsync(_ExposureAdd, CommandType.StoredProcedure,
                       listSQLParams.ToArray());
                        // Each add overwrites StatusCode with the procedure's result, so an
                        // earlier item's result is lost.
                        StatusCode = Convert.ToInt64(result);
                    }
                    else if (Exposureid != 0 && Selected == false)
                    {
                        // Removal needs only the saved Id and the examination id, sent as the
                        // source.
                        List<SqlParameter> listSQLParams = new List<SqlParameter>();
                        listSQLParams.Add(clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, item.Id.ToString()));
                        listSQLParams.Add(clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, item.ExaminationId.ToString()));
                        string result = await clConnObj.ExecuteSQLScalarAsync(_ExpoSureRemove, CommandType.StoredProcedure,
                       listSQLParams.ToArray());
                        StatusCode = Convert.ToInt64(result);
                    }
                    else if (Exposureid != 0)
                    {
                        if (Selected)
                        {
                            // A saved item whose ExposureHarzardId is 1 makes its own Id the
                            // return value; for example, Id 42 gives 42 unless a later item
                            // overwrites it. Any other saved hazard sets 1 only while StatusCode
                            // is still 0.
                            if (item.ExposureHarzardId == 1)
                            {
                                StatusCode = item.Id;
                            }
                            else if (StatusCode == 0)
                            {
                                StatusCode = 1;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the earlier adds and removes in place and
                // returns the StatusCode reached before the failure.
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Loads the exposures for an examination and participant. The map fills Id and
        /// ExposureHarzardId, which CreateExposurelist later uses to choose between add and remove,
        /// and fills Tital from ExposureName.
        /// </summary>
        public async Task<List<Exposure>> GetExposureList(Exposure ExposureDataObject)
        {
            List<Exposure> ExposureList = new List<Exposure>();
            string _ExposureGet = "sExamination.pExposureGet";
            try
            {
                var mapping = new Dictionary<string, string>() {
            {"ExposureId", "Id"},
            {"ExposureHazardMasterId", "ExposureHarzardId"},
            {"ExposureName","Tital"}
                };
                clConnObj.customMapper<Exposure>(mapping);
                // The bool IsExposureDetailAutoSave is sent in its string form as the Bit
                // parameter @rIsLastExposureDetailAutoSave.
                IEnumerable<Exposure> eSearchData = await clConnObj.ExecuteSQLAsync<Exposure>(_ExposureGet, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExposureDataObject.ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ExposureDataObject.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, ExposureDataObject.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rIsLastExposureDetailAutoSave", SqlDbType.Bit, ExposureDataObject.IsExposureDetailAutoSave.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExposureDataObject.OrgId.ToString())

                        );

                ExposureList = eSearchData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Returns null rather than an empty list when nothing is found or the query failed.
            if (ExposureList.Count > 0)
            {
                return ExposureList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Saves noise exposure details linked to an exposure and a source, and returns the scalar
        /// result as a long, or 0 on failure. NoiseLocation is the only text value and is passed
        /// without conversion.
        /// </summary>
        public async Task<long> CreateExposureNoise(ExposureNoise exposureNoiseData)
        {
            long StatusCode = 0;
            string _ExposureNoiseAdd = "sExamination.pExposureNoiseAdd";
            try
            {


                string result = await clConnObj.ExecuteSQLScalarAsync(_ExposureNoiseAdd, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, exposureNoiseData.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, exposureNoiseData.Id.ToString()),
                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, exposureNoiseData.SourceId.ToString()),
                   clConnObj.GetSqlParam("@rExposureId", SqlDbType.BigInt, exposureNoiseData.ExposureId.ToString()),
                   clConnObj.GetSqlParam("@rNoiseExposureTypeId", SqlDbType.Int, exposureNoiseData.NoiseExposureTypeId.ToString()),
                   clConnObj.GetSqlParam("@rNoiseDurationId", SqlDbType.Int, exposureNoiseData.NoiseDurationId.ToString()),
                   clConnObj.GetSqlParam("@rNoiseIntensityId", SqlDbType.Int, exposureNoiseData.NoiseIntensityId.ToString()),
                   clConnObj.GetSqlParam("@rNoiseLocation", SqlDbType.NVarChar, exposureNoiseData.NoiseLocation)
                );
                StatusCode = Convert.ToInt64(result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Reads the first noise record for a source and participant, or null when there is none or
        /// the query fails. Unlike GetExposureList, it sends no OrgId and registers no name map.
        /// </summary>
        public async Task<ExposureNoise> GetExposureNoise(ExposureNoise ExposureNoiseDataObject)
        {
            ExposureNoise ExposureNoiseData = null;
            string _ExposureNoiseGet = "sExamination.pExposureNoiseGet";
            try
            {
                IEnumerable<ExposureNoise> eSearchData = await clConnObj.ExecuteSQLAsync<ExposureNoise>(_ExposureNoiseGet, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ExposureNoiseDataObject.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ExposureNoiseDataObject.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, ExposureNoiseDataObject.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rIsLastExposureDetailAutoSave", SqlDbType.Bit, ExposureNoiseDataObject.IsExposureDetailAutoSave.ToString())

                                               );
                ExposureNoiseData = eSearchData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExposureNoiseData;

        }

    }
}
