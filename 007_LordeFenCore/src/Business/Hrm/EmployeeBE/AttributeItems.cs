namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    /// <summary>
    /// Participant source types (ParticipantSourceTypeId): 1009 is a CSR beneficiary (sHrm.tCsrBenefiterMaster).
    /// </summary>
    public enum AttributeItems
    {
        CsrBenefitor = 1009
    }
}
