/*
 * Reads examination area lists and periodic examination lists from SQL Server stored procedures
 * through the clConnObj helper, and creates a default draft diagnosis for an examination. Each
 * list method picks a procedure name and, in most methods, first registers property name pairs
 * with clConnObj.customMapper. It then builds parameters from an Examination object with
 * GetSqlParam, awaits ExecuteSQLAsync and copies the rows into a list. Exceptions thrown inside
 * the try blocks are logged with Serilog and not rethrown. Most list methods return null when
 * nothing came back, GetPeriodicExaminationList returns an empty list, and SaveDiagnosisDetail
 * returns 0. SecuritySession.UserProfile and ExaminationSession.ExaminationDetail supply the
 * organisation, user and parent examination where the request object does not.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.Identity.Client;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Get Examination Details
    /// </summary>
    public partial class ExaminationDB
    {
        /// <summary>
        /// Get Area Employee ExaminationList
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="examinationObject">examinationObject</param>
        /// <returns></returns>
        public async Task<List<ExaminationArea>> GetAreaEmployeeExaminationList(int typeId, Examination examinationObject)
        {
            // Starts empty so that a failed call, caught below, still reaches the Count check and
            // ends in null.
            List<ExaminationArea> AreaList = new List<ExaminationArea>();
            string spName = string.Empty;
            // typeId chooses one of three procedures: 1 the area employee list, 2 the service
            // variant, 3 the all variant; any other value leaves spName as the empty string.
            if (typeId == 1)
            {
                spName = "sExamination.pAreaEmployeeExaminationListGet";
            }
            else if (typeId == 2)
            {
                spName = "sExamination.pAreaEmployeeServiceExaminationListGet";
            }
            else if (typeId == 3)
            {
                spName = "sExamination.pAreaEmployeeAllExaminationListGet";
            }
            try
            {
                // Registers the EmployeeAreaId and Id name pair with clConnObj for ExaminationArea
                // before the query runs; each list method here sets its own pairs on clConnObj
                // just before it executes.
                var mapp = new Dictionary<string, string>() { { nameof(ExaminationArea.EmployeeAreaId), nameof(ExaminationArea.Id) } };
                clConnObj.customMapper<ExaminationArea>(mapp);
                // The same three parameters go to whichever procedure was chosen: organisation as
                // Int, examination Id as BigInt and ParticipantSourceId as @rEmployeeId, all
                // passed as strings for GetSqlParam to convert.
                var ReturnList = await clConnObj.ExecuteSQLAsync<ExaminationArea>(spName, CommandType.StoredProcedure, new[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationObject.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,examinationObject.Id.ToString()),
               clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,examinationObject.ParticipantSourceId.ToString()),});
                // Copies the returned rows into a List so the Count check below can run.
                AreaList = ReturnList.ToList();
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown, so AreaList stays empty and the method
                // returns null.
                Serilog.Log.Error(ex, ex.Message);
            }
            // An empty result and a failure look the same to the caller: both give null, never an
            // empty list.
            if (AreaList.Count <= 0)
                return null;
            else
                return AreaList;
        }

        /// <summary>
        /// Get Setup Area Employee ExaminationList
        /// </summary>
        /// <param name="examinationObject">examinationObject</param>
        /// <returns></returns>
        public async Task<List<ExaminationArea>> GetSetupAreaEmployeeExaminationList(int typeId, Examination examinationObject)
        {
            // Empty until the query succeeds, so a caught failure falls through to the null
            // return.
            List<ExaminationArea> AreaList = new List<ExaminationArea>();
            string spName = string.Empty;
            // Same three-way choice as GetAreaEmployeeExaminationList, but with the setup-based
            // procedures; a typeId outside 1 to 3 leaves spName empty.
            if (typeId == 1)
            {
                spName = "sExamination.pSetupAreaEmployeeExaminationListGet";
            }
            else if (typeId == 2)
            {
                spName = "sExamination.pSetupAreaEmployeeServiceExaminationListGet";
            }
            else if (typeId == 3)
            {
                spName = "sExamination.pSetupAreaEmployeeAllExaminationListGet";
            }
            try
            {
                // Same EmployeeAreaId and Id pairing as the other area list methods, set again
                // before this query.
                var mapp = new Dictionary<string, string>() { { nameof(ExaminationArea.EmployeeAreaId), nameof(ExaminationArea.Id) } };
                clConnObj.customMapper<ExaminationArea>(mapp);
                // The parameter list is built step by step because its length depends on typeId.
                var paramList = new List<SqlParameter>();
                // Setup and organisation are both sent as BigInt in this method, while the
                // non-setup area methods send organisation as Int.
                paramList.Add(clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, examinationObject.SetupId.ToString()));
                paramList.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, examinationObject.OrgId.ToString()));
                // Only the typeId 1 procedure receives @rGenderId; typeId 2 or 3 sends just
                // @rSetupId and @rOrgId, two parameters in all.
                if (typeId == 1)
                {
                    paramList.Add(clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, examinationObject.GenderId.ToString()));
                }
                // ToArray turns the list into the array form that ExecuteSQLAsync receives in
                // every method here.
                var ReturnList = await clConnObj.ExecuteSQLAsync<ExaminationArea>(spName, CommandType.StoredProcedure, paramList.ToArray());
                AreaList = ReturnList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // No rows, or a logged failure, returns null.
            if (AreaList.Count <= 0)
                return null;
            else
                return AreaList;
        }


        /// <summary>
        /// Save Diagnosis Details
        /// </summary>
        /// <returns></returns>    
        public async Task<long> SaveDiagnosisDetail(long examinationid)
        {
            // Stays 0 if anything in the try block throws, so a 0 return tells the caller that no
            // diagnosis id came back.
            long Result = 0;
            try
            {
                // A separate DiagnosisDB, built from this class's strConnectionString, performs
                // the create call.
                var diagnosisInfraObj = new DiagnosisDB(strConnectionString);
                var DiagnosisObject = new ExaminationDiagnosis();
                // Organisation and user come from SecuritySession.UserProfile; if that profile is
                // null the NullReferenceException is caught below and 0 is returned.
                DiagnosisObject.OrgId = SecuritySession.UserProfile.OrgId;
                // Id is fixed at 0, and the examination link is carried in SourceId instead.
                DiagnosisObject.Id = 0;

                // ParentExaminationId is copied only when the examination session holds a detail;
                // otherwise it keeps the value a new ExaminationDiagnosis starts with.
                if (ExaminationSession.ExaminationDetail != null)
                    DiagnosisObject.ParentExaminationId = ExaminationSession.ExaminationDetail.ParentExaminationId;

                // The examinationid argument becomes SourceId, the only field here taken from the
                // caller.
                DiagnosisObject.SourceId = examinationid;
                DiagnosisObject.UserId = SecuritySession.UserProfile.UserId;
                DiagnosisObject.DiagnosisRemark = string.Empty;
                DiagnosisObject.RecommendationEnglish = string.Empty;
                // The record starts as Draft and Fit, with an empty remark, recommendation and
                // reason, and with no action date, withdraw duration or fitness date.
                DiagnosisObject.ExaminationStatusId = (int)ExaminationEnum.ExaminationStatus.Draft;
                DiagnosisObject.FitUnfitId = (int)ExaminationEnum.FitnessUnFitness.Fit;
                DiagnosisObject.ActionDate = null;
                DiagnosisObject.Reason = string.Empty;
                DiagnosisObject.TempWithdrawDuration = null;
                DiagnosisObject.FitnessDate = null;
                // Whatever CreateDiagnosisResult returns is passed straight back to the caller.
                Result = await diagnosisInfraObj.CreateDiagnosisResult(DiagnosisObject);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;

        }

        /// <summary>
        /// GetAreaGroupAllEmployeeExaminationList
        /// </summary>
        /// <param name="examinationObject"></param>
        /// <returns></returns>

        public async Task<List<ExaminationArea>> GetAreaGroupAllEmployeeExaminationList(Examination examinationObject)
        {
            // Takes the same request fields as typeId 1 of GetAreaEmployeeExaminationList, but
            // always calls one fixed group procedure.
            List<ExaminationArea> AreaList = new List<ExaminationArea>();
            string spName = string.Empty;
            spName = "sExamination.[pAreaGroupAllEmployeeExaminationListGet]";
            try
            {
                var mapp = new Dictionary<string, string>() { { nameof(ExaminationArea.EmployeeAreaId), nameof(ExaminationArea.Id) } };
                clConnObj.customMapper<ExaminationArea>(mapp);
                // Organisation is sent as Int, and the examination Id and ParticipantSourceId as
                // BigInt.
                var ReturnList = await clConnObj.ExecuteSQLAsync<ExaminationArea>(spName, CommandType.StoredProcedure, new[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationObject.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,examinationObject.Id.ToString()),
               clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,examinationObject.ParticipantSourceId.ToString()),});
                AreaList = ReturnList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Null on no rows or on a logged failure.
            if (AreaList.Count <= 0)
                return null;
            else
                return AreaList;
        }

        /// <summary>
        /// Get Setup Area GroupAllEmployee ExaminationList
        /// </summary>
        /// <param name="examinationObject">examinationObject</param>
        /// <returns></returns>
        public async Task<List<ExaminationArea>> GetSetupAreaGroupAllEmployeeExaminationList(Examination examinationObject)
        {
            // Setup-based counterpart of the group list, with a single fixed procedure and no
            // typeId choice.
            List<ExaminationArea> AreaList = new List<ExaminationArea>();
            string spName = string.Empty;
            spName = "sExamination.pSetupAreaGroupAllEmployeeExaminationListGet";
            try
            {
                // Same EmployeeAreaId and Id pairing, set on clConnObj before this query.
                var mapp = new Dictionary<string, string>() { { nameof(ExaminationArea.EmployeeAreaId), nameof(ExaminationArea.Id) } };
                clConnObj.customMapper<ExaminationArea>(mapp);
                // Always sends gender, matching the typeId 1 call of
                // GetSetupAreaEmployeeExaminationList: setup and organisation as BigInt, gender as
                // SmallInt.
                var ReturnList = await clConnObj.ExecuteSQLAsync<ExaminationArea>(spName, CommandType.StoredProcedure, new[] {
                 clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt,examinationObject.SetupId.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,examinationObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt,examinationObject.GenderId.ToString())});

                AreaList = ReturnList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Null on no rows or on a logged failure.
            if (AreaList.Count <= 0)
                return null;
            else
                return AreaList;
        }

        /// <summary>
        /// Get Setup Area GroupAllEmployee ExaminationList_NEW
        /// </summary>
        /// <param name="examinationObject"></param>
        /// <returns></returns>
        public async Task<List<ExaminationArea>> GetSetupAreaGroupAllEmployeeExaminationList_NEW(Examination examinationObject)
        {
            // Variant of the setup group list that filters only by organisation.
            List<ExaminationArea> AreaList = new List<ExaminationArea>();
            string spName = string.Empty;
            spName = "[sExamination].[pSetupAreaGroupAllEmployeeExaminationListGet_NEW]";
            try
            {
                var mapp = new Dictionary<string, string>() { { nameof(ExaminationArea.EmployeeAreaId), nameof(ExaminationArea.Id) } };
                clConnObj.customMapper<ExaminationArea>(mapp);
                // Only @rOrgId is sent, so no setup, gender or employee filter reaches this
                // procedure.
                var ReturnList = await clConnObj.ExecuteSQLAsync<ExaminationArea>(spName, CommandType.StoredProcedure, new[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationObject.OrgId.ToString())
                });
                AreaList = ReturnList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Null on no rows or on a logged failure.
            if (AreaList.Count <= 0)
                return null;
            else
                return AreaList;
        }

        /// <summary>
        /// Get Periodic Examination List
        /// </summary>
        /// <param name="examinationSearchObject"></param>
        /// <returns></returns>
        public async Task<List<Examination>> GetPeriodicExaminationList(Examination examinationSearchObject)
        {
            // Unlike the other list methods, this one returns this empty list itself, not null,
            // when no rows come back or the call fails.
            List<Examination> ExaminationListObject = new List<Examination>();
            string spName = "sExamination.pPeriodicExaminationListGet";
            try
            {
                // Registers nine name pairs for Examination: the employee id, code and name with
                // the participant fields, organisation department id and name with the department
                // fields, employee designation id and name with the designation fields, StatusName
                // with Status and ProcessTypeId with ProcessId.
                var mapp = new Dictionary<string, string>() { { nameof(Examination.EmployeeId), nameof(Examination.ParticipantSourceId) },
                { nameof(Examination.EmployeeCode), nameof(Examination.ParticipantCode) }, { nameof(Examination.EmployeeName), nameof(Examination.ParticipantName) },
                { nameof(Examination.OrganizationDepartmentId), nameof(Examination.DepartmentId) }, { nameof(Examination.OrganizationDepartment), nameof(Examination.Department) },
                {
                nameof(Examination.EmployeeDesignationId), nameof(Examination.DesignationId) },
                { nameof(Examination.EmployeeDesignation), nameof(Examination.Designation) },
                { nameof(Examination.StatusName), nameof(Examination.Status) }, { nameof(Examination.ProcessTypeId), nameof(Examination.ProcessId) }
                };
                clConnObj.customMapper<Examination>(mapp);
                // Filters come from the search object: code and name are passed as they are,
                // numeric ids as their ToString text, and IsWildcardSearch as the text of the
                // bool.
                var examinationresult = await clConnObj.ExecuteSQLAsync<Examination>(spName, CommandType.StoredProcedure,
            new[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,examinationSearchObject.DepartmentId.ToString()),
                 clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                 clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                 clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                 clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt,examinationSearchObject.DesignationId.ToString()),
                 clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                 clConnObj.GetSqlParam("@rIsWildcardSearch", SqlDbType.Bit, examinationSearchObject.IsWildcardSearch.ToString()),
                 clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
             });
                // Replaces the empty list only when the query completes without an exception.
                ExaminationListObject = examinationresult.ToList();
            }
            catch (Exception error)
            {
                Serilog.Log.Error(error, error.Message);
            }
            // Always returns a list, possibly empty.
            return ExaminationListObject;
        }

        /// <summary>
        /// Get PeriodicExaminationFreezeDataList
        /// </summary>
        /// <param name="examinationSearchObject"></param>
        /// <returns></returns>
        public async Task<List<Examination>> GetPeriodicExaminationFreezeDataList(Examination examinationSearchObject)
        {
            // Paged freeze-data search; empty or failed results give null.
            List<Examination> ExaminationListObject = new List<Examination>();
            string spName = "sExamination.pPeriodicExaminationFreezeDataListGet";
            try
            {
                // The same nine pairs as GetPeriodicExaminationList, plus LastExaminationDate with
                // Recommendation and DurationInDays with DraftCount, eleven pairs in all.
                var mapp = new Dictionary<string, string>() { { nameof(Examination.EmployeeId), nameof(Examination.ParticipantSourceId) },
                { nameof(Examination.EmployeeCode), nameof(Examination.ParticipantCode) }, { nameof(Examination.EmployeeName), nameof(Examination.ParticipantName) },
                { nameof(Examination.OrganizationDepartmentId), nameof(Examination.DepartmentId) }, { nameof(Examination.OrganizationDepartment), nameof(Examination.Department) },
                {nameof(Examination.EmployeeDesignationId), nameof(Examination.DesignationId) },
                { nameof(Examination.EmployeeDesignation), nameof(Examination.Designation) },{ nameof(Examination.StatusName), nameof(Examination.Status) }, { nameof(Examination.ProcessTypeId), nameof(Examination.ProcessId) },
                { nameof(Examination.LastExaminationDate), nameof(Examination.Recommendation) } ,{ nameof(Examination.DurationInDays) , nameof(Examination.DraftCount) }
                };
                clConnObj.customMapper<Examination>(mapp);
                // @rDepartmentId is sent as NVarChar from the Department text, not from
                // DepartmentId, and @rDurationindays takes DraftCount; the last five parameters
                // carry sorting, paging and a global search string. Only a true IsAscendingOrder
                // sends "1"; any other value sends "0".
                var examinationresult = await clConnObj.ExecuteSQLAsync<Examination>(spName, CommandType.StoredProcedure,
            new[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar,examinationSearchObject.Department),
                 clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                 clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                 clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                 clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt,examinationSearchObject.DesignationId.ToString()),
                 clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                 clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, examinationSearchObject.SectorId.ToString()),
                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.BigInt, examinationSearchObject.VerticalId.ToString()),
                 clConnObj.GetSqlParam("@rCompanyId", SqlDbType.BigInt, examinationSearchObject.CompanyId.ToString()),
                 clConnObj.GetSqlParam("@rDurationindays", SqlDbType.Int, examinationSearchObject.DraftCount.ToString()),
                 clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
                 clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder==true?"1":"0"),
                 clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
                 clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
                 clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
             });

                // Rows are copied as returned; the paging and sort order come from the procedure.
                ExaminationListObject = examinationresult.ToList();
            }
            catch (Exception error)
            {
                Serilog.Log.Error(error, error.Message);
            }
            // An empty page and a failure both return null.
            if (ExaminationListObject.Count <= 0)
                return null;
            else
                return ExaminationListObject;
        }

        /// <summary>
        /// Get PeriodicExaminationFreezeHistoryDataList
        /// </summary>
        /// <param name="examinationSearchObject"></param>
        /// <returns></returns>
        public async Task<List<Examination>> GetPeriodicExaminationFreezeHistoryDataList(Examination examinationSearchObject)
        {
            // Same request shape and eleven name pairs as GetPeriodicExaminationFreezeDataList,
            // run against the history procedure.
            List<Examination> ExaminationListObject = new List<Examination>();
            string spName = "sExamination.pPeriodicExaminationFreezeHistoryDataListGet";
            try
            {
                // Identical mapping to the freeze-data list, so both methods fill Examination the
                // same way.
                var mapp = new Dictionary<string, string>() { { nameof(Examination.EmployeeId), nameof(Examination.ParticipantSourceId) },
                { nameof(Examination.EmployeeCode), nameof(Examination.ParticipantCode) }, { nameof(Examination.EmployeeName), nameof(Examination.ParticipantName) },
                { nameof(Examination.OrganizationDepartmentId), nameof(Examination.DepartmentId) }, { nameof(Examination.OrganizationDepartment), nameof(Examination.Department) },
                {nameof(Examination.EmployeeDesignationId), nameof(Examination.DesignationId) },
                { nameof(Examination.EmployeeDesignation), nameof(Examination.Designation) },{ nameof(Examination.StatusName), nameof(Examination.Status) }, { nameof(Examination.ProcessTypeId), nameof(Examination.ProcessId) },
                { nameof(Examination.LastExaminationDate), nameof(Examination.Recommendation) } ,{ nameof(Examination.DurationInDays) , nameof(Examination.DraftCount) }
                };
                clConnObj.customMapper<Examination>(mapp);
                // Same twenty parameters, in the same order, as the freeze-data call, including
                // Department text for @rDepartmentId and DraftCount for @rDurationindays.
                var examinationresult = await clConnObj.ExecuteSQLAsync<Examination>(spName, CommandType.StoredProcedure,
            new[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar,examinationSearchObject.Department),
                 clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                 clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                 clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                 clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt,examinationSearchObject.DesignationId.ToString()),
                 clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                 clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, examinationSearchObject.SectorId.ToString()),
                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.BigInt, examinationSearchObject.VerticalId.ToString()),
                 clConnObj.GetSqlParam("@rCompanyId", SqlDbType.BigInt, examinationSearchObject.CompanyId.ToString()),
                 clConnObj.GetSqlParam("@rDurationindays", SqlDbType.Int, examinationSearchObject.DraftCount.ToString()),
                 clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
                 clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder==true?"1":"0"),
                 clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
                 clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
                 clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
             });
                // Copies the rows only on success.
                ExaminationListObject = examinationresult.ToList();
            }
            catch (Exception error)
            {
                Serilog.Log.Error(error, error.Message);
            }
            // Null on no rows or on a logged failure.
            if (ExaminationListObject.Count <= 0)
                return null;
            else
                return ExaminationListObject;
        }
        /// <summary>
        /// Get Periodic Examination List
        /// </summary>
        /// <param name="examinationSearchObject"></param>
        /// <returns></returns>
        public async Task<List<Examination>> GetPeriodicExaminationFreezeAllDataList(Examination examinationSearchObject)
        {
            // Broadest freeze search; it also stamps a formatted date into each returned row.
            List<Examination> ExaminationListObject = new List<Examination>();
            string spName = "[sExamination].[pPeriodicExaminationFreezeAllDataListGet]";
            try
            {
                // No customMapper call comes before this query, unlike the two freeze methods
                // above. @rDepartmentId here is DepartmentId's text. The call adds store location,
                // setup group, the from and to range text, and the current user from
                // SecuritySession as NVarChar, and drops the company and duration filters.
                var examinationresult = await clConnObj.ExecuteSQLAsync<Examination>(spName, CommandType.StoredProcedure,
            new[] {
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationSearchObject.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar,examinationSearchObject.DepartmentId.ToString()),
                 clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                 clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                 clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                 clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt,examinationSearchObject.DesignationId.ToString()),
                 clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,examinationSearchObject.LocationId.ToString()),
                 clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()),
                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, examinationSearchObject.SectorId.ToString()),
                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.BigInt, examinationSearchObject.VerticalId.ToString()), 
                 clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                 clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
                 clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder==true?"1":"0"),
                 clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
                 clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
                 clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
                 clConnObj.GetSqlParam("@FromValue", SqlDbType.NVarChar, examinationSearchObject.fromvalue),
                 clConnObj.GetSqlParam("@ToValue", SqlDbType.NVarChar, examinationSearchObject.tovalue),
                 clConnObj.GetSqlParam("@rUserId", SqlDbType.NVarChar, SecuritySession.UserProfile.UserId.ToString())
             });

                // Each row's Recommendation is overwritten with LastExaminationDate formatted as
                // dd/MM/yyyy; for example, day 5 of month 3 gives "05/03/" followed by the
                // four-digit year, with '/' taken from the current culture's date separator.
                // ToList runs the Select once, so each row is changed exactly once.
                ExaminationListObject = examinationresult.Select(s => { s.Recommendation = s.LastExaminationDate.ToString("dd/MM/yyyy"); return s; }).ToList();
            }
            catch (Exception error)
            {
                // A failure, including one in the date formatting, is logged and leaves the list
                // empty.
                Serilog.Log.Error(error, error.Message);
            }
            // Null on no rows or on a logged failure.
            if (ExaminationListObject.Count <= 0)
                return null;
            else
                return ExaminationListObject;
        }

    }
}
