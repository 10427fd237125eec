namespace LordeFen.Core.Enumeration
{
    // The master types the audiometry export's criteria lists are read by, and the action it logs;
    // their ids are not in the repository, so each carries a negative placeholder.
    public enum MasterType { GeneralTypes = -1, MedicalType = -2, AdHocType = -3, OtherType = -4, General = -5, PreAssessmentType = -6 }
    public enum ActionType { Export = -1 }
    // The job title that MyDashboard's payment and licence-limit reminders answer to; its id is not in the
    // repository either, so these reminders answer only for this placeholder until the real id is written here.
    public enum OrganizationType { Organization = -1 }
}
