/*
 * Carries a designation name value with organisation and location ids, all held as strings.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DesignationRequest
    {
        public string DesignationNameValue { get; set; }
        public string OrgId { get; set; }
        public string LocationId { get; set; }
    }
}
