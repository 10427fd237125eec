/*
 * Holds the state for a Razor Page that updates an injury entry of an incident report. The state
 * includes permission flags, panel flags, many dropdown option lists, hidden-field values,
 * employee and reference details, and the list of form fields for the injury module. The class has
 * no logic of its own: an empty constructor and auto-properties, plus three nested types. One
 * nested type is a tree-shaped dropdown item, one is a compact employee record, and one describes
 * a single configurable form field with its own options.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.SignalR;
using LordeFen.Core.Common;
using LordeFen.Core.Common.AuthData;
using LordeFen.Core.Enums;
using LordeFen.Core.Models;
using LordeFen.Core.Repositories;
using LordeFen.Core.Validations;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing
{
    public class UpdateModel : PageModel
    {
        /// <summary>
        /// The constructor assigns nothing, so every property starts at its type's default: null
        /// for references and lists, false for flags, and 0 for ids such as EmployeeId or PlantId.
        /// </summary>
        public UpdateModel()
        {
        }

        public IncidentReportData IncidentReportListData { get; set; }
        /// <summary>
        /// These action flags, like the panel flags below, are plain auto-properties that start as
        /// false.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowReport { get; set; }
        public bool AllowCancel { get; set; }
        public bool HasPostVictimPanel { get; set; }
        public bool HasPostInjuryRiskPanel { get; set; }
        public bool HasPostInjuredPersonPanel { get; set; }
        public bool IsBiologicalEmployee { get; set; }
        public bool IsFIRCreated { get; set; }

        public string? ScreenName { get; set; }

        public DetailUpdateRequest? DetailUpdateRequest { get; set; }


        public List<SelectListItem>? EmployeeDropDownData { get; set; }

        public List<SelectListItem>? BodyPartDropDownData { get; set; }

        public List<SelectListItem>? InjuryTypeDropDownData { get; set; }

        public List<SelectListItem>? CauseofInjuryDropDownData { get; set; }

        public List<SelectListItem>? PrimaryRootCauseDropDownData { get; set; }

        public List<SelectListItem>? ProtectionFromInjuryDropDownData { get; set; }

        public List<SelectListItem>? TreatmentPathForExtInjuredPersonDropDownData { get; set; }
        public List<SelectListItem>? TreatmentPathForInjuredPersonDropDownData { get; set; }

        public List<SelectListItem>? TreatmentPathForBiologicalEmployeeDropDownData { get; set; }

        public List<SelectListItem>? ConditionOfBiologicalEmployeeDropDownData { get; set; }

        public List<SelectListItem>? BodySystemAffectedDropDownData { get; set; }

        public List<SelectListItem>? WorkRestrictionDropDownData { get; set; }

        public List<SelectListItem>? RTWDropDownData { get; set; }
        public List<SelectListItem>? AccidentAnalysisTypeDropDownData { get; set; }
        public List<SelectListItem>? DepartmentDropDownData { get; set; }

        public List<SelectListItem>? ExtInjuredTreatmentLocationDropDownData { get; set; }
        public List<SelectListItem>? OtherTreatmentLocationDropDownData { get; set; }

        public List<SelectListItem>? WitnessDropDownData { get; set; }

        /// <summary>
        /// This is the only string property given an initializer, so it reads as an empty string
        /// rather than null until it is assigned.
        /// </summary>
        public string DetailHiddenField { get; set; } = string.Empty;
        public string? SourceIdHiddenField { get; set; }
        public bool IsOther { get; set; }
        public string? ReferenceCode { get; set; }
        public long ReferenceOtherId { get; set; }
        public string? ReferenceName { get; set; }
        public string? SMCFName { get; set; }
        public List<IncidentReportPanel> IncidentReportPanelData { get; set; }
        public long EmployeeId { get; set; }
        public long ProfileLocationId { get; set; }
        public EmployeeDataItem? EmployeeData { get; set; }
        public string? EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public long PlantId { get; set; }
        public string? IsMailSend { get; set; }

        /// <summary>
        /// Unlike the other option lists, this one uses DropdownItem rather than SelectListItem, so
        /// an entry can carry nested child entries.
        /// </summary>
        public List<DropdownItem> SiteDropDownData { get; set; }
        public DateTime? IncidentDateTime { get; set; }
        public long InjuryConfirmedById { get; set; }
        public string? InjuryConfirmedByName { get; set; }
        public string? InjuryConfirmedMailId { get; set; }
        public List<SelectListItem>? ActionTakenForInjuredPersonDropDownData { get; set; }
        public List<SelectListItem>? WorkStatusBiologicalEmployeeDropDownData { get; set; }
        public List<SelectListItem>? TreatmentStatementRemarkDropDownData { get; set; }
        public List<SelectListItem>? CategoryOfInjuryAfterTreatmentDropDownData { get; set; }
        public List<SelectListItem>? ReasonForReferDropDownData { get; set; }
        /// <summary>
        /// Recursive label/value node: Children holds more DropdownItem objects, so a list of these
        /// can form a tree of any depth. Children stays null on a node unless it is set.
        /// </summary>
        public class DropdownItem
        {
            public string Label { get; set; }
            public string Value { get; set; }
            public List<DropdownItem> Children { get; set; }
        }

        /// <summary>
        /// A small id/code/name record, used as the type of the EmployeeData property.
        /// </summary>
        public class EmployeeDataItem
        {
            public long Id { get; set; }
            public string? EmployeeCode { get; set; }
            public string? Name { get; set; }
        }


        // For Injury Module

        public List<InjuryListingData>? InjuryListingDataList { get; set; }

        /// <summary>
        /// Describes one form field of the injury module, including its mandatory flag, the stored
        /// response text and its own option list in ddlFieldList. Id and FieldListId differ in
        /// type: Id is an int and FieldListId is a string.
        /// </summary>
        public class InjuryListingData
        {
            public int Id { get; set; }
            public int FieldTypeId { get; set; }
            public string? FieldGroup { get; set; }
            public string? FieldRemark { get; set; }
            public int MasterFieldList { get; set; }
            public string? FieldListText { get; set; }
            public string? FieldListId { get; set; }
            public bool IsFieldMandatory { get; set; }
            public string? IncidentFieldResponse { get; set; }
            public List<SelectListItem>? ddlFieldList { get; set; }

            /// <summary>
            /// SubSeq, ParentSeq and Seq are plain ints. Nothing in this class links them or
            /// enforces an order among them.
            /// </summary>
            public int SubSeq { get; set; }
            public int ParentSeq { get; set; }

            public int Seq { get; set; }
        }

    }


}
