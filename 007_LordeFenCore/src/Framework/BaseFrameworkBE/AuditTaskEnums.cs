namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Kinds of activity and the application an audit entry is logged under. Their ids are not in
    /// the repository (placeholders).
    /// </summary>
    public enum ActivityTask
    {
        Create = -1
    }

    public enum ApplicationTask
    {
        MIS = -1
    }
}
