namespace LordeFen.Web
{
    /// <summary>
    /// SQL holders that the screen-help page reads; their text is not in the repository.
    /// </summary>
    internal sealed partial class NSql
    {
        internal sealed class aScreenGroupGetList { internal static readonly string s = string.Empty; }
        internal sealed class aScreenGetList { internal static readonly string s = string.Empty; }
    }
}
