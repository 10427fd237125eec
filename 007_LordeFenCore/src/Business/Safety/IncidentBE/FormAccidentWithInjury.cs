/*
 * Holds the fields of one accident-with-injury form as a plain mutable record. It covers timing,
 * place and shift, the explosion, fire and chemical flags, and counts of people killed and injured
 * inside and outside. It also holds cause and extent text, two witnesses, and organisation,
 * location and audit user ids. It has no behaviour, so every member keeps its type's default until
 * a caller sets it: null for strings, false for flags, zero for counts and ids, and
 * DateTime.MinValue for the three dates. TotalNoOfPersonAffected is a value of its own and is not
 * computed from the four killed and injured counts.
 */
using System;
namespace LordeFen.Core.Business.Safety.IncidentBE
{
    public class FormAccidentWithInjury
    {
        public System.Int64 Id
        {
            get; set;
        }
        /// <summary>
        /// The time is free text kept apart from AccidentDate, so no format or range is checked
        /// here.
        /// </summary>
        public string AccidentTime
        {
            get;
            set;
        }
        public DateTime AccidentDate
        {
            get;set;
        }
        /// <summary>
        /// Nothing here keeps AccidentFromDate at or before AccidentToDate, and both read
        /// DateTime.MinValue until assigned.
        /// </summary>
        public DateTime AccidentFromDate
        {
            get; set;
        }
        public DateTime AccidentToDate
        {
            get;set;
        }
        public string PlaceofIncident
        { get; set; }

        public int ShiftId
        {
            get;
            set;
        }
        public string AccidentRemark
        {
            get; set;
        }
        public bool IsExplostion
        {
            get;set;
        }
        public bool IsFire
        {
            get;
            set;
        }
        public bool IsChemical
        { get; set; }
        public int TotalNoOfPersonAffected
        {
            get;
            set;
        }
        public string CauseOfAccident
        {
            get;
            set;
        }
        public string NatureAndExtant
        {
            get; set;
        }
        public int InsideKilled
        {
            get;set;
        }
        public string AccidentType { get; set; }

        public int InsideInjured
        {
            get;
            set;
        }
        public int OutsideKilled
        {
            get; set;
        }
        public int OutsideInjured
        {
            get;set;
        }
        public string Witness1Name
        {
            get;
            set;
        }
        public string Witness1Address
        {
            get;
            set;
        }
        public string Witness2Name
        {
            get;
            set;
        }
        public string Witness2Address
        {
            get; set;
        }

        public System.Int64 CreatedUserId
        {
            get;
            set;
        }



        public System.Int64 UpdatedUserId
        {
            get;
            set;
        }

        public int OrgId { get; set; }

        public int StoreLocationId { get; set; }
        public string Title { get; set; }

        public string Substanceemitted { get; set; }

        public string ActivityWAccident { get; set; }
    }
}
