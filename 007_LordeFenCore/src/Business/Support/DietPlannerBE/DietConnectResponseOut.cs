/*
 * Pairs a numeric status code with a status message.
 */
namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class DietConnectResponseOut
    {
        public int StatuCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
