/*
 * Holds one TPA setup for an organisation: login values, the JWTTokenAPI value, member and family
 * card URLs, an obsolete flag and audit fields. IsObsolete is the boolean and IsObsoleteStatus is
 * a separate string, and nothing here links the two, so code that changes one must set the other.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class MediclaimCardManagementBE
    {
        public int Id { get; set; }
        public String TPA { get; set; }
        public String Username { get; set; }
        public String Password { get; set; }     
        public String JWTTokenAPI { get; set; }
        public String MemberCardURL { get; set; }
        public String FamilyCardURL { get; set; }
        public Boolean IsObsolete { get; set; }
        public String IsObsoleteStatus { get; set; }
        public Int16 OrgId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }

    }
}
