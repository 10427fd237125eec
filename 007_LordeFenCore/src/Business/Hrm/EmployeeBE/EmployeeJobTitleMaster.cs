/*
 * Stores a job title record with its grade, an obsolete flag and audit values, and exposes that
 * flag as text.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeJobTitleMaster
{
    public int EmployeeJobTitleMasterId { get; set; }

    public string? EmployeeJobTitleMasterCode { get; set; }

    public string? EmployeeJobTitle { get; set; }

    public int EmployeeGradeId { get; set; }

    public string? EmployeeGrade { get; set; }

    public bool IsObsolete { get; set; }

    /// <summary>
    /// Read-only and derived from IsObsolete on every read: true gives "Y", false gives "N", so it
    /// never returns null.
    /// </summary>
    public string? ObsoleteText
    {
        get
        {
            if (IsObsolete)
            {
                return "Y";
            }
            return "N";
        }
    }
    public long CreatedUserId { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public long UpdatedUserId { get; set; }

    public DateTime UpdatedDateTime { get; set; }

}
