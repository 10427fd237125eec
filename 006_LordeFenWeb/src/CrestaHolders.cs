namespace LordeFen.Web
{
    // Holder of a text that the first commit reads under a hidden name (like mr.Designer.cs) and that is
    // not in this repository: it stays empty, so the job reading it can't work as meant.
    internal static class Cresta
    {
        internal static class t
        {
            internal static class e
            {
                internal static class n_
                {
                    internal static readonly string x = string.Empty;
                }
            }
        }
    }
}
