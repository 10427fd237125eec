/*
 * Reads a batch of hospitalization rows, picks a doctor for each one and writes it through the
 * stored procedure [sHospitalization].[pIntimationDetailsUpdate]. It first loads employee
 * attributes for every distinct employee code and the organization's active doctor assignments,
 * split into site, business, zonal and central lists. Each record then goes through a fixed
 * cascade: employees whose business name contains "Cement" get a zonal doctor by hospital or
 * employee state; all others get a site doctor, then a business doctor. Anything still unassigned
 * falls to central doctors, chosen from the record's own doctor, a doctor already used in the
 * batch, or a rotating counter resumed from the database. Per-record failures are logged and
 * skipped, while failures in the shared setup are logged and rethrown.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core.Business;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.SessionHelper;
using RulesEngine.Models;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using static RulesEngine.Extensions.ListofRuleResultTreeExtension;
using static System.Net.Mime.MediaTypeNames;

namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    public partial class HospitalzationSearchDB
    {
        /// <summary>
        /// Returns the number of records the procedure reported as updated, the distinct updated
        /// ids as a comma-separated string, and the same ids as a list. The count and the ids can
        /// differ because the ids are de-duplicated.
        /// </summary>
        public async Task<(int SuccessCount, string UpdatedRecordIds, List<long> UpdatedRecordIdsList)>
      InsertHospitalRecordDetailFromSearchScreenNew(List<HospitalRecordRaw> hospitalRecords)
        {
            // Organization and user come from the ambient session profile, so this must run inside
            // a request that has a populated SecuritySession.
            int OrgId = SecuritySession.UserProfile.OrgId;
            long CreatedUserId = SecuritySession.UserProfile.UserId;

            // Incremented only when the procedure returns a positive updated record id, not for
            // every record processed.
            int successCount = 0;

            // A set, so an id the procedure returns for two different input records is reported
            // once.
            var updatedRecordIdsHashSet = new HashSet<long>();

            try
            {
                // Null entries are dropped up front so the later lambdas never dereference them. A
                // null list makes Where throw ArgumentNullException, which reaches the outer catch
                // and is rethrown.
                hospitalRecords = hospitalRecords.Where(r => r != null).ToList();

                // An empty or all-null batch returns zero, an empty id string and an empty list
                // without touching the database.
                if (!hospitalRecords.Any())
                    return (0, "", new List<long>());

                // Builds quoted SQL literals for the IN clause, doubling embedded single quotes:
                // O'Neil becomes 'O''Neil'. Distinct keeps repeated codes from appearing twice in
                // the list.
                var employeeCodes = hospitalRecords
                    .Where(r => !string.IsNullOrEmpty(r.EmployeeCode))
                    .Select(r => $"'{r.EmployeeCode.Replace("'", "''")}'")
                    .Distinct()
                    .ToList();

                // If every record lacks an employee code there is nothing to look up, so the batch
                // ends here with the same empty result.
                if (!employeeCodes.Any())
                {
                    Log.Warning("No valid employee codes found in records");
                    return (0, "", new List<long>());
                }

                // For codes A1 and O'Neil this yields 'A1','O''Neil', spliced directly into the
                // query text below.
                string employeeCodesList = string.Join(",", employeeCodes);

                // Column aliases matter: the loop later reads location, sublocation and
                // Subbussiness by these exact names, so renaming an alias here breaks the
                // per-record lookup.
                string getEmployeeInfoQuery = $@"
      SELECT Code, 
             EmployeeLocationId as location, 
             EmployeeStoreLocationId as sublocation, 
             BusinessId,
             VerticalId as Subbussiness, 
             StateId, 
             Business  
      FROM sHrm.vEmployeeCustomSearch
      WHERE Code IN ({employeeCodesList});";

                // Only the first result table is used. Employees missing from the view simply have
                // no row, which later sends them straight to central doctor assignment.
                var employeeInfoDt = (await clConnObj.getDataSetAsync(getEmployeeInfoQuery, CommandType.Text)).Tables[0];

                // The CASE ordering puts site, business, zonal and central rows in that sequence,
                // each sorted by AssignDoctorIndex. The lists built below keep this order, so
                // FirstOrDefault picks the lowest index among equal matches. Unknown names sort
                // with site doctors, but none of the four filters select them.
                string doctorsQuery = @"
     SELECT Id, DoctorEmployeeId, AssignDesignationId, AssignDesignationName,
            BusinessId, SubBusinessId, LocationId, SubLocationId, StateId, 
            OrganizationId, AssignDoctorIndex
     FROM sHospitalization.tClaimIntimationAssignedDoctor
     WHERE OrgId = @OrgId 
         AND IsObsolete = 0
         AND AssignDesignationName IS NOT NULL 
         AND AssignDesignationName != ''
     ORDER BY 
         CASE AssignDesignationName
             WHEN 'Site Doctor' THEN 1
             WHEN 'Business Doctor' THEN 2
             WHEN 'Zonal Doctor' THEN 3
             WHEN 'Central Doctor' THEN 4
             ELSE 1
         END,
         AssignDoctorIndex";

                // This runs once per batch, so doctor configuration changes made while the loop
                // runs are not seen.
                var doctorsDt = (await clConnObj.getDataSetAsync(doctorsQuery, CommandType.Text, clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId))).Tables[0];

                // Convert.ToInt32 and Field<long> throw on DBNull, so a configured doctor row with
                // a null id column aborts the whole batch through the outer catch rather than
                // skipping one record.
                var siteDoctors = doctorsDt.AsEnumerable()
                    .Where(r => r.Field<string>("AssignDesignationName") == "Site Doctor")
                    .Select(r => new
                    {
                        Id = Convert.ToInt64(r["Id"]),
                        DoctorEmployeeId = r.Field<long>("DoctorEmployeeId"),
                        BusinessId = Convert.ToInt32(r["BusinessId"]),
                        SubBusinessId = Convert.ToInt32(r["SubBusinessId"]),
                        LocationId = Convert.ToInt32(r["LocationId"]),
                        SubLocationId = Convert.ToInt32(r["SubLocationId"]),
                        StateId = Convert.ToInt32(r["StateId"]),
                        AssignDesignationName = r.Field<string>("AssignDesignationName")
                    })
                    .ToList();

                // Business doctors carry no location columns, so matching them later uses only
                // business and sub-business ids.
                var businessDoctors = doctorsDt.AsEnumerable()
                    .Where(r => r.Field<string>("AssignDesignationName") == "Business Doctor")
                    .Select(r => new
                    {
                        Id = Convert.ToInt64(r["Id"]),
                        DoctorEmployeeId = r.Field<long>("DoctorEmployeeId"),
                        BusinessId = Convert.ToInt32(r["BusinessId"]),
                        SubBusinessId = Convert.ToInt32(r["SubBusinessId"]),
                        StateId = Convert.ToInt32(r["StateId"]),
                        AssignDesignationName = r.Field<string>("AssignDesignationName")
                    })
                    .ToList();

                // Get Zonal Doctors ordered by AssignDoctorIndex
                var zonalDoctors = doctorsDt.AsEnumerable()
                    .Where(r => r.Field<string>("AssignDesignationName") == "Zonal Doctor")
                    .OrderBy(r => r.Field<int>("AssignDoctorIndex"))
                    .Select(r => new
                    {
                        Id = Convert.ToInt64(r["Id"]),
                        DoctorEmployeeId = r.Field<long>("DoctorEmployeeId"),
                        StateId = Convert.ToInt32(r["StateId"]),
                        AssignDesignationName = r.Field<string>("AssignDesignationName")
                    })
                    .ToList();

                // Get Central Doctors ordered by AssignDoctorIndex
                var centralDoctors = doctorsDt.AsEnumerable()
                    .Where(r => r.Field<string>("AssignDesignationName") == "Central Doctor")
                    .OrderBy(r => r.Field<int>("AssignDoctorIndex"))
                    .Select(r => new
                    {
                        Id = Convert.ToInt64(r["Id"]),
                        DoctorEmployeeId = r.Field<long>("DoctorEmployeeId"),
                        OrganizationId = Convert.ToInt32(r["OrganizationId"]),
                        AssignDoctorIndex = r.Field<int>("AssignDoctorIndex"),
                        AssignDesignationName = r.Field<string>("AssignDesignationName")
                    })
                    .ToList();

                // Counts here help diagnose why records land on central doctors: an empty site or
                // zonal list sends every such employee down to Case 3.
                Log.Information($"Loaded Doctors - Site: {siteDoctors.Count}, Business: {businessDoctors.Count}, Zonal: {zonalDoctors.Count}, Central: {centralDoctors.Count}");

                // At least one central doctor is required because Case 3 and the zero-id fallback
                // index into this list. The check also keeps the modulo operations from dividing
                // by zero. The exception is rethrown by the outer catch, so no record is
                // processed.
                if (!centralDoctors.Any())
                {
                    throw new Exception($"No Central Doctors configured for OrgId: {OrgId}. Cannot process records.");
                }

                // Initialize Central Doctor counter - get last used index from database
                int centralDoctorCounter = 0;

                // Finds the AssignDoctorIndex of the central doctor on the most recently created
                // active intimation. This lets the rotation continue across calls instead of
                // restarting at the first central doctor each batch.
                string getLastIndexQuery = @"
   SELECT TOP 1 ad.AssignDoctorIndex
   FROM sHospitalization.tIntimationDetails d
   INNER JOIN sHospitalization.tClaimIntimationAssignedDoctor ad
       ON d.AssignedDoctorId = ad.DoctorEmployeeId
   WHERE ad.AssignDesignationName = 'Central Doctor'
       AND ad.IsObsolete = 0
       AND ad.OrgId = @OrgId
       AND d.IsObsolete = 0
   ORDER BY d.CreatedDateTime DESC";

                // Parameterized by OrgId, so only this organization's history affects where the
                // rotation resumes.
                var lastIndexDt = await clConnObj.getDataSetAsync(getLastIndexQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId));

                // Both checks are needed: the call may return no table, or a table with no rows
                // when no intimation has yet gone to a central doctor.
                if (lastIndexDt.Tables.Count > 0 && lastIndexDt.Tables[0].Rows.Count > 0)
                {
                    int lastUsedIndex = Convert.ToInt32(lastIndexDt.Tables[0].Rows[0]["AssignDoctorIndex"]);
                    // The stored index is treated as a list position and advanced by one with
                    // wrap-around: with 3 central doctors, a last index of 1 gives 2, and a last
                    // index of 2 gives 0.
                    centralDoctorCounter = (lastUsedIndex + 1) % centralDoctors.Count;
                    Log.Information($"Last used Central Doctor index: {lastUsedIndex}, starting next at: {centralDoctorCounter}");
                }
                else
                {
                    Log.Information($"No previous Central Doctor assignments found. Starting from index 0.");
                }

                // Batch tracking: Maintain doctor assignments for employees in current batch
                var batchAssignmentsDict = new Dictionary<string, (long DoctorId, long IntimationDoctorId, string DoctorType)>();

                // Record count is logged after null filtering, so it can be smaller than the
                // caller's list.
                Log.Information($"Processing {hospitalRecords.Count} hospitalization records for OrgId: {OrgId}");
                // One-based position used only in log messages, so log lines can be matched back
                // to input rows.
                int recordCounter = 0;

                // Records are handled one at a time in input order. Batch reuse in Case 3 depends
                // on that order, so reordering the input changes which doctors are chosen.
                foreach (var hospitalRecord in hospitalRecords)
                {
                    recordCounter++;
                    // Each record has its own try, so a bad date, bad doctor id or procedure error
                    // costs only that record; it is logged and not counted.
                    try
                    {
                        string employeeCode = hospitalRecord.EmployeeCode;

                        // Guards records whose code was empty; they were also excluded from the
                        // employee query, so there would be no data to match on.
                        if (string.IsNullOrEmpty(employeeCode))
                        {
                            Log.Warning($"Record {recordCounter} has no EmployeeCode, skipping");
                            continue;
                        }

                        // Exact match on the view's Code column. An empty array means the employee
                        // is unknown, and the record skips every rule except the central doctor
                        // step.
                        DataRow[] employeeRows = employeeInfoDt.Select($"Code = '{employeeCode}'");

                        // Zero ids and an empty designation mean "not yet assigned"; the zero
                        // intimation id is checked again just before the procedure call.
                        long assignedDoctorId = 0;
                        long intimationAssignedDoctorId = 0;
                        string assignedDesignation = "";
                        bool assignmentFound = false;

                        // Site, business and zonal matching all need employee attributes, so the
                        // whole cascade is skipped when the employee row is missing.
                        if (!assignmentFound && employeeRows.Length > 0)
                        {
                            // Null columns become 0 or "", and every later rule requires ids
                            // greater than zero. An employee with a null location can therefore
                            // never match a site doctor by location.
                            var employeeInfo = new
                            {
                                businessId = employeeRows[0]["BusinessId"] != DBNull.Value ? Convert.ToInt32(employeeRows[0]["BusinessId"]) : 0,
                                subBusinessId = employeeRows[0]["Subbussiness"] != DBNull.Value ? Convert.ToInt32(employeeRows[0]["Subbussiness"]) : 0,
                                locationId = employeeRows[0]["location"] != DBNull.Value ? Convert.ToInt32(employeeRows[0]["location"]) : 0,
                                subLocationId = employeeRows[0]["sublocation"] != DBNull.Value ? Convert.ToInt32(employeeRows[0]["sublocation"]) : 0,
                                stateId = employeeRows[0]["StateId"] != DBNull.Value ? Convert.ToInt32(employeeRows[0]["StateId"]) : 0,
                                businessName = employeeRows[0]["Business"] != DBNull.Value ? employeeRows[0]["Business"].ToString() : ""
                            };

                            // Logs the resolved attributes so an unexpected doctor choice can be
                            // traced to the inputs that drove it.
                            Log.Information($"Processing employee {employeeCode}: " +
                                $"BusinessId={employeeInfo.businessId}, " +
                                $"SubBusinessId={employeeInfo.subBusinessId}, " +
                                $"LocationId={employeeInfo.locationId}, " +
                                $"SubLocationId={employeeInfo.subLocationId}, " +
                                $"StateId={employeeInfo.stateId}, " +
                                $"BusinessName={employeeInfo.businessName}");

                            // Case-insensitive substring test, so a business name such as "White
                            // cement Ltd" also takes the zonal path. Such employees never reach
                            // site or business doctor matching and fall to central doctors if no
                            // zonal doctor is found.
                            bool containsCement = employeeInfo.businessName.Contains("Cement", StringComparison.OrdinalIgnoreCase);

                            if (containsCement)
                            {
                                Log.Information($"CEMENT BUSINESS DETECTED for employee {employeeCode}");

                                // With no zonal doctors configured, a matching employee goes
                                // directly to the central doctor step.
                                if (!assignmentFound && zonalDoctors.Any())
                                {
                                    // A separate state-to-doctor table is fetched for every
                                    // matching record. It supplies DoctorEmployeeId and Id per
                                    // StateId for the hospital-state match, while the zonalDoctors
                                    // list serves only the employee-state fallbacks.
                                    DataTable zonalStateDoctorsDt = await GetStateMasterNew(OrgId);

                                    // The hospital state from the uploaded row is trimmed so
                                    // surrounding spaces do not break the exact comparison below;
                                    // it stays null when STATE is null.
                                    string excelHospitalState = hospitalRecord.STATE?.Trim();

                                    Log.Information($"Cement Case: Hospital state from Excel: '{excelHospitalState}' for employee {employeeCode}");

                                    if (!string.IsNullOrEmpty(excelHospitalState))
                                    {
                                        // State master rows give the StateId for a state name;
                                        // only the State and StateId columns are read.
                                        DataTable stateMasterDt = await GetStateMaster(0, OrgId);

                                        // Returns the first row, in table order, that passes any
                                        // of three tests: exact case-insensitive equality, same
                                        // first three letters when the input has at least three
                                        // characters, or containment. An earlier row that shares
                                        // only the first three letters wins over a later exact
                                        // match, and input "Kar" matches "Karnataka" through the
                                        // prefix test.
                                        var matchedState = stateMasterDt.AsEnumerable()
                                            .FirstOrDefault(r =>
                                                r.Field<string>("State").Trim().Equals(excelHospitalState, StringComparison.OrdinalIgnoreCase) ||
                                                (excelHospitalState.Length >= 3 && r.Field<string>("State").Trim().StartsWith(excelHospitalState.Substring(0, 3), StringComparison.OrdinalIgnoreCase)) ||
                                                r.Field<string>("State").Trim().Contains(excelHospitalState, StringComparison.OrdinalIgnoreCase)
                                            );

                                        if (matchedState != null)
                                        {
                                            // Field<int> requires the StateId column to be an int;
                                            // any other type throws and the record is skipped by
                                            // the per-record catch.
                                            int matchedStateId = matchedState.Field<int>("StateId");

                                            Log.Information($"Cement Case: Matched Excel state '{excelHospitalState}' to StateId: {matchedStateId}");

                                            // Numeric filter, so no quoting is needed; when
                                            // several doctors share the state, the first row in
                                            // the table's order is used.
                                            DataRow[] zonalDoctorRows = zonalStateDoctorsDt.Select($"StateId = {matchedStateId}");

                                            if (zonalDoctorRows.Length > 0)
                                            {
                                                // Both ids are stored: DoctorEmployeeId identifies
                                                // the doctor, and Id identifies the assignment row
                                                // passed as @IntimationAssignedDoctorId.
                                                var zonalDoctorRow = zonalDoctorRows[0];
                                                assignedDoctorId = Convert.ToInt64(zonalDoctorRow["DoctorEmployeeId"]);
                                                intimationAssignedDoctorId = Convert.ToInt64(zonalDoctorRow["Id"]);
                                                assignedDesignation = "Zonal Doctor";
                                                assignmentFound = true;

                                                Log.Information($"Cement Case: Assigned Zonal Doctor to employee {employeeCode} for Excel State '{excelHospitalState}' (matched to ID: {matchedStateId})");
                                            }
                                            else
                                            {
                                                Log.Information($"Cement Case: No Zonal Doctor found for matched State ID {matchedStateId} ('{excelHospitalState}')");

                                                // Falls back to the employee's own state only when
                                                // the view gave one. The first zonal doctor by
                                                // AssignDoctorIndex for that state is taken.
                                                if (employeeInfo.stateId > 0)
                                                {
                                                    var employeeStateMatch = zonalDoctors
                                                        .Where(d => d.StateId == employeeInfo.stateId)
                                                        .FirstOrDefault();

                                                    if (employeeStateMatch != null)
                                                    {
                                                        assignedDoctorId = employeeStateMatch.DoctorEmployeeId;
                                                        intimationAssignedDoctorId = employeeStateMatch.Id;
                                                        // The designation text records which route was used;
                                                        // it only appears in logs and batch tracking and is
                                                        // not passed to the procedure.
                                                        assignedDesignation = "Zonal Doctor (Fallback to employee state)";
                                                        assignmentFound = true;

                                                        Log.Information($"Cement Case: Assigned Zonal Doctor using employee state {employeeInfo.stateId} as fallback");
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The hospital state matched no master row, so the
                                            // same employee-state fallback is tried instead.
                                            Log.Information($"Cement Case: No matching state found in master for Excel state '{excelHospitalState}'");

                                            if (employeeInfo.stateId > 0)
                                            {
                                                var fallbackStateMatch = zonalDoctors
                                                    .Where(d => d.StateId == employeeInfo.stateId)
                                                    .FirstOrDefault();

                                                if (fallbackStateMatch != null)
                                                {
                                                    assignedDoctorId = fallbackStateMatch.DoctorEmployeeId;
                                                    intimationAssignedDoctorId = fallbackStateMatch.Id;
                                                    assignedDesignation = "Zonal Doctor (Fallback to employee state)";
                                                    assignmentFound = true;

                                                    Log.Information($"Cement Case: Assigned Zonal Doctor using employee state {employeeInfo.stateId} as fallback");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no hospital state in the row, only the employee's
                                        // state can select a zonal doctor.
                                        Log.Information($"Cement Case: Hospital state is null or empty in Excel for employee {employeeCode}");

                                        if (employeeInfo.stateId > 0)
                                        {
                                            var zonalDoctor = zonalDoctors
                                                .Where(d => d.StateId == employeeInfo.stateId)
                                                .FirstOrDefault();

                                            if (zonalDoctor != null)
                                            {
                                                assignedDoctorId = zonalDoctor.DoctorEmployeeId;
                                                intimationAssignedDoctorId = zonalDoctor.Id;
                                                assignedDesignation = "Zonal Doctor (Fallback to employee state)";
                                                assignmentFound = true;

                                                Log.Information($"Cement Case: Assigned Zonal Doctor using employee state {employeeInfo.stateId} as fallback");
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Case 2: Other businesses (Site Doctor assignment with fallback)
                                if (!assignmentFound && siteDoctors.Any())
                                {
                                    // Level 1: Site Doctor by Location only
                                    if (employeeInfo.locationId > 0)
                                    {
                                        // Level 1 matches on location alone and takes the first
                                        // site doctor in query order. Levels 2 to 4 run only if
                                        // this finds nothing, and the first level that matches
                                        // decides.
                                        var locationDoctor = siteDoctors.FirstOrDefault(d =>
                                            d.LocationId == employeeInfo.locationId);

                                        if (locationDoctor != null)
                                        {
                                            assignedDoctorId = locationDoctor.DoctorEmployeeId;
                                            intimationAssignedDoctorId = locationDoctor.Id;
                                            assignedDesignation = "Site Doctor";
                                            assignmentFound = true;

                                            Log.Information($"Case 2: Assigned Site Doctor (Location only) to employee {employeeCode} for Location {employeeInfo.locationId}");
                                        }
                                    }

                                    // Level 2: Site Doctor by Location + SubLocation
                                    if (!assignmentFound && employeeInfo.locationId > 0 && employeeInfo.subLocationId > 0)
                                    {
                                        // Requires both location and sub-location to be positive
                                        // and equal to the doctor's values.
                                        var subLocationDoctor = siteDoctors.FirstOrDefault(d =>
                                            d.LocationId == employeeInfo.locationId &&
                                            d.SubLocationId == employeeInfo.subLocationId);

                                        if (subLocationDoctor != null)
                                        {
                                            assignedDoctorId = subLocationDoctor.DoctorEmployeeId;
                                            intimationAssignedDoctorId = subLocationDoctor.Id;
                                            assignedDesignation = "Site Doctor";
                                            assignmentFound = true;

                                            Log.Information($"Case 2: Assigned Site Doctor (Location + SubLocation) to employee {employeeCode}");
                                        }
                                    }

                                    // Level 3: Site Doctor by Business + Location
                                    if (!assignmentFound && employeeInfo.businessId > 0 && employeeInfo.locationId > 0)
                                    {
                                        // Adds the business id to the location test; the doctor
                                        // must share both.
                                        var businessLocationDoctor = siteDoctors.FirstOrDefault(d =>
                                            d.BusinessId == employeeInfo.businessId &&
                                            d.LocationId == employeeInfo.locationId);

                                        if (businessLocationDoctor != null)
                                        {
                                            assignedDoctorId = businessLocationDoctor.DoctorEmployeeId;
                                            intimationAssignedDoctorId = businessLocationDoctor.Id;
                                            assignedDesignation = "Site Doctor";
                                            assignmentFound = true;

                                            Log.Information($"Case 2: Assigned Site Doctor (Business + Location) to employee {employeeCode}");
                                        }
                                    }

                                    // Level 4: Site Doctor by full match
                                    if (!assignmentFound && employeeInfo.businessId > 0 &&
                                        employeeInfo.subBusinessId > 0 && employeeInfo.locationId > 0)
                                    {
                                        // Business, sub-business and location must all match;
                                        // sub-location is not part of this level.
                                        var fullMatchDoctor = siteDoctors.FirstOrDefault(d =>
                                            d.BusinessId == employeeInfo.businessId &&
                                            d.SubBusinessId == employeeInfo.subBusinessId &&
                                            d.LocationId == employeeInfo.locationId);

                                        if (fullMatchDoctor != null)
                                        {
                                            assignedDoctorId = fullMatchDoctor.DoctorEmployeeId;
                                            intimationAssignedDoctorId = fullMatchDoctor.Id;
                                            assignedDesignation = "Site Doctor";
                                            assignmentFound = true;

                                            Log.Information($"Case 2: Assigned Site Doctor (full match) to employee {employeeCode}");
                                        }
                                    }
                                }

                                // Fallback to Business Doctor
                                if (!assignmentFound && employeeInfo.businessId > 0 && businessDoctors.Any())
                                {
                                    // First try exact match
                                    var businessDoctor = businessDoctors.FirstOrDefault(d =>
                                        d.BusinessId == employeeInfo.businessId &&
                                        d.SubBusinessId == employeeInfo.subBusinessId);

                                    // Exact business doctor match needs equal business and
                                    // sub-business ids. An employee with no sub-business (0)
                                    // matches only a doctor row whose SubBusinessId is also 0.
                                    // This is reached when no site doctor matched or none exist,
                                    // and only when businessId is positive.
                                    if (businessDoctor != null)
                                    {
                                        assignedDoctorId = businessDoctor.DoctorEmployeeId;
                                        intimationAssignedDoctorId = businessDoctor.Id;
                                        assignedDesignation = "Business Doctor";
                                        assignmentFound = true;

                                        Log.Information($"Case 1: Assigned Business Doctor (exact match) to employee {employeeCode}");
                                    }
                                    else
                                    {
                                        // Fallback 2: Find any business doctor for this business (ignore sub-business)
                                        businessDoctor = businessDoctors.FirstOrDefault(d =>
                                            d.BusinessId == employeeInfo.businessId);

                                        // Second pass drops the sub-business test and takes the
                                        // first business doctor for the business, in
                                        // AssignDoctorIndex order.
                                        if (businessDoctor != null)
                                        {
                                            assignedDoctorId = businessDoctor.DoctorEmployeeId;
                                            intimationAssignedDoctorId = businessDoctor.Id;
                                            assignedDesignation = "Business Doctor";
                                            assignmentFound = true;

                                            Log.Information($"Case 1: Assigned Business Doctor (ALL sub-businesses) to employee {employeeCode} for Business {employeeInfo.businessId}");
                                        }
                                        else
                                        {
                                            // No business doctor for this business; the record
                                            // continues to the central doctor step.
                                            Log.Information($"Case 1: No Business Doctor found with BusinessId={employeeInfo.businessId}");
                                        }
                                    }
                                }
                            }
                        }

                        // Case 3: Central Doctor assignment

                        if (!assignmentFound)
                        {
                            // A doctor id already on the input record is kept only if it is a
                            // configured central doctor; a site or business doctor id there is
                            // ignored. A non-numeric value makes Convert.ToInt64 throw, and the
                            // per-record catch skips the record.
                            if (!string.IsNullOrEmpty(hospitalRecord.AssignedDoctorId) && hospitalRecord.AssignedDoctorId != "0")
                            {
                                long assignedDoctorIdValue = Convert.ToInt64(hospitalRecord.AssignedDoctorId);

                                var existingCentralDoctor = centralDoctors.FirstOrDefault(d =>
                                    d.DoctorEmployeeId == assignedDoctorIdValue);

                                if (existingCentralDoctor != null)
                                {
                                    assignedDoctorId = assignedDoctorIdValue;
                                    intimationAssignedDoctorId = existingCentralDoctor.Id;
                                    assignedDesignation = "Central Doctor (Existing)";
                                    assignmentFound = true;

                                    Log.Information($"Case 3: Employee {employeeCode} already has Central Doctor {assignedDoctorId} assigned. Using existing doctor.");
                                }
                            }

                            // When earlier records in this batch already have assignments, one of
                            // them is reused instead of advancing the rotation.
                            if (!assignmentFound && batchAssignmentsDict.Any())
                            {
                                // Looks for any stored entry whose designation contains "Central
                                // Doctor", which covers the existing, batch-reused and sequential
                                // variants. When none exists, FirstOrDefault on this value tuple
                                // yields (0, 0, null).
                                var recentBatchAssignment = batchAssignmentsDict.Values
                                    .FirstOrDefault(x => x.DoctorType.Contains("Central Doctor"));

                                // Stored entries always carry a non-null designation, so this test
                                // separates a real central entry from the default tuple.
                                if (recentBatchAssignment.DoctorId != 0 || recentBatchAssignment.IntimationDoctorId != 0 || recentBatchAssignment.DoctorType != null)
                                {
                                    assignedDoctorId = recentBatchAssignment.DoctorId;
                                    intimationAssignedDoctorId = recentBatchAssignment.IntimationDoctorId;
                                    assignedDesignation = "Central Doctor (Same as previous in batch)";
                                    assignmentFound = true;

                                    Log.Information($"Case 3: No cases matched for employee {employeeCode}. Using same Central Doctor (ID: {assignedDoctorId}) as previous record in this batch");
                                }
                                else
                                {
                                    // No central entry yet, so the doctor of the first dictionary
                                    // entry is reused whatever its type, such as a site or zonal
                                    // doctor. Its original designation is kept in the text.
                                    var firstAssignment = batchAssignmentsDict.First();
                                    var firstDoctorInfo = firstAssignment.Value;
                                    assignedDoctorId = firstDoctorInfo.DoctorId;
                                    intimationAssignedDoctorId = firstDoctorInfo.IntimationDoctorId;
                                    assignedDesignation = $"Central Doctor (Using same as first record - Original: {firstDoctorInfo.DoctorType})";
                                    assignmentFound = true;

                                    Log.Information($"Case 3: No cases matched for employee {employeeCode}. Using same doctor (ID: {assignedDoctorId}) as first record in this batch (Original designation: {firstDoctorInfo.DoctorType})");
                                }
                            }


                            // Reached only while the batch dictionary is still empty, so the
                            // rotating counter advances at most once per call. Every later
                            // unmatched record reuses a batch doctor instead.
                            if (!assignmentFound)
                            {
                                // With 3 central doctors and a counter of 2, the third entry in
                                // AssignDoctorIndex order is chosen and the counter wraps to 0.
                                var selectedCentralDoctor = centralDoctors[centralDoctorCounter % centralDoctors.Count];
                                assignedDoctorId = selectedCentralDoctor.DoctorEmployeeId;
                                intimationAssignedDoctorId = selectedCentralDoctor.Id;
                                assignedDesignation = "Central Doctor (First in batch)";
                                assignmentFound = true;

                                centralDoctorCounter = (centralDoctorCounter + 1) % centralDoctors.Count;

                                // Logging only: unknown employees and known employees with no
                                // match get different messages, but the same doctor choice.
                                if (employeeRows.Length == 0)
                                {
                                    Log.Information($"Case 3: Employee {employeeCode} not found. Assigned Central Doctor {selectedCentralDoctor.AssignDoctorIndex} as first record in batch");
                                }
                                else
                                {
                                    var empRow = employeeRows[0];
                                    int businessId = empRow["BusinessId"] != DBNull.Value ? Convert.ToInt32(empRow["BusinessId"]) : 0;
                                    int stateId = empRow["StateId"] != DBNull.Value ? Convert.ToInt32(empRow["StateId"]) : 0;
                                    string businessName = empRow["Business"] != DBNull.Value ? empRow["Business"].ToString() : "";
                                    Log.Information($"Case 3: No Site/Business/Zonal matches for employee {employeeCode} (Business: {businessId}, State: {stateId}, BusinessName: {businessName}). Assigned Central Doctor {selectedCentralDoctor.AssignDoctorIndex} (sequential)");
                                }
                            }
                        }

                        // Only the first assignment per employee code is remembered. A repeated
                        // code later in the batch still computes its own doctor but does not
                        // overwrite this entry.
                        if (!batchAssignmentsDict.ContainsKey(employeeCode))
                        {
                            batchAssignmentsDict[employeeCode] = (assignedDoctorId, intimationAssignedDoctorId, assignedDesignation);
                        }

                        // A zero assignment row id can still come from a doctor row or batch entry
                        // whose Id is 0. The first central doctor is then used, and the dictionary
                        // keeps the value stored above.
                        if (intimationAssignedDoctorId == 0)
                        {
                            Log.Error($"CRITICAL: No doctor assigned for employee {employeeCode}. Using first central doctor as fallback.");
                            var fallbackDoctor = centralDoctors[0];
                            assignedDoctorId = fallbackDoctor.DoctorEmployeeId;
                            intimationAssignedDoctorId = fallbackDoctor.Id;
                            assignedDesignation = "Central Doctor (Fallback)";
                        }

                        // Build SQL Parameters for Stored Procedure
                        var sqlParameters = new List<SqlParameter>
                        {
                            new SqlParameter("@rEmpCode", employeeCode),
                            new SqlParameter("@TicketNumber", hospitalRecord.TicketNumber ?? (object)DBNull.Value),
                            new SqlParameter("@AssignedDoctorId", assignedDoctorId),
                            new SqlParameter("@IntimationAssignedDoctorId", intimationAssignedDoctorId),
                            new SqlParameter("@rOrgId", OrgId),
                            new SqlParameter("@rCreatedUserId", CreatedUserId)
                        };

                        // Optional fields are sent only when present, so an empty value leaves
                        // that parameter out of the call entirely.
                        if (!string.IsNullOrEmpty(hospitalRecord.HOSPITAL_NAME))
                        {
                            sqlParameters.Add(new SqlParameter("@rHospitalName", hospitalRecord.HOSPITAL_NAME));
                        }

                        if (!string.IsNullOrEmpty(hospitalRecord.BENEFICIARY_NAME))
                        {
                            sqlParameters.Add(new SqlParameter("@rPatientName", hospitalRecord.BENEFICIARY_NAME));
                        }

                        if (!string.IsNullOrEmpty(hospitalRecord.DATE_OF_INTIMATION))
                        {
                            // Parsed with the current culture by Convert.ToDateTime. A string it
                            // cannot parse throws FormatException, and the record is skipped
                            // without calling the procedure.
                            sqlParameters.Add(new SqlParameter("@rRawDateOfIntimation", Convert.ToDateTime(hospitalRecord.DATE_OF_INTIMATION)));
                        }

                        if (!string.IsNullOrEmpty(hospitalRecord.CLAIM_TYPE))
                        {
                            sqlParameters.Add(new SqlParameter("@rRawClaimType", hospitalRecord.CLAIM_TYPE));
                        }

                        if (!string.IsNullOrEmpty(hospitalRecord.INTIMATION_NO))
                        {
                            sqlParameters.Add(new SqlParameter("@rRawIntimationNo", hospitalRecord.INTIMATION_NO));
                        }

                        // One procedure call per record, each awaited before the next record
                        // starts.
                        var result = await clConnObj.ExecuteSQLAsync<object>(
                            "[sHospitalization].[pIntimationDetailsUpdate]",
                            CommandType.StoredProcedure,
                            sqlParameters.ToArray()
                        );

                        // A null or empty result leaves the record uncounted without logging an
                        // error.
                        if (result != null && result.Any())
                        {
                            // The first returned object is read dynamically. If it has no member
                            // named updatedrecordid, the access throws and the per-record catch
                            // logs the record.
                            dynamic response = result.First();
                            long updatedRecordId = 0;
                            if (response.updatedrecordid != null)
                            {
                                updatedRecordId = Convert.ToInt64(response.updatedrecordid);
                            }

                            // Zero or negative ids are treated as "not updated". For example, two
                            // records both returning id 57 give successCount 2 but one id.
                            if (updatedRecordId > 0)
                            {
                                successCount++;
                                updatedRecordIdsHashSet.Add(updatedRecordId);
                                Log.Information($"Successfully updated record {recordCounter}: ID={updatedRecordId} with Doctor {assignedDoctorId} ({assignedDesignation})");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs the code and ticket with the exception and moves to the next
                        // record; nothing is rethrown here.
                        Log.Error(ex, $"Error processing record {recordCounter} for employee {hospitalRecord.EmployeeCode}, Ticket: {hospitalRecord.TicketNumber}");
                    }
                }

                // The logged counter is where the next batch would start only if the database
                // query above returns the same last index.
                Log.Information($"Completed processing. Updated {successCount} records. Final Central Doctor index: {centralDoctorCounter}");
            }
            catch (Exception ex)
            {
                // Reached for setup failures such as the employee or doctor queries failing or no
                // central doctors. Rethrowing means the caller gets no partial result, even for
                // work done before the failure.
                Log.Error(ex, "Fatal error in InsertHospitalRecordDetailFromSearchScreenNew");
                throw;
            }

            // Ids such as 57 and 58 become "57,58", and no updates give an empty string; the order
            // follows HashSet enumeration.
            string updatedRecordIds = string.Join(",", updatedRecordIdsHashSet);
            var updatedRecordIdsList = updatedRecordIdsHashSet.ToList();

            return (successCount, updatedRecordIds, updatedRecordIdsList);
        }
    }
}
