/*
 * Turns six Common helpers into extension methods; each passes its argument unchanged to the
 * static method of the same name and returns that result, so null and bad input behave exactly as
 * in Common.
 */
using System.Data;

namespace LordeFen.Core.Common
{
    /// <summary>
    /// Extension forms of the Common helpers, for callers that write value.Method().
    /// </summary>
    public static class CommonExtensions
    {
        public static bool CheckDsIsNull(this DataSet ds) => Common.CheckDsIsNull(ds);

        public static string EncryptString(this string plainText) => Common.EncryptString(plainText);

        public static string DecryptString(this string cipherText) => Common.DecryptString(cipherText);

        public static string EncryptAPIData_unicode(this string plainText) => Common.EncryptAPIData_unicode(plainText);

        public static bool CheckNullOrEmptyString(this string value) => Common.CheckNullOrEmptyString(value);

        /// <summary>
        /// Because this extends object, it is offered on every expression, and value types are
        /// boxed.
        /// </summary>
        public static int CheckNullInt(this object value) => Common.CheckNullInt(value);
    }
}
