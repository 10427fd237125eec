using System.Globalization;

namespace LordeFen.Core.Common
{
    public partial class Common
    {
        /// <summary>
        /// Reads a number written with thousands separators ("1,250.5"); isNumeric tells whether it was one.
        /// </summary>
        public static void ParseFloatWithoutComma(string text, out bool isNumeric, out float value)
        {
            isNumeric = float.TryParse((text ?? "").Replace(",", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
