/*
 * Holds one configurable field of the injury form: its definition and saved response as read by
 * GetInjuryFormFields, plus the dropdown built for choice fields.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Safety.IncidentBE;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm
{
    public class IncidentFormGridModel
    {
            public int Id { get; set; }
            public string FieldRemark { get; set; }
            public int FieldTypeId { get; set; }
            public string FieldList { get; set; }
            public string FieldListText { get; set; }
            public bool IsFieldMandatory { get; set; }
            public string FieldGroup { get; set; }
            public int FieldOrder { get; set; }
            public string IncidentFieldResponse { get; set; }
            /// <summary>
            /// Value of the dropdown entry whose text equals IncidentFieldResponse; for example, a
            /// type 1 field answered "No" gets "2".
            /// </summary>
            public string FieldListId { get; set; }
            /// <summary>
            /// Filled only for FieldTypeId 1 or 2 and left null for every other type.
            /// </summary>
            public List<SelectListItem> ddlFieldList { get; set; }
    }
}
