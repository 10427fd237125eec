/*
 * Holds one incident sub-type master entry. It has a code and title, its parent incident type as
 * both IncidentTypeId and the IncidentType name, an obsolete flag with a text form of that flag,
 * and audit stamps. IsObsolete and IsObsoleteStatus are separate members, so the text is not
 * derived from the bool here.
 */
using System;

namespace LordeFen.Core.Business.Safety.IncidentSubTypeMasterBE
{
    public class IncidentSubTypeMaster
    {
        public System.Int32 Id
        {
            get;
            set;
        }


        public System.String Code
        {
            get;
            set;
        }


        public System.String Title
        {
            get;
            set;
        }
        public int IncidentTypeId
        {
            get;
            set;
        }
        public string IncidentType
        {
            get;
            set;
        }
        public System.Boolean IsObsolete
        {
            get;
            set;
        }


        public System.String IsObsoleteStatus
        {
            get;
            set;
        }


        /// <summary>
        /// OrgId is Int16 here, so it holds only -32768 to 32767, a narrower range than the int
        /// OrgId in the other records.
        /// </summary>
        public System.Int16 OrgId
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
