/*
 * Carries an Int64 Id, an Int16 OrgId and a Title; the empty constructor sets nothing, so each
 * starts at its default.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AHCCounsellingDropdown
    {
        public AHCCounsellingDropdown()
        {

        }

        public Int64 Id { get; set; }
        public Int16 OrgId { get; set; }
        public string Title { get; set; }
    }
}
