/*
 * Two-valued timing choice for an alert: Before is 1, After is 2.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum AlertTrigger
    {
        Before = 1,
        After = 2
    }
}
