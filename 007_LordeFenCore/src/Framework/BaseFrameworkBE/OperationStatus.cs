namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Results of the save procedures. The id of RecordIsNotUnique is not in the repository: it
    /// carries a negative placeholder.
    /// </summary>
    public enum OperationStatus
    {
        Success = DBOperationStatus.Success,
        RecordIsNotUnique = -1
    }
}
