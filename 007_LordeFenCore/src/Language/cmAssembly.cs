namespace LordeFen.Core.Language
{
    /// <summary>
    /// Named SQL text that the data update log's template look-up reads. Its text is not in this repository, so it holds none.
    /// </summary>
    public static class cmAssembly
    {
        public static readonly string avgv = string.Empty;
    }
}
