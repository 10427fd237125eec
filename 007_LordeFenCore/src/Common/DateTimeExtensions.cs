namespace LordeFen.Core.Common
{
    /// <summary>
    /// The date texts of Common for SQL parameters, called on the date.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static string ConvertDateToString(this DateTime date)
        {
            return Common.ConvertDateToString(date);
        }

        public static string ConvertDateToStringNull(this DateTime date)
        {
            return Common.ConvertDateToStringNull(date);
        }
    }
}
