namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Investigator access types of an initial incident report (the IncidentLog_AccessType the
    /// pages keep in session). Their ids are not in the repository: the values match no stored id.
    /// </summary>
    public enum InvestigatorType
    {
        LeadInvestigator = -1,
        ManagerInvestigator = -2,
        CollaboratorInvestigator = -3,
        FactFindingInvestigator = -4,
        FunctionalInvestigator = -5,
        SafetyPermission = -6,
        NERMAnalystInvestigator = -7
    }
}
