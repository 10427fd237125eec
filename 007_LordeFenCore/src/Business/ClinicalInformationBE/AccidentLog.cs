/*
 * Carries one incident record between layers as a plain property bag with no behaviour. It holds
 * ids for the organisation, examination and user, the incident and reporting moments, lookup ids
 * for cause, body part, side, shift and treatment, and free-text remarks. Each moment is split
 * into a DateTime date and a separate string time, so any code that needs one combined value must
 * join the two itself.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class AccidentLog
    {
        public long Id { get; set; }
        public int OrgId { get; set; }
        public long ExaminationId { get; set; }
        public string IncidentTime { get; set; }
        public DateTime IncidentDate { get; set; }

        public string ReportingTime { get; set; }
        public DateTime ReportingDate { get; set; }

        public string PlaceofIncident { get; set; }
        public string IncidentRemark { get; set; }
        /// <summary>
        /// Open-ended name/value map with object values, so consumers must cast each entry; it
        /// stays null unless a caller assigns it.
        /// </summary>
        public Dictionary<string, object> KeyValuePairs { get; set; }
        public string NatureAndExtant { get; set; }
        public string TreatmentRemark { get; set; }

        public int TransportationToOhcId { get; set; }
        public int TransportationFromOhcId { get; set; }
        public bool IsPPEUsed { get; set; }

        public bool IsAvoidedByPPE { get; set; }
        public int CauseId { get; set; }

        public int BodyPartId { get; set; }
        /// <summary>
        /// Text companion to the single BodyPartId int, letting more than one body part travel as
        /// one string; the class does not keep the two in step.
        /// </summary>
        public string BodyPartIds { get; set; }

        public int BodySideId { get; set; }
        public int IncidentTypeId { get; set; }
        public int LegalPointId { get; set; }
        public int ShiftId { get; set; }

        public int FurtherActionId { get; set; }
        public long IExaminationId { get; set; }
        public string ActivityWAccident { get; set; }
        public int TreatmentTypeId { get; set; }
        public int EmployeeCompanyid { get; set; }

        public string IncidentLogFields { get; set; } 
        public string AdditionalFields { get; set; } 
        public bool IsCustomLog { get; set; }
        public bool IsDefaultIncident { get; set; }
        public long UserId { get; set; }
    }
}
