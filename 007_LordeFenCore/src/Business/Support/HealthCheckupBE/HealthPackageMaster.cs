/*
 * Master row for a health package. It is linked to a package type and a round group by int ids,
 * and has display titles and an age band.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class HealthPackageMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public Int16 OrgId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int HealthPackageTypeId { get; set; }
        public int RoundGroupId { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// These titles are display text matching HealthPackageTypeId and a setup group; nothing
        /// here keeps them in sync with the ids.
        /// </summary>
        public string HealthPackageTypeTitle { get; set; }
        public string SetupGroupTitle { get; set; }
        
        /// <summary>
        /// FromAge and ToAge are strings, so any numeric age-range check has to parse them first;
        /// they default to null.
        /// </summary>
        public string FromAge { get; set; }
        public string ToAge { get; set; }

    }
}
