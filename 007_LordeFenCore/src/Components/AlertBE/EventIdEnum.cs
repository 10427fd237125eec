/*
 * Alert event ids; EVE_CLINICAL_ACTIVITY_LOG takes -1, apart from the positive ids.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum EventIdEnum
    {
        Send_HealthReportToEmployee = 1,
        EVE_CLINICAL_ACTIVITY_LOG = -1,
    }
}
