/*
 * Server-side helpers for the prevent-occurrence part of an initial incident report. They offer an
 * employee lookup by code and a save routine that turns a posted JSON array into a header plus one
 * kind of detail list. SaveDetails reads the header from array index 0. By the header's
 * FormIDForSave it builds preventive measures (1), team members (2) or responsibles (3) from
 * indexes 1 and 2. It then appends obsolete-marked copies of stored rows that were not posted
 * again, and writes through PreventOccurrenceDB. Org, user and store location come from
 * SecuritySession.UserProfile, not from the posted data, and each data-access property read builds
 * a fresh object from the shared connection options.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Infrastructure.Application.SearchDA;
using Serilog;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.PreventOccurrence
{
    /// <summary>
    /// Holds only the connection options. Every other member reads them or the session profile, so
    /// an instance carries no per-request data of its own.
    /// </summary>
    public class CommonPreventOccurrence
    {
        /// <summary>
        /// Set once in the constructor and handed to every data-access object this class creates.
        /// </summary>
        public IOptions<LordeFen.Core.ConnectionStrings> strConnectionString { get;  }
        public CommonPreventOccurrence(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn from the stored options on each read, so two reads give two separate
        /// objects.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Same pattern as clConnObj: each use in SaveDetails gets a new PreventOccurrenceDB, so
        /// the list reads and the writes there go through separate instances.
        /// </summary>
        private LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA.PreventOccurrenceDB _PreventOccurrenceDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA.PreventOccurrenceDB(strConnectionString);
            }
        }

        /// <summary>
        /// Looks up one employee by code within the user's org and location and returns a filled
        /// EmployeeSearch typed as object. A null or empty code gives EmployeeId 0 and an empty
        /// code without a query. No match clears EmployeeCode, as in the blank-input case. A match
        /// copies fields from the first row. On an exception the partly filled object is returned
        /// after logging.
        /// </summary>
        public async Task<object> EmployeeByCode(string cFTLeaderName)
        {
            List<EmployeeSearch> EmployeeSearchList = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();

            try
            {
                if (cFTLeaderName == null || cFTLeaderName == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB _EmployeeSearchDB = new LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = cFTLeaderName.ToString();
                    // The search is scoped to the session's org and location; the location is
                    // overwritten below by the employee's own location when a row is found.
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;

                    EmployeeSearchList = await _EmployeeSearchDB.GetEmployeeDetails(EmployeeSearchData);
                    // A null result and an empty list both count as no match.
                    if (EmployeeSearchList != null && EmployeeSearchList.Count > 0)
                    {
                        // Only the first row is used when several employees match the code.
                        EmployeeSearchData.EmployeeName = EmployeeSearchList[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeSearchList[0].Id;
                        EmployeeSearchData.EmployeeCompanyId = EmployeeSearchList[0].EmployeeCompanyId;
                        EmployeeSearchData.DepartmentId = EmployeeSearchList[0].DepartmentId;
                        EmployeeSearchData.EmployeeLocationId = EmployeeSearchList[0].EmployeeLocationId;
                        // Double quotes in the department name become #quot; through
                        // ReplaceSpecialChar. A null DepartmentName makes Replace throw; the catch
                        // below logs it, and the fields already copied stay on the returned
                        // object.
                        EmployeeSearchData.DepartmentName = ReplaceSpecialChar(EmployeeSearchList[0].DepartmentName);
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; the caller gets whatever EmployeeSearchData
                // held at that point.
                Log.Error(ex, ex.Message);
            }

            return EmployeeSearchData;
        }
        /// <summary>
        /// Replaces each double quote with the text #quot; and changes no other character. Example:
        /// A"B becomes A#quot;B.
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            str = str.Replace("\"", "#quot;");
            return str;
        }        
        /// <summary>
        /// Saves one form of the prevent-occurrence data and returns a header id. That is the
        /// posted Id when above zero, otherwise the id from the header add. It returns 0 when
        /// nothing was added or any exception reached the outer catch. formData is turned into text
        /// with ToString and parsed as a JSON array: index 0 holds header rows, and indexes 1 and 2
        /// hold the rows for the chosen form.
        /// </summary>
        internal async Task<int> SaveDetails(object formData)
        {
            int iReturn;
            int PreventOccurrenceId;
            PreventiveMeasures PreventiveMeasures;
            PreventOccurrenceTeam PreventOccurrenceTeam;
            PreventOccurrenceResponsible PreventOccurrenceResponsible;
            List<PreventiveMeasures> oldPreventiveMeasuresListAll;
            List<PreventiveMeasures> notfoundPreventiveMeasuresList;
            List<PreventOccurrenceTeam> oldPreventOccurrenceTeamListAll;
            List<PreventOccurrenceTeam> notfoundPreventOccurrenceTeamList;
            List<PreventOccurrenceResponsible> oldPreventOccurrenceResponsibleListAll;
            List<PreventOccurrenceResponsible> notfoundPreventOccurrenceResponsibleList;

            try
            {
                // formData.ToString() must yield JSON text. The result is used as a dynamic array,
                // so a bad index or conversion shows up only at run time and ends in the outer
                // catch, returning 0.
                dynamic formDataValues = JsonConvert.DeserializeObject(formData.ToString());

                LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence PreventOccurrence = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.PreventOccurrence();
                // These session values are read once here and passed to every data-access call
                // below; the entity fields set in the loops read the profile again.
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // Every row at index 0 overwrites the same header fields, so with several rows the
                // last one wins. The session org, store location and user are used whatever was
                // posted.
                foreach (var formDataObj in formDataValues[0])
                {
                    // An empty HiddenId leaves Id as the new object holds it. The branches below
                    // treat Id 0 as a new header and Id above 0 as an existing one.
                    if (!string.IsNullOrEmpty(formDataObj.HiddenId.ToString()))
                    {
                        PreventOccurrence.Id = formDataObj.HiddenId;
                    }                        
                    PreventOccurrence.IncidentId = formDataObj.IncidentId;
                    PreventOccurrence.FormIDForSave = formDataObj.FormIDForSave;                        
                    PreventOccurrence.OrgId = SecuritySession.UserProfile.OrgId;
                    PreventOccurrence.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    PreventOccurrence.IsObsolete = false;
                    PreventOccurrence.CreatedUserId = SecuritySession.UserProfile.UserId;
                    PreventOccurrence.CreatedDateTime = DateTime.Now;
                }

                // Form 1 handles preventive measures: index 2 supplies
                // FeasibleHorizontalDeployment and index 1 the measure rows.
                if (PreventOccurrence.FormIDForSave == 1)
                {
                    // If index 2 has several rows, only the last value is kept.
                    foreach (var dataDetails in formDataValues[2])
                    {
                        PreventOccurrence.FeasibleHorizontalDeployment = dataDetails.FeasibleHorizontalDeployment;
                    }

                    foreach (var PreventHorizontalRisk in formDataValues[1])
                    {
                        PreventiveMeasures = new PreventiveMeasures();

                        // A blank PreventiveMeasuresId marks a new row; its Id keeps the default
                        // and is left out of the obsolete comparison below.
                        if (!string.IsNullOrEmpty(PreventHorizontalRisk.PreventiveMeasuresId.ToString()))
                        {
                            PreventiveMeasures.Id = PreventHorizontalRisk.PreventiveMeasuresId;
                        }
                        // Each posted value is converted to the property's type by the dynamic
                        // assignment; a value that cannot convert throws and ends in the outer
                        // catch.
                        PreventiveMeasures.DoctorStandardised = PreventHorizontalRisk.DoctorStandardised;
                        PreventiveMeasures.DoctorName = PreventHorizontalRisk.DoctorName;
                        PreventiveMeasures.DoctorNo = PreventHorizontalRisk.DoctorNo;
                        PreventiveMeasures.Version = PreventHorizontalRisk.Version;
                        // A blank date is stored as 1 January 1900 rather than null. The text
                        // 01/01/1900 reads the same under day-first or month-first cultures.
                        PreventiveMeasures.Date = PreventHorizontalRisk.Date == "" ? Convert.ToDateTime("01/01/1900") : PreventHorizontalRisk.Date;
                        PreventiveMeasures.Remarks = PreventHorizontalRisk.Remarks;
                        // A blank OrderIndex becomes null rather than failing conversion.
                        PreventiveMeasures.OrderIndex = PreventHorizontalRisk.OrderIndex == "" ? null : PreventHorizontalRisk.OrderIndex;
                        PreventiveMeasures.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        PreventiveMeasures.IsObsolete = false;
                        PreventiveMeasures.CreatedUserId = SecuritySession.UserProfile.UserId;
                        PreventiveMeasures.CreatedDateTime = DateTime.Now;

                        if (PreventOccurrence.lPreventiveMeasuresList == null)
                        {
                            PreventOccurrence.lPreventiveMeasuresList = new List<PreventiveMeasures>();
                        }

                        //Add
                        PreventOccurrence.lPreventiveMeasuresList.Add(PreventiveMeasures);
                    }

                    //Obsolete
                    oldPreventiveMeasuresListAll = await _PreventOccurrenceDB.PreventiveMeasuresGetAllList(PreventOccurrence, OrgId);
                    // Stored rows whose Id matches no posted non-zero Id are the rows no longer on
                    // the form. Example: stored 5, 6, 7 and posted 5, 0, 7 leaves 6. The posted 0
                    // is a new row and is filtered out so it cannot match anything.
                    notfoundPreventiveMeasuresList = oldPreventiveMeasuresListAll.Where(original =>
                                                !PreventOccurrence.lPreventiveMeasuresList.Where(e => e.Id != 0).Any(current => current.Id == original.Id)).ToList();

                    // Each such row is copied back into the same list with IsObsolete true, so the
                    // one list passed to PreventiveMeasuresAdd carries both current rows and rows
                    // to retire.
                    foreach (var row in notfoundPreventiveMeasuresList)
                    {
                        PreventiveMeasures = new PreventiveMeasures();
                        if (!string.IsNullOrEmpty(row.Id.ToString()))
                        {
                            PreventiveMeasures.Id = row.Id;
                        }
                        // The obsolete copy keeps the stored field values; only store location,
                        // creating user and time come from the current session.
                        PreventiveMeasures.DoctorStandardised = row.DoctorStandardised;
                        PreventiveMeasures.DoctorName = row.DoctorName;
                        PreventiveMeasures.DoctorNo = row.DoctorNo;
                        PreventiveMeasures.Version = row.Version;
                        PreventiveMeasures.Date = row.Date;
                        PreventiveMeasures.Remarks = row.Remarks;
                        PreventiveMeasures.OrderIndex = row.OrderIndex;
                        PreventiveMeasures.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        PreventiveMeasures.IsObsolete = true;
                        PreventiveMeasures.CreatedUserId = SecuritySession.UserProfile.UserId;
                        PreventiveMeasures.CreatedDateTime = DateTime.Now;

                        if (PreventOccurrence.lPreventiveMeasuresList == null)
                        {
                            PreventOccurrence.lPreventiveMeasuresList = new List<PreventiveMeasures>();
                        }
                        //Obsolete
                        PreventOccurrence.lPreventiveMeasuresList.Add(PreventiveMeasures);
                    }
                }

                // Form 2 handles the team, and its rows come from index 2, not index 1 as in forms
                // 1 and 3.
                if (PreventOccurrence.FormIDForSave == 2)
                {
                    foreach (var PreventOccurrenceTeams in formDataValues[2])
                    {
                        PreventOccurrenceTeam = new PreventOccurrenceTeam();

                        if (!string.IsNullOrEmpty(PreventOccurrenceTeams.Id.ToString()))
                        {
                            PreventOccurrenceTeam.Id = PreventOccurrenceTeams.Id;
                        }
                        PreventOccurrenceTeam.OtherEmployeeName = PreventOccurrenceTeams.OtherEmployeeName == "" ? "" : PreventOccurrenceTeams.OtherEmployeeName;
                        // A TrainedEmployeeId of 0 or less is stored as null, and a blank
                        // OrderIndex also becomes null.
                        PreventOccurrenceTeam.TrainedEmployeeId = PreventOccurrenceTeams.TrainedEmployeeId > 0 ? PreventOccurrenceTeams.TrainedEmployeeId : null;
                        PreventOccurrenceTeam.OrderIndex = PreventOccurrenceTeams.OrderIndex == "" ? null : PreventOccurrenceTeams.OrderIndex;
                        PreventOccurrenceTeam.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        PreventOccurrenceTeam.IsObsolete = false;
                        PreventOccurrenceTeam.CreatedUserId = SecuritySession.UserProfile.UserId;
                        PreventOccurrenceTeam.CreatedDateTime = DateTime.Now;

                        if (PreventOccurrence.lPreventOccurrenceTeamList == null)
                        {
                            PreventOccurrence.lPreventOccurrenceTeamList = new List<PreventOccurrenceTeam>();
                        }

                        //Add
                        PreventOccurrence.lPreventOccurrenceTeamList.Add(PreventOccurrenceTeam);
                    }

                    //Obsolete
                    oldPreventOccurrenceTeamListAll = await _PreventOccurrenceDB.PreventOccurrenceTeamGet(PreventOccurrence, OrgId);
                    // Same obsolete comparison as for the measures, keyed on team row Id: stored
                    // teams absent from the posted non-zero Ids are appended below as obsolete.
                    notfoundPreventOccurrenceTeamList = oldPreventOccurrenceTeamListAll.Where(original =>
                                                !PreventOccurrence.lPreventOccurrenceTeamList.Where(e => e.Id != 0).Any(current => current.Id == original.Id)).ToList();

                    foreach (var row in notfoundPreventOccurrenceTeamList)
                    {
                        PreventOccurrenceTeam = new PreventOccurrenceTeam();
                        if (!string.IsNullOrEmpty(row.Id.ToString()))
                        {
                            PreventOccurrenceTeam.Id = row.Id;
                        }
                        PreventOccurrenceTeam.OtherEmployeeName = row.OtherEmployeeName;
                        PreventOccurrenceTeam.TrainedEmployeeId = row.TrainedEmployeeId;
                        PreventOccurrenceTeam.OrderIndex = row.OrderIndex;
                        PreventOccurrenceTeam.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        PreventOccurrenceTeam.IsObsolete = true;
                        PreventOccurrenceTeam.CreatedUserId = SecuritySession.UserProfile.UserId;
                        PreventOccurrenceTeam.CreatedDateTime = DateTime.Now;

                        if (PreventOccurrence.lPreventOccurrenceTeamList == null)
                        {
                            PreventOccurrence.lPreventOccurrenceTeamList = new List<PreventOccurrenceTeam>();
                        }
                        //Obsolete
                        PreventOccurrence.lPreventOccurrenceTeamList.Add(PreventOccurrenceTeam);
                    }
                }

                // Form 3 handles responsibles. As in form 1, index 2 supplies
                // FeasibleHorizontalDeployment and index 1 the rows.
                if (PreventOccurrence.FormIDForSave == 3)
                {
                    foreach (var dataDetails in formDataValues[2])
                    {
                        PreventOccurrence.FeasibleHorizontalDeployment = dataDetails.FeasibleHorizontalDeployment;
                    }

                    foreach (var PreventOccurrenceResponsibles in formDataValues[1])
                    {
                        PreventOccurrenceResponsible = new PreventOccurrenceResponsible();

                        if (!string.IsNullOrEmpty(PreventOccurrenceResponsibles.Id.ToString()))
                        {
                            PreventOccurrenceResponsible.Id = PreventOccurrenceResponsibles.Id;
                        }
                        // Non-positive employee ids become null, while blank company, department
                        // and status become 0. The department is read from the posted member
                        // DeparmentId as spelled there.
                        PreventOccurrenceResponsible.ResponsibleEmployeeId = PreventOccurrenceResponsibles.ResponsibleEmployeeId > 0 ? PreventOccurrenceResponsibles.ResponsibleEmployeeId : null;
                        PreventOccurrenceResponsible.CompanyId = PreventOccurrenceResponsibles.CompanyId == "" ? 0 : PreventOccurrenceResponsibles.CompanyId;
                        PreventOccurrenceResponsible.DepartmentId = PreventOccurrenceResponsibles.DeparmentId == "" ? 0 : PreventOccurrenceResponsibles.DeparmentId;
                        PreventOccurrenceResponsible.StatusId = PreventOccurrenceResponsibles.StatusId == "" ? 0 : PreventOccurrenceResponsibles.StatusId;
                        // A blank target date becomes 1 January 1900. Other text goes through
                        // Convert.ToDateTime, which parses by the current culture's date format.
                        PreventOccurrenceResponsible.TargetDate = PreventOccurrenceResponsibles.TargetDate == "" ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(PreventOccurrenceResponsibles.TargetDate);
                        PreventOccurrenceResponsible.OrderIndex = PreventOccurrenceResponsibles.OrderIndex == "" ? null : PreventOccurrenceResponsibles.OrderIndex;
                        PreventOccurrenceResponsible.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        PreventOccurrenceResponsible.IsObsolete = false;
                        PreventOccurrenceResponsible.CreatedUserId = SecuritySession.UserProfile.UserId;
                        PreventOccurrenceResponsible.CreatedDateTime = DateTime.Now;

                        if (PreventOccurrence.lPreventOccurrenceResponsibleList == null)
                        {
                            PreventOccurrence.lPreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>();
                        }

                        //Add
                        PreventOccurrence.lPreventOccurrenceResponsibleList.Add(PreventOccurrenceResponsible);
                    }

                    //Obsolete
                    oldPreventOccurrenceResponsibleListAll = await _PreventOccurrenceDB.PreventOccurrenceResponsibleGet(PreventOccurrence, OrgId);
                    // Stored responsibles missing from the posted non-zero Ids are appended below
                    // with IsObsolete true, as for the other two lists.
                    notfoundPreventOccurrenceResponsibleList = oldPreventOccurrenceResponsibleListAll.Where(original =>
                                                !PreventOccurrence.lPreventOccurrenceResponsibleList.Where(e => e.Id != 0).Any(current => current.Id == original.Id)).ToList();

                    foreach (var row in notfoundPreventOccurrenceResponsibleList)
                    {
                        PreventOccurrenceResponsible = new PreventOccurrenceResponsible();
                        if (!string.IsNullOrEmpty(row.Id.ToString()))
                        {
                            PreventOccurrenceResponsible.Id = row.Id;
                        }
                        PreventOccurrenceResponsible.ResponsibleEmployeeId = row.ResponsibleEmployeeId;
                        PreventOccurrenceResponsible.CompanyId = row.CompanyId;
                        PreventOccurrenceResponsible.DepartmentId = row.DepartmentId;
                        PreventOccurrenceResponsible.StatusId = row.StatusId;
                        PreventOccurrenceResponsible.TargetDate = row.TargetDate;
                        PreventOccurrenceResponsible.OrderIndex = row.OrderIndex;
                        PreventOccurrenceResponsible.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        PreventOccurrenceResponsible.IsObsolete = true;
                        PreventOccurrenceResponsible.CreatedUserId = SecuritySession.UserProfile.UserId;
                        PreventOccurrenceResponsible.CreatedDateTime = DateTime.Now;

                        if (PreventOccurrence.lPreventOccurrenceResponsibleList == null)
                        {
                            PreventOccurrence.lPreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>();
                        }
                        //Obsolete
                        PreventOccurrence.lPreventOccurrenceResponsibleList.Add(PreventOccurrenceResponsible);
                    }
                }

                // Only form 1 adds the header here. For every other form PreventOccurrenceId stays
                // 0 and control goes to the else branch.
                PreventOccurrenceId = 0;
                if (PreventOccurrence.FormIDForSave == 1)
                {
                    PreventOccurrenceId = await _PreventOccurrenceDB.PreventOccurrenceAdd(PreventOccurrence, OrgId, UserId, StoreLocationId);
                }

                // For form 1, an add result above zero leads to the measures write: against the
                // returned id for a new header, or the posted Id for an existing one. If the add
                // returns 0 or less, the else branch matches none of forms 2 to 4 and no measures
                // are written.
                if (PreventOccurrenceId > 0)
                {
                    if (PreventOccurrence.Id == 0)
                    {
                        iReturn = await _PreventOccurrenceDB.PreventiveMeasuresAdd(PreventOccurrenceId, PreventOccurrence.lPreventiveMeasuresList, OrgId, UserId, StoreLocationId);
                    }
                    else
                    {
                        iReturn = await _PreventOccurrenceDB.PreventiveMeasuresAdd(PreventOccurrence.Id, PreventOccurrence.lPreventiveMeasuresList, OrgId, UserId, StoreLocationId);
                    }
                }
                else
                {
                    // Forms 2 to 4 reach here because PreventOccurrenceId is still 0.
                    if (PreventOccurrence.FormIDForSave == 2)
                    {
                        try
                        {
                            // The team list is written only against an existing header (Id above
                            // zero). A posted HiddenId that is empty skips it.
                            if (PreventOccurrence.Id > 0)
                            {
                                iReturn = await _PreventOccurrenceDB.PreventOccurrenceTeamAdd(PreventOccurrence.Id, PreventOccurrence.lPreventOccurrenceTeamList, OrgId, UserId, StoreLocationId);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                            // The inner catch logs and rethrows; the outer catch logs the same
                            // exception again and turns it into a return of 0.
                            throw;
                        }
                    }
                    else if (PreventOccurrence.FormIDForSave == 3)
                    {
                        try
                        {
                            if (PreventOccurrence.Id > 0)
                            {
                                iReturn = await _PreventOccurrenceDB.PreventOccurrenceResponsibleAdd(PreventOccurrence.Id, PreventOccurrence.lPreventOccurrenceResponsibleList, OrgId, UserId, StoreLocationId);
                            }

                            // For an existing header, form 3 writes the responsibles first and the
                            // header afterwards. For a new header, the responsibles attach to the
                            // id returned by the header add. The header write also stores the
                            // FeasibleHorizontalDeployment value read from index 2.
                            PreventOccurrenceId = await _PreventOccurrenceDB.PreventOccurrenceAdd(PreventOccurrence, OrgId, UserId, StoreLocationId);

                            if (PreventOccurrence.Id == 0 && PreventOccurrenceId > 0)
                            {
                                iReturn = await _PreventOccurrenceDB.PreventOccurrenceResponsibleAdd(PreventOccurrenceId, PreventOccurrence.lPreventOccurrenceResponsibleList, OrgId, UserId, StoreLocationId);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                            throw;
                        }
                    }
                    else if (PreventOccurrence.FormIDForSave == 4)
                    {
                        // Form 4 adds no header and writes preventive measures only against an
                        // existing header, with Id above zero.
                        try
                        {
                            if (PreventOccurrence.Id > 0)
                            {
                                iReturn = await _PreventOccurrenceDB.PreventiveMeasuresAdd(PreventOccurrence.Id, PreventOccurrence.lPreventiveMeasuresList, OrgId, UserId, StoreLocationId);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                            throw;
                        }
                    }
                }

                // The audit entry is written only when the session has a SessionId. It runs after
                // the saves, so a write that throws skips it.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    if (PreventOccurrence.Id == 0)
                    {
                        // A new header is audited as Save with the id from the add. That id is 0
                        // for forms 2 and 4, which add no header.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 7, "Save", 0, "Id-" + PreventOccurrenceId.ToString() + ", IncidentId-" + PreventOccurrence.IncidentId, 3, 2023, false, false, null);
                    }
                    else
                    {
                        // An existing header is audited as Update with the posted Id.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 7, "Update", 0, "Id-" + PreventOccurrence.Id.ToString() + ", IncidentId-" + PreventOccurrence.IncidentId, 3, 2023, false, false, null);
                    }
                }

                // The posted Id takes priority. Otherwise the result is the id from the header
                // add, or 0 when none ran or it returned 0.
                if (PreventOccurrence.Id > 0)
                {
                    return PreventOccurrence.Id;
                }
                else
                {
                    return PreventOccurrenceId;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as 0: those rethrown above, and those from
                // the list reads or the audit call. That is the same value a save of a new header
                // returns when it added nothing.
                Log.Error(ex, ex.Message);
                return 0;
            }
        }
    }
}
