/*
 * Holds the three examination template status codes, 594 to 596, in an enum nested inside a static
 * holder class.
 */
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public static class ExaminationTemplateEnums
    {
        public enum ExaminationTemplateEnumStatus
        {
            Pending = 594,
            Approved = 595,
            Rejected = 596,
        }
    }
}
