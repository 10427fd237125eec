/*
 * Alert attachment kinds; only HealthReportToEmployee, with value 1, exists.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum AttachmentTypeEnum
    {
        HealthReportToEmployee = 1,
    }
}
