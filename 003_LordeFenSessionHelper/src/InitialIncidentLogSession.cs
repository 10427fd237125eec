/*
 * Stores the initial incident log's id, its access type and a permission object in the session.
 * Each is a static property that reads and writes one fixed key through the SessionWrapper
 * helpers. The two int values use an "Initial_" key prefix, while the permission object sits under
 * a "Security_" key.
 */
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;

namespace LordeFen.SessionHelper
{
    public class InitialIncidentLogSession : SessionWrapper
    {
        public InitialIncidentLogSession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {
        }

        public static int IncidentLog_Id
        {
            get { return GetFromSession_Obj<int>("Initial_IncidentLog_Id"); }
            set { SetInSession("Initial_IncidentLog_Id", value); }
        }

        public static int IncidentLog_AccessType
        {
            get { return GetFromSession_Obj<int>("Initial_IncidentLog_AccessType"); }
            set { SetInSession("Initial_IncidentLog_AccessType", value); }
        }
        public static InitialIncidentSafetyPermission InitialIncidentSafetyPermission
        {
            get { return GetFromSession_Obj<InitialIncidentSafetyPermission>("Security_InitialIncidentSafetyPermissions"); }
            set { SetInSession("Security_InitialIncidentSafetyPermissions", value); }
        }
    }
}
