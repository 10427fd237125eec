/*
 * Stores a designation record: id, code and title, the linked job title and grade each as an id
 * with its text, an obsolete flag, and audit values.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeDesignation
{

    public int Id { get; set; }

    public string? Code { get; set; }

    public string? Title { get; set; }

    public int JobTitleId { get; set; }

    public string? JobTitle { get; set; }

    public bool IsObsolete { get; set; }

    public long CreatedUserId { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public long UpdatedUserId { get; set; }

    public DateTime UpdatedDateTime { get; set; }

    public int GradeId { get; set; }
    public string? Grade { get; set; }

}
