/*
 * Holds one value row of a permit parameter, linked to its parameter by PermitParameterId and
 * scoped by organisation and store location.
 */
using System;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class PermitParameterDetails
    {
        public PermitParameterDetails() { }
        public int Id { get; set; }
        public int PermitParameterId { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public Int16 OrgId { get; set; }
        public int StoreLocationId { get; set; }
    }
}
