namespace LordeFen.Portal.Properties
{
    /// <summary>
    /// The SQL text CommonConnectType reads as Portal.Properties.Resources: it calls the procedure the
    /// holder names with the parameters the caller passes.
    /// </summary>
    public static class Resources
    {
        public const string spGetHealthconnectMainType = "EXEC spGetHealthconnectMainType @rIsObsolete = @rIsObsolete, @rId = @rId";
    }
}
