namespace LordeFen.Core.Common
{
    public partial class Common
    {
        /// <summary>
        /// True when the text is null or empty.
        /// </summary>
        public static bool CheckNullOrEmptyString(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
