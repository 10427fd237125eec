/*
 * Holds one document attached to an incident's initial log: the incident and organisation, the
 * file name and its URL, a configuration type code, an obsolete flag and the creating user. Id and
 * IncidentId are int here, while most ids in the neighbouring records are Int64.
 */
using System;

namespace LordeFen.Core.Business.Safety.IncidentLogBE
{
    public class InitialIncidentLog
    {
        public int Id
        {
            get;
            set;
        }

        public  int OrgId
        {
            get;
            set;
        }

        public int IncidentId
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public int ConfigurationTypeId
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
        public string DocumentURL
        {
            get;
            set;
        }
    }
}
