namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Results of the remove procedures: -101 when the record is still referred to, 0 when nothing was removed.
    /// </summary>
    public enum ResultHandler
    {
        Dependency = -101,
        Fail = 0,
        Success = 1
    }
}
