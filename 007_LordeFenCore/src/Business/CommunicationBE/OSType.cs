namespace LordeFen.Core.Business.CommunicationBE
{
    /// <summary>
    /// Device operating systems of sAlert.tOSType; the ids of Android and iOS are not in the repository.
    /// </summary>
    public enum OSType
    {
        Android = -1,
        iOS = -2
    }
}
