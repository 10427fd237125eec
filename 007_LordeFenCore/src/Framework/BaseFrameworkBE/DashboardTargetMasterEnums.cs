namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Main type ids that select the family members a screen lists (EmployeeDetailsDB
    /// GetEmployeeFamilyNameRelation). The claim screen's id is not in the repository: its value
    /// matches no stored id.
    /// </summary>
    public enum DashboardTargetMasterEnums
    {
        DepedentDashBoard_Claim = -1
    }
}
