/*
 * Unit in which an alert duration is expressed: seconds, minutes or hours.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum AlertDurationFormat
    {
        Seconds = 1,
        Minutes = 2,
        Hours = 3
    }
}
