/*
 * Holds safety-incident form data and incident listings in ASP.NET Core session under
 * Safety_Incident_ keys, using SessionWrapper's JSON helpers. A getter returns null when its key
 * is missing, and assigning null deletes the key. A SafetySession must be constructed first so
 * that the shared static accessor is set.
 */
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.Safety.IncidentBE;
using System.Collections.Generic;

namespace LordeFen.SessionHelper
{
    public class SafetySession : SessionWrapper
    {
        /// <summary>
        /// Needed only for its side effect of setting SessionWrapper's static accessor; the
        /// instance itself holds no state.
        /// </summary>
        public SafetySession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {
        }
        /// <summary>
        /// Each form list is stored whole as one JSON string, so a write replaces the entire list.
        /// Appending means reading the list, adding to it and assigning the full list back.
        /// </summary>
        public static List<FormAccidentWithoutInjury> FormAccidentWithoutInjuryDatalist
        {
            get
            {
                return GetFromSession_Obj<List<FormAccidentWithoutInjury>>("Safety_Incident_FormAccidentWithoutInjuryDatalist");
            }
            set
            {
                SetInSession("Safety_Incident_FormAccidentWithoutInjuryDatalist", value);
            }
        }

        public static List<FormAccidentWithInjury> FormAccidentWithInjuryDatalist
        {
            get
            {
                return GetFromSession_Obj<List<FormAccidentWithInjury>>("Safety_Incident_FormAccidentWithInjuryDatalist");
            }
            set
            {
                SetInSession("Safety_Incident_FormAccidentWithInjuryDatalist", value);
            }
        }

        public static List<FormAccidentWithInjuryAnnexure> FormAccidentWithInjuryAnnexureDatalist
        {
            get
            {
                return GetFromSession_Obj<List<FormAccidentWithInjuryAnnexure>>("Safety_Incident_FormAccidentWithInjuryAnnexureDatalist");
            }
            set
            {
                SetInSession("Safety_Incident_FormAccidentWithInjuryAnnexureDatalist", value);
            }
        }
        /// <summary>
        /// IncidentLogList, InjuryFormList, InjuryListingList and FollowUpList share this element
        /// type but use distinct keys, so each list can be replaced without touching the others.
        /// </summary>
        public static List<IncidentListing> IncidentListing
        {
            get
            {
                return GetFromSession_Obj<List<IncidentListing>>("Safety_Incident_IncidentListing");
            }
            set
            {
                SetInSession("Safety_Incident_IncidentListing", value);
            }
        }

        /// <summary>
        /// Holds one IncidentListing rather than a list. Assigning null removes the key, and the
        /// getter then yields null again.
        /// </summary>
        public static IncidentListing IncidentListing_Back
        {
            get
            {
                return GetFromSession_Obj<IncidentListing>("Safety_Incident_IncidentListing_Back");
            }
            set
            {
                SetInSession("Safety_Incident_IncidentListing_Back", value);
            }
        }

        /// <summary>
        /// Uses a separate key from IncidentListing_Back, so setting one leaves the other's stored
        /// value in place.
        /// </summary>
        public static IncidentListing IncidentLog
        {
            get
            {
                return GetFromSession_Obj<IncidentListing>("Safety_Incident_IncidentLog");
            }
            set
            {
                SetInSession("Safety_Incident_IncidentLog", value);
            }
        }

        public static List<IncidentListing> IncidentLogList
        {
            get
            {
                return GetFromSession_Obj<List<IncidentListing>>("Safety_Incident_IncidentLogList");
            }
            set
            {
                SetInSession("Safety_Incident_IncidentLogList", value);
            }
        }

        public static List<IncidentListing> InjuryFormList
        {
            get
            {
                return GetFromSession_Obj<List<IncidentListing>>("Safety_Incident_InjuryFormList");
            }
            set
            {
                SetInSession("Safety_Incident_InjuryFormList", value);
            }
        }

        public static List<IncidentListing> InjuryListingList
        {
            get
            {
                return GetFromSession_Obj<List<IncidentListing>>("Safety_Incident_InjuryListingList");
            }
            set
            {
                SetInSession("Safety_Incident_InjuryListingList", value);
            }
        }

        public static List<IncidentListing> FollowUpList
        {
            get
            {
                return GetFromSession_Obj<List<IncidentListing>>("Safety_Incident_FollowUpList");
            }
            set
            {
                SetInSession("Safety_Incident_FollowUpList", value);
            }
        }

    }
}
