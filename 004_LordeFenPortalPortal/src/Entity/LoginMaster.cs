/*
 * Login data shapes: a source record with a validity date range, plus the credential request and
 * result used to validate a user.
 */
using LordeFen.Core;
using System;
using System.Security.Principal;

namespace LordeFen.Portal.Portal.Entity
{
    public class LoginMaster
    {
        public Int16 SourceTypeId { get; set; }
        public string SourceType { get; set; }
        public Int64 SourceId { get; set; }
        public string SourceCode { get; set; }
        public string SourceName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int OrgId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public int Index { get; set; }
    }
    public class ValidateUserOut
    {
        public string userID { get; set; }
        public string message { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    /// <summary>
    /// Credentials for validation. hostAddress is the only nullable member, and the class applies
    /// no check of its own to the other strings.
    /// </summary>
    public class ValidateUser
    {
        public int OrgId { get; set; }
        public string userName { get; set; }
        public string userPwd { get; set; }
        public string? hostAddress { get; set; }
        public string Token { get; set; }
    }
}
