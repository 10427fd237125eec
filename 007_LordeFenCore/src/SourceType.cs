namespace LordeFen.Core
{
    /// <summary>
    /// Source type ids as the stock issue screens send them (tUserAccess.SourceTypeId,
    /// OtherLocationSourceTypeId, ParticipantSourceTypeId). OtherStockIssue's, Custom's and
    /// Predefine's ids are not in the repository: their values match no stored id.
    /// </summary>
    public enum SourceType
    {
        Employee = 95,
        FirstAidCabinetMaster = 120,
        AmbulanceMaster = 121,
        OtherStockLocation = 122,
        Examination = 1002,
        Other = 1009,
        ExternalStore = 10170,
        OtherStockIssue = -1,
        Custom = -2,
        Predefine = -3,
        Patient = -4,
        Others = Other
    }

    /// <summary>
    /// Examination status ids. EntryComplete's id is not in the repository: its value matches no
    /// stored id.
    /// </summary>
    public enum CommonStatus
    {
        EntryComplete = -1
    }

    /// <summary>
    /// Status types of sCommon.tStatusMaster. The corrective action status type's id is not in the
    /// repository: its value matches no stored id.
    /// </summary>
    public enum StatusTypeEnum
    {
        Incident_Corrective_Action_Status = -1
    }

    /// <summary>
    /// Approver comment statuses of the traffic incident flow. Active's id is not in the
    /// repository: its value matches no stored id.
    /// </summary>
    public enum DrStatusEnum
    {
        Active = -1
    }
}
