namespace LordeFen.Core
{
    /// <summary>
    /// The user type of a notification's recipient; the appointment service sends 95 where the
    /// wellness service names systemUsers.
    /// </summary>
    public enum UserSource : short
    {
        systemUsers = 95
    }
}
