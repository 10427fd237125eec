/*
 * Gathers everything recorded to stop an incident happening again. The parent PreventOccurrence
 * holds the horizontal-deployment text, three selected ids and child lists. The lists hold
 * preventive measures (standardised documents with version and date), the team trained, and
 * responsible people with targets and status. There is also a dynamic document list and a
 * SelectListItem list for picking a document standard. Each child class carries its own order
 * index, obsolete flag and audit fields. The child rows point back to the parent through an id
 * field. IncidentDocStandard supplies the code and title pairs that a document-standard drop-down
 * can be built from.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class PreventOccurrence
    {
        public int Id { get; set; }
        public int IncidentId { get; set; }
        /// <summary>
        /// Held beside Id as a separate int. Nothing in this class ties the two together.
        /// </summary>
        public int FormIDForSave { get; set; }
        public string IncidentNo { get; set; }
        public string FeasibleHorizontalDeployment { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// These three ids sit next to the three lists below. The class does not check that an id
        /// matches any row in a list.
        /// </summary>
        public int PreventiveMeasuresId { get; set; }
        public int PreventOccurrenceTeamId { get; set; }
        public int PreventOccurrenceResponsibleId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        /// <summary>
        /// None of the lists is created by the class, so each is null until assigned.
        /// </summary>
        public List<PreventiveMeasures> lPreventiveMeasuresList { get; set; }
        public List<PreventOccurrenceTeam> lPreventOccurrenceTeamList { get; set; }
        public List<PreventOccurrenceResponsible> lPreventOccurrenceResponsibleList { get; set; }
        /// <summary>
        /// Typed dynamic, unlike the three typed lists above. Whatever is placed here, for example
        /// PreventOccurrenceDocuments rows, is not checked by the compiler.
        /// </summary>
        public dynamic lPreventOccurrenceDocumentsList { get; set; }
        /// <summary>
        /// SelectListItem is the ASP.NET Core MVC drop-down item type, so this is display data for
        /// a picker and not stored rows.
        /// </summary>
        public List<SelectListItem> DocStandard { get; set; }
    }
    /// <summary>
    /// One preventive measure row: a standardised document reference with name, number, version, a
    /// date and remarks.
    /// </summary>
    public class PreventiveMeasures
    {
        public int Id { get; set; }
        /// <summary>
        /// Links the row to its parent PreventOccurrence. The field is spelled PreventOccurenceId
        /// here and in the team and responsible classes, but PreventOccurrenceId in
        /// PreventOccurrenceDocuments. Any name-based mapping must use each exact spelling.
        /// </summary>
        public int PreventOccurenceId { get; set; }
        public string DoctorStandardised { get; set; }
        public string DoctorName { get; set; }
        public string DoctorNo { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Date is a DateTime and Dates is free text. The two are set separately, and nothing
        /// converts one into the other.
        /// </summary>
        public DateTime Date { get; set; }
        public string Dates { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Nullable, so a row can be saved with no position. Code that sorts by it must decide
        /// where null rows go.
        /// </summary>
        public int? OrderIndex { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
    /// <summary>
    /// One trained person for the prevention step. It is either an employee with id, code, names,
    /// company and department, or a person named only in OtherEmployeeName.
    /// </summary>
    public class PreventOccurrenceTeam
    {
        public int Id { get; set; }
        public int PreventOccurenceId { get; set; }
        /// <summary>
        /// Nullable because a person named in OtherEmployeeName may have no employee id.
        /// </summary>
        public long? TrainedEmployeeId { get; set; }
        public string TrainedEmployeeCode { get; set; }
        public string TrainedEmployeeName { get; set; }
        /// <summary>
        /// First and last name are held separately from TrainedEmployeeName, and nothing here
        /// builds one from the others.
        /// </summary>
        public string TrainedEmployeeFName { get; set; }
        public string TrainedEmployeeLName { get; set; }
        public int TrainedEmployeeCompanyId { get; set; }
        public string TrainedEmployeeCompanyName { get; set; }
        public int TrainedEmployeeDepartmentId { get; set; }
        public string TrainedEmployeeDepartmentName { get; set; }
        public string OtherEmployeeName { get; set; }
        public int? OrderIndex { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
    /// <summary>
    /// One responsible-person row: the department and company, the employee, a target date and a
    /// status, each id paired with its display text.
    /// </summary>
    public class PreventOccurrenceResponsible
    {
        public int Id { get; set; }
        public int PreventOccurenceId { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public long ResponsibleEmployeeId { get; set; }
        public string ResponsibleEmployeeCode { get; set; }
        public string ResponsibleEmployeeName { get; set; }
        /// <summary>
        /// Non-nullable, so an unset target is DateTime.MinValue.
        /// </summary>
        public DateTime TargetDate { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public int? OrderIndex { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
    /// <summary>
    /// One uploaded file for a prevention step, with a numeric Type and audit fields.
    /// </summary>
    public class PreventOccurrenceDocuments
    {
        public int Id { get; set; }
        public int PreventOccurrenceId { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// A plain int. The class gives no meaning to its values.
        /// </summary>
        public int Type { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
    /// <summary>
    /// One code and title pair for a document standard, the kind of item DocStandard drop-downs can
    /// list.
    /// </summary>
    public class IncidentDocStandard
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int? OrderIndex { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
