/*
 * Stores one family member row for an employee: relationship, name, birth date, age text, blood
 * group, gender and title, with audit values and flags.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeFamilyDetails
{
    public long Id { get; set; }

    public long EmployeeId { get; set; }

    public int RelationshipId { get; set; }

    public string? Relationship { get; set; }

    public string? Name { get; set; }

    public DateTime DateOfBirth { get; set; }

    /// <summary>
    /// A separate string, not computed from DateOfBirth.
    /// </summary>
    public string? Age { get; set; }

    public int BloodGroupId { get; set; }

    public string? BloodGroup { get; set; }

    public bool IsActive { get; set; }

    public long CreatedUserId { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public long UpdatedUserId { get; set; }

    public DateTime UpdatedDateTime { get; set; }
    /// <summary>
    /// A plain int castable to EmployeeDetails.OperationState, whose named values are 1 to 3; the
    /// default 0 matches none.
    /// </summary>
    public int OperationState { get; set; }

    public string? BenefiterName { get; set; }
    public bool IsDelete { get; set; }
    public int GenderId { get; set; }
    public string? Gender { get; set; }
    public string? Title { get; set; }
    public bool IsObsoleteMedicalRecord { get; set; }

}
