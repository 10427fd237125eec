/*
 * Runs the examination search queries: each public method takes an Examination object, used here
 * only as a bag of filter values, turns chosen members into typed SQL parameters through
 * clConnObj.GetSqlParam, and calls one stored procedure in the sExamination schema through
 * clConnObj.ExecuteSQLAsync. All but one method first hand clConnObj.customMapper a dictionary
 * that pairs names with Examination member names such as ParticipantCode and DepartmentId, and
 * this happens before the query in the same method. Numbers, flags and dates are turned into text
 * with ToString before being passed, along with the SqlDbType each parameter should carry.
 * Failures are logged with Serilog and swallowed, so callers get an empty list, a null list or a
 * null item depending on the method, never an exception.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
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
        /// Returns a paged examination history list: besides the filters it sends PageNumber,
        /// FromValue, ToValue and DisplayRecord, so the window of rows is chosen by the procedure,
        /// not by this code. It returns an empty list, never null, on no match or on any failure.
        /// </summary>
        public async Task<List<Examination>> GetCommonExaminationHistoryListForVital(Examination examinationSearchObject)
        {
            // Starts empty so that the catch below can fall through and return it unchanged when
            // anything in the try throws.
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "[sExamination].[pCommonExaminationHistoryListForVitalGet]";

            try
            {

                // Built inside the try, so a duplicate key added to this initializer would throw
                // ArgumentException, be logged by the catch, and make the method return an empty
                // list.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "ExaminationId" , "Id" },
              { "StatusName" , "Status" },
              { "DepartmentName" , "Department" },
              { "EmployeeDesignation" , "Designation" },
              { "ExaminationDate" , "ExaminationDateString" },
                               

            };

                // The map is registered on the shared clConnObj before ExecuteSQLAsync runs;
                // moving this after the query would leave that query without it.
                clConnObj.customMapper<Examination>(Property);


                // fromvalue and tovalue are strings parsed with long.Parse while this array is
                // built, so a null or non-numeric value throws FormatException or
                // ArgumentNullException inside the try and the procedure is never called; a value
                // such as "010" is normalized to "10" before being sent. PageNumber is read
                // through the DataTableSearchModel view of the search object rather than through
                // Examination directly.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),                        
                          clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rDesignationId",SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                          clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rHealthIndicatorId",SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
                          clConnObj.GetSqlParam("@rTag",SqlDbType.Int, examinationSearchObject.Tag.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@PageNumber",SqlDbType.Int,((DataTableSearchModel)examinationSearchObject).PageNumber.ToString()),
                          clConnObj.GetSqlParam("@FromValue",SqlDbType.BigInt,long.Parse(examinationSearchObject.fromvalue).ToString()),
                          clConnObj.GetSqlParam("@ToValue",SqlDbType.BigInt,long.Parse(examinationSearchObject.tovalue).ToString()),
                          clConnObj.GetSqlParam("@DisplayRecord",SqlDbType.BigInt,examinationSearchObject.DisplayRecord.ToString()),


                                });

                // Copies the returned rows into the list handed back to the caller.
                ExaminationListObject = lstData.ToList();


            }
            catch (Exception e)
            {
                // Logs the exception with its message and swallows it, so the caller cannot tell a
                // failed query from one that matched nothing.
                Log.Error(e, e.Message);
            }

            // Always a list here: empty when no rows match and when the query fails.
            return ExaminationListObject;
        }
        /// <summary>
        /// Searches pre-employment examination requests by organization, department, participant
        /// code and name, designation, main type, status and location, with IsWildcardSearch sent
        /// as a Bit parameter. It returns an empty list, not null, when nothing matches or the call
        /// fails.
        /// </summary>
        public async Task<List<Examination>> GetPreEmployeementExaminationSearchList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "sExamination.pPreEmployeementExaminationRequestListGet";

            try
            {

                // Pairs Employee- and Organization-prefixed names with participant and department
                // members, for example EmployeeCode with ParticipantCode; ExaminationRequestId to
                // RequestId appears only in this method's map.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "EmployeeId" , "ParticipantSourceId" },
              { "EmployeeCode" , "ParticipantCode" },
              { "EmployeeName" , "ParticipantName" },
              { "StatusName" , "Status" },
              { "OrganizationDepartmentId" , "DepartmentId" },
              { "OrganizationDepartment" , "Department" },
              { "EmployeeDesignationId" , "DesignationId" },
              { "EmployeeDesignation" , "Designation" },
              { "ProcessTypeId" , "ProcessId" },
              { "ExaminationRequestId" , "RequestId" },

            };
                // Registered before the query below so this call runs with the request-list
                // mapping.
                clConnObj.customMapper<Examination>(Property);


                // @rMainTypeId is declared BigInt here, while
                // GetCommonExaminationHistoryListForVital and the OPD searches declare it Int; the
                // SqlDbType chosen must suit what the procedure accepts.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rDesignationId",SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.BigInt, examinationSearchObject.MainTypeId.ToString()),
                          clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                          clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                          clConnObj.GetSqlParam("@rIsWildcardSearch",SqlDbType.Bit, examinationSearchObject.IsWildcardSearch.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),

                                });

                // Copies the rows into the result; if the query threw, this line is skipped and
                // the list stays empty.
                ExaminationListObject = lstData.ToList();
            }
            catch (Exception e)
            {
                // Swallowed after logging; the method still completes and returns the empty list.
                Log.Error(e, e.Message);
            }

            // Empty list on no match or failure, unlike the null returned by the history and OPD
            // searches.
            return ExaminationListObject;
        }
        /// <summary>
        /// Looks up one examination record by participant code within an organization, main type
        /// and setup. Only the first row returned is kept, and null comes back both when nothing
        /// matches and when the call fails.
        /// </summary>
        public async Task<Examination> GetPreEmployeementExaminationlistUsingCode(Examination examinationSearchObject)
        {
            // Stays null unless a row comes back, so callers must check for null before using the
            // result.
            Examination ExaminationObject = null;
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "sExamination.pGetEmployeementExaminationListUsingCode";

            try
            {

                // Only four identifier names are remapped for this lookup, each ending in Id.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "EmployeeId" , "ParticipantSourceId" },              
              { "OrganizationDepartmentId" , "DepartmentId" },              
              { "ProcessTypeId" , "ProcessId" },              
              { "EmployeeDesignationId" , "DesignationId" },              

            };
                clConnObj.customMapper<Examination>(Property);


                // Only four filters are sent: organization, participant code, main type and setup.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                          clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                            });

                // FirstOrDefault gives null on an empty result; with several rows, only the first
                // in the procedure's order is kept and the rest are dropped.
                ExaminationObject = lstData.FirstOrDefault();
            }
            catch (Exception e)
            {
                // On failure ExaminationObject is still null, so a logged error and a missing
                // record look the same to the caller.
                Log.Error(e, e.Message);
            }

            return ExaminationObject;
        }
        /// <summary>
        /// Searches CSR examinations; it filters on participant source type, setup and location
        /// rather than department, designation or status, and returns an empty list when nothing
        /// matches or the call fails.
        /// </summary>
        public async Task<List<Examination>> GetCSRExaminationSearchList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "sExamination.pCSRExaminationListGet";

            try
            {

                // Same mapping as the executive search apart from StatusName, which is not
                // remapped here.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "EmployeeId" , "ParticipantSourceId" },
              { "EmployeeCode" , "ParticipantCode" },
              { "EmployeeName" , "ParticipantName" },
              { "OrganizationDepartmentId" , "DepartmentId" },
              { "OrganizationDepartment" , "Department" },
              { "EmployeeDesignationId" , "DesignationId" },
              { "EmployeeDesignation" , "Designation" },
              { "ProcessTypeId" , "ProcessId" },

            };
                clConnObj.customMapper<Examination>(Property);


                // @rParticipantId is filled from ParticipantSourceTypeId, not ParticipantSourceId,
                // and @rSetupId is declared BigInt here while the other searches send it as Int.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rParticipantId",SqlDbType.Int, examinationSearchObject.ParticipantSourceTypeId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rSetupId",SqlDbType.BigInt, examinationSearchObject.SetupId.ToString()),
                          clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, examinationSearchObject.LocationId.ToString()),                         
                          clConnObj.GetSqlParam("@rIsWildcardSearch",SqlDbType.Bit, examinationSearchObject.IsWildcardSearch.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),

                                });

                // Copies the rows into the result; on failure the list stays empty.
                ExaminationListObject = lstData.ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ExaminationListObject;
        }
        /// <summary>
        /// Returns CSR examination history filtered by a date range as well as organization,
        /// department, setup, main type, participant, designation, status and location. It returns
        /// null instead of an empty list when nothing matches, and also when the call fails.
        /// </summary>
        public async Task<List<Examination>> GetExaminationCSRSearchHistoryList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "sExamination.pExaminationCSRHistoryListGet";

            try
            {

                // Shares ExaminationId, StatusName, DepartmentName and EmployeeDesignation with
                // the map in GetCommonExaminationHistoryListForVital, but adds ProcessTypeId and
                // leaves out the ExaminationDate entry.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "ExaminationId" , "Id" },
              { "StatusName" , "Status" },
              { "DepartmentName" , "Department" },             
              { "EmployeeDesignation" , "Designation" },
              { "ProcessTypeId" , "ProcessId" },

            };
                clConnObj.customMapper<Examination>(Property);


                // Fromdate and Todate are sent through ToString with no format string, while
                // GetOPDSearchHistoryList uses the separate FromDate and ToDate members with an
                // explicit pattern.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),                          
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rDesignationId",SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                          clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime, examinationSearchObject.Fromdate.ToString()),
                          clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime, examinationSearchObject.Todate.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),

            });

                // Copies the rows into the result before the emptiness check below.
                ExaminationListObject = lstData.ToList();
            }
            catch (Exception e)
            {
                // The list stays empty after a failure, which the check below turns into null.
                Log.Error(e, e.Message);
            }

            // Empty results become null; since the catch leaves the list empty, a failed query
            // also returns null, so callers must test for null rather than for Count.
            if (ExaminationListObject.Count <= 0)
                return null;

            return ExaminationListObject;
        }
        public async Task<List<Examination>> GetExecutiveExaminationSearchList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "sExamination.pExecutiveExaminationListGet";

            try
            {

                // Identical entries to the pre-employment search map except for the missing
                // ExaminationRequestId pair.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "EmployeeId" , "ParticipantSourceId" },
              { "EmployeeCode" , "ParticipantCode" },
              { "EmployeeName" , "ParticipantName" },
              { "StatusName" , "Status" },
              { "OrganizationDepartmentId" , "DepartmentId" },
              { "OrganizationDepartment" , "Department" },
              { "EmployeeDesignationId" , "DesignationId" },
              { "EmployeeDesignation" , "Designation" },
              { "ProcessTypeId" , "ProcessId" },

            };
                clConnObj.customMapper<Examination>(Property);


                // Sends ten filters, including IsWildcardSearch as a Bit and both @rLocationId and
                // @rEmployeeStoreLocationId from separate members.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rDesignationId",SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                          clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                          clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                          clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                          clConnObj.GetSqlParam("@rIsWildcardSearch",SqlDbType.Bit, examinationSearchObject.IsWildcardSearch.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),


                                });

                // Copies the rows into the result; on failure the list stays empty.
                ExaminationListObject = lstData.ToList();
            }
            catch (Exception e)
            {
                // Logged and swallowed, so the empty list is returned.
                Log.Error(e, e.Message);
            }

            return ExaminationListObject;
        }
        public async Task<List<Examination>> GetPrePalcementPostSiknessExaminationSearchList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "sExamination.pPrePlacementPostsiknessExaminationRequestListGet";

            try
            {
                // Same pairs as the executive search map, with StatusName listed last; order in a
                // dictionary initializer does not affect lookups.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "EmployeeId" , "ParticipantSourceId" },
              { "EmployeeCode" , "ParticipantCode" },
              { "EmployeeName" , "ParticipantName" },
              { "OrganizationDepartmentId" , "DepartmentId" },
              { "OrganizationDepartment" , "Department" },
              { "EmployeeDesignationId" , "DesignationId" },
              { "EmployeeDesignation" , "Designation" },
              { "ProcessTypeId" , "ProcessId" },
              { "StatusName" , "Status" },
            };

                // Registered before ExecuteSQLAsync so this query runs with the map just built.
                clConnObj.customMapper<Examination>(Property);

                // The parameters are listed in a different order from the pre-employment search;
                // SqlClient passes stored-procedure parameters by name, so order in this array
                // does not decide which value fills which parameter.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rDesignationId",SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),                         
                          clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                          clConnObj.GetSqlParam("@rIsWildcardSearch",SqlDbType.Bit, examinationSearchObject.IsWildcardSearch.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                                });

                // Copies the rows into the result; on failure the list stays empty.
                ExaminationListObject = lstData.ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ExaminationListObject;
        }
        /// <summary>
        /// Searches OPD records by organization, department, participant, designation, main type,
        /// participant source type and id, and three location filters. It returns null instead of
        /// an empty list when nothing matches or the call fails.
        /// </summary>
        public async Task<List<Examination>> GetOPDSearchList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "[sExamination].[pOPDListGet]";

            try
            {

                // Same pairs as the CSR search map; StatusName is not remapped here.
                Dictionary<string, string> Property = new Dictionary<string, string>(){
              { "EmployeeId" , "ParticipantSourceId" },
              { "EmployeeCode" , "ParticipantCode" },
              { "EmployeeName" , "ParticipantName" },
              { "OrganizationDepartmentId" , "DepartmentId" },
              { "OrganizationDepartment" , "Department" },
              { "EmployeeDesignationId" , "DesignationId" },
              { "EmployeeDesignation" , "Designation" },
              { "ProcessTypeId" , "ProcessId" },

            };
                clConnObj.customMapper<Examination>(Property);


                // @rLocationId, @rStoreLocationId and @rEmployeeStoreLocationId are each filled
                // from a separate member, and @rParticipantSourceId is declared BigInt.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rDesignationId",SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                          clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int, examinationSearchObject.ParticipantSourceTypeId.ToString()),
                          clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt, examinationSearchObject.ParticipantSourceId.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),

                                });

                ExaminationListObject = lstData.ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            // Empty results and failures both become null, as in
            // GetExaminationCSRSearchHistoryList.
            if (ExaminationListObject.Count <= 0)
                return null;
            return ExaminationListObject;
        }
        /// <summary>
        /// Searches OPD history with the widest filter set in this class, adding dates, doctor
        /// name, cause, function, department group, grade, job title, employee type, company,
        /// contractor, gender, employee and OPD number. Unlike every other method here, it passes
        /// no name map to customMapper before querying. Empty results and failures both return
        /// null.
        /// </summary>
        public async Task<List<Examination>> GetOPDSearchHistoryList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string cmdText = "sExamination.pOPDHistoryListGet";

            try
            {


                // FromDate and ToDate are sent as date-only text: the pattern keeps zero-padded
                // year, month and day, so any time of day is not sent, and in a custom format the
                // slash is replaced by the current culture's date separator. @rDesignationId is
                // Int here while the other searches declare it BigInt. Some parameter names differ
                // from their sources: @rCaseCauseId takes CauseId, @rDoctor takes DoctorName and
                // @rOPDNo takes ExaminationNumber.
                IEnumerable<Examination> lstData = await clConnObj.ExecuteSQLAsync<Examination>(cmdText,
                                CommandType.StoredProcedure, new SqlParameter[]
                                {
                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                          clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                          clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                          clConnObj.GetSqlParam("@rDoctor",SqlDbType.NVarChar, examinationSearchObject.DoctorName),
                          clConnObj.GetSqlParam("@rDesignationId",SqlDbType.Int, examinationSearchObject.DesignationId.ToString()),
                          clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                          clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,examinationSearchObject.ParticipantSourceTypeId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime, examinationSearchObject.FromDate.ToString("yyyy/MM/dd")),
                          clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime, examinationSearchObject.ToDate.ToString("yyyy/MM/dd")),
                          clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rCaseCauseId",SqlDbType.Int, examinationSearchObject.CauseId.ToString()),
                          clConnObj.GetSqlParam("@rFunctionId",SqlDbType.Int, examinationSearchObject.FunctionId.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentGroupId",SqlDbType.Int, examinationSearchObject.DepartmentGroupId.ToString()),
                          clConnObj.GetSqlParam("@rGradeId",SqlDbType.Int, examinationSearchObject.GradeId.ToString()),
                          clConnObj.GetSqlParam("@rJobTitleId",SqlDbType.Int, examinationSearchObject.JobTitleId.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeTypeId",SqlDbType.Int, examinationSearchObject.EmployeeTypeId.ToString()),
                          clConnObj.GetSqlParam("@rCompanyId",SqlDbType.Int, examinationSearchObject.CompanyId.ToString()),
                          clConnObj.GetSqlParam("@rContractorId",SqlDbType.Int, examinationSearchObject.ContractorId.ToString()),
                          clConnObj.GetSqlParam("@rGenderId",SqlDbType.Int, examinationSearchObject.GenderId.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt, examinationSearchObject.EmployeeId.ToString()),
                          clConnObj.GetSqlParam("@rOPDNo",SqlDbType.NVarChar, examinationSearchObject.ExaminationNumber),
                                });

                // Copies the rows into the result before the emptiness check below.
                ExaminationListObject = lstData.ToList();
            }
            catch (Exception e)
            {
                // Leaves the list empty, so the check below returns null for a failed query too.
                Log.Error(e, e.Message);
            }

            // Callers must test for null; an empty result never reaches them as a list.
            if (ExaminationListObject.Count <= 0)
                return null;

            return ExaminationListObject;
        }
    }
}
