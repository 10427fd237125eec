/*
 * Extends AssignedTemplateDetails with one more value, the string strAssignedDetailXML, held
 * beside the inherited ids.
 */
namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class AssignedTemplateDetailsXml : AssignedTemplateDetails
    {
        public AssignedTemplateDetailsXml() { }
        public string strAssignedDetailXML { get; set; }
    }
}
