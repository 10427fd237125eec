/*
 * Carries an SMS account and its credit, both held as strings.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public class SMSConfigurationModel
    {
        public string SMSAccount { get; set; }
        public string SMSCredit { get; set; }
    }
}
