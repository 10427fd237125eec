namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Report ids the screens print with. Their ids are not in the repository: the values match no
    /// stored report.
    /// </summary>
    public enum ReportId
    {
        BIActionReport = -1,
        Reimbursement = -2
    }
}
