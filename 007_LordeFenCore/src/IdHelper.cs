/*
 * Builds organisation-scoped ids and gets or converts times, using the Asia/Kolkata zone.
 */
using System;

namespace LordeFen.Core
{
    public static class IdHelper
    {
        /// <summary>
        /// Adds id to orgId times 100000, so orgId 3 with id 42 gives 300042. The parts stay
        /// separate only while id stays below 100000, and an orgId above 21474 pushes the product
        /// past the int range.
        /// </summary>
        public static int GetIntIdForOrg(int orgId, int id)
        {
            return ((orgId * 100000) + id);
        }

        /// <summary>
        /// Multiplies orgId by 1000000000 in long arithmetic and adds id. For example, orgId 3 with
        /// id 42 gives 3000000042.
        /// </summary>
        public static long GetBigIntIdForOrg(long orgId, long id)
        {
            return ((orgId * 1000000000) + id);
        }

        /// <summary>
        /// Returns the server's local time, not UTC.
        /// </summary>
        public static DateTime GetTodayDateTime()
        {
            return DateTime.Now;
        }

        public static DateTime GetConvertToIST(DateTime dateTime)
        {

            // Tries the IANA zone id first and falls back to the Windows id when the first is not
            // found.
            TimeZoneInfo tzi;
            try
            {
                tzi = TimeZoneInfo.FindSystemTimeZoneById("Asia/Kolkata");
            }
            catch (TimeZoneNotFoundException)
            {
                tzi = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            }

            // An input of Local kind makes this throw. At +05:30, 10:00 UTC becomes 15:30.
            return TimeZoneInfo.ConvertTimeFromUtc(dateTime, tzi);

        }

        public static DateTime GetConvertToUTC(DateTime dateTime)
        {
            TimeZoneInfo tzi;
            try
            {
                tzi = TimeZoneInfo.FindSystemTimeZoneById("Asia/Kolkata");
            }
            catch (TimeZoneNotFoundException)
            {
                tzi = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            }

            // Treats the input as Kolkata time, so 15:30 becomes 10:00 UTC.
            return TimeZoneInfo.ConvertTimeToUtc(dateTime, tzi);

        }

        public enum CommonType
        {
            Setup_Employee = 8
        }
    }
}
