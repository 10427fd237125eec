/*
 * Shapes for organisation setup and version checks. SetupMaster describes one organisation record
 * with a code, title, licence number, a FromDate to ToDate range, an ApiUrl and a window-support
 * flag. OrgIdIn and ApiListIn each pass an id with a Token, and their outputs return a validity
 * value or an API host URL. IsValid and IsUpdate are strings rather than bools, so readers must
 * compare text.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
    public class SetupMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }        
        public string Title { get; set; }
        public int CRMLicenceNo { get; set; }
        public string PunchLine { get; set; }
        public string OrgGroupBatchName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string ApiUrl { get; set; }
        public bool IsWindowSupport { get; set; }
    }
    public class OrgIdIn
    {
        public int Id { get; set; }
        public string Token { get; set; }
    }
    public class OrgIdOut
    {
        public string IsValid { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

    }
    public class ApiListIn
    {
        public int OrgId { get; set; }
        public string Token { get; set; }
    }
    public class ApiListOut
    {
        public int OrgId { get; set; }
        public string apihosturl { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    public class AppVersion
    {
        public string VersionCode { get; set; }
        public string Token { get; set; }
    }
    public class AppVersionOut
    {
        public string IsUpdate { get; set; }
    }
}
