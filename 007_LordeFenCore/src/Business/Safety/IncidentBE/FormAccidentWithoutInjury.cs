/*
 * Holds an accident form without injury. It uses the timing, place, shift, flag, title, activity
 * and owner and audit id fields that FormAccidentWithInjury also has, but none of that form's
 * casualty counts, cause, extent, substance or witness fields. Every member starts at its type
 * default, with the three dates at DateTime.MinValue until set.
 */
using System;

namespace LordeFen.Core.Business.Safety.IncidentBE
{
    public class FormAccidentWithoutInjury
    {
        public System.Int64 Id
        {
            get;
            set;
        }
        /// <summary>
        /// As in the injury form, the time is text held apart from AccidentDate.
        /// </summary>
        public string AccidentTime
        {
            get;
            set;
        }
      
        public DateTime AccidentToDate
        {
            get;set;
        }
        public DateTime AccidentFromDate
        {
            get; set;
        }
        public DateTime AccidentDate
        {
            get;
            set;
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

        public string ActivityWAccident { get; set; }
    }
}
