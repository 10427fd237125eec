/*
 * Extends PermitParameterDetails with a master XML string, a detail XML string and a Code.
 */
namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class PermitParameterDetailsXml : PermitParameterDetails
    {
        public PermitParameterDetailsXml() { }
        public string StrXmlParameterMaster { get; set; }
        public string StrXmlParameterDetail { get; set; }
        public string Code { get; set; }
    }
}
