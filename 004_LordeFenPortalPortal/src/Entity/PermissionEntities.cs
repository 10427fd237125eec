/*
 * Request and response shapes for user permissions and app configuration. PermissionIn names an
 * organisation and a user, and PermissionList returns one PermissionOut row per task, with a flag
 * for each of seven operations plus an OrderIndex. PermissionConfigurationIn adds the application
 * version and OSTypeId, and its output wraps a single PermissionConfiguration object rather than a
 * list.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class PermissionMaster
    {
        public int OrgId { get; set; }
    }
    public class PermissionIn
    {
        public int OrgId { get; set; }
        public Int64 UserId { get; set; }

    }
    public class PermissionOut
    {
        public int TaskID { get; set; }
        public bool Create { get; set; }
        public bool Read { get; set; }
        public bool Update { get; set; }
        public bool Delete { get; set; }
        public bool Search { get; set; }
        public bool Print { get; set; }
        public bool Execute { get; set; }
        public int OrderIndex { get; set; }
    }
    public class PermissionList
    {
        public PermissionList()
        {
            this.PermissionOut = new List<PermissionOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<PermissionOut> PermissionOut { get; set; }
    }
    public class PermissionConfigurationIn
    {
        public int OrgId { get; set; }
        public Int64 UserId { get; set; }
        public string ApplicationVersion { get; set; }
        public int OSTypeId { get; set; }
    }
    public class PermissionConfigurationOut
    {       
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// The property is named PermissionOut but holds one PermissionConfiguration; nothing
        /// initialises it, so it is null until assigned.
        /// </summary>
        public PermissionConfiguration PermissionOut { get; set; }
    }
    public class PermissionConfiguration
    {
        public bool IsUpdateAvailable { get; set; }
        public bool IsForceUpdate { get; set; }
        public string DeviceToken { get; set; }
        public bool IsWellness { get; set; }
    }
    public class DashboardFilterConfigurationOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// Like PermissionConfigurationOut, wraps a single object that stays null until assigned.
        /// </summary>
        public DashboardFilterConfiguration DashboardFilterTypeOut { get; set; }
    }
    public class DashboardFilterConfiguration
    {
        public string FilterType { get; set; }
        public int FilterTypeId { get; set; }
    }
}
