/*
 * Holds the team recognition and lessons-learnt text for one incident, which it identifies both by
 * the numeric IncidentId and by the IncidentNo text. It also carries organisation and location
 * ids, an obsolete flag and audit stamps. IncidentNo is not derived from IncidentId here, and both
 * DateTime stamps read DateTime.MinValue until set.
 */
using System;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class TeamRecognitions
    {
        public System.Int32 Id
        {
            get;
            set;
        }
        public int IncidentId
        {
            get;
            set;
        }
        public string IncidentNo
        {
            get;
            set;
        }
        public string TeamRecognition
        {
            get;
            set;
        }
        public string LessonsLearnt
        {
            get;
            set;
        }
        public int OrgId
        {
            get;
            set;
        }
        public int StoreLocationId
        {
            get;
            set;
        }
        public System.Boolean IsObsolete
        {
            get;
            set;
        }

        public System.Int64 CreatedUserId
        {
            get;
            set;
        }

        public System.DateTime CreatedDateTime
        {
            get;
            set;
        }

        public System.Int64 UpdatedUserId
        {
            get;
            set;
        }

        public System.DateTime UpdatedDateTime
        {
            get;
            set;
        }
    }
}
